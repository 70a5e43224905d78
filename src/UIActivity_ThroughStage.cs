/*
 * Runs a five-step activity panel where the player picks the Weak or Strong side for each step.
 * The player can pay to reveal both sides' opponents or to lift the lock on a side, and finally
 * claims a chest rated by score. UpdateUI redraws everything from the public state fields and ends
 * by handing the chest to UpdateReward, so any change to those fields only shows after an UpdateUI
 * call. Paid actions take two round trips: a Mall query whose callback opens a price dialog, then
 * a consume request sent only when that dialog returns True. Start, reset and reward claims go
 * straight to ClientSocket.
 */
using UnityEngine;

// 穿过去的勇武【31017】穿越勇者无双
public class UIActivity_ThroughStage : UIController
{
	/// <summary>
	/// Side picked for a step. Start sends its byte value, so Weak is 1 and Strong is 2, while None
	/// (0) makes Start refuse with a message.
	/// </summary>
	public enum EChoose : byte
	{
		None,
		Weak,
		Strong,
	}

	/// <summary>
	/// Shown details of one side's opponent. A level of 0 means nothing has been revealed; UpdateUI
	/// then blanks the level and score and puts placeholder text in the weapon label.
	/// </summary>
	public struct TroughStageEnemyInfo
	{
		public ushort level;
		public uint score;
		public EWeapon weapon;
		public ECareer career;
	}
	
	/// <summary>
	/// Number of steps. state reaching this value is what the chest, Start and Reset checks treat
	/// as the end of the run.
	/// </summary>
	private const byte Activity_TroughStage_Max = 5;
	
	public UILabel label_Name;
	
	public UISprite sprite_Choose;
	public UISprite sprite_Lock;
	public UISprite sprite_Weak;
	public UILabel label_WeakLv;
	public UILabel label_WeakScore;
	public UILabel label_WeakWeapon;
	public UISprite sprite_Strong;
	public UILabel label_StrongLv;
	public UILabel label_StrongScore;
	public UILabel label_StrongWeapon;
	public UISprite sprite_Ask;
	public UISprite sprite_Reward;
	public UISprite[] sprite_RewardStar;
	public UILabel label_Progress;
	public UILabel label_Score;
	public UILabel label_ResetTimes;
	public UISprite sprite_Reset;
	public UISprite sprite_Start;
	public UITexture texture_BG;
	
	/// <summary>
	/// Kept from the last UpdateUI call so click handlers can redraw and build requests without the
	/// open parameters.
	/// </summary>
	private ushort activityId;
	private byte leftTimes;
	
	/// <summary>
	/// UpdateUI only reads this group of fields. In this class only the Weak and Strong click
	/// handlers assign one of them, currentChoose; the rest keep their values across redraws.
	/// </summary>
	public EChoose lastChoose;
	public EChoose currentChoose;
	public bool finished;
	public byte state;
	public byte score;
	public bool getReward;

	public TroughStageEnemyInfo weakInfo;
	public TroughStageEnemyInfo strongInfo;
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		TextureManager.Load("throughstage_31017", texture_BG);
		
		base.OnOpenUI(callByPrevius, paramList);
		
		// paramList[0] is the activity id and paramList[1] the remaining resets, each falling back
		// to 0 when absent. An id with no activity data makes UpdateUI close the panel.
		UpdateUI(paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0, paramList.Length >= 2 ? (byte)paramList[1] : (byte)0);
		
		// The assistant panel opens alongside this one and is closed again in OnCloseUI, so the
		// two stay paired.
		UIs.OpenUI<UIAssistant>(false);
	}
	
	protected override bool OnCloseUI(params object[] paramList)
	{
		UIs.CloseUI<UIAssistant>();
		
		return base.OnCloseUI(paramList);
	}
	
	public void UpdateUI(ushort activityId, byte leftTimes)
	{
		this.activityId = activityId;
		this.leftTimes = leftTimes;
		
		ActivityData activityData;
		// Without activity data nothing can be drawn, so the panel reports the error and closes
		// itself instead of showing stale widgets.
		if(!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			UIs.AddCenterMessage("Activity Data Error");
			UIs.CloseUI<UIActivity_ThroughStage>();
			return;
		}
		
		label_Name.text = Text.Get(activityData.name);
		
		sprite_Choose.gameObject.SetActive(currentChoose != EChoose.None);
		// Any value other than Weak, including None, places the marker on the strong side; with
		// None it is hidden anyway by the line above.
		sprite_Choose.transform.localPosition = currentChoose == EChoose.Weak ? sprite_Weak.transform.localPosition : sprite_Strong.transform.localPosition;
		
		sprite_Lock.gameObject.SetActive(lastChoose != EChoose.None);
		// The lock goes on the side not chosen last time: lastChoose Weak puts it over the strong
		// opponent, lastChoose Strong over the weak one.
		sprite_Lock.transform.localPosition = lastChoose != EChoose.Weak ? sprite_Weak.transform.localPosition : sprite_Strong.transform.localPosition;
		
		sprite_Weak.color = !finished ? Color.white : Color.gray;
		// Level 0 is the unrevealed case. The label is then empty, and the next line hides it
		// rather than showing a blank box.
		label_WeakLv.text = weakInfo.level != 0 ? Function.GetCareerDescript(weakInfo.career) + " Lv." + weakInfo.level : string.Empty;
		label_WeakLv.gameObject.SetActive(!string.IsNullOrEmpty(label_WeakLv.text));
		label_WeakScore.text = weakInfo.level != 0 ? Text.Get(101u) + " " + weakInfo.score : string.Empty;
		label_WeakWeapon.text = weakInfo.level != 0 ? Function.GetCareerText(weakInfo.career) + "(" + Function.GetWeaponText(weakInfo.weapon) + ")" : Text.Get(38524);
		
		sprite_Strong.color = !finished ? Color.white : Color.gray;
		label_StrongLv.text = strongInfo.level != 0 ? Function.GetCareerDescript(strongInfo.career) + " Lv." + strongInfo.level : string.Empty;
		label_StrongLv.gameObject.SetActive(!string.IsNullOrEmpty(label_StrongLv.text));
		label_StrongScore.text = strongInfo.level != 0 ? Text.Get(101u) + " " + strongInfo.score : string.Empty;
		label_StrongWeapon.text = strongInfo.level != 0 ? Function.GetCareerText(strongInfo.career) + "(" + Function.GetWeaponText(strongInfo.weapon) + ")" : Text.Get(38525);
		
		// Mirrors the checks in Ask_OnClick: the reveal button looks active only while the run is
		// unfinished and neither side has a level yet.
		sprite_Ask.color = !finished && weakInfo.level == 0 && strongInfo.level == 0 ? Color.white : Color.gray;
		
		label_Progress.text = string.Format(Text.Get(38406), state);
		label_Score.text = Text.Get(38409) + " " + score;
		label_ResetTimes.text = string.Format(Text.Get(38527), leftTimes);
		
		// Greyed at zero resets, matching the branch in Reset_OnClick that offers a VIP upgrade
		// instead of resetting.
		sprite_Reset.color = leftTimes > 0 ? Color.white : Color.gray;
		sprite_Start.color = finished ? Color.gray : Color.white;
		
		UpdateReward();
	}
	
	public void UpdateReward()
	{
		// The chest effect is stopped on every redraw so replaying it below never stacks a second
		// copy, and so it disappears once the reward is claimed.
		Effect.Stop(5008, sprite_Reward.transform);
		
		// The chest is live only when the run is finished at exactly the last step; every other
		// case falls to the grey branch.
		if(finished && state == UIActivity_ThroughStage.Activity_TroughStage_Max)
		{
			sprite_Reward.color = Color.white;
			
			if(getReward)
			{
				sprite_Reward.spriteName = "stage_treasure_2";
			}
			else
			{
				sprite_Reward.spriteName = "stage_treasure";
				
				Effect.Play(5008, true, 5, sprite_Reward.transform, 1.0f, 0.0f);
			}
			
			// Buckets of ten starting at 50 give the star count. For example, score 73 is not
			// below 70 but is below 80, so it gets 3 stars; below 50 gives none, and 100 or more
			// gives 6.
			byte star = 0;
			if(score < 50) star = 0;
			else if(score < 60) star = 1;
			else if(score < 70) star = 2;
			else if(score < 80) star = 3;
			else if(score < 90) star = 4;
			else if(score < 100) star = 5;
			else star = 6;
			
			// No more stars show than the array holds, even if star is larger.
			for(int i = 0;i < sprite_RewardStar.Length;i++)
			{
				sprite_RewardStar[i].gameObject.SetActive(i < star);
				// Stars are centred on x = 0. With star = 3 and width 20, i = 0, 1 and 2 land at
				// -20, 0 and 20; hidden stars are still positioned but not seen.
				sprite_RewardStar[i].transform.localPosition = new Vector3(-sprite_RewardStar[i].width * 0.5f * (star - 1) + sprite_RewardStar[i].width * i,
				                                                           sprite_RewardStar[i].transform.localPosition.y,
				                                                           0.0f);
			}
		}
		else
		{
			sprite_Reward.color = Color.gray;
			sprite_Reward.spriteName = "stage_treasure";
			
			for(int i = 0;i < sprite_RewardStar.Length;i++)
			{
				sprite_RewardStar[i].gameObject.SetActive(false);
			}
		}
	}
	
	public void Weak_OnClick()
	{
		// Clicks do nothing after the run ends or on the side already picked.
		if(finished)
		{
			return;
		}
		
		if(currentChoose == EChoose.Weak)
		{
			return;
		}
		
		// A side chosen on an earlier step locks the choice, so switching goes through the paid
		// unlock flow. currentChoose is not changed on this path.
		if(lastChoose != EChoose.None)
		{
			//收费解除
			Singleton<Mall>.Inst.Send_UIQueryAndConsume(new [] { EUISell.ThroughStage_Unlock }, UnlockQueryCallback);
		}
		else
		{
			currentChoose = EChoose.Weak;
			UpdateUI(activityId, leftTimes);
		}
	}
	
	public void Strong_OnClick()
	{
		if(finished)
		{
			return;
		}
		
		if(currentChoose == EChoose.Strong)
		{
			return;
		}
		
		if(lastChoose != EChoose.None)
		{
			//收费解除
			Singleton<Mall>.Inst.Send_UIQueryAndConsume(new [] { EUISell.ThroughStage_Unlock }, UnlockQueryCallback);
		}
		else
		{
			currentChoose = EChoose.Strong;
			UpdateUI(activityId, leftTimes);
		}
	}
	
	/// <summary>
	/// Runs after the Mall query. On failure, or when the Mall holds no entry for the unlock item,
	/// nothing is shown; otherwise the dialog text includes that entry's nextPrice.
	/// </summary>
	private void UnlockQueryCallback(bool success, EUISell[] ids)
	{
		if(success)
		{
			if(!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.ThroughStage_Unlock))
			{
				return;
			}
			
			UIs.OpenWaitUI<UICheckBox>(Text.Get(38222), string.Format(Text.Get(38220), Singleton<Mall>.Inst.uiConsumer[EUISell.ThroughStage_Unlock].nextPrice), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(UnlockCheckCallback));
		}
	}
	
	/// <summary>
	/// True closes the dialog and sends the consume request tagged with activityId, and False only
	/// closes it. Any other result leaves the dialog open.
	/// </summary>
	private void UnlockCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch(result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
			
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.ThroughStage_Unlock, new UIConsumerParams(activityId, 0));
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}
	
	/// <summary>
	/// The reveal is refused once finished or once either side has a level. Otherwise it starts the
	/// Mall query whose callback asks for confirmation.
	/// </summary>
	public void Ask_OnClick()
	{
		if(finished)
		{
			UIs.AddCenterMessage(Text.Get(38627));
			return;
		}
		
		if(weakInfo.level != 0 || strongInfo.level != 0)
		{
			UIs.AddCenterMessage(Text.Get(38626));
			return;
		}

		//收费一次
		Singleton<Mall>.Inst.Send_UIQueryAndConsume(new [] { EUISell.ThroughStage_Ask }, AskQueryCallback);
	}
	
	private void AskQueryCallback(bool success, EUISell[] ids)
	{
		if(success)
		{
			if(!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.ThroughStage_Ask))
			{
				return;
			}

			UIs.OpenWaitUI<UICheckBox>(Text.Get(38400), string.Format(Text.Get(38221), Singleton<Mall>.Inst.uiConsumer[EUISell.ThroughStage_Ask].nextPrice), Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(AskCheckCallback));
		}
	}
	
	private void AskCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch(result)
		{
		case UICheckBox.ECheckResult.True:
			UIs.CloseUI<UICheckBox>();
			
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.ThroughStage_Ask, new UIConsumerParams(activityId, 0));
			break;
		case UICheckBox.ECheckResult.False:
			UIs.CloseUI<UICheckBox>();
			break;
		}
	}
	
	/// <summary>
	/// Before the last step a notice dialog opens, and a second claim gets a message. Otherwise
	/// RewardGet is sent with no payload.
	/// </summary>
	public void Reward_OnClick()
	{
		if(state < UIActivity_ThroughStage.Activity_TroughStage_Max)
		{
			UIs.OpenWaitUI<UICheckBox>(Text.Get(38402), Text.Get(38401), Text.Get(801));
			return;
		}
		
		if(getReward)
		{
			UIs.AddCenterMessage(Text.Get(38531));
			return;
		}
		
		ClientSocket.Send((byte)ESocketType.Activity, (byte)EActivityCommand.RewardGet, true);
	}
	
	public void Reset_OnClick()
	{
		// While the last step is reached and the chest is still unclaimed, reset is blocked with a
		// notice dialog.
		if(state >= UIActivity_ThroughStage.Activity_TroughStage_Max && !getReward)
		{
			UIs.OpenWaitUI<UICheckBox>(Text.Get(52255) , Text.Get(38914) , Text.Get(801));
			return;
		}
		
		if(leftTimes <= 0)
		{
			// At zero resets, a player below the top VIP level is pointed at the first higher
			// level that raises the reset purchase limit.
			if(Singleton<Role>.Inst.roleData.vip < Singleton<Data>.Inst.vipData.Count - 1)
			{
				byte vipStage = Singleton<Data>.Inst.vipData[Singleton<Role>.Inst.roleData.vip].activityThroughStageBuyLimit;
				// Scans upward from the current level for the first limit larger than the current
				// one. For example, limits 1, 1 and 2 at levels 2, 3 and 4 make a level-2 player
				// be offered level 4; if no limit is larger, control falls through to the message.
				for(byte vip = Singleton<Role>.Inst.roleData.vip;vip <= (byte)Singleton<Data>.Inst.vipData.Count - 1;vip++)
				{
					if(Singleton<Data>.Inst.vipData[vip].activityThroughStageBuyLimit > vipStage)
					{
						UIs.OpenWaitUI<UICheckBox>(Text.Get(50628), string.Format(Text.Get(52207), vip), Text.Get(52204), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<Item>.Inst.RightsResult), vip);
						return;
					}
				}
			}
			UIs.AddCenterMessage(Text.Get(38530));
			return;
		}

		// Opened with OpenUI rather than OpenWaitUI. ResetCheckCallback closes the dialog for any
		// result but sends Reset only on True.
		UIs.OpenUI<UICheckBox>(Text.Get(38526), Text.Get(38628), Text.Get(818), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(ResetCheckCallback));
	}
	
	public void ResetCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		
		switch (result)
		{
		case UICheckBox.ECheckResult.True:
			ClientSocket.Send((byte)ESocketType.Activity, (byte)EActivityCommand.Reset, true);
			break;
		}
	}
	
	public void Start_OnClick()
	{
		System.Collections.Generic.List<TryItemData> tryItems;
		// CheckActivity runs before every other check and also fills tryItems, the item list
		// packed into the request below.
		if(!Singleton<Activity>.Inst.CheckActivity(activityId, true, out tryItems, true, true))
		{
			return;
		}
		
		if(finished)
		{
			UIs.AddCenterMessage(Text.Get(38532));
			return;
		}
		
		// state at 5 or more means no step is left to start.
		if(state >= UIActivity_ThroughStage.Activity_TroughStage_Max)
		{
			UIs.AddCenterMessage(Text.Get(38532));
			return;
		}
		
		if(currentChoose == EChoose.None)
		{
			UIs.AddCenterMessage(Text.Get(38533));
			return;
		}
		
		// sendPacket is a shared buffer, so it is cleared before writing. Layout: activityId, item
		// count as a byte, then per item bagIndex, itemIndex as a byte, itemId and itemNum, then
		// deployIndex and the chosen side as a byte (1 Weak, 2 Strong).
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
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.sendPacket.Add((byte)currentChoose);
		ClientSocket.Send((byte)ESocketType.Activity, (byte)EActivityCommand.Start, ClientSocket.sendPacket, true);
	}
	
	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_ThroughStage>();
	}
}
