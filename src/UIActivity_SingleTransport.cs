/*
 * Runs a GPS-based transport activity screen. The server pushes save state through
 * UpdataSingleTransportSave, SetTransportSaveShow draws it, and the button handlers send start,
 * finish, refresh and item-use requests back. A run starts by reading the device location and
 * sending it with the activity's required items. It finishes by measuring the distance from the
 * saved start point and sending that distance after a confirmation dialog. Rank progress comes
 * from per-rank transport counts that InitRankInfo collects once from the static transport table.
 * The useItem and refreshGoods flags mark server updates caused by those actions, so the
 * running-horse animation is skipped for them.
 */
using UnityEngine;

using System.Collections.Generic;

internal class UIActivity_SingleTransport : UIController
{
	public GameObject button_RefreshGoodObj;

	public GameObject button_UseItemObj;

	public GameObject bossSayGroup;

	public UILabel label_PlayCount;

	public UILabel label_FinishCount;

	public UILabel label_Target;

	public UILabel label_GoodsId;

	public UILabel label_Location;

	public UILabel label_BossSay;

	public UILabel label_ButtonStartGPS;

	public UILabel label_TransPortInfo;

	public UISprite sprite_GoodsIcon;

	public UISprite sprite_GetGps;

	public UILabel lable_GetGps;

	public UISprite sprite_Hourse;

	public UISlider slider;

	public UISprite sprite_SliderForeground;

	public TweenPosition tween_RunHourse;

	public UILabel label_RunHourse;

	public UISprite sprite_refreshButton;

	public UISprite sprite_transportButton;

	public UISprite sprite_HorseGoodsIcon;

	public UITexture texture_BG;

	public GameObject transportWindow;

	public GameObject nextGroup;

	public UILabel label_CurrnetRank;

	public UILabel label_CurrnetTitle;

	public UILabel label_CurrnetGoods;

	public UILabel label_NextRank;

	public UILabel label_NextTitle;

	public UILabel label_NextGoods;

	public UILabel label_LvMaxHint;

	public UITexture texture_WindowBG;

	public UISprite sprite_RankBackground;

	/// <summary>
	/// Set from each save update; used as the activity key in every packet and purchase this screen
	/// sends.
	/// </summary>
	private ushort activityId;

	/// <summary>
	/// Remaining plays for the activity; IsCanTransport allows refresh and transport only while
	/// this is above zero.
	/// </summary>
	private byte transportTimes;

    private uint transportFinishCount;

    /// <summary>
    /// Server-reported run state; it decides which buttons show and which GPS callback GetLocation
    /// uses.
    /// </summary>
    private EtransportState transportState;

    private ushort currentGoodId;

    private uint transportTotleLength;

    /// <summary>
    /// Start point stored as degrees times 1000, truncated to int, either from GPSStart or from the
    /// server save.
    /// </summary>
    private int saveLocationX;

    private int saveLocationY;

    private bool useItem;

    private bool refreshGoods;

    /// <summary>
    /// State from the previous save update, so UpdataSingleTransportSave can pick the animation for
    /// the transition that just happened.
    /// </summary>
    private EtransportState preTransportState;

    private ushort currentEventId;

    private uint eventParms;

    /// <summary>
    /// Absolute server time when the current event's wait ends, computed as server time plus
    /// eventParms seconds.
    /// </summary>
    private System.DateTime eventCD = default(System.DateTime);

    /// <summary>
    /// Rank before and after the latest save update; RunHorse_TweenFinish opens the rank-up dialog
    /// when the rank rose.
    /// </summary>
    private int preTransportRank;

    private int currentTransportRank;

    /// <summary>
    /// Distinct per-rank completion counts in table order; rankTransportString holds the distinct
    /// rank name text ids, indexed by the same position where the entries line up.
    /// </summary>
    private List<ushort> rankTransportCount = new List<ushort>();

	private List<uint> rankTransportString = new List<uint>();

	private bool isRankInit;

	/// <summary>
	/// Requests the current refresh price first, so RefreshGood_OnClick can find the
	/// SingleTransPort entry in uiConsumer. It then resets the horse tween and GPS hint before base
	/// setup. If the save says an event is running, the event dialog reopens at once.
	/// </summary>
	protected override void OnOpenUI (bool callByPrevius, object[] paramList)
	{
		Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]
		{
			EUISell.SingleTransPort
		});
		InitRankInfo();
		SetTexture();
		this.tween_RunHourse.ResetToBeginning();
		this.tween_RunHourse.enabled = false;
		this.transportWindow.SetActive(false);
		this.sprite_GetGps.gameObject.SetActive(false);
		this.lable_GetGps.text = string.Empty;
		base.OnOpenUI(callByPrevius, paramList);
		if (this.transportState == EtransportState.InEvent)
		{
			this.OpenCurrentEventWindow();
		}
	}

	/// <summary>
	/// Fills the rank lists once per instance; the isRankInit guard keeps repeated opens and
	/// redraws from rebuilding them. Rows with rankId 0 are skipped, and duplicate counts or
	/// strings are added only once.
	/// </summary>
	private void InitRankInfo()
	{
		if (this.isRankInit)
		{
			return;
		}
		this.rankTransportCount.Clear();
		this.rankTransportString.Clear();
		for (int i = 0; i < Singleton<Data>.Inst.singleTransportData.Length; i++)
		{
			if (Singleton<Data>.Inst.singleTransportData[i].rankId != 0)
			{
				if (!this.rankTransportCount.Contains(Singleton<Data>.Inst.singleTransportData[i].transportCount))
				{
					this.rankTransportCount.Add(Singleton<Data>.Inst.singleTransportData[i].transportCount);
				}
				if (!this.rankTransportString.Contains(Singleton<Data>.Inst.singleTransportData[i].rankString))
				{
					this.rankTransportString.Add(Singleton<Data>.Inst.singleTransportData[i].rankString);
				}
			}
		}
		this.isRankInit = true;
	}

	private void SetTexture()
	{
		TextureManager.Load("store_pap", this.texture_WindowBG);
		TextureManager.Load("SingleTransport_31021", this.texture_BG);
	}

	/// <summary>
	/// Shows the running event with its remaining wait rounded to whole minutes. For example, 90
	/// seconds left gives 1, and 30 seconds gives 0, which is raised to 1 so a pending wait never
	/// reads as zero. An event id missing from randomEventData is ended on the server at once
	/// instead.
	/// </summary>
	private void OpenCurrentEventWindow()
	{
		RandomEventData randomEventData;
		if (!Singleton<Data>.Inst.randomEventData.TryGetValue(this.currentEventId, out randomEventData))
		{
			this.SendEventOver();
			return;
		}
		int num = 0;
		// If the cooldown has already passed, num stays 0 and the text shows zero minutes.
		if (this.eventCD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0.0)
		{
			num = (int)(this.eventCD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds / 60.0);
			if (num == 0)
			{
				num = 1;
			}
		}
		string text = string.Format(Text.Get((uint)randomEventData.eventString), num);
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(38679u),
			text,
			Text.Get(801u),
			string.Empty,
			string.Empty,
			(UICheckBox.CheckCallback)new UICheckBox.CheckCallback(this.CheckSendEventOver)
		});
	}

	/// <summary>
	/// Whatever button was pressed, if the event wait is still running the whole activity screen
	/// closes; only after the wait has passed is the end-of-event packet sent.
	/// </summary>
	private void CheckSendEventOver(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (this.eventCD.Subtract(Singleton<Role>.Inst.serverDateTime).TotalSeconds > 0.0)
		{
			UIs.CloseUI<UIActivity_SingleTransport>();
			return;
		}
		this.SendEventOver();
	}

	private void SendEventOver()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.activityId);
		// The packet holds only the activity id, sent on channel 20, sub-id 20.
		ClientSocket.Send(20, 20, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Redraws the main panel from the cached save fields. It stops silently if the current good
	/// has no table row or no rank is known; an empty rank list makes GetTransportCurrentRank
	/// return -1.
	/// </summary>
	public void SetTransportSaveShow()
	{
		this.InitRankInfo();
		SingleTransportData singleTransportData;
		if (!this.TryGetSingleTransportData(out singleTransportData))
		{
			return;
		}
		int transportCurrentRank = this.GetTransportCurrentRank(this.transportFinishCount);
		if (transportCurrentRank < 0)
		{
			return;
		}
		// Progress is shown toward the rank after the current one. With counts [5,10,20] and 17
		// finished: rank 1, past total 5+10=15, progress 17-15=2, shown as 2 of 20.
		int num = transportCurrentRank + 1;
		uint num2 = this.transportFinishCount - this.GetPastAccumulationTransportCount(transportCurrentRank);
		int transportRankCount = (int)this.GetTransportRankCount(num);
		this.label_PlayCount.text = string.Format(Text.Get(38646u), this.transportTimes);
		// Once progress reaches the next rank's count, or no next rank exists (count 0), the
		// max-level text replaces the fraction.
		if (num2 < (uint)transportRankCount)
		{
			this.label_FinishCount.text = string.Format(Text.Get(38586u), num2, transportRankCount);
		}
		else
		{
			this.label_FinishCount.text = Text.Get(38651u);
		}
		this.label_Target.text = string.Format(Text.Get(38587u), Text.Get((uint)singleTransportData.targetString), singleTransportData.targetLenght);
		this.label_GoodsId.text = Text.Get((uint)singleTransportData.goodsString);
		// With no plays left, a fixed boss line replaces the good's own line.
		if (this.transportTimes <= 0)
		{
			this.label_BossSay.text = Text.Get(38685u);
		}
		else
		{
			this.label_BossSay.text = Text.Get((uint)singleTransportData.bossSayString);
		}
		this.label_Location.text = this.transportTotleLength.ToString() + " / " + singleTransportData.targetLenght.ToString();
		this.label_TransPortInfo.text = this.GetTransportRankString(transportCurrentRank);
		this.label_TransPortInfo.color = this.GetTransportRankColor(transportCurrentRank);
		this.sprite_HorseGoodsIcon.spriteName = singleTransportData.goodsIcon.ToString();
		this.sprite_GoodsIcon.spriteName = singleTransportData.goodsIcon.ToString();
		this.button_RefreshGoodObj.SetActive(this.transportState == EtransportState.None);
		this.button_UseItemObj.SetActive(this.transportState == EtransportState.InTransport);
		this.bossSayGroup.SetActive(this.transportState == EtransportState.None);
		// Ranks above index 2 get gold rank and slider colours; lower ranks use the default
		// colours.
		if (transportCurrentRank > 2)
		{
			this.sprite_RankBackground.color = new Color32(255, 213, 14, 255);
			this.sprite_SliderForeground.color = new Color32(255, 168, 68, 255);
		}
		else
		{
			this.sprite_RankBackground.color = new Color32(255, 255, 255, 255);
			this.sprite_SliderForeground.color = new Color32(2, 144, 125, 255);
		}
		this.slider.value = 0f;
		// A zero target length leaves the slider at 0 instead of dividing by zero.
		if (singleTransportData.targetLenght != 0)
		{
			this.slider.value = (float)((double)this.transportTotleLength / (double)singleTransportData.targetLenght);
		}
		// The horse moves linearly from x -415 at 0% to 238 at 100%; for example, 500 of 1000
		// gives 0.5 and x = -88.5.
		float x = -415f + 653f * this.slider.value;
		this.sprite_Hourse.transform.localPosition = new Vector3(x, this.sprite_Hourse.transform.localPosition.y, this.sprite_Hourse.transform.localPosition.z);
		if (this.transportState == EtransportState.InTransport)
		{
			this.label_ButtonStartGPS.text = Text.Get(50007u);
		}
		else
		{
			this.label_ButtonStartGPS.text = Text.Get(50006u);
		}
		// Buttons stay clickable but are greyed when no plays remain; their handlers check
		// IsCanTransport again.
		if (this.IsCanTransport())
		{
			this.sprite_refreshButton.color = Consts.Unity_Color_White;
			this.sprite_transportButton.color = Consts.Unity_Color_White;
		}
		else
		{
			this.sprite_refreshButton.color = Consts.Unity_Color_Gray;
			this.sprite_transportButton.color = Consts.Unity_Color_Gray;
		}
	}

	private bool IsCanTransport()
	{
		return this.transportTimes > 0;
	}

	/// <summary>
	/// Scans the whole table with no early break, so when several rows share currentGoodId the last
	/// one wins. With no match, the out value is a default instance and false is returned.
	/// </summary>
	private bool TryGetSingleTransportData(out SingleTransportData singleTransportData)
	{
		bool result = false;
		singleTransportData = new SingleTransportData();
		for (int i = 0; i < Singleton<Data>.Inst.singleTransportData.Length; i++)
		{
			if (Singleton<Data>.Inst.singleTransportData[i].goodsId == this.currentGoodId)
			{
				result = true;
				singleTransportData = Singleton<Data>.Inst.singleTransportData[i];
			}
		}
		return result;
	}

	/// <summary>
	/// Walks the per-rank counts, subtracting each one it can fully pay for, and returns the index
	/// of the last rank paid. With [5,10,20] and 17: 17-5=12 gives rank 0, 12-10=2 gives rank 1,
	/// 2&lt;20 stops, result 1. If even the first count is not reached, the last index is returned;
	/// an empty list gives -1.
	/// </summary>
	private int GetTransportCurrentRank(uint finishCount)
	{
		int result = 0;
		bool flag = false;
		for (int i = 0; i < this.rankTransportCount.Count; i++)
		{
			if (finishCount >= (uint)this.rankTransportCount[i])
			{
				finishCount -= (uint)this.rankTransportCount[i];
				result = i;
				flag = true;
			}
			else
			{
				break;
			}
		}
		if (!flag)
		{
			result = this.rankTransportCount.Count - 1;
		}
		return result;
	}

	/// <summary>
	/// Sums counts from index 0 through rank inclusive, giving the total completions needed to have
	/// finished that rank; rank 1 with [5,10,20] gives 15.
	/// </summary>
	private uint GetPastAccumulationTransportCount(int rank)
	{
		uint num = 0u;
		int num2 = 0;
		if (this.rankTransportCount.Count > rank)
		{
			num2 = rank;
		}
		else
		{
			num2 = this.rankTransportCount.Count;
		}
		for (int i = 0; i <= num2; i++)
		{
			num += (uint)this.rankTransportCount[i];
		}
		return num;
	}

	/// <summary>
	/// Returns 0 for a rank past the end of the list; callers treat that as no next rank.
	/// </summary>
	private ushort GetTransportRankCount(int rank)
	{
		ushort result = 0;
		if (rank < this.rankTransportCount.Count)
		{
			result = this.rankTransportCount[rank];
		}
		return result;
	}

	/// <summary>
	/// Finds the first index whose count equals this rank's count and returns the rank text stored
	/// at that index. An out-of-range rank looks up count 0, which normally matches nothing and
	/// yields an empty string.
	/// </summary>
	private string GetTransportRankString(int rank)
	{
		string result = string.Empty;
		ushort transportRankCount = this.GetTransportRankCount(rank);
		for (int i = 0; i < this.rankTransportCount.Count; i++)
		{
			if (transportRankCount == this.rankTransportCount[i])
			{
				result = Text.Get(this.rankTransportString[i]);
				break;
			}
		}
		return result;
	}

	private Color32 GetTransportRankColor(int rank)
	{
		switch (rank)
		{
		case 0:
			return new Color32(225, 252, 133, 255);
		case 1:
			return new Color32(250, 227, 36, 255);
		case 2:
			return new Color32(255, 183, 48, 255);
		default:
			return new Color32(255, 216, 61, 255);
		}
	}

	private bool HaveNextTransportRank(int nextRank)
	{
		return nextRank < this.rankTransportCount.Count;
	}

	/// <summary>
	/// Lists, space-separated, every good whose lvNum is at or below the cumulative count through
	/// the given rank, in table order.
	/// </summary>
	private string GetCanTransportGoodsString(int rank)
	{
		string text = string.Empty;
		uint pastAccumulationTransportCount = this.GetPastAccumulationTransportCount(rank);
		for (int i = 0; i < Singleton<Data>.Inst.singleTransportData.Length; i++)
		{
			if (pastAccumulationTransportCount >= Singleton<Data>.Inst.singleTransportData[i].lvNum)
			{
				text = text + Text.Get((uint)Singleton<Data>.Inst.singleTransportData[i].goodsString) + " ";
			}
		}
		return text;
	}

	/// <summary>
	/// Fills the rank info popup with the current rank and its goods. If a further rank exists, its
	/// name and goods are shown too; otherwise the next group is hidden and the max-level text is
	/// shown.
	/// </summary>
	private void SetTransportInfoWindow()
	{
		int num = this.GetTransportCurrentRank(this.transportFinishCount);
		this.label_CurrnetRank.text = this.GetTransportRankString(num);
		this.label_CurrnetTitle.text = Text.Get(38611u);
		this.label_CurrnetGoods.text = this.GetCanTransportGoodsString(num);
		int num2 = num + 1;
		if (this.HaveNextTransportRank(num2))
		{
			this.nextGroup.SetActive(true);
			this.label_NextRank.text = this.GetTransportRankString(num2);
			this.label_NextTitle.text = Text.Get(38612u);
			this.label_NextGoods.text = this.GetCanTransportGoodsString(num2);
			this.label_LvMaxHint.text = string.Empty;
		}
		else
		{
			this.nextGroup.SetActive(false);
			this.label_LvMaxHint.text = Text.Get(38651u);
		}
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIActivity_SingleTransport>();
	}

	public void TransportInfo_OnClick()
	{
		this.SetTransportInfoWindow();
		this.transportWindow.SetActive(true);
	}

	public void TransportInfoClose_OnClick()
	{
		this.transportWindow.SetActive(false);
	}

	/// <summary>
	/// Without a cached price the click only re-sends the price query and shows no dialog, so a
	/// second click is needed after the reply.
	/// </summary>
	public void RefreshGood_OnClick()
	{
		if (!this.IsCanTransport())
		{
			return;
		}
		if (Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.SingleTransPort))
		{
			UIs.OpenWaitUI<UICheckBox>(new object[]
			{
				Text.Get(38588u),
				string.Format(Text.Get(38650u), Singleton<Mall>.Inst.uiConsumer[EUISell.SingleTransPort].nextPrice),
				Text.Get(801u),
				Text.Get(802u),
				string.Empty,
				(UICheckBox.CheckCallback)new UICheckBox.CheckCallback(this.RefreshGood)
			});
		}
		else
		{
			Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]
			{
				EUISell.SingleTransPort
			});
		}
	}

	/// <summary>
	/// The price is re-checked against cash before buying. refreshGoods is set after the consume
	/// request so the next save update plays the refresh effect and no horse animation.
	/// </summary>
	private void RefreshGood(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result == UICheckBox.ECheckResult.Yes)
		{
			int nextPrice = Singleton<Mall>.Inst.uiConsumer[EUISell.SingleTransPort].nextPrice;
			if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, nextPrice, true, null))
			{
				return;
			}
			Singleton<Mall>.Inst.Send_UIConsume(EUISell.SingleTransPort, new UIConsumerParams(this.activityId, 0u), new Mall.UIConsumerCallback(this.BuyRefreshGoods), null, true);
			this.refreshGoods = true;
		}
	}

	/// <summary>
	/// Clears the refresh flag only on a failed purchase of this item; a success keeps it until the
	/// next save update consumes it.
	/// </summary>
	private void BuyRefreshGoods(bool success, EUISell id)
	{
		if (!success && id == EUISell.SingleTransPort)
		{
			this.refreshGoods = false;
		}
	}

	/// <summary>
	/// Blocks item use once the target distance is reached, then shows the held count of item 31035
	/// in the confirmation.
	/// </summary>
	public void UseItem_OnClick()
	{
		SingleTransportData singleTransportData;
		if (!this.TryGetSingleTransportData(out singleTransportData))
		{
			return;
		}
		if (this.transportTotleLength >= singleTransportData.targetLenght)
		{
			UIs.AddCenterMessage(Text.Get(38681u));
			return;
		}
		int itemCount = Singleton<Bag>.Inst.GetItemCount(31035);
		UIs.OpenUI<UICheckBox>(new object[]
		{
			Text.Get(50150u),
			string.Format(Text.Get(50120u), itemCount, 1),
			Text.Get(801u),
			Text.Get(802u),
			string.Empty,
			(UICheckBox.CheckCallback)new UICheckBox.CheckCallback(this.UseItem)
		});
	}

	private void UseItem(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.Yes)
		{
			return;
		}
		SingleTransportData singleTransportData;
		if (!this.TryGetSingleTransportData(out singleTransportData))
		{
			return;
		}
		int itemCount = Singleton<Bag>.Inst.GetItemCount(31035);
		if (itemCount <= 0)
		{
			UIs.AddCenterMessage(Text.Get(50119u));
			return;
		}
		// When current length plus 1000 would pass the target, a second confirmation is required
		// before the item is sent.
		if (this.transportTotleLength + 1000u > singleTransportData.targetLenght)
		{
			UIs.OpenUI<UICheckBox>(new object[]
			{
				Text.Get(50150u),
				Text.Get(38666u),
				Text.Get(801u),
				Text.Get(802u),
				string.Empty,
				(UICheckBox.CheckCallback)new UICheckBox.CheckCallback(this.DoubleCheckUseItem)
			});
			return;
		}
		this.SendUseItem();
	}

	private void DoubleCheckUseItem(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if (result != UICheckBox.ECheckResult.Yes)
		{
			return;
		}
		this.SendUseItem();
	}

    /// <summary>
    /// Takes the first bag entry returned for one unit of item 31035 and sends its use for this
    /// activity. useItem marks the coming save update so the horse animation is skipped.
    /// </summary>
    private void SendUseItem()
    {
        List<TryItemData> list;
        if (!Singleton<Bag>.Inst.Get_TryBagList(31035, 1, out list))
        {
            UIs.AddCenterMessage(Text.Get(50119u));
            return;
        }
        Singleton<Item>.Inst.Send_UseItem((int)list[0].itemNum, (int)list[0].itemId, (int)list[0].bagIndex, (int)list[0].itemIndex, ETransportKind.Activity, (uint)this.activityId, (byte)1);
        this.useItem = true;
    }

	/// <summary>
	/// Requires plays left and location services enabled by the user before starting a GPS read.
	/// </summary>
	public void SingleTransport_OnClick()
	{
		if (!this.IsCanTransport())
		{
			return;
		}
		if (!Input.location.isEnabledByUser)
		{
			UIs.AddCenterMessage(Text.Get(50005u));
			return;
		}
		this.GetLocation();
	}

	public void Goods_OnClick()
	{
		SingleTransportData singleTransportData;
		if (!this.TryGetSingleTransportData(out singleTransportData))
		{
			return;
		}
		// Shows the reward loot preview only when the good's rewardId has loot data; otherwise
		// nothing happens.
		if (Singleton<Data>.Inst.npcLootData.ContainsKey((ushort)singleTransportData.rewardId))
		{
			UIs.OpenPushUI<UIGetItemBox>(new object[]
			{
				string.Format(Text.Get(38689u), singleTransportData.certainlyGetCount),
				string.Empty,
				Singleton<Data>.Inst.npcLootData[(ushort)singleTransportData.rewardId].loot,
				false,
				true
			});
		}
	}

	/// <summary>
	/// Called when the run animation ends. It clears the GPS hint, then opens the event dialog if
	/// an event began and the rank-up dialog if the rank rose.
	/// </summary>
	public void RunHorse_TweenFinish()
	{
		this.sprite_GetGps.gameObject.SetActive(false);
		this.lable_GetGps.text = string.Empty;
		if (this.transportState == EtransportState.InEvent)
		{
			this.OpenCurrentEventWindow();
		}
		if (this.preTransportRank < this.currentTransportRank)
		{
			this.OpenRankUpWindow();
		}
	}

	/// <summary>
	/// The run state picks the callback: while in transport, the reading measures the finish
	/// distance (GPSOver); otherwise it records a start point (GPSStart). Both share GPSFail.
	/// </summary>
	private void GetLocation()
	{
		if (this.transportState == EtransportState.InTransport)
		{
			this.sprite_GetGps.gameObject.SetActive(true);
			this.lable_GetGps.text = Text.Get(50972u);
			base.StartCoroutine(Singleton<Guild>.Inst.GetGps(new Guild.gpsFinish(this.GPSOver), new Guild.gpsFinish(this.GPSFail)));
		}
		else
		{
			this.sprite_GetGps.gameObject.SetActive(true);
			this.lable_GetGps.text = Text.Get(50971u);
			base.StartCoroutine(Singleton<Guild>.Inst.GetGps(new Guild.gpsFinish(this.GPSStart), new Guild.gpsFinish(this.GPSFail)));
		}
	}

	/// <summary>
	/// Stores the start as degrees times 1000, truncated; longitude 121.4737 becomes 121473. The
	/// activity item check must pass before anything is sent.
	/// </summary>
	private void GPSStart(LocationInfo locationInfo)
	{
		this.saveLocationX = (int)(locationInfo.longitude * 1000f);
		this.saveLocationY = (int)(locationInfo.latitude * 1000f);
		List<TryItemData> list;
		if (!Singleton<Activity>.Inst.CheckActivity(this.activityId, true, out list, true, false))
		{
			return;
		}
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(this.activityId);
		// Packet layout, shared with SendGpsOver: activity id, item count as a byte, then
		// bagIndex, itemIndex as a byte, itemId and itemNum per item, then X, Y and distance.
		ClientSocket.sendPacket.Add((byte)list.Count);
		for (int i = 0; i < list.Count; i++)
		{
			ClientSocket.sendPacket.Add(list[i].bagIndex);
			ClientSocket.sendPacket.Add((byte)list[i].itemIndex);
			ClientSocket.sendPacket.Add(list[i].itemId);
			ClientSocket.sendPacket.Add(list[i].itemNum);
		}
		ClientSocket.sendPacket.Add(this.saveLocationX);
		ClientSocket.sendPacket.Add(this.saveLocationY);
		// Distance is 0 for a start request.
		ClientSocket.sendPacket.Add(0);
		ClientSocket.Send(20, 1, ClientSocket.sendPacket, true);
	}

	/// <summary>
	/// Measures distance from the saved start point, capped at the target length, and asks for
	/// confirmation showing the new total. The capped distance goes after the callback in the
	/// dialog arguments; SendGpsOver casts its param back to int as that distance.
	/// </summary>
	private void GPSOver(LocationInfo locationInfo)
	{
		SingleTransportData singleTransportData;
		if (!this.TryGetSingleTransportData(out singleTransportData))
		{
			return;
		}
		int num = (int)Singleton<Guild>.Inst.GetGpsDistance(locationInfo, this.saveLocationX, this.saveLocationY);
		if (num > singleTransportData.targetLenght)
		{
			num = singleTransportData.targetLenght;
		}
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(50007u),
			string.Format(Text.Get(38707u), num + this.transportTotleLength),
			Text.Get(801u),
			Text.Get(802u),
			string.Empty,
			(UICheckBox.CheckCallback)new UICheckBox.CheckCallback(this.SendGpsOver),
			num
		});
	}

	private void SendGpsOver(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		// On Yes, the same packet as GPSStart is sent with the measured distance in the last
		// field; any other answer only clears the GPS hint.
		if (result == UICheckBox.ECheckResult.Yes)
		{
			List<TryItemData> list;
			if (!Singleton<Activity>.Inst.CheckActivity(this.activityId, true, out list, true, false))
			{
				return;
			}
			ClientSocket.sendPacket.Clear();
			ClientSocket.sendPacket.Add(this.activityId);
			ClientSocket.sendPacket.Add((byte)list.Count);
			for (int i = 0; i < list.Count; i++)
			{
				ClientSocket.sendPacket.Add(list[i].bagIndex);
				ClientSocket.sendPacket.Add((byte)list[i].itemIndex);
				ClientSocket.sendPacket.Add(list[i].itemId);
				ClientSocket.sendPacket.Add(list[i].itemNum);
			}
			ClientSocket.sendPacket.Add(this.saveLocationX);
			ClientSocket.sendPacket.Add(this.saveLocationY);
			ClientSocket.sendPacket.Add((int)param);
			ClientSocket.Send(20, 1, ClientSocket.sendPacket, true);
		}
		else
		{
			this.sprite_GetGps.gameObject.SetActive(false);
			this.lable_GetGps.text = string.Empty;
		}
	}

	private void GPSFail(LocationInfo location)
	{
		this.sprite_GetGps.gameObject.SetActive(false);
		this.lable_GetGps.text = string.Empty;
	}

    /// <summary>
    /// Applies a save pushed from the server. The id and plays are stored even when the activity is
    /// missing or not a single transport, but then nothing else is read. The remaining fields must
    /// be read in this exact packet order.
    /// </summary>
    public void UpdataSingleTransportSave(ushort id, byte times, Packet packet)
    {
        this.activityId = id;
        this.transportTimes = times;
        if (!Singleton<Data>.Inst.activityData.ContainsKey(this.activityId) || Singleton<Data>.Inst.activityData[this.activityId].activityKind != EActivity.SingleTransport)
        {
            return;
        }
        // The old rank is taken before transportFinishCount is overwritten, so the before and
        // after ranks can be compared.
        this.preTransportRank = this.GetTransportCurrentRank(this.transportFinishCount);
        this.transportFinishCount = packet.Get<uint>(0u);
        this.transportState = packet.Get<EtransportState>(EtransportState.None);
        this.currentGoodId = packet.Get<ushort>(0);
        this.transportTotleLength = packet.Get<uint>(0u);
        this.saveLocationX = packet.Get<int>(0);
        this.saveLocationY = packet.Get<int>(0);
        this.currentEventId = packet.Get<ushort>(0);
        this.eventParms = packet.Get<uint>(0u);
        this.eventCD = Singleton<Role>.Inst.serverDateTime.AddSeconds(this.eventParms);
        this.currentTransportRank = this.GetTransportCurrentRank(this.transportFinishCount);
        // The horse animation plays only when this update did not come from an item use or
        // refresh. The previous state chooses the start text and sound (None or Rest) or the
        // finish text and sound (InTransport).
        if (UIs.Visible<UIActivity_SingleTransport>() && !this.useItem && !this.refreshGoods)
        {
            switch (this.preTransportState)
            {
                case EtransportState.None:
                case EtransportState.Rest:
                    this.tween_RunHourse.ResetToBeginning();
                    this.tween_RunHourse.PlayForward();
                    this.label_RunHourse.text = Text.Get(50132u);
                    Audio.PlaySound((ushort)21021, null);
                    break;
                case EtransportState.InTransport:
                    this.tween_RunHourse.ResetToBeginning();
                    this.tween_RunHourse.PlayForward();
                    this.label_RunHourse.text = Text.Get(50133u);
                    Audio.PlaySound((ushort)21022, null);
                    break;
            }
        }
        if (UIs.Visible<UIActivity_SingleTransport>() && this.refreshGoods)
        {
            Effect.Play(5109, false, 5, this.sprite_GoodsIcon.transform, Vector3.zero, Vector3.zero);
        }
        // Both action flags are cleared after each update, so they affect only the first update
        // that follows their request.
        this.useItem = false;
        this.refreshGoods = false;
        this.preTransportState = this.transportState;
    }

	private void OpenRankUpWindow()
	{
		UIs.OpenWaitUI<UICheckBox>(new object[]
		{
			Text.Get(38686u),
			Text.Get(38687u),
			Text.Get(801u)
		});
	}

	/// <summary>
	/// Run states stored as bytes in the save packet: idle, running, resting and waiting on a
	/// random event.
	/// </summary>
	private enum EtransportState : byte
	{
		None = 0,
		InTransport = 1,
		Rest = 2,
		InEvent = 3
	}
}
