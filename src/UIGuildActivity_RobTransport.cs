/*
 * Runs the guild transport-robbing screen, which has a grid of carts taken from
 * Singleton<Guild>.robHourseCarData, a history list from robHistoryData, and a detail window for
 * the guard of the chosen cart. Clicking a cart stores its data index in clickHourseCarIndex. The
 * guard window, the guard-refresh purchase and the rob request all read that index later, so they
 * act on the cart clicked last. OnLoadComplete wires both scroll controllers to their init and
 * update handlers. The public Update* methods redraw from the data currently held in Guild. A rob
 * is sent to the server as a packet built in SendRobHorseCar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIGuildActivity_RobTransport : UIController
{
	/// <summary>
	/// Widgets for one scroll cell. Each array holds 10 slots: slot 0 is the cell's own "Item"
	/// child and slots 1 to 9 are clones of it.
	/// </summary>
	private struct HourseCarItem
	{
		public GameObject[] gameObject;

		public UIEventTrigger[] eventTrigger;

		public UILabel[] lable_GuildName;

		public UISprite[] sprite_HourseCar;

		public UISprite[] sprite_RobIcon;

		public UIEventTrigger[] eventTrigger_Icon;
	}

	/// <summary>
	/// Cached labels of one history row, filled once by HistoryRecordController_OnInit and
	/// rewritten on every update.
	/// </summary>
	private struct HistoryRecordItem
	{
		public UILabel label_Result;

		public UILabel label_GuildName;

		public UILabel label_GuildLv;

		public UILabel label_Player;

		public UILabel label_Score;

		public UILabel label_ResultExplain;
	}

	/// <summary>
	/// itemPerRow × itemPerColumn gives 5 × 2 = 10, the same slot count that the init handler
	/// allocates for each cell and lays out five to a row.
	/// </summary>
	private const byte itemPerRow = 5;

	private const byte itemPerColumn = 2;

	private const int hourseCar_OnePage = 10;

	public UITexture texture_StageBG;

	public UIScrollController hourseCarController;

	/// <summary>
	/// Indexed [line, item] in the scroll controller's grid. It stays null until
	/// HourseCarController_OnInit runs.
	/// </summary>
	private UIGuildActivity_RobTransport.HourseCarItem[,] hourseCarItem;

	public GameObject historyRecordWindow;

	public UIScrollController historyRecordController;

	private UIGuildActivity_RobTransport.HistoryRecordItem[,] historyRecordItem;

	public UISprite sprite_historyRecordRedDot;

	public GameObject protectPeopleWindow;

	public UILabel label_protectPeopleName;

	public UILabel label_protectPeopleLv;

	public UILabel label_protectPeopleScore;

	public UISprite sprite_Career;

	public UISprite sprite_Weapon;

	public UISprite[] sprite_Warrior = new UISprite[5];

	public UILabel[] label_WarriorLv = new UILabel[5];

	public UILabel label_GuildName;

	public UILabel label_GuildLv;

	public UILabel label_RobReward;

	public UILabel label_LeftRobCount;

	public UISprite sprite_UpdateHourseCarButton;

	public UILabel label_UpdateHourseCarButton;

	/// <summary>
	/// Data index of the last clicked cart, or -1 when none is chosen. It is reset whenever the UI
	/// opens.
	/// </summary>
	private int clickHourseCarIndex = -1;

	/// <summary>
	/// Each controller gets its handlers before its Initialize call. The OnInit handlers build the
	/// widget caches that the OnUpdate handlers index into.
	/// </summary>
	protected override void OnLoadComplete()
	{
		this.hourseCarController.OnInitializeEnd = new DragItemControllerInitEnd(this.HourseCarController_OnInit);
		this.hourseCarController.OnItemUpdate = new DragItemUpdateProc(this.HourseCarController_OnUpdate);
		this.hourseCarController.Initialize();
		this.historyRecordController.OnInitializeEnd = new DragItemControllerInitEnd(this.HistoryRecordController_OnInit);
		this.historyRecordController.OnItemUpdate = new DragItemUpdateProc(this.HistoryRecordController_OnUpdate);
		this.historyRecordController.Initialize();
	}

	/// <summary>
	/// Every opening starts with no selection and both pop-up windows hidden, so no guard window
	/// from an earlier visit shows stale data.
	/// </summary>
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		TextureManager.Load("Guild_31023", this.texture_StageBG);
		this.clickHourseCarIndex = -1;
		this.protectPeopleWindow.SetActive(false);
		this.historyRecordWindow.SetActive(false);
		this.UpdateRedDot();
		base.OnOpenUI(callByPrevius, paramList);
		// If this UI was the one being waited for, the wait marker is cleared once it has opened.
		if (UIs.currentWaitUI == typeof(UIGuildActivity_RobTransport).ToString())
		{
			UIs.currentWaitUI = string.Empty;
		}
		UIs.OpenUI<UIAssistant>(new object[]
		{
			false
		});
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		UIs.CloseUI<UIAssistant>(new object[0]);
		return base.OnCloseUI(paramList);
	}

	/// <summary>
	/// Builds the slot cache for every cell and lays the 10 slots of each cell out as a 5-column
	/// grid relative to slot 0.
	/// </summary>
	private void HourseCarController_OnInit(GameObject[,] items)
	{
		this.hourseCarItem = new UIGuildActivity_RobTransport.HourseCarItem[items.GetLength(0), items.GetLength(1)];
		int num = 0;
		string str = "Item";
		for (int i = 0; i < items.GetLength(0); i++)
		{
			// The name counter restarts per row, not per cell. In one row, cell 0 gets Item0 to
			// Item9 and cell 1 gets Item10 to Item19.
			num = 0;
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.hourseCarItem[i, j] = default(UIGuildActivity_RobTransport.HourseCarItem);
				this.hourseCarItem[i, j].gameObject = new GameObject[10];
				this.hourseCarItem[i, j].eventTrigger = new UIEventTrigger[10];
				this.hourseCarItem[i, j].lable_GuildName = new UILabel[10];
				this.hourseCarItem[i, j].sprite_HourseCar = new UISprite[10];
				this.hourseCarItem[i, j].sprite_RobIcon = new UISprite[10];
				this.hourseCarItem[i, j].eventTrigger_Icon = new UIEventTrigger[10];
				for (int k = 0; k < 10; k++)
				{
					if (k == 0)
					{
						this.hourseCarItem[i, j].gameObject[k] = items[i, j].transform.FindChild("Item").gameObject;
						this.hourseCarItem[i, j].eventTrigger[k] = items[i, j].transform.FindChild("Item").transform.FindChild("Sprite_HourseCar").GetComponent<UIEventTrigger>();
						this.hourseCarItem[i, j].lable_GuildName[k] = items[i, j].transform.FindChild("Item").transform.FindChild("Label_GuildName").GetComponent<UILabel>();
						this.hourseCarItem[i, j].sprite_HourseCar[k] = items[i, j].transform.FindChild("Item").transform.FindChild("Sprite_HourseCar").GetComponent<UISprite>();
						this.hourseCarItem[i, j].sprite_RobIcon[k] = items[i, j].transform.FindChild("Item").transform.FindChild("Sprite_RobIcon").GetComponent<UISprite>();
						this.hourseCarItem[i, j].eventTrigger_Icon[k] = items[i, j].transform.FindChild("Item").transform.FindChild("Sprite_RobIcon").GetComponent<UIEventTrigger>();
					}
					else
					{
						// Each clone is given slot 0's parent and local scale, so the offsets
						// below are measured in the same local space.
						GameObject gameObject = UnityEngine.Object.Instantiate(this.hourseCarItem[i, j].gameObject[0].gameObject) as GameObject;
						gameObject.transform.parent = this.hourseCarItem[i, j].gameObject[0].transform.parent;
						gameObject.transform.localScale = this.hourseCarItem[i, j].gameObject[0].transform.localScale;
						this.hourseCarItem[i, j].gameObject[k] = gameObject;
						this.hourseCarItem[i, j].eventTrigger[k] = gameObject.transform.FindChild("Sprite_HourseCar").GetComponent<UIEventTrigger>();
						this.hourseCarItem[i, j].lable_GuildName[k] = gameObject.transform.FindChild("Label_GuildName").GetComponent<UILabel>();
						this.hourseCarItem[i, j].sprite_HourseCar[k] = gameObject.transform.FindChild("Sprite_HourseCar").GetComponent<UISprite>();
						this.hourseCarItem[i, j].sprite_RobIcon[k] = gameObject.transform.FindChild("Sprite_RobIcon").GetComponent<UISprite>();
						this.hourseCarItem[i, j].eventTrigger_Icon[k] = gameObject.transform.FindChild("Sprite_RobIcon").GetComponent<UIEventTrigger>();
					}
					this.hourseCarItem[i, j].gameObject[k].name = str + num++;
					// Slot k moves 184 units right per column and 128 down per row. For k = 7 the
					// column is 7 % 5 = 2 and the row is 7 / 5 = 1, giving an offset of (368,
					// -128). Slot 0 gets a zero offset and stays where it is.
					this.hourseCarItem[i, j].gameObject[k].transform.localPosition = this.hourseCarItem[i, j].gameObject[0].transform.localPosition + new Vector3((float)(184 * (k % 5)), (float)(-128 * Mathf.FloorToInt((float)(k / 5))), 0f);
				}
			}
		}
	}

	/// <summary>
	/// Fills the 10 slots of one cell. Out-of-range grid positions or data indices return false, so
	/// nothing is drawn for them.
	/// </summary>
	private bool HourseCarController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (lineIndex < 0 || lineIndex >= this.hourseCarItem.GetLength(0))
		{
			return false;
		}
		if (itemIndex < 0 || itemIndex >= this.hourseCarItem.GetLength(1))
		{
			return false;
		}
		// Only dataIndex 0 is accepted, so a single cell carries data and shows at most the first
		// 10 carts.
		if (dataIndex < 0 || dataIndex >= 1)
		{
			return false;
		}
		for (int i = 0; i < 10; i++)
		{
			// With dataIndex 0 this gives num = i, so slot i shows cart i.
			int num = dataIndex * 2 + i;
			if (num < Singleton<Guild>.Inst.robHourseCarData.Count)
			{
				GuildHourseCarData guildHourseCarData;
				// If the cart can't be fetched, the slot is skipped and keeps whatever it showed
				// before.
				if (!Singleton<Guild>.Inst.TryGetRobHourseCarData(num, out guildHourseCarData))
				{
					continue;
				}
				this.hourseCarItem[lineIndex, itemIndex].gameObject[i].SetActive(true);
				this.hourseCarItem[lineIndex, itemIndex].lable_GuildName[i].text = Singleton<Guild>.Inst.robHourseCarData[num].guildName;
				this.hourseCarItem[lineIndex, itemIndex].sprite_HourseCar[i].color = Singleton<Guild>.Inst.GetRobHourseCarColor(num);
				this.hourseCarItem[lineIndex, itemIndex].sprite_RobIcon[i].gameObject.SetActive(guildHourseCarData.isRob);
				// Both the cart sprite and the rob icon carry the data index, so HourseCar_OnClick
				// can read it back from UIEventTrigger.current.
				this.hourseCarItem[lineIndex, itemIndex].eventTrigger[i].triggerInfo = num;
				this.hourseCarItem[lineIndex, itemIndex].eventTrigger_Icon[i].triggerInfo = num;
			}
			else
			{
				// Slots past the end of the cart list are hidden. Five carts, for example, leave
				// slots 5 to 9 inactive.
				this.hourseCarItem[lineIndex, itemIndex].gameObject[i].SetActive(false);
			}
		}
		return true;
	}

	private void HistoryRecordController_OnInit(GameObject[,] items)
	{
		this.historyRecordItem = new UIGuildActivity_RobTransport.HistoryRecordItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.historyRecordItem[i, j] = default(UIGuildActivity_RobTransport.HistoryRecordItem);
				this.historyRecordItem[i, j].label_Result = items[i, j].transform.FindChild("Label_Result").GetComponent<UILabel>();
				this.historyRecordItem[i, j].label_GuildName = items[i, j].transform.FindChild("Label_GuildName").GetComponent<UILabel>();
				this.historyRecordItem[i, j].label_GuildLv = items[i, j].transform.FindChild("Label_GuildLv").GetComponent<UILabel>();
				this.historyRecordItem[i, j].label_Player = items[i, j].transform.FindChild("Label_Player").GetComponent<UILabel>();
				this.historyRecordItem[i, j].label_Score = items[i, j].transform.FindChild("Label_Score").GetComponent<UILabel>();
				this.historyRecordItem[i, j].label_ResultExplain = items[i, j].transform.FindChild("Label_ResultExplain").GetComponent<UILabel>();
			}
		}
	}

	/// <summary>
	/// Fills one history row from robHistoryData[dataIndex]. An index outside the list returns
	/// false.
	/// </summary>
	private bool HistoryRecordController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		if (dataIndex < 0 || dataIndex >= Singleton<Guild>.Inst.robHistoryData.Count)
		{
			return false;
		}
		RobTransportHistoryData robTransportHistoryData = Singleton<Guild>.Inst.robHistoryData[dataIndex];
		// A result of 0 selects one text, colour and explanation pair, and any other value selects
		// the second pair.
		if (robTransportHistoryData.result == 0)
		{
			this.historyRecordItem[lineIndex, itemIndex].label_Result.text = Text.Get(52501u);
			this.historyRecordItem[lineIndex, itemIndex].label_Result.color = new Color32(169, 64, 63, 255);
			this.historyRecordItem[lineIndex, itemIndex].label_ResultExplain.text = Text.Get(52581u);
		}
		else
		{
			this.historyRecordItem[lineIndex, itemIndex].label_Result.text = Text.Get(52500u);
			this.historyRecordItem[lineIndex, itemIndex].label_Result.color = new Color32(117, 246, 54, 255);
			this.historyRecordItem[lineIndex, itemIndex].label_ResultExplain.text = Text.Get(52582u);
		}
		// The guild name is shown in angle brackets, so a guild named Alpha appears as <Alpha>.
		this.historyRecordItem[lineIndex, itemIndex].label_GuildName.text = string.Format("<{0}>", robTransportHistoryData.guildName);
		this.historyRecordItem[lineIndex, itemIndex].label_GuildLv.text = robTransportHistoryData.guildLv.ToString();
		this.historyRecordItem[lineIndex, itemIndex].label_Player.text = robTransportHistoryData.playerName;
		this.historyRecordItem[lineIndex, itemIndex].label_Score.text = StringUtil.ToMoneyString(robTransportHistoryData.playerScore);
		return true;
	}

	public void UpdateRedDot()
	{
		this.sprite_historyRecordRedDot.gameObject.SetActive(Singleton<Guild>.Inst.HaveRedDotRobHistory());
	}

	/// <summary>
	/// With no carts held, it shows a message and leaves the grid as it was. Otherwise it redraws
	/// from the top and refreshes the guard window if that window is open, using the stored index.
	/// The button tint is updated in both cases.
	/// </summary>
	public void UpdateHourseCar()
	{
		if (Singleton<Guild>.Inst.robHourseCarData.Count <= 0)
		{
			UIs.AddCenterMessage(Text.Get(52492u));
		}
		else
		{
			this.hourseCarController.UpdateTo(0, 0);
			if (this.protectPeopleWindow.activeSelf)
			{
				this.UpdateProtectPeopleWindow(this.clickHourseCarIndex);
			}
		}
		this.UpdateUIShow();
	}

	/// <summary>
	/// Greys out the refresh button when no rob attempts are left and shows it in its chosen
	/// colours otherwise.
	/// </summary>
	private void UpdateUIShow()
	{
		if (Singleton<Guild>.Inst.leftRobCount <= 0)
		{
			this.sprite_UpdateHourseCarButton.color = Consts.Unity_Color_TagNotChoose;
			this.label_UpdateHourseCarButton.color = Consts.Unity_Color_TextNotChoose;
		}
		else
		{
			this.sprite_UpdateHourseCarButton.color = Consts.Unity_Color_TagChoose;
			this.label_UpdateHourseCarButton.color = Consts.Unity_Color_TextChoose;
		}
	}

	public void UpdateHistoryRecord()
	{
		this.historyRecordController.UpdateTo(0, 0);
	}

	/// <summary>
	/// Closing returns to the guild UI opened on its Activity tab.
	/// </summary>
	public void Close_OnClick()
	{
		UIs.CloseUI<UIGuildActivity_RobTransport>(new object[0]);
		UIs.OpenUI<UIGuild>(new object[]
		{
			UIGuild.eTab.Activity,
			EGuildActivityTabKind.Location
		});
	}

	public void NewHandBook_OnClick()
	{
		UIs.OpenUI<UITutorial>(new object[]
		{
			(ushort)57
		});
	}

	/// <summary>
	/// Opens the guard window for the clicked cart, unless no attempts are left, the cart can't be
	/// found or it has already been robbed. Each refusal shows a message, except a missing cart,
	/// which returns silently.
	/// </summary>
	public void HourseCar_OnClick()
	{
		// The index is stored before the checks, so it changes even when the click is refused.
		this.clickHourseCarIndex = (int)UIEventTrigger.current.triggerInfo;
		if (Singleton<Guild>.Inst.leftRobCount <= 0)
		{
			UIs.AddCenterMessage(Text.Get(52489u));
			return;
		}
		GuildHourseCarData guildHourseCarData;
		if (!Singleton<Guild>.Inst.TryGetRobHourseCarData(this.clickHourseCarIndex, out guildHourseCarData))
		{
			return;
		}
		if (guildHourseCarData.isRob)
		{
			UIs.AddCenterMessage(Text.Get(52488u));
			return;
		}
		this.UpdateProtectPeopleWindow(this.clickHourseCarIndex);
		this.protectPeopleWindow.SetActive(true);
	}

	/// <summary>
	/// Fills the guard window from the cart at dataIndex and returns without changes if that cart
	/// is missing.
	/// </summary>
	private void UpdateProtectPeopleWindow(int dataIndex)
	{
		GuildHourseCarData guildHourseCarData;
		if (!Singleton<Guild>.Inst.TryGetRobHourseCarData(dataIndex, out guildHourseCarData))
		{
			return;
		}
		this.label_GuildName.text = string.Format(Text.Get(52589u), guildHourseCarData.guildName);
		this.label_GuildLv.text = string.Format(Text.Get(52585u), guildHourseCarData.guildLv);
		this.label_LeftRobCount.text = Text.Get(486u) + Singleton<Guild>.Inst.leftRobCount.ToString();
		this.label_protectPeopleName.text = guildHourseCarData.protectPeopleData.name;
		this.label_protectPeopleLv.text = guildHourseCarData.protectPeopleData.level.ToString();
		this.label_protectPeopleScore.text = StringUtil.ToMoneyString(guildHourseCarData.protectPeopleData.score);
		this.sprite_Career.spriteName = Function.GetCareerPicture(guildHourseCarData.protectPeopleData.career);
		this.sprite_Weapon.spriteName = Function.GetWeaponSpriteName(guildHourseCarData.protectPeopleData.weapon);
		// Five warrior slots are shown. A slot whose id isn't in npcData is hidden and cleared, so
		// it shows nothing left over from an earlier cart.
		for (int i = 0; i < 5; i++)
		{
			if (Singleton<Data>.Inst.npcData.ContainsKey(guildHourseCarData.protectPeopleData.warrior[i]))
			{
				this.sprite_Warrior[i].gameObject.SetActive(true);
				this.sprite_Warrior[i].spriteName = Function.GetNpcPicture(guildHourseCarData.protectPeopleData.warrior[i]);
				this.label_WarriorLv[i].text = guildHourseCarData.protectPeopleData.warriorLv[i].ToString();
			}
			else
			{
				this.sprite_Warrior[i].gameObject.SetActive(false);
				this.sprite_Warrior[i].spriteName = string.Empty;
				this.label_WarriorLv[i].text = string.Empty;
			}
		}
		ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		ActivityData activityData;
		if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData))
		{
			return;
		}
		// The cart colour is treated as 1-based into the activity's reward list, so colour 2 reads
		// rewards[1]. A colour of 0 or less returns early, and the reward label then keeps its
		// previous text.
		if (guildHourseCarData.hourseCarColor - 1 < 0)
		{
			return;
		}
		RewardData rewardData = activityData.rewards[guildHourseCarData.hourseCarColor - 1];
		ushort luckyBagId = rewardData.luckyBagId;
		if (!Singleton<Data>.Inst.luckyBagData.ContainsKey(luckyBagId))
		{
			return;
		}
		// The reward text shows the stack counts of the first two rewards in that lucky bag.
		uint stackCount = Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[0].stackCount;
		uint stackCount2 = Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards[1].stackCount;
		this.label_RobReward.text = string.Format(Text.Get(52497u), stackCount, stackCount2);
	}

	/// <summary>
	/// Sends a request for the history and marks it as seen, so the guild red dot can be
	/// recomputed. It then opens the window, showing the history data already held.
	/// </summary>
	public void HistoryRecord_OnClick()
	{
		Singleton<Guild>.Inst.SendGetRobHistoryData();
		Singleton<Guild>.Inst.isRobHistoryDataLook = true;
		Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Guild);
		this.historyRecordController.UpdateTo(0, 0);
		this.historyRecordWindow.SetActive(true);
	}

	/// <summary>
	/// Asks the server for a new cart list only while rob attempts remain.
	/// </summary>
	public void UpdateHourseCar_OnClick()
	{
		if (Singleton<Guild>.Inst.leftRobCount <= 0)
		{
			UIs.AddCenterMessage(Text.Get(52489u));
			return;
		}
		Singleton<Guild>.Inst.SendUpdateRobHorseCar();
	}

	public void CloseProtectPeopleWindow_OnClick()
	{
		this.protectPeopleWindow.SetActive(false);
	}

	/// <summary>
	/// Asks for confirmation first. SendUpdateProtectPeople receives the answer.
	/// </summary>
	public void UpdateProtectPeople_OnClick()
	{
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(52495u),
			Text.Get(52567u),
			Text.Get(801u),
			string.Empty,
			Text.Get(802u),
			new UICheckBox.CheckCallback(this.SendUpdateProtectPeople)
		});
	}

	/// <summary>
	/// The confirm box is closed for every answer. Only Yes sends the paid guard refresh, keyed by
	/// the selected cart's index and guild id.
	/// </summary>
	private void SendUpdateProtectPeople(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>(new object[0]);
		if (result == UICheckBox.ECheckResult.Yes)
		{
			GuildHourseCarData guildHourseCarData;
			if (Singleton<Guild>.Inst.TryGetRobHourseCarData(this.clickHourseCarIndex, out guildHourseCarData))
			{
				UIConsumerParams uIConsumerParams = new UIConsumerParams(guildHourseCarData.index, guildHourseCarData.guildId);
				Singleton<Mall>.Inst.Send_UIConsume(EUISell.UpdateHourseCarProtectPeople, uIConsumerParams, new Mall.UIConsumerCallback(this.UpdateHourseCarProtectPeople), null, true);
			}
		}
	}

	/// <summary>
	/// Shows a message only for a successful purchase of this exact item.
	/// </summary>
	private void UpdateHourseCarProtectPeople(bool success, EUISell id)
	{
		if (success && id == EUISell.UpdateHourseCarProtectPeople)
		{
			UIs.AddCenterMessage(Text.Get(52555u));
		}
	}

	/// <summary>
	/// Robs the cart chosen by the last cart click, after the attempts check.
	/// </summary>
	public void RobHourseCar_OnClick()
	{
		if (Singleton<Guild>.Inst.leftRobCount <= 0)
		{
			UIs.AddCenterMessage(Text.Get(52489u));
			return;
		}
		this.SendRobHorseCar(this.clickHourseCarIndex);
	}

	public void CloseHistoryRecordWindow_OnClick()
	{
		this.historyRecordWindow.SetActive(false);
	}

	/// <summary>
	/// Sends a rob request for the cart at dataIndex. It returns without sending if the cart is
	/// missing or already robbed, or if CheckActivity refuses the activity.
	/// </summary>
	private void SendRobHorseCar(int dataIndex)
	{
		GuildHourseCarData guildHourseCarData;
		if (!Singleton<Guild>.Inst.TryGetRobHourseCarData(dataIndex, out guildHourseCarData))
		{
			return;
		}
		if (guildHourseCarData.isRob)
		{
			UIs.AddCenterMessage(Text.Get(52488u));
			return;
		}
		ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.GuildRobTransport);
		List<TryItemData> list;
		if (!Singleton<Activity>.Inst.CheckActivity(activityId, false, out list, true, false))
		{
			return;
		}
		// The send buffer is cleared first so that no bytes left from an earlier packet go out.
		// The layout is the activity id, then the item count as a byte, then bag index, item
		// index, item id and count for each item.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(activityId);
		ClientSocket.sendPacket.Add((byte)list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			ClientSocket.sendPacket.Add(list[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)list[i].itemIndex);
			ClientSocket.sendPacket.Add(list[i].itemId);
			ClientSocket.sendPacket.Add(list[i].itemNum);
		}
		// After the items come the cart index, its guild id, the guard's role id and the player's
		// current deploy index.
		ClientSocket.sendPacket.Add(guildHourseCarData.index);
		ClientSocket.sendPacket.Add(guildHourseCarData.guildId);
		ClientSocket.sendPacket.Add(guildHourseCarData.protectPeopleData.roleId);
		ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
		ClientSocket.Send(20, 1, ClientSocket.sendPacket, true);
	}
}
