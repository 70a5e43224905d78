/*
 * Runs an endless-tower activity screen with two panels, picked by the first argument of UpdateUI.
 * The warrior-pick panel lists warrior indices not yet in choosedList, sorted by fight score and
 * then level, and fills the scroll controller's widgets from them. If the player doesn't click
 * within five seconds, Update sends the top warrior. The activity panel shows floors, tries left
 * and reward count, and while auto-passing is on, Update refreshes the current floor about once a
 * second. Button handlers send requests through ClientSocket, and tempTime serves as the pick
 * deadline or the next floor refresh time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using ProtoCS;

public class UIActivity_EndlessTower : UIController
{
	private class WarriorItem
	{
		public UIWarriorController warriorController;
	}

	public GameObject activity;
	public UILabel label_Activity;
	public UILabel label_HighestFloor;
	public UILabel label_CurrentFloor;
	public UILabel label_LeftTimes;
	public UITexture texture_BG;
	public UISprite sprite_Start;
	public UISprite sprite_Pass;
	public UILabel label_CountDown;
	public UILabel label_RewardCount;
	public UILabel label_Passing;

	public GameObject warrior;

	public UIScrollController scrollController;
	/// <summary>
	/// Indexed [line, item] to match the scroll controller's grid; built in
	/// ScrollController_OnInit, and ScrollController_OnUpdate reads it.
	/// </summary>
	WarriorItem[,] warriorItems;

	public List<ushort> warriorList = new List<ushort>();
	/// <summary>
	/// Warrior indices already picked; UpdateUI leaves them out of the pick list, and OnOpenUI
	/// closes the screen once it holds five or more.
	/// </summary>
	public HashSet<ushort> choosedList = new HashSet<ushort>();
	string timeText = string.Empty;
	ushort activityId;
	byte leftTimes;
	/// <summary>
	/// In pick mode this is the auto-pick deadline (0 turns the auto-pick off); in activity mode it
	/// is the time of the next floor refresh.
	/// </summary>
	float tempTime;
	bool autoPassing = false;// 是否已挂机
	double autoPassingTime = 0;
	ushort highestFloor = 0;// 曾到达的最高层

	void ScrollController_OnInit(GameObject[,] items)
	{
		warriorItems = new WarriorItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				warriorItems[i, j] = new WarriorItem();
				warriorItems[i, j].warriorController = items[i, j].transform.FindChild("WarriorWidget").GetComponent<UIWarriorController>();
			}
		}
	}

	bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		// Indices outside warriorList return false; true is returned once the widget has been
		// filled.
		if (dataIndex < 0 || dataIndex >= warriorList.Count)
			return false;

		WarriorSaveData warrior = Singleton<Warrior>.Inst.GetWarrior(warriorList[dataIndex]);
		// A warrior whose npcId has no npcData entry gets an empty widget with no click handler.
		if(!Singleton<Data>.Inst.npcData.ContainsKey(warrior.npcId))
			warriorItems[lineIndex, itemIndex].warriorController.UpdateWidget(false, 0, 0, null);
		else
			warriorItems[lineIndex, itemIndex].warriorController.UpdateWidget(false, warrior.npcId, warrior.level, new EventDelegate(Warrior_OnClick));
		return true;
	}

	protected override void OnLoadComplete()
	{
		// The callbacks are assigned before Initialize so they are in place when it runs.
		scrollController.OnInitializeEnd = ScrollController_OnInit;
		scrollController.OnItemUpdate = ScrollController_OnUpdate;
		scrollController.Initialize();
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		TextureManager.Load("endlesstower", texture_BG);

		// An optional first parameter is cast straight to bool, so a non-bool value there throws
		// InvalidCastException.
		bool isChoose_warrior = (paramList.Length >= 1) ? (bool)paramList[0] : false;

		base.OnOpenUI(callByPrevius, paramList);

		if (isChoose_warrior)
		{
			if (this.choosedList.Count >= 5)
			{
				UIs.CloseUI<UIActivity_EndlessTower>();
				return;
			}
			UpdateUI(true);
		}
	}

	void Update()
	{
		// warriorList is only filled in pick mode, because UpdateUI clears it every time, so this
		// branch is the pick countdown.
		if (warriorList.Count > 0)
		{
			UpdateCountDown();
			if (tempTime > 0 && Time.time > tempTime)
			{
				tempTime = 0;
				// tempTime is reset first, so the timeout sends only one pick, for the best-sorted
				// warrior.
				ChooseWarrior(warriorList[0]);
			}
		}
		else if (autoPassing && Time.time > tempTime)
		{
			// UpdateCurrentFloor moves tempTime one second ahead, so this fires about once a
			// second while auto-passing.
			UpdateCurrentFloor();
		}
	}

	public void UpdateUI(bool chooseWarrior, ushort activityId = 0, byte leftTimes = 0, ushort highestFloor = 0, bool autoPassing = false, double autoPassingTime = 0)
	{
		warriorList.Clear();
		tempTime = 0;

		this.activity.gameObject.SetActive(false);
		this.warrior.gameObject.SetActive(false);

		if (chooseWarrior)
		{
			timeText = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_COUNT_DOWN);
			this.warrior.gameObject.SetActive(true);

			warriorList.AddRange(Singleton<Warrior>.Inst.warriorsIndex.Values);
			// Walks backwards so RemoveAt doesn't shift entries that haven't been checked yet.
			for (int i = warriorList.Count - 1; i >= 0; i--)
			{
				if (choosedList.Contains(warriorList[i]))
				{
					warriorList.RemoveAt(i);
				}
			}

			warriorList.Sort(SortWarrior);

			scrollController.UpdateTo(0, 0);

			// Five-second window: opening at Time.time 12.0 auto-picks once Time.time passes 17.0.
			tempTime = Time.time + 5f;

			// With no unpicked warriors left, the screen closes.
			if (warriorList.Count == 0)
			{
				UIs.CloseUI<UIActivity_EndlessTower>();
			}

			UpdateCountDown();
		}
		else
		{
			// An unknown activityId leaves both panels hidden and the stored fields unchanged.
			if (!Singleton<Data>.Inst.activityData.ContainsKey(activityId))
				return;

			this.activity.gameObject.SetActive(true);

			this.activityId = activityId;
			this.leftTimes = leftTimes;
			this.autoPassing = autoPassing;
			this.autoPassingTime = autoPassingTime;
			label_Activity.text = Text.Get(Singleton<Data>.Inst.activityData[activityId].name);

			this.highestFloor = highestFloor;
			this.label_HighestFloor.text = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_INFO_HIGHEST_FLOOR) + " " + highestFloor.ToString();

			if (leftTimes > 0)
			{
				this.label_LeftTimes.text = Text.Get(ProtoCS.Language.Index.ACTIVITY_INFO_LEFT_COUNT_TIMES) + leftTimes.ToString();
			}
			else
			{
				this.label_LeftTimes.text = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_LEFT_TIMES_NONE);
			}

			sprite_Start.color = autoPassing ? Color.gray : Color.white;
			sprite_Pass.color = autoPassingTime > 0 ? Color.gray : Color.white;
			label_Passing.gameObject.SetActive(autoPassing);

			label_RewardCount.text = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_REWARD_COUNT) + Singleton<Bag>.Inst.GetItemCount((ushort)ProtoCS.Config.ItemSpecialBaseID.ENDLESS_TOWER_REWARD);

			UpdateCurrentFloor();
		}
	}

	void UpdateCountDown()
	{
		label_CountDown.text = string.Format(timeText, Mathf.Max(tempTime - Time.time, 0).ToString("0.00"));
	}

	void UpdateCurrentFloor()
	{
		tempTime = Time.time + 1f;

		if (autoPassing)
		{
			// Floor is elapsed server seconds divided by 5, rounded down; 23 s gives floor 4. The
			// label clamps it to 0..highestFloor. With highestFloor 10, 55 s gives 11, which sends
			// request (20, 2) with activityId, repeated at each refresh while the floor stays
			// above.
			int floor = Mathf.FloorToInt((float)(Singleton<Role>.Inst.serverDateTime - DateTimeHelper.FromOADate(autoPassingTime)).TotalSeconds / 5f);
			label_CurrentFloor.gameObject.SetActive(true);
			label_CurrentFloor.text = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_INFO_CORRENT_FLOOR) + " " + Mathf.Clamp(floor, 0, highestFloor).ToString();

			if (floor > highestFloor)
			{
				ClientSocket.sendPacket.Clear();
				ClientSocket.sendPacket.Add(this.activityId);
				ClientSocket.Send(20, 2, ClientSocket.sendPacket, true);
			}
		}
		else if (autoPassingTime == 0)
		{
			// When not passing and no pass time is recorded, the floor label is hidden; a recorded
			// time without passing shows the auto-pass text.
			label_CurrentFloor.gameObject.SetActive(false);
		}
		else
		{
			label_CurrentFloor.text = Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_AUTO_PASS);
		}
	}

	/// <summary>
	/// Orders by fight score descending and then level descending; with equal scores, a level 30
	/// warrior comes before a level 25 one, and full ties return 0.
	/// </summary>
	int SortWarrior(ushort a, ushort b)
	{
		WarriorSaveData warrior_a = Singleton<Warrior>.Inst.GetWarrior(a);
		WarriorSaveData warrior_b = Singleton<Warrior>.Inst.GetWarrior(b);

		int score_a = Singleton<Warrior>.Inst.GetWarriorFightPoint(a).score;
		int score_b = Singleton<Warrior>.Inst.GetWarriorFightPoint(b).score;

		if (score_a > score_b)
			return -1;
		else if (score_a < score_b)
			return 1;

		if (warrior_a.level > warrior_b.level)
			return -1;
		else if (warrior_a.level < warrior_b.level)
			return 1;
		return 0;
	}

	public void Warrior_OnClick()
	{
		if (UIEventTrigger.current == null)
			return;
		if (UIEventTrigger.current.triggerInfo == null)
			return;
		// Only a boxed ushort in triggerInfo is accepted; any other type is ignored.
		if (!(UIEventTrigger.current.triggerInfo is ushort))
			return;

		ushort warriorId = (ushort)UIEventTrigger.current.triggerInfo;
		ushort warriorIndex = Singleton<Warrior>.Inst.GetWarriorIndex(warriorId);
		// An index of 0 is treated as no warrior found.
		if (warriorIndex == 0)
			return;

		ChooseWarrior(warriorIndex);
	}

	void ChooseWarrior(ushort warriorIndex)
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(warriorIndex);
		// Used by both a click and the pick timeout; sends the warrior index as request (20, 41).
		ClientSocket.Send(20, 41, ClientSocket.sendPacket, true);
	}

	public void Start_OnClick()
	{
		if (autoPassing)
		{
			UIs.AddCenterMessage(Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_PASSING));
			return;
		}

		List<TryItemData> tryData;
		if (!Singleton<Activity>.Inst.CheckActivity(activityId, true, out tryData))
			return;

		// With no tries left, a purchase starts: the mall query, then a confirm box, then the
		// consume request.
		if (leftTimes <= 0)
		{
			Singleton<Mall>.Inst.Send_UIQueryAndConsume(EUISell.EndlessTower, BuyEndlessTowerQueryCallback);
		}
		else
		{
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(activityId);
			// The packet holds activityId, then an item count as a byte, then for each item
			// bagIndex, itemIndex as a byte, itemId and itemNum.
			ClientSocket.sendPacket.Add((byte)tryData.Count);
			for (int i = 0; i < tryData.Count; i++)
			{
				ClientSocket.sendPacket.Add(tryData[i].bagIndex);
				ClientSocket.sendPacket.Add((byte)tryData[i].itemIndex);
				ClientSocket.sendPacket.Add(tryData[i].itemId);
				ClientSocket.sendPacket.Add(tryData[i].itemNum);
			}
			ClientSocket.Send(20, 1, ClientSocket.sendPacket, true);
		}
	}

	void BuyEndlessTowerQueryCallback(bool success, EUISell[] ids)
	{
		if (success)
		{
			// Both the consumer entry and the sell data must exist before the confirm box opens.
			if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.EndlessTower))
				return;
			if (!Singleton<Data>.Inst.uiSellData.ContainsKey(EUISell.EndlessTower))
				return;

			UIs.OpenWaitUI<UICheckBox>(Text.Get(Language.Index.BUY_ENDLESS_TOWER_TITLE), Text.Get(Language.Index.BUY_ENDLESS_TOWER_SURE), Text.Get(Language.Index.OK), Text.Get(Language.Index.CANCEL), string.Empty, new UICheckBox.CheckCallback(BuyEndlessTowerCheckCallback));
		}
	}

	void BuyEndlessTowerCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		switch (result)
		{
			case UICheckBox.ECheckResult.True:
				UIs.CloseUI<UICheckBox>();
				// Confirming closes the box and consumes the purchase for the current activityId.
				Singleton<Mall>.Inst.Send_UIConsume(EUISell.EndlessTower, new UIConsumerParams(activityId));
				break;
			case UICheckBox.ECheckResult.False:
				UIs.CloseUI<UICheckBox>();
				break;
		}
	}

	public void Pass_OnClick()
	{
		// Auto-pass needs at least floor 1 reached, no pass running and no recorded pass time;
		// then request (20, 43) is sent with no payload.
		if (this.highestFloor < 1)
		{
			UIs.AddCenterMessage(Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_NO_AUTO_PASSING));
			return;
		}
		if (autoPassing)
		{
			UIs.AddCenterMessage(Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_PASSING));
			return;
		}
		if (autoPassingTime != 0)
		{
			UIs.AddCenterMessage(Text.Get(ProtoCS.Language.Index.ENDLESS_TOWER_AUTO_PASS));
			return;
		}
		ClientSocket.Send(20, 43, true);
	}

	public void Exchange_OnClick()
	{
		UIs.OpenUI<UIExchange>(UIExchange.EUIExchangeFunction.Tag3);
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_EndlessTower>();
	}
}
