/*
 * Lets the player pick one of three stages of an activity against a fixed NPC, shows each stage's
 * first reward and the NPC model, and starts the chosen stage. The activity's parameter array
 * supplies the stage ids in slots 0 to 2 and the NPC id in slot 4. Stage sprites carry their index
 * as trigger info, so Stage_OnClick sets chooseIndex and redraws. With no attempts left,
 * Start_OnClick runs a Mall purchase flow capped by a VIP limit instead of starting.
 */
using UnityEngine;

// 勇悍之战【31021】勇悍之战
public class UIActivity_Warrior : UIController
{
	public UILabel label_Name;
	public UISprite[] sprite_Stage = new UISprite[3];
	public UILabel[] label_Stage = new UILabel[3];
	public UILabel label_WarriorName;
	public UISprite sprite_Choose;
	public UILabel label_LeftTimes;
	public UITexture texture_Warrior;
	public Transform transform_Warrior;
	public UIItemController[] itemWidget_Rewards = new UIItemController[3];
	
	/// <summary>
	/// Index 0 to 2 into the stage slots, reset to 0 on each open.
	/// </summary>
	private int chooseIndex;
	
	private ushort activityId;
	private byte leftTimes;
	
	protected override void OnLoadComplete()
	{
		for(int i = 0;i < sprite_Stage.Length;i++)
		{
			// The index is stored boxed as an int, which Stage_OnClick checks for before casting;
			// each stage sprite must already carry a UIEventTrigger.
			sprite_Stage[i].GetComponent<UIEventTrigger>().triggerInfo = i;
		}
	}
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		activityId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;
		
		// Assist selection is cleared on each open; StartActivity later sends Social's friendIndex
		// and assistantRoleId.
		Singleton<Social>.Inst.ResetAssist();
		chooseIndex = 0;
		
		UpdateUI();
		UpdateTimes(paramList.Length >= 2 ? (byte)paramList[1] : (byte)0);
		
		base.OnOpenUI(callByPrevius, paramList);
		
		UIs.OpenUI<UIAssistant>(true);
	}
	
	protected override bool OnCloseUI(params object[] paramList)
	{
		UIs.CloseUI<UIAssistant>();
		
		return base.OnCloseUI(paramList);
	}
	
	public void UpdateUI()
	{
		ActivityData activityData;
		if(!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			return;
		}
		
		label_Name.text = Text.Get(activityData.name);
		
		// If the NPC in slot 4 is unknown, drawing stops here, leaving stage labels, rewards and
		// model from any earlier draw.
		if(!Singleton<Data>.Inst.npcData.ContainsKey(activityData.parameter[4]))
		{
			return;
		}
		
		label_WarriorName.text = Function.GetNpcName(activityData.parameter[4], false);
		
		StageData stageData;
		for(int i = 0;i < 3;i++)
		{
			label_Stage[i].text = string.Empty;
			// Each slot is cleared first, so a slot whose stage or loot is absent shows nothing.
			itemWidget_Rewards[i].UpdateWidget(true, 0, 1, ECompare.GreaterThan, null);
			
			if(Singleton<Data>.Inst.stageData.TryGetValue(activityData.parameter[i], out stageData))
			{
				label_Stage[i].text = Text.Get(stageData.name);
				
				if(chooseIndex == i)
				{
					sprite_Choose.gameObject.SetActive(true);
					// Setting parent keeps the world position, so local position and scale are
					// reset to sit the marker exactly on the chosen sprite. If the chosen stage is
					// not in stageData, the marker stays where it was.
					sprite_Choose.transform.parent = sprite_Stage[i].transform;
					sprite_Choose.transform.localPosition = Vector3.zero;
					sprite_Choose.transform.localScale = Vector3.one;
				}
				
				if(Singleton<Data>.Inst.npcLootData.ContainsKey(stageData.generalRewardId))
				{
					// Only the first loot entry of the stage's general reward is shown.
					itemWidget_Rewards[i].UpdateWidget(true, Singleton<Data>.Inst.npcLootData[stageData.generalRewardId].loot[0], null, null);
				}
			}
		}
		
		// A new model render starts on every redraw, including each stage click.
		CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, transform_Warrior, new Appearance(0, activityData.parameter[4]), texture_Warrior));
	}
	
	public void UpdateTimes(byte leftTimes)
	{
		this.leftTimes = leftTimes;
		if(leftTimes > 0)
		{
			label_LeftTimes.text = Text.Get(486) + leftTimes;
		}
		else
		{
			label_LeftTimes.text = Text.Get(38528);
		}
	}
	
	public void Stage_OnClick()
	{
		if(UIEventTrigger.current == null)
		{
			return;
		}
		
		if(UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		
		if(!UIEventTrigger.current.triggerInfo.GetType().IsEquivalentTo(typeof(int)))
		{
			return;
		}
		
		// Re-clicking the selected stage does nothing, avoiding a redraw and another model render.
		if(chooseIndex == (int)UIEventTrigger.current.triggerInfo)
		{
			return;
		}
		
		chooseIndex = (int)UIEventTrigger.current.triggerInfo;

		UpdateUI();
	}

	public void Start_OnClick()
	{
		if(leftTimes > 0)
		{
			StartActivity();
		}
		else
		{
			Singleton<Mall>.Inst.Send_UIQueryAndConsume(new [] { EUISell.Blows }, BuyWarriorQueryCallback);
		}
	}
	
	private void BuyWarriorQueryCallback(bool success, EUISell[] ids)
	{
		if(success)
		{
			if(!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.Blows))
			{
				return;
			}
			// Once the bought count reaches this VIP level's limit, the player is pointed to the
			// first higher level with a larger limit, or told no more can be bought. For example,
			// a limit of 2 now, 2 one level up and 3 two levels up offers the level two above.
			if(Singleton<Mall>.Inst.uiConsumer[EUISell.Blows].count >= Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].activityWarriorBuyLimit)
			{
				if(Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
				{
					byte vipWarriorNew = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].activityWarriorBuyLimit;
					for(byte vip = Singleton<Role>.Inst.roleData.vip;vip <= (byte)Singleton<Data>.Inst.vipData.Count - 1;vip++)
					{
						if(Singleton<Data>.Inst.vipData[vip].activityWarriorBuyLimit > vipWarriorNew)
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
				UIs.OpenWaitUI<UICheckBox>(Text.Get(38421), Text.Get(53193), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(BuyWarriorCheckCallback));
			}
		}
	}
	
	private void BuyWarriorCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		// True closes the dialog and sends the purchase tagged with activityId, and False only
		// closes it. Any other result leaves the dialog open.
		switch(result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
			
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.Blows, new UIConsumerParams(activityId, 0));
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}

	public void StartActivity()
	{
		// Guards the parameter index read below.
		if(chooseIndex < 0 || chooseIndex >= 3) return;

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
		// After the shared item block come the stage number as 1 to 3, that slot's stage id,
		// deployIndex, then friendIndex and assistantRoleId from Social.
		ClientSocket.sendPacket.Add((byte)(chooseIndex + 1));
		ClientSocket.sendPacket.Add(Singleton<Data>.Inst.activityData[activityId].parameter[chooseIndex]);//StageId
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.sendPacket.Add(Singleton<Social>.Inst.friendIndex);
		ClientSocket.sendPacket.Add(Singleton<Social>.Inst.assistantRoleId);
		ClientSocket.Send((byte)ESocketType.Activity, (byte)EActivityCommand.Start, ClientSocket.sendPacket, true);
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_Warrior>();
	}
}
