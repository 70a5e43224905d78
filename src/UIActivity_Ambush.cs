using UnityEngine;

/// <summary>
/// Ambush activity: a route of Consts.Activity_Ambush_Point_Max ambush points, whose stages are the
/// activity's parameters 0 to 3. The server's answer to the activity start (20 2) gives the point
/// the player has reached: the points before it are cleared and it is the one to fight next.
/// Start sends it with the chosen deploy and helpers (20 Start); with no attempts left the button
/// offers to buy one (EUISell.Ambush), up to the VIP level's limit.
/// </summary>
public class UIActivity_Ambush : UIController
{
	public UILabel label_Name;
	public UISprite[] sprite_Point = new UISprite[Consts.Activity_Ambush_Point_Max];
	public UILabel[] label_Point = new UILabel[Consts.Activity_Ambush_Point_Max];
	/// <summary>
	/// Marks on the points already cleared.
	/// </summary>
	public UISprite[] sprite_Cleared = new UISprite[Consts.Activity_Ambush_Point_Max];
	/// <summary>
	/// Laid over the point to fight next.
	/// </summary>
	public UISprite sprite_Choose;
	public UILabel label_LeftTimes;
	public UILabel label_Description;
	public UIItemController[] itemWidget_Rewards = new UIItemController[Consts.Activity_Reward_Max];

	private ushort activityId;
	private byte pointIndex;

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		// The helper choice is cleared when the screen opens; StartActivity sends the friend and
		// assistant taken from Social.
		Singleton<Social>.Inst.ResetAssist();

		UpdateUI(paramList.Length >= 1 ? (byte)paramList[0] : (byte)0);

		base.OnOpenUI(callByPrevius, paramList);

		UIs.OpenUI<UIAssistant>(true);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		UIs.CloseUI<UIAssistant>();

		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Shows the activity that the server last answered for (Activity.activityId and leftTimes),
	/// at ambush point index.
	/// </summary>
	public void UpdateUI(byte index)
	{
		activityId = Singleton<Activity>.Inst.activityId;
		pointIndex = index;

		ActivityData activityData;
		if(!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			return;
		}

		label_Name.text = Text.Get(activityData.name);
		label_Description.text = Text.Get(activityData.descriptionText);

		StageData stageData;
		for(int i = 0;i < Consts.Activity_Ambush_Point_Max;i++)
		{
			label_Point[i].text = Singleton<Data>.Inst.stageData.TryGetValue(activityData.parameter[i], out stageData) ? Text.Get(stageData.name) : string.Empty;
			sprite_Cleared[i].gameObject.SetActive(i < pointIndex);
			// Points past the next one are shown dimmed until the route reaches them.
			sprite_Point[i].color = i <= pointIndex ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;
		}

		sprite_Choose.gameObject.SetActive(pointIndex < Consts.Activity_Ambush_Point_Max);
		if(pointIndex < Consts.Activity_Ambush_Point_Max)
		{
			sprite_Choose.transform.parent = sprite_Point[pointIndex].transform;
			sprite_Choose.transform.localPosition = Vector3.zero;
			sprite_Choose.transform.localScale = Vector3.one;
		}

		for(int i = 0;i < itemWidget_Rewards.Length;i++)
		{
			if(i < activityData.rewards.Length && activityData.rewards[i].kind != EReward.None)
			{
				itemWidget_Rewards[i].gameObject.SetActive(true);
				itemWidget_Rewards[i].UpdateWidget(true, activityData.rewards[i], null, null);
			}
			else
			{
				itemWidget_Rewards[i].gameObject.SetActive(false);
			}
		}

		UpdateTimes(Singleton<Activity>.Inst.leftTimes);
	}

	public void UpdateTimes(byte leftTimes)
	{
		if(leftTimes > 0)
		{
			label_LeftTimes.text = Text.Get(486) + leftTimes;
		}
		else
		{
			label_LeftTimes.text = Text.Get(38528);
		}
	}

	public void Start_OnClick()
	{
		if(pointIndex >= Consts.Activity_Ambush_Point_Max)
		{
			UIs.AddCenterMessage(Text.Get(TextForMat.ActivityEnd_38452));
			return;
		}

		if(Singleton<Activity>.Inst.leftTimes > 0)
		{
			StartActivity();
		}
		else
		{
			Singleton<Mall>.Inst.Send_UIQueryAndConsume(new [] { EUISell.Ambush }, BuyAmbushQueryCallback);
		}
	}

	private void BuyAmbushQueryCallback(bool success, EUISell[] ids)
	{
		if(!success)
		{
			return;
		}
		if(!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.Ambush))
		{
			return;
		}
		// At the VIP buy limit, offer the first higher VIP level with a larger limit; otherwise ask
		// for confirmation before buying an attempt.
		if(Singleton<Mall>.Inst.uiConsumer[EUISell.Ambush].count >= Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].activityAmbushBuyLimit)
		{
			if(Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
			{
				byte buyLimit = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].activityAmbushBuyLimit;
				for(byte vip = Singleton<Role>.Inst.roleData.vip;vip <= (byte)Singleton<Data>.Inst.vipData.Count - 1;vip++)
				{
					if(Singleton<Data>.Inst.vipData[vip].activityAmbushBuyLimit > buyLimit)
					{
						UIs.OpenWaitUI<UICheckBox>(Text.Get(50628), string.Format(Text.Get(52207), vip), Text.Get(52204), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), vip);
						return;
					}
				}
			}
			UIs.AddCenterMessage(Text.Get(38469));
		}
		else
		{
			UIs.OpenWaitUI<UICheckBox>(Text.Get(38421), Text.Get(53193), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BuyAmbushCheckCallback));
		}
	}

	private void BuyAmbushCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch(result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();

			Singleton<Mall>.Inst.Send_UIConsume(EUISell.Ambush, new UIConsumerParams(activityId, 0));
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}

	public void StartActivity()
	{
		System.Collections.Generic.List<TryItemData> tryItems;
		if(!Singleton<Activity>.Inst.CheckActivity(activityId, true, out tryItems, true, true))
		{
			return;
		}

		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(activityId);
		ClientSocket.sendPacket.Add((byte)tryItems.Count);
		for(int i = 0;i < tryItems.Count;i++)
		{
			ClientSocket.sendPacket.Add(tryItems[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)tryItems[i].itemIndex);
			ClientSocket.sendPacket.Add(tryItems[i].itemId);
			ClientSocket.sendPacket.Add(tryItems[i].itemNum);
		}
		// The point is sent starting at 1, followed by its stage id, as the other stage activities
		// send their choice.
		ClientSocket.sendPacket.Add((byte)(pointIndex + 1));
		ClientSocket.sendPacket.Add(Singleton<Data>.Inst.activityData[activityId].parameter[pointIndex]);
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.sendPacket.Add(Singleton<Social>.Inst.friendIndex);
		ClientSocket.sendPacket.Add(Singleton<Social>.Inst.assistantRoleId);
		ClientSocket.Send((byte)ESocketType.Activity, (byte)EActivityCommand.Start, ClientSocket.sendPacket, true);
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_Ambush>();
	}
}
