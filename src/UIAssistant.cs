/*
 * Shows the player's deploy setups as a scroll list with two guard and three backup warrior slots
 * each, plus an optional friend or assistant slot. The item at dataIndex n shows deploy n + 1, and
 * when the scroll root moves to it, that deploy becomes Warrior.deployIndex, the score label is
 * recomputed and the caller's callback runs. OnOpenUI reads up to five optional parameters that
 * position the panel and turn on the friend slot or the unusable and no-backup labels. Clicking a
 * warrior while the UIDeploy panel is visible removes it from the current deploy and sends the
 * updated deploy to the server.
 */
using UnityEngine;

public class UIAssistant : UIController {
	/// <summary>
	/// Invoked after the scroll root has changed Warrior.deployIndex.
	/// </summary>
	public delegate void OnRootChange();

	/// <summary>
	/// Guard widgets come from WarriorWidget_1 and WarriorWidget_2, and backup widgets and lock
	/// sprites from the _3 to _5 children.
	/// </summary>
	class DeployItem
	{
		public UIWarriorController[] guardWarriors = new UIWarriorController[2];
		public UIWarriorController[] backupWarriors = new UIWarriorController[3];
		public UISprite[] sprite_Lock = new UISprite[3];
	}

	public GameObject deploy;
	public UILabel label_CannotUse;
	public UILabel label_CannotBackup;
	public UISprite sprite_DeployBG;
	public UISprite sprite_Friend;
	public UISprite sprite_FriendLight;
	public UILabel label_Friend;
	public UIScrollView scrollView_Deploy;
	public UIScrollController scrollController_Deploy;
	public UILabel label_DeployIndex;
	public UILabel label_DeployScore;

	private DeployItem[,] deployItems;
	/// <summary>
	/// Set from paramList[0]; turns on the friend slot and adds its score to the total.
	/// </summary>
	private bool chooseFriend;
	private OnRootChange onRootChange;
	public bool cannotUse;
	/// <summary>
	/// Set from paramList[4]; shows the cannot-backup label, but only when cannotUse is false.
	/// </summary>
	public bool connotBackup;
	
	private void ScrollController_Deploy_OnInit(GameObject[,] items)
	{
		deployItems = new DeployItem[items.GetLength(0),items.GetLength(1)];
		for(int lineIndex = 0;lineIndex < items.GetLength(0);lineIndex ++)
		{
			for(int itemIndex = 0;itemIndex < items.GetLength(1);itemIndex ++)
			{
				deployItems[lineIndex,itemIndex] = new DeployItem();
				for(int i = 0;i < 2;i ++)
				{
					deployItems[lineIndex,itemIndex].guardWarriors[i] = items[lineIndex,itemIndex].transform.FindChild("WarriorWidget_" + (i + 1).ToString()).GetComponent<UIWarriorController>();
				}
				for(int i = 0;i < 3;i ++)
				{
					// i + 3 maps backup slot 0 to WarriorWidget_3 and Sprite_Lock_3.
					deployItems[lineIndex,itemIndex].backupWarriors[i] = items[lineIndex,itemIndex].transform.FindChild("WarriorWidget_" + (i + 3).ToString()).GetComponent<UIWarriorController>();
					deployItems[lineIndex,itemIndex].sprite_Lock[i] = items[lineIndex,itemIndex].transform.FindChild("Sprite_Lock_" + (i + 3).ToString()).GetComponent<UISprite>();
				}
			}
		}
	}

	private bool ScrollController_Deploy_OnUpdate (int dataIndex,int lineIndex,int itemIndex,Vector3 itemPosition)
	{
		// Deploy keys start at 1, so dataIndex 0 shows deploy 1; indices with no deploy return
		// false.
		if(!Singleton<Warrior>.Inst.deploys.ContainsKey((byte)(dataIndex + 1)))
		{
			return false;
		}
		DeploySaveData deploySaveData = Singleton<Warrior>.Inst.deploys[(byte)(dataIndex + 1)];
		for(int i = 0;i < 2;i ++)
		{
			WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(deploySaveData.guards[i]);
			// A slot whose warrior has no npc data is cleared, and its null delegate makes it
			// unclickable.
			if(!Singleton<Data>.Inst.npcData.ContainsKey(warriorSaveData.npcId))
			{
				deployItems[lineIndex,itemIndex].guardWarriors[i].UpdateWidget(false, 0, 0, null);
				continue;
			}
			deployItems[lineIndex,itemIndex].guardWarriors[i].UpdateWidget(false, warriorSaveData.npcId, warriorSaveData.level, new EventDelegate(Warrior_OnClick));
		}
		for(int i = 0;i < 3;i ++)
		{
			// The lock shows while the role level is below that backup slot's required level, so
			// Consts.Deploy_Backup_RequireLv needs at least three entries.
			deployItems[lineIndex,itemIndex].sprite_Lock[i].gameObject.SetActive(Singleton<Role>.Inst.roleData.level < Consts.Deploy_Backup_RequireLv[i]);
			WarriorSaveData warriorSaveData = Singleton<Warrior>.Inst.GetWarrior(deploySaveData.backups[i]);
			if(!Singleton<Data>.Inst.npcData.ContainsKey(warriorSaveData.npcId))
			{
				deployItems[lineIndex,itemIndex].backupWarriors[i].UpdateWidget(false, 0, 0, null);
				continue;
			}
			deployItems[lineIndex,itemIndex].backupWarriors[i].UpdateWidget(false, warriorSaveData.npcId, warriorSaveData.level, new EventDelegate(Warrior_OnClick));
		}
		return true;
	}

	/// <summary>
	/// Makes the deploy centred by the scroll the current one, then updates the label and score
	/// before notifying the caller.
	/// </summary>
	private void ScrollController_Deploy_OnRootChange(int dataIndex,int lineIndex,int itemIndex)
	{
		if(!Singleton<Warrior>.Inst.deploys.ContainsKey((byte)(dataIndex + 1)))
		{
			return;
		}
		Singleton<Warrior>.Inst.deployIndex = (byte)(dataIndex + 1);
		label_DeployIndex.text = Singleton<Warrior>.Inst.deployIndex.ToString();
		UpdateScore();
		if(onRootChange != null)
		{
			onRootChange ();
		}
	}

	/// <summary>
	/// Total = warrior fight point + current deploy score + support score; for example, 1000 + 200
	/// + 300 shows 1500 after Text 101.
	/// </summary>
	public void UpdateScore()
	{
		uint assistantFightPoint = 0;
		if(chooseFriend)//这个标志如果是true就代表 支援位置 才需要进行额外的计算
		{
			FriendSaveData assistantSaveData = Singleton<Social>.Inst.GetFriend(Singleton<Social>.Inst.friendIndex);
			if(assistantSaveData != null)
			{
				assistantFightPoint = assistantSaveData.score;//支援位置给上去了.
			}
			// A found assistant overrides the friend's score because it is assigned last; the
			// assistant list is read at assistantIndex - 1.
			assistantSaveData = Singleton<Social>.Inst.GetAssistant(Singleton<Social>.Inst.assistantIndex - 1);
			if(assistantSaveData != null)
			{
				assistantFightPoint = assistantSaveData.score;//支援位置给上去了.
			}
		}
		label_DeployScore.text = string.Format("{0} {1}", Text.Get(101), 
		                                       Singleton<Warrior>.Inst.GetWarriorFightPoint().score 
		                                       + Singleton<Warrior>.Inst.GetDeployScore(Singleton<Warrior>.Inst.deployIndex)
		                                       + assistantFightPoint);
	}

	protected override void OnLoadComplete()
	{
		scrollController_Deploy.OnInitializeEnd = ScrollController_Deploy_OnInit;
		scrollController_Deploy.OnItemUpdate = ScrollController_Deploy_OnUpdate;
		scrollController_Deploy.OnRootChange = ScrollController_Deploy_OnRootChange;
		scrollController_Deploy.Initialize();
	}

	protected override void OnOpenUI (bool callByPrevius,object[] paramList)
	{
		// Parameter order: friend flag, panel Y, root-change callback, cannot-use flag,
		// cannot-backup flag. Missing entries fall back to defaults, and a value of the wrong type
		// throws InvalidCastException.
		chooseFriend = paramList.Length >= 1 ? (bool)paramList[0] : false;
		float deployY = paramList.Length >= 2 ? (float)paramList[1] : 0f;
		onRootChange = paramList.Length >= 3 ? (OnRootChange)paramList[2] : null;
		cannotUse = paramList.Length >= 4 ? (bool)paramList[3] : false;
		connotBackup = paramList.Length >= 5 ? (bool)paramList[4] : false;
		// A Y of 0, given or defaulted, is replaced by -185.
		if(deployY == 0f)
		{
			deployY = -185f;
		}
		sprite_DeployBG.transform.localPosition = new Vector3(sprite_DeployBG.transform.localPosition.x, deployY, 0f);
		label_CannotUse.transform.localPosition = new Vector3(label_CannotUse.transform.localPosition.x, deployY, 0f);
		label_CannotBackup.transform.localPosition = new Vector3(label_CannotBackup.transform.localPosition.x, deployY, 0f);
		UpdateCannotUse();
		UpdateDeploy();
		UpdateFriend();
		base.OnOpenUI (callByPrevius,paramList);
	}

	public void UpdateCannotUse()
	{
		label_CannotUse.gameObject.SetActive(cannotUse);
		// An unusable deploy shows its background at 80% alpha.
		sprite_DeployBG.color = cannotUse ? new Color(1f,1f,1f,0.8f) : Color.white;
		label_CannotBackup.gameObject.SetActive(connotBackup && !cannotUse);
	}

	public void UpdateDeploy()
	{
		scrollController_Deploy.Refresh();
	}

	/// <summary>
	/// Looks up the friend first and then the assistant, and the first one found sets
	/// Social.assistantRoleId and assistantCareer and shows its career icon and level. With
	/// neither, or with the slot off, these values are cleared and a placeholder is shown. This
	/// method is also the close callback passed to UIChooseFriend.
	/// </summary>
	public void UpdateFriend()
	{
		sprite_Friend.gameObject.SetActive(chooseFriend && !cannotUse);
		// When the friend slot is shown, the deploy widgets move 40 units left to make room for
		// it.
		deploy.transform.localPosition = chooseFriend && !cannotUse ? new Vector3(-40f,0f,0f) : new Vector3(0f,0f,0f);
		UpdateScore();
		if(chooseFriend && !cannotUse)
		{
			FriendSaveData friendSaveData = Singleton<Social>.Inst.GetFriend(Singleton<Social>.Inst.friendIndex);
			if(friendSaveData != null)
			{
				sprite_FriendLight.gameObject.SetActive(false);
				Singleton<Social>.Inst.assistantRoleId = friendSaveData.roleId;
				Singleton<Social>.Inst.assistantCareer = friendSaveData.career;
				sprite_Friend.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
				sprite_Friend.spriteName = Function.GetCareerPicture(friendSaveData.career);
				label_Friend.text = "Lv." + friendSaveData.level;
				return;
			}
			FriendSaveData assistantSaveData = Singleton<Social>.Inst.GetAssistant(Singleton<Social>.Inst.assistantIndex - 1);
			if(assistantSaveData != null)
			{
				sprite_FriendLight.gameObject.SetActive(false);
				Singleton<Social>.Inst.assistantRoleId = assistantSaveData.roleId;
				Singleton<Social>.Inst.assistantCareer = assistantSaveData.career;
				sprite_Friend.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
				sprite_Friend.spriteName = Function.GetCareerPicture(assistantSaveData.career);
				label_Friend.text = "Lv." + assistantSaveData.level;
				return;
			}
		}
		sprite_FriendLight.gameObject.SetActive(true);
		Singleton<Social>.Inst.assistantRoleId = 0;
		Singleton<Social>.Inst.assistantCareer = ECareer.None;
		sprite_Friend.atlas = UIs.GetAtlas(UIs.EAtlas.Common);
		sprite_Friend.spriteName = "stage_friend";
		// The placeholder is grey when the slot cannot be used.
		sprite_Friend.color = chooseFriend && !cannotUse ? Color.white : Color.gray;
		label_Friend.text = string.Empty;
	}

	public void Warrior_OnClick()
	{
		// Removal only works while the UIDeploy panel is visible.
		if(!UIs.Visible<UIDeploy>())
		{
			return;
		}

		if(UIEventTrigger.current == null)
		{
			return;
		}
		if(UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if(!(UIEventTrigger.current.triggerInfo is ushort))
		{
			return;
		}
		ushort npcId = (ushort)UIEventTrigger.current.triggerInfo;
		// A returned index of 0 means the npc is not one of the player's warriors.
		ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(npcId);
		if(warriorIndex == 0)
		{
			return;
		}
		// The warrior is removed locally first, and the packet is sent only if the removal
		// succeeded.
		if(!Singleton<Warrior>.Inst.RemoveDeployWarrior(Singleton<Warrior>.Inst.deployIndex, warriorIndex))
		{
			return;
		}
		// The shared packet buffer is cleared, then filled with the deploy index and the deploy
		// data, and sent as message 8, 10.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.GetDeploy(Singleton<Warrior>.Inst.deployIndex));
		ClientSocket.Send(8, 10, ClientSocket.sendPacket, false);
	}

	public void Friend_OnClick()
	{
		if(!chooseFriend || cannotUse)
		{
			return;
		}
		// Opens friend selection, which calls UpdateFriend when it closes.
		UIs.OpenUI<UIChooseFriend>(new UIChooseFriend.CloseCallback(UpdateFriend));
	}
}
