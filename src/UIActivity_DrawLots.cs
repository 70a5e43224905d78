/*
 * Runs a draw-lots activity panel with three tabs: play, billboard and instructions. InitOpen,
 * UpdateBillBoard and LotteryResult read packet fields in order, fill labels and feed billboard
 * rows to the scroll list through ScrollControllerOnUpdate. A draw goes from Box_OnClick or
 * ReDoLottery to DoLottery, through an optional confirm dialog, to CheckOk_OnClick and a delayed
 * SendGetLot. The server's reply then reaches LotteryResult, which either shakes the box and
 * flashes a currency icon or shows a drawn lot. The flags bLockBox and bSend and the full-screen
 * mask stop a second draw from starting while one is in progress, and timed Invoke calls release
 * them.
 */
using System;
using UnityEngine;

public class UIActivity_DrawLots : UIController
{
    /// <summary>
    /// Values match the result byte that LotteryResult switches on; the code also accepts Money + 1
    /// (that is, 3) as a lot result.
    /// </summary>
    public enum PlayKind : byte
    {
        Gold = 1,
        Money = 2,
    }

    public enum eTab
    {
        Play,
        Billboard,
        Instuction,
    }

    /// <summary>
    /// Must equal the number of eTab values, because UpdateUI indexes mTabGO by the current tab.
    /// </summary>
    private const int TOTAL_TABS = 3;

    public ButtonController tab_Play;
    public ButtonController tab_Billboard;
    public ButtonController tab_Instuction;

    public GameObject[] mTabGO = new GameObject[TOTAL_TABS];

    public UITexture BoxL;
    public UITexture BoxR;

    public GameObject mCheckBox;
    public GameObject mBallot;
    public GameObject mCheckMark;
    public GameObject mLottory;

    public UILabel mLotNo;
    public UILabel mLotType;
    public UILabel mLotTitle;
    public UILabel mLotText;
    public UILabel mLastPlayer;

    public UILabel mMoney;
    public UILabel mCheckContext;

    public UIScrollController mScrollController;
    /// <summary>
    /// Grid of row widgets built once the scroll controller has created its items; it is indexed
    /// [line, item] and matches that grid's size.
    /// </summary>
    public DrawLotsController[,] mDrawLotsController;

    /// <summary>
    /// Selects between the two play kinds everywhere: packet kind byte 1 or 2, currency check,
    /// textures, instruction text and currency caption.
    /// </summary>
    public bool bGold = false;
    /// <summary>
    /// When set, DoLottery skips the confirm dialog and goes straight to CheckOk_OnClick;
    /// CheckToday_OnClick toggles it.
    /// </summary>
    private bool mToday = false;
    private eTab currentTab;
    private DrarLotsBillBoard[] mDrawLotsBillBoard;
    /// <summary>
    /// Cost of one draw, read from the opening packet; it is shown in the confirm text, checked
    /// against the player's balance and sent with the consume request.
    /// </summary>
    private uint mBetMoney;
    public UInt16 mActivityID;
    public UITexture mSmallLot;
    public UITexture mBigLot;
    public UITexture mGoldTexture;
    public UITexture mGoldSTexture;
    public TweenAlpha mGoldAlpha;
    public TweenScale mGoldScale;
    public UITexture mMoneyTexture;
    public UITexture mMoneySTexture;
    public TweenAlpha mMoneyAlpha;
    public TweenScale mMoneyScale;
    public GameObject mDownLots;
    public TweenPosition mDownPos;
    public TweenAlpha mDownAlpha;
    public TweenPosition mBoxPos;
    public TweenRotation mBoxRot;
    public UITexture mLightTexture;
    public GameObject mLight;
    public TweenColor mLightColor;
    public TweenAlpha mLightAlpha;
    public TweenScale mLightScale;
    public TweenRotation mLightRot;
    public UILabel mInstuctionText;
    public TweenPosition mLotPos;
    public TweenAlpha mLotAlpha;
    public GameObject mMask;
    /// <summary>
    /// Set from the moment a draw request is scheduled until LotteryResult arrives, so only one
    /// request is pending at a time.
    /// </summary>
    public bool bSend = false;
    /// <summary>
    /// Blocks box clicks while a draw is running; CheckClose_OnClick, a failed price check,
    /// UnlockBox and HideMoneyTexture clear it.
    /// </summary>
    public bool bLockBox = false;

    protected override void OnLoadComplete()
    {
        // These indices are the values that SubTab_OnClick receives and casts to eTab.
        tab_Play.index = 0;
        tab_Billboard.index = 1;
        tab_Instuction.index = 2;

        // The callback must be set before Initialize so that the item grid is captured when the
        // controller builds it.
        mScrollController.OnInitializeEnd = new DragItemControllerInitEnd(ScrollConutrollerOnInit);
        mScrollController.Initialize();

    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {

        // Every popup, animation and the mask start hidden, so a panel closed mid-draw does not
        // reopen in a half-finished state.
        mCheckBox.SetActive(false);
        mCheckMark.SetActive(false);
        mLottory.SetActive(false);
        mDownLots.SetActive(false);
        mLight.SetActive(false);
        mMask.SetActive(false);
        SetTexture();
        UnlockBox();

        currentTab = eTab.Play;
        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    void ScrollConutrollerOnInit(GameObject[,] item)
    {
        mDrawLotsController = new DrawLotsController[item.GetLength(0), item.GetLength(1)];
        for (int i = 0; i < item.GetLength(0); i++)
        {
            for (int j = 0; j < item.GetLength(1); j++)
            {
                // Each scroll item is expected to have a child named Item that carries the
                // DrawLotsController.
                mDrawLotsController[i, j] = item[i, j].transform.FindChild("Item").GetComponent<DrawLotsController>();
            }
        }
    }

    bool ScrollControllerOnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (lineIndex < 0 || lineIndex >= mDrawLotsController.GetLength(0)) return false;
        if (itemIndex < 0 || itemIndex >= mDrawLotsController.GetLength(1)) return false;
        // Returns false when there is no billboard data or dataIndex is past the end; for example,
        // with 3 rows, dataIndex 3 fails because 3 - 1 < 3.
        if (mDrawLotsBillBoard == null || mDrawLotsBillBoard.Length - 1 < dataIndex || mDrawLotsBillBoard.Length == 0) return false;
        mDrawLotsController[lineIndex, itemIndex].label_th.text = string.Format(Text.Get(38558), mDrawLotsBillBoard[dataIndex].no.ToString(), mDrawLotsBillBoard[dataIndex].name);
        // Both branches use the same format and differ only in the currency caption that bGold
        // selects.
        mDrawLotsController[lineIndex, itemIndex].label_Money.text = bGold ? string.Format(Text.Get(38559), mDrawLotsBillBoard[dataIndex].money, Text.Get(1015)) : string.Format(Text.Get(38559), mDrawLotsBillBoard[dataIndex].money, Text.Get(1014));

        return true;
    }

    protected override bool OnCloseUI(object[] paramList)
    {

        return base.OnCloseUI(paramList);
    }

    public void SubTab_OnClick(uint index)
    {
        // Clicking the active tab does nothing; otherwise the new tab is stored before any reply
        // comes back.
        if ((uint)currentTab == index) return;
        currentTab = (eTab)index;

        // The billboard tab is not drawn here: it asks the server for rows, and UpdateBillBoard
        // redraws the panel when the reply arrives. The first row's no is sent, or 0 when there
        // are no rows.
        if (index == (uint)eTab.Billboard)
        {
            uint activityID = GUtil.CheckIndex<DrarLotsBillBoard>(mDrawLotsBillBoard, 0) ? mDrawLotsBillBoard[0].no : 0;
            ClientSocket.sendPacket.Clear();
            if (bGold)
            {
                ClientSocket.sendPacket.Add((byte)1);
            }
            else
            {
                ClientSocket.sendPacket.Add((byte)2);
            }
            ClientSocket.sendPacket.Add(activityID);
            ClientSocket.Send((byte)22, (byte)25, ClientSocket.sendPacket, true);
        }
        else
        {
            UpdateUI();
        }
    }

    public void CloseUI()
    {
        UIs.CloseUI<UIActivity_DrawLots>();
    }

    public void Box_OnClick()
    {
        if (bLockBox) return;
        bLockBox = true;
        DoLottery();
    }

    /// <summary>
    /// Hides the previous lot before starting the same draw flow as a box click.
    /// </summary>
    public void ReDoLottery()
    {
        if (bLockBox) return;
        bLockBox = true;
        mLottory.SetActive(false);
        DoLottery();
    }

    void DoLottery()
    {
        // The mask stays up until the draw ends or the confirm dialog is cancelled.
        mMask.SetActive(true);
        if (!mToday)
        {
            mCheckBox.SetActive(true);
            mCheckContext.text = bGold ? string.Format(Text.Get(38552), mBetMoney, Text.Get(1015)) : string.Format(Text.Get(38552), mBetMoney, Text.Get(1014));
        }
        else
        {
            CheckOk_OnClick();
        }
    }

    public void LotClose_OnClick()
    {
        mLottory.SetActive(false);
    }

    public void CheckToday_OnClick()
    {
        mToday = !mToday;
        mCheckMark.SetActive(mToday);
    }

    public void CheckClose_OnClick()
    {
        bLockBox = false;
        mMask.SetActive(false);
        mCheckBox.SetActive(false);
    }

    public void CheckOk_OnClick()
    {
        mCheckBox.SetActive(false);
        ECurrency et = bGold ? ECurrency.Cash : ECurrency.Money;
        // When the balance is too low, the lock and the mask are released so the player can try
        // again.
        if (!Singleton<Role>.Inst.CheckPrice(et, (int)mBetMoney, true, null))
        {
            bLockBox = false;
            mMask.SetActive(false);
            return;
        }
        if (bSend) return;
        bSend = true;
        ShowDownLot();
        mLottory.SetActive(false);
        // The one-second delay lets the falling-lot animation play before the request goes out.
        Invoke("SendGetLot", 1f);
    }

    void ShowDownLot()
    {
        mMask.SetActive(true);
        mDownLots.SetActive(true);
        mDownAlpha.ResetToBeginning();
        mDownAlpha.PlayForward();
        mDownPos.ResetToBeginning();
        mDownPos.PlayForward();
    }

    /// <summary>
    /// Builds a consume request from the bet amount and the sell-data currency for the active kind,
    /// and clears the mall's consumer callback before sending.
    /// </summary>
    public void SendUIConsumer()
    {
        ClientSocket.sendPacket.Clear();
        if (bGold)
        {
            ClientSocket.sendPacket.Add((byte)71);
            ClientSocket.sendPacket.Add((byte)Singleton<Data>.Inst.uiSellData[EUISell.DrawLotsGold].currency);

        }
        else
        {
            ClientSocket.sendPacket.Add((byte)72);
            ClientSocket.sendPacket.Add((byte)Singleton<Data>.Inst.uiSellData[EUISell.DrawLotsMoney].currency);
        }
        ClientSocket.sendPacket.Add(mBetMoney);
        Singleton<Mall>.Inst.uiConsumerCallback = null;
        ClientSocket.Send((byte)5, (byte)90, ClientSocket.sendPacket, true);
    }

    public void SendGetLot()
    {
        // SendUIConsumer uses the shared send buffer too, so the buffer is cleared and rebuilt
        // only after that request has been sent.
        SendUIConsumer();
        ClientSocket.sendPacket.Clear();
        if (bGold)
        {
            ClientSocket.sendPacket.Add((byte)1);
        }
        else
        {
            ClientSocket.sendPacket.Add((byte)2);
        }
        ClientSocket.Send((byte)22, (byte)24, ClientSocket.sendPacket, true);
        // The mask is lifted now; LotteryResult raises it again for the box-shake path.
        mMask.SetActive(false);
    }

    public void ShowLottery(byte id)
    {
        // Ignores lot ids outside drawLotsData, so no lot popup appears and the box stays locked.
        if (!GUtil.CheckIndex<DrawLotsData>(Singleton<Data>.Inst.drawLotsData, (int)id)) return;

        mLotPos.ResetToBeginning();
        mLotPos.PlayForward();
        mLotAlpha.ResetToBeginning();
        mLotAlpha.PlayForward();

        mLottory.SetActive(true);

        // A lot's text is split on the full-width semicolon into number, type, title and body; any
        // missing part shows as empty.
        string[] lotArray = Singleton<Data>.Inst.drawLotsData[id].Context.Split('；');
        mLotNo.text = GUtil.CheckIndex<string>(lotArray, 0) ? lotArray[0] : string.Empty;
        mLotType.text = GUtil.CheckIndex<string>(lotArray, 1) ? lotArray[1] : string.Empty;
        mLotTitle.text = GUtil.CheckIndex<string>(lotArray, 2) ? lotArray[2] : string.Empty;
        mLotText.text = GUtil.CheckIndex<string>(lotArray, 3) ? lotArray[3] : string.Empty;

        // The box unlocks 0.7 seconds after the lot appears.
        Invoke("UnlockBox", 0.7f);
    }

    void UnlockBox()
    {
        bLockBox = false;
    }

    void UpdateUI()
    {

        tab_Play.sprite_Choice.color = currentTab == eTab.Play ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        tab_Play.label_Caption.color = currentTab == eTab.Play ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tab_Billboard.sprite_Choice.color = currentTab == eTab.Billboard ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        tab_Billboard.label_Caption.color = currentTab == eTab.Billboard ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        tab_Instuction.sprite_Choice.color = currentTab == eTab.Instuction ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        tab_Instuction.label_Caption.color = currentTab == eTab.Instuction ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;


        // Hides every tab page and then shows only the one for currentTab; the list then scrolls
        // back to its top.
        for (int i = 0; i < mTabGO.Length; i++)
        {
            mTabGO[i].SetActive(false);
        }
        mTabGO[(int)currentTab].SetActive(true);
        mScrollController.Refresh();
        mScrollController.UpdateTo(0, 0);
    }

    void SetTexture()
    {
        TextureManager.Load("tum_tab_c", BoxL);
        TextureManager.Load("tum_tab_c", BoxR);
        TextureManager.Load("store_pap", mSmallLot);
        TextureManager.Load("store_pap", mBigLot);
        TextureManager.Load("h0069-3", mLightTexture);
        if (bGold)
        {
            TextureManager.Load("Drawlots_2", mGoldTexture);
            TextureManager.Load("Drawlots_2", mGoldSTexture);
            mInstuctionText.text = Text.Get(38676);
        }
        else
        {
            TextureManager.Load("Drawlots_1", mMoneyTexture);
            TextureManager.Load("Drawlots_1", mMoneySTexture);
            mInstuctionText.text = Text.Get(38560);
        }
        // Also resets the icon, light and lock state, so opening the panel always starts idle.
        HideMoneyTexture();
    }

    void HideMoneyTexture()
    {
        mGoldSTexture.gameObject.SetActive(false);
        mGoldTexture.gameObject.SetActive(false);
        mMoneyTexture.gameObject.SetActive(false);
        mMoneySTexture.gameObject.SetActive(false);
        mLight.SetActive(false);
        mMask.SetActive(false);
        UnlockBox();

    }

    public void ShowBoxShake()
    {
        mMask.SetActive(true);
        mBoxPos.ResetToBeginning();
        mBoxPos.PlayForward();
        mBoxRot.ResetToBeginning();
        mBoxRot.PlayForward();
        // The currency icon appears 1.5 seconds later, after the box animation, and
        // HideMoneyTexture unlocks the box 2 seconds after that.
        Invoke("ShowGoldOrMoney", 1.5f);
    }

    void ShowGoldOrMoney()
    {
        if (bGold)
        {
            mGoldSTexture.gameObject.SetActive(true);
            mGoldTexture.gameObject.SetActive(true);
            mGoldAlpha.ResetToBeginning();
            mGoldScale.ResetToBeginning();
            mGoldAlpha.PlayForward();
            mGoldScale.PlayForward();
        }
        else
        {
            mMoneyTexture.gameObject.SetActive(true);
            mMoneySTexture.gameObject.SetActive(true);
            mMoneyAlpha.ResetToBeginning();
            mMoneyScale.ResetToBeginning();
            mMoneyAlpha.PlayForward();
            mMoneyScale.PlayForward();
        }
        ShowLight();
        Invoke("HideMoneyTexture", 2f);
    }

    void ShowLight()
    {
        mLight.SetActive(true);
        mLightAlpha.ResetToBeginning();
        mLightAlpha.PlayForward();
        mLightColor.ResetToBeginning();
        mLightColor.PlayForward();
        mLightRot.ResetToBeginning();
        mLightRot.PlayForward();
        mLightScale.ResetToBeginning();
        mLightScale.PlayForward();
    }

    /// <summary>
    /// Fields must be read in this order: kind, bet, current balance, then the billboard block. A
    /// kind of 1 picks one currency caption; any other value picks the other.
    /// </summary>
    public void InitOpen(Packet packet)
    {
        byte kind = packet.Get<byte>(0);
        mBetMoney = packet.Get<UInt32>(0);
        uint myMoneyOrGold = packet.Get<UInt32>(0);
        mMoney.text = kind == 1 ? string.Format(Text.Get(38550), myMoneyOrGold, Text.Get(1015)) : string.Format(Text.Get(38550), myMoneyOrGold, Text.Get(1014));
        ResetBillboard(packet);
        // Only opens the panel if it is not already visible, so a repeat packet just refreshes the
        // data.
        if (!UIs.Visible<UIActivity_DrawLots>()) UIs.OpenUI<UIActivity_DrawLots>();
    }

    public void LotteryResult(Packet packet)
    {
        // Cleared before parsing, so the next draw can be requested whatever the result value is.
        bSend = false;
        byte kind = packet.Get<byte>(0);
        byte Res = packet.Get<byte>(0);

        switch (Res)
        {
            // Result 1: one value is skipped, the local player is shown as the latest player, the
            // balance is updated, and the box-shake sequence runs.
            case (byte)PlayKind.Gold:
                packet.Get<UInt32>(0);
                mLastPlayer.text = string.Format(Text.Get(38549), Singleton<Role>.Inst.appearanceData.name);
                UInt32 MyMoneyOrGold = packet.Get<UInt32>(0);
                mMoney.text = kind == 1 ? string.Format(Text.Get(38550), MyMoneyOrGold, Text.Get(1015)) : string.Format(Text.Get(38550), MyMoneyOrGold, Text.Get(1014));
                ShowBoxShake();
                break;
            case (byte)PlayKind.Money:
            case (byte)PlayKind.Money + 1:
                byte id = packet.Get<byte>(0);
                // Server lot ids start at 1 and the table is indexed from 0; id 3 gives index 2,
                // and id 0 gives -1, which Max clamps to 0.
                ShowLottery((byte)Mathf.Max(id - 1, 0));
                packet.Get<UInt32>(0);
                MyMoneyOrGold = packet.Get<UInt32>(0);
                mMoney.text = kind == 1 ? string.Format(Text.Get(38550), MyMoneyOrGold, Text.Get(1015)) : string.Format(Text.Get(38550), MyMoneyOrGold, Text.Get(1014));
                break;
        }
    }

    public void UpdateBillBoard(Packet packet)
    {
        UpdateUI();

        // The first byte is skipped; the billboard rows are reread only when the next byte equals
        // 2, but the tab is redrawn either way.
        packet.Get<byte>(0);
        byte count = packet.Get<byte>(0);
        if (count == 2)
        {
            ResetBillboard(packet);
        }
    }

    void ResetBillboard(Packet packet)
    {
        // Replaces the whole billboard with count rows read in order; a count of 0 leaves an empty
        // array and clears the latest-player label.
        byte count = packet.Get<byte>(0);
        mDrawLotsBillBoard = new DrarLotsBillBoard[count];
        if (count > 0)
        {
            for (int i = 0; i < count; i++)
            {
                mDrawLotsBillBoard[i] = packet.Get<DrarLotsBillBoard>(new DrarLotsBillBoard());
            }
        }
        mLastPlayer.text = GUtil.CheckIndex<DrarLotsBillBoard>(mDrawLotsBillBoard, 0) ? string.Format(Text.Get(38549), mDrawLotsBillBoard[0].name) : string.Empty;
        // The row callback is only attached once billboard data exists, which
        // ScrollControllerOnUpdate also checks.
        mScrollController.OnItemUpdate = new DragItemUpdateProc(ScrollControllerOnUpdate);
        UpdateUI();
    }
}
