/*
 * Shows the result screen after an activity stage: win or lose colouring, elapsed time, score,
 * damage, two text lines and up to five rewards, all passed by position in paramList. Closing
 * routes the player onward by the kind of Stage.Inst.activityId, reopening UIActivity for most
 * kinds.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIActivityEnd : UIController 
{
	public UIItemController[] itemWidget = new UIItemController[5];
	public UITexture texture_Activity;
	public UILabel label_Result;
	public UILabel label_Time;
	public UILabel label_Content1;
	public UILabel label_Content2;
	public UILabel label_Score;
	public UISprite sprite_BG;
	public UISprite sprite_Score;
	public Color color_Win;
	public Color color_Lose;
	public UITweener[] tweenrs;

	protected override void OnLoadComplete() 
	{
		base.OnLoadComplete ();
	}
	
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList) 
	{
		// Missing trailing parameters get defaults, but each present one must be the exact boxed
		// type, e.g. a boxed int in slot 1 fails the uint unbox.
		bool res=paramList.Length>=1?(bool)paramList[0]:false;
		uint totalSecond=paramList.Length>=2?(uint)paramList[1]:0;
		ushort score=paramList.Length>=3?(ushort)paramList[2]:(ushort)0;
		uint totaldamage=paramList.Length>=4?(uint)paramList[3]:(uint)0;
		string content1=paramList.Length>=5?(string)paramList[4]:string.Empty;
		string content2=paramList.Length>=6?(string)paramList[5]:string.Empty;
        List<RewardData> reward = paramList.Length >= 7 ? (List<RewardData>)paramList[6] : null;
        
		sprite_BG.color=res?color_Win:color_Lose;

		texture_Activity.mainTexture=null;
		TextureManager.Load(res?"Activity_End1":"Activity_End02",texture_Activity);
		
		sprite_Score.gameObject.SetActive(score>0);
		// The sprite name is the score padded to five digits, e.g. 42 gives 00042.
		sprite_Score.spriteName=score.ToString("00000");
		// Damage text shows whenever a fourth parameter was passed, even a zero.
		label_Score.text = paramList.Length>=4 ? StringUtil.ToMoneyString(totaldamage) : string.Empty;
		label_Content1.text = content1;
		label_Content2.text =content2;

		label_Result.text=Data.Inst.activityData.ContainsKey(Stage.Inst.activityId)?
			Text.Get(Data.Inst.activityData[Stage.Inst.activityId].name):string.Empty;
		label_Time.gameObject.SetActive(totalSecond!=0);
		// Hours appear only from one hour up: 3725 seconds gives 01:02:05, 125 gives 02:05.
		if(totalSecond/60/60>0)
		{
			label_Time.text = (totalSecond/60/60).ToString("00")+":"+(totalSecond/60%60).ToString("00")+":"+(totalSecond%60).ToString("00");
		}
		else
		{
			label_Time.text = (totalSecond/60%60).ToString("00")+":"+(totalSecond%60).ToString("00");
		}
		
		// Slots beyond the reward list are cleared with item id 0.
		for(int i=0;i<itemWidget.Length;i++)
		{
            if (reward != null && i < reward.Count)
			{
                itemWidget[i].UpdateWidget(true, reward[i]);
			}
			else
			{
				itemWidget[i].UpdateWidget(true, itemId:0);
			}
		}
		
		base.OnOpenUI(callByPrevius, paramList);
		
		if(tweenrs!=null)
		{
			for(int i=0;i<tweenrs.Length;i++)
			{
				tweenrs[i].ResetToBeginning();
				tweenrs[i].PlayForward();
			}
		}
	}
	
	/// <summary>
	/// GuildRobTransport and WarriorStory reopen their own town windows and None opens nothing;
	/// other kinds reopen UIActivity with autoStart, in town when appActivityEndExit is false.
	/// </summary>
	protected override bool OnCloseUI(params object[] paramList)
	{
		EActivity activityKind = Activity.Inst.GetActivityKind(Stage.Inst.activityId);
		
		switch (activityKind)
		{
			case EActivity.None:
				break;
			case EActivity.GuildRobTransport:
				UIs.OpenTownUI<UIGuildActivity_RobTransport>();
				break;
			case EActivity.WarriorStory:
				UIs.OpenTownUI<UIWarriorStory>();
				break;
			default:
				UIActivity.OpenWithActivity(Stage.Inst.activityId, true, !Role.Inst.appActivityEndExit);
				break;
		}
		
		return base.OnCloseUI(paramList);
	}
	
	/// <summary>
	/// The request is sent first; then, with appActivityEndExit set, the listed kinds request stage
	/// info and the rest close this window, whose OnCloseUI does the routing. Without the flag the
	/// window stays open.
	/// </summary>
	public void Close_OnClick()
	{
		ClientSocket.Send(10, 9, true);
		if (Role.Inst.appActivityEndExit)
		{
			switch (Activity.Inst.GetActivityKind(Stage.Inst.activityId))
			{
				case EActivity.None:
				case EActivity.ArathiBasin:
				case EActivity.GuildRobTransport:
				case EActivity.PVP:
				case EActivity.TreasureYang:
				case EActivity.WarriorStory:
				case EActivity.PVPRoom:
				case EActivity.PVP33:
				case EActivity.PublicEnemy:
					Stage.Inst.SendRequestStageInfo();
					break;
				default:
					UIs.CloseUI<UIActivityEnd>();
					break;
			}
		}
	}
}
