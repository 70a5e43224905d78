/*
 * Runs a scratch-card reward window in town. A static coroutine opens it once no sequence or
 * blocking window is showing, and a swinging card waits for a click. The click asks the server for
 * the prize, and SetData then lays out nine cells around that prize under a scratchable cover.
 * When the scratcher reports its end, or SkipToEnd fires, OnShowReuslt reveals the win, recolors
 * matching cells and notifies the server. Closing the window and the login and daily resets
 * schedule SendCanOpenUI on a town timer after a random delay, guarded by the static isFull and
 * isSet flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIScratch : UIController
{
    #region 原始参数内容

    public UIPanel[] panels;
    public GameObject swingCardRootObj;
    public GameObject scratchRootObj;
    public GameObject exitButton;
    public GameObject autoScratchButton;
    public GameObject backgroundObject;
    /// <summary>
    /// Set by SkipToEnd so a second press can't queue another skip; cleared on each open.
    /// </summary>
    private bool isSkip;

    public UITextureScracher scrachter;
    public UISpriteSwinger swinger;
    public UILabel label_ResultInfo;
    public UILabel label_ResultMoney;
    public UILabel label_CenterMessage;
    /// <summary>
    /// Nine entries, one per card cell; the index matches showResultDataAy as built by
    /// GetResultDatas.
    /// </summary>
    public UILabel[] label_ScratchContent = new UILabel[9];
    public UISprite[] sprite_ScratchContent = new UISprite[9];
    public UITexture Scrach_Top;
    public UITexture Scrach_Base;
    public UITexture Scrach_Card;

    /// <summary>
    /// Disabled on open and played forward when the result is shown; see ControlTweens.
    /// </summary>
    public TweenRotation[] tweenRotations;

    /// <summary>
    /// Sprite names for cells whose item id equals gold_ItemId or sliver_ItemId; these come from
    /// the common atlas instead of the reward's own.
    /// </summary>
    public string sliverName = "Main_money01";
    public string goldName = "Main_money02";

    public Vector3 effect_Scale = new Vector3(4f, 3.2f, 4f);
    public Color text_Red = new Color(229f / 255f, 86f / 255f, 86f / 255f, 1f);
    public Color text_Edge_Red = new Color(159f / 255f, 40f / 255f, 40f / 255f, 1f);
    public Color text_Yellow = new Color(213f / 255f, 194f / 255f, 143f / 255f, 1f);
    public Color text_Edge_Yellow = new Color(114f / 255f, 74f / 255f, 37f / 255f, 1f);
    public Color text_Gray = new Color(150f / 255f, 150f / 255f, 150f / 255f, 1);
    public Color text_Edge_Gray = new Color(20f / 255f, 10f / 255f, 5f / 255f, 1f);
    public Color text_Black = new Color(20f / 255f, 10f / 255f, 5f / 255f, 1f);
    public Color text_Edge_Black = new Color(234f / 255f, 229 / 255f, 214 / 255f, 1f);
    public Color text_Blue = new Color(35 / 255f, 60 / 255f, 110 / 255f, 1f);
    public Color text_Edge_Blue = new Color(234f / 255f, 229 / 255f, 214 / 255f, 1f);
    public Color text_InfoRed = new Color(229f / 255f, 85f / 255f, 85f / 255f, 1f);
    public Color text_Edge_InfoRed = new Color(134f / 255f, 25f / 255f, 25f / 255f, 1f);
    public Color text_BingoRed = new Color(229f / 255f, 85f / 255f, 85f / 255f, 1f);
    public Color text_Edge_BingoRed = new Color(234f / 255f, 229 / 255f, 214 / 255f, 1f);

    /// <summary>
    /// Seconds the opening message stays; also set as the duration of its TweenAlpha, so the fade
    /// and the hide take the same time.
    /// </summary>
    public float center_MessgeTime = 3f;

    #endregion 原始参数内容

    /// <summary>
    /// Bounds for the random delay, multiplied by 60 in RandomTimeSend; OnOpenUI clamps both to at
    /// least 1.
    /// </summary>
    public int max_Random_Time = 1;
    public int min_Random_Time = 1;
    /// <summary>
    /// Last random delay handed to StageTimer.
    /// </summary>
    private double triggerTime = 1d;
    /// <summary>
    /// Key into Data.Inst.luckyBagData for the table that prize lookup and filler cells use.
    /// </summary>
    private ushort bagId = 12016;

    /// <summary>
    /// Percent chance: Random.Range(0, 100) below 20 gives a doubled layout.
    /// </summary>
    private const int double_Rate = 20;
    /// <summary>
    /// Item ids that get the fixed gold or sliver sprite in SetScrachContent.
    /// </summary>
    private const ushort gold_ItemId = 65402;
    private const ushort sliver_ItemId = 65401;

    /// <summary>
    /// Requests both card textures asynchronously; the callbacks may run after the window is gone,
    /// hence their null checks.
    /// </summary>
    void LoadTexture()
    {
        TextureManager.Load("ticket_top", TopCallBack, null);
        TextureManager.Load("ticket_base", BaseCallBack, null);
    }

    void BaseCallBack(Texture texture, object parameter)
    {
        if (texture == null) return;

        //回调时，可能已经把UItextureScratch销毁了，加保护判断
        if (Scrach_Base == null) return;
        Scrach_Base.mainTexture = texture;
    }

    /// <summary>
    /// The top texture is the scratch cover: it is handed to the scratcher as a Texture2D and Init
    /// runs only after it is set.
    /// </summary>
    void TopCallBack(Texture texture, object parameter)
    {
        if (texture == null) return;

        //回调时，可能已经把UItextureScratch销毁了，加保护判断
        if (Scrach_Top == null) return;
        scrachter.oriTexture = texture as Texture2D;
        scrachter.Init();
    }

    /// <summary>
    /// true enables and plays every non-null tween forward; false only disables the components,
    /// leaving each rotation where it stopped.
    /// </summary>
    private void ControlTweens(bool isMove)
    {
        if (tweenRotations == null || tweenRotations.Length <= 0)
        {
            return;
        }

        for (int i_Temp = 0; i_Temp < tweenRotations.Length; i_Temp++)
        {
            var tweenRotation_Temp = tweenRotations[i_Temp];
            if (!tweenRotation_Temp)
            {
                continue;
            }

            if (isMove)
            {
                tweenRotation_Temp.enabled = true;
                tweenRotation_Temp.PlayForward();
            }
            else
            {
                tweenRotation_Temp.enabled = false;
            }
        }
    }

    /// <summary>
    /// bingoData gets a placeholder with a two-slot parameters array, so prize data exists before
    /// SetData replaces it.
    /// </summary>
    protected override void OnLoadComplete()
    {
        base.OnLoadComplete();
        havePrevious = false;
        scrachter.uiCamera = UICamera.currentCamera;
        label_CenterMessage.gameObject.SetActive(false);
        bingoData = new RewardData();
        bingoData.parameters = new uint[2];
    }
    /// <summary>
    /// Every close schedules the next reopen request; RandomTimeSend does nothing when isFull is
    /// set or a teach lock is active.
    /// </summary>
    protected override bool OnCloseUI(params object[] paramList)
    {
        RandomTimeSend();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Restores full opacity on every panel and re-enables the card texture for each open.
    /// </summary>
    void ResetAlpha()
    {
        if (panels != null && panels.Length > 0)
        {
            for (int i = 0; i < panels.Length; i++)
            {
                panels[i].alpha = 1;
            }
        }

        Scrach_Card.enabled = true;
        Scrach_Card.alpha = 1;
    }

    /// <summary>
    /// Order: textures requested, view reset, delay bounds clamped, intro message shown, both roots
    /// hidden, the scratcher's end callback pointed at OnShowReuslt (SkipToEnd clears it), buttons
    /// set to the unfinished state, tweens stopped; SwingCard follows 2 seconds later.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        LoadTexture();
        ResetAlpha();

        min_Random_Time = Mathf.Max(1, min_Random_Time);
        max_Random_Time = Mathf.Max(1, max_Random_Time);
        ShowAppearCenterMsg();
        swingCardRootObj.SetActive(false);
        scratchRootObj.SetActive(false);
        scrachter.EndInvoke = OnShowReuslt;
        ControlButton(false);
        ControlTweens(false);
        isSkip = false;
        Invoke("SwingCard", 2f);
    }

    /// <summary>
    /// Kept so DailyReset can stop an open that is still waiting.
    /// </summary>
    private static CoroutineMgr.CoroutineEx openCoroutine;
    public static void OpenUI()
    {
        openCoroutine = CoroutineMgr.StartCoroutineEx(Open());
    }

    /// <summary>
    /// Polls once a frame until no sequence plays and none of the listed windows is visible. It
    /// then opens the window only when the stage is Town, so a request finishing elsewhere is
    /// dropped.
    /// </summary>
    static IEnumerator Open()
    {
        while (SquencerMgr.IsPlaying) yield return null;
        while (UIs.Visible<UIWaiting>()
            || UIs.Visible<UIActivity_DropCup>()
            || UIs.Visible<UIActivity_Feast>()
            || UIs.Visible<UIActivity_OOXX>()
            )
            yield return null;
        if (Stage.Inst.kind == EStage.Town) UIs.OpenUI<UIScratch>();
        openCoroutine = null;
    }

    /// <summary>
    /// Shows the swinging card; a click on it goes to OnClickSwingingCard.
    /// </summary>
    public void SwingCard()
    {
        swingCardRootObj.SetActive(true);
        swinger.ClickInvoke = OnClickSwingingCard;
        swinger.StartSwing();
    }

    /// <summary>
    /// Stores the prize, shows the scratch area with effect 5008 on the scratcher (stopped in
    /// OnShowReuslt) and stops the player. It then builds the nine cells and draws them and the
    /// result text in their unrevealed state.
    /// </summary>
    public void SetData(RewardData rewardData)
    {
        bingoData = rewardData;
        scratchRootObj.SetActive(true);
        Effect.Play(5008, true, 5, effect_Scale, scrachter.transform);

        if (Stage.Inst.player)
            Stage.Inst.player.StopMove();
        showResultDataAy = GetResultDatas();
        UpdateScratchContent(false);
        UpdateResultInfo(false);
    }

    /// <summary>
    /// true shows exit and hides auto-scratch, false the reverse, so exactly one of the two is
    /// active.
    /// </summary>
    public void ControlButton(bool isFinish)
    {
        exitButton.SetActive(isFinish);
        autoScratchButton.SetActive(!isFinish);
    }

    public void OnExitButtonClick()
    {
        UIs.CloseUI<UIScratch>();
    }

    /// <summary>
    /// Asks the server for the prize; the card is hidden at once, while the scratch area only
    /// appears when SetData runs.
    /// </summary>
    public void OnClickSwingingCard()
    {
        SendGetBingoData();

        if (Stage.Inst.player)
            Stage.Inst.player.StopMove();
        swingCardRootObj.SetActive(false);
    }

    /// <summary>
    /// Reached from the scratcher's EndInvoke or from SkipToEnd's delayed Invoke. It stops the
    /// scratch effect, starts the tweens, redraws cells and result text in revealed form, swaps to
    /// the exit button and sends NoticeUnBindedGetReward.
    /// </summary>
    public void OnShowReuslt()
    {
        Effect.Stop(5008);
        ControlTweens(true);
        UpdateScratchContent(true);
        UpdateResultInfo(true);
        ControlButton(true);
        ClientSocket.Send(protocol.MsgID, (byte)ECityMessageType.NoticeUnBindedGetReward);
    }

    //通知服务器可以开启(不需要参数)
    public void SendCanOpenUI()
    {
        if (!UIs.Visible<UITeach>())
        {
            ClientSocket.Send(protocol.MsgID, (byte)ECityMessageType.NoticeUnBindedCanOpen);
        }
        else
        {
            StageTimer.SetDelegate(SendCanOpenUI, 5f, EStage.Town);
        }
    }

    /// <summary>
    /// Cancels any pending timed call, then sends at once, or starts retrying if teach is visible.
    /// </summary>
    public void ForceTriggerSendCanOpen()
    {
        StageTimer.DeleteDelegate(SendCanOpenUI);
        SendCanOpenUI();
    }

    //获取随机奖励信息，触发UIScratch得到奖励（不携带参数）
    public void SendGetBingoData()
    {
        ClientSocket.Send(protocol.MsgID, (byte)ECityMessageType.GetUnBindedBingoInfo);
    }

    #region 全局流程控制

    /// <summary>
    /// Clears both flags and, when the window instance exists, schedules a fresh reopen.
    /// </summary>
    public static void LoginReset()
    {
        isFull = false;
        isSet = false;
        UIScratch ui_Temp = UIs.GetUI<UIScratch>();
        if (ui_Temp)
        {
            ui_Temp.RandomTimeSendStage();
        }
    }

    /// <summary>
    /// Always stops a waiting open. Only when isFull was set are both flags cleared and a new
    /// schedule made; otherwise isSet is left as it is.
    /// </summary>
    public static void DailyReset()
    {
        if (openCoroutine != null && openCoroutine.IsRunning)
            openCoroutine.Stop();

        if (isFull)
        {
            isFull = false;
            isSet = false;

            UIScratch ui_Temp = UIs.GetUI<UIScratch>();
            ui_Temp.RandomTimeSendStage();
        }
        else
        {
            isFull = false;
        }
    }
    /// <summary>
    /// After a successful schedule isSet stays true, so later calls do nothing until LoginReset or
    /// DailyReset clears it.
    /// </summary>
    public void RandomTimeSendStage()
    {
        if (!isSet)
        {
            bool IsSetance_Temp = RandomTimeSend();
            if (IsSetance_Temp)
            {
                isSet = true;
            }
        }
    }

    /// <summary>
    /// Static and shared; while isFull is true RandomTimeSend schedules nothing, and the resets
    /// here are what clear it.
    /// </summary>
    public static bool isFull = false;
    public static bool isSet = false;
    /// <summary>
    /// Random.Range over ints excludes the upper bound: min 1 and max 3 give a delay of 60 to 179,
    /// and equal bounds give exactly 60 times that value. Returns true only when a timer was set.
    /// </summary>
    public bool RandomTimeSend()
    {
        if (!isFull && !Teach.Inst.IsTeachLock())
        {
            triggerTime = Random.Range(60 * min_Random_Time, 60 * max_Random_Time);
            StageTimer.SetDelegate(SendCanOpenUI, triggerTime, EStage.Town);
            return true;
        }

        return false;
    }

    #endregion 全局流程控制

    #region 界面相关

    /// <summary>
    /// Restarts every tween on the center label from its start and matches the alpha tween's length
    /// to center_MessgeTime. It then shows text 38307 and hides the label after that same time.
    /// </summary>
    public void ShowAppearCenterMsg()
    {
        UITweener[] tweeners_Temp = label_CenterMessage.GetComponents<UITweener>();
        foreach (var tweener in tweeners_Temp)
        {
            TweenAlpha alpha_Temp = tweener as TweenAlpha;
            if (alpha_Temp)
            {
                tweener.duration = center_MessgeTime;
            }
            tweener.ResetToBeginning();
            tweener.PlayForward();
        }
        label_CenterMessage.text = Text.Get(38307);
        label_CenterMessage.gameObject.SetActive(true);
        Invoke("CloseCenterMsg", center_MessgeTime);
    }

    public void CloseCenterMsg()
    {
        label_CenterMessage.gameObject.SetActive(false);
    }

    /// <summary>
    /// Before reveal it shows fixed prompt texts. After reveal it shows the prize: Money and Cash
    /// put the count before the item name, other kinds put name, a space, then the count. An item
    /// id missing from itemData shows only the count.
    /// </summary>
    public void UpdateResultInfo(bool isShowResult)
    {
        if (isShowResult)
        {
            label_ResultInfo.text = Text.Get(38313);
            label_ResultInfo.color = text_InfoRed;
            label_ResultInfo.effectColor = text_Edge_Red;
            if (Data.Inst.itemData.ContainsKey(bingoData.itemId))
            {
                Effect.Play(5109, false, 5, Vector3.one, label_ResultMoney.transform);
                if (bingoData.kind == EReward.Money || bingoData.kind == EReward.Cash)
                {
                    label_ResultMoney.text = bingoData.stackCount.ToString() + Function.GetItemName(bingoData.itemId);
                }
                else
                {
                    label_ResultMoney.text = Function.GetItemName(bingoData.itemId)
                   + " " + bingoData.stackCount.ToString();
                }
            }
            else
            {
                label_ResultMoney.text = bingoData.stackCount.ToString();
            }
            label_ResultMoney.color = text_BingoRed;
            label_ResultMoney.effectColor = text_Edge_BingoRed;
        }
        else
        {
            label_ResultInfo.text = Text.Get(38309);
            label_ResultInfo.color = text_Black;
            label_ResultInfo.effectColor = text_Edge_Black;
            label_ResultMoney.text = Text.Get(38310);
            label_ResultMoney.color = text_Blue;
            label_ResultMoney.effectColor = text_Edge_Blue;
        }
    }

    /// <summary>
    /// Draws each cell from showResultDataAy, which SetData fills.
    /// </summary>
    public void UpdateScratchContent(bool bingoShow)
    {
        for (int i_Temp = 0; i_Temp < showResultDataAy.Length; i_Temp++)
        {
            SetScrachContent(i_Temp, showResultDataAy[i_Temp], bingoShow);
        }
    }

    /// <summary>
    /// A cell counts as the prize when kind, stackCount, itemId and spriteName all equal
    /// bingoData's.
    /// </summary>
    private void SetScrachContent(int index, RewardData data, bool showBingo)
    {
        bool isBingo_Temp = data.kind.Equals(bingoData.kind) && data.stackCount.Equals(bingoData.stackCount)
            && data.itemId.Equals(bingoData.itemId) && data.spriteName.Equals(bingoData.spriteName);

        bool isAchieve_Temp = data.kind == EReward.Achieve;

        // The Achieve cell is the doubling marker: it shows X2 and gets no sprite.
        if (isAchieve_Temp)
        {
            label_ScratchContent[index].text = "X2";
        }
        else if (isDouble)
        {
            // In a doubled layout prize cells show half the count, and the X2 cell stands for the
            // rest. For example, a prize of 1000 shows 500 in its three cells.
            if (isBingo_Temp)
            {
                label_ScratchContent[index].text
                    = (data.stackCount / 2).ToString("N0");
            }
            else
            {
                label_ScratchContent[index].text
                = data.stackCount.ToString("N0");
            }
        }
        else
        {
            label_ScratchContent[index].text
                = data.stackCount.ToString("N0");
        }

        if (isAchieve_Temp)
        {
            sprite_ScratchContent[index].spriteName = string.Empty;
            label_ScratchContent[index].color = text_Red;
            label_ScratchContent[index].effectColor = text_Edge_Red;
        }
        else
        {
            bool isGold_Temp = data.itemId.Equals(gold_ItemId);
            bool isSliver_Temp = data.itemId.Equals(sliver_ItemId);
            string spriteName_Temp = string.Empty;
            // Gold and sliver use fixed sprites in the common atlas with white tint; any other
            // reward uses its own atlas, sprite and reward item color.
            if (isGold_Temp)
            {
                sprite_ScratchContent[index].color = Color.white;
                sprite_ScratchContent[index].atlas = UIs.GetAtlas(UIs.EAtlas.Common);
                spriteName_Temp = goldName;
            }
            else if (isSliver_Temp)
            {
                sprite_ScratchContent[index].color = Color.white;
                sprite_ScratchContent[index].atlas = UIs.GetAtlas(UIs.EAtlas.Common);
                spriteName_Temp = sliverName;
            }
            else
            {
                sprite_ScratchContent[index].atlas = UIs.GetAtlas(data.atlas);
                spriteName_Temp = data.spriteName;
                sprite_ScratchContent[index].color = UIItemController.GetRewardItemColor(data);
            }
            sprite_ScratchContent[index].spriteName = spriteName_Temp;
            // Prize cells turn red only when showBingo is true; otherwise gold uses the yellow
            // scheme and everything else gray.
            if (showBingo && isBingo_Temp)
            {
                label_ScratchContent[index].color = text_Red;
                label_ScratchContent[index].effectColor = text_Edge_Red;
            }
            else
            {
                label_ScratchContent[index].color = isGold_Temp ? text_Yellow : text_Gray;
                label_ScratchContent[index].effectColor = isGold_Temp ? text_Edge_Yellow : text_Edge_Gray;
            }
        }
    }

    #endregion 界面相关

    #region 数据

    /// <summary>
    /// Prize from the server; a placeholder until SetData.
    /// </summary>
    private RewardData bingoData;
    private RewardData[] showResultDataAy;
    /// <summary>
    /// Chosen per layout in GetResultDatas and read by SetScrachContent.
    /// </summary>
    private bool isDouble;
    /// <summary>
    /// 方位信息得到Data
    /// </summary>
    /// <param name="index"></param>
    /// <param name="isDouble"></param>
    /// <returns></returns>
    public RewardData GetResultData(int index, bool isDouble)
    {
        RewardData data_Temp = new RewardData();
        data_Temp.parameters = new uint[2];
        if (isDouble)
        {
            data_Temp.kind = EReward.Achieve;
            data_Temp.parameters[1] = 2;
        }
        else
        {
            data_Temp = bagData.rewards[index];
        }
        return data_Temp;
    }
    /// <summary>
    /// 得到中奖信息的方位
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public int GetResultIndex(RewardData data)
    {
        for (int i_Temp = 0; i_Temp < bagData.rewards.Length; i_Temp++)
        {
            if (bagData.rewards[i_Temp].kind != data.kind)
            {
                continue;
            }
            if (bagData.rewards[i_Temp].stackCount != data.stackCount)
            {
                continue;
            }
            if (bagData.rewards[i_Temp].itemId != data.itemId)
            {
                continue;
            }

            return i_Temp;
        }
        return -1;
    }

    private LuckyBagData bagData;
    /// <summary>
    /// 得到显示的刮刮乐内容
    /// </summary>
    /// <returns></returns>
    public RewardData[] GetResultDatas()
    {
        // The table is looked up again on every call.
        bagData = Data.Inst.luckyBagData[bagId];
        RewardData[] datas_Temp = new RewardData[9];
        for (int i_Temp = 0; i_Temp < datas_Temp.Length; i_Temp++)
        {
            datas_Temp[i_Temp].parameters = new uint[2];
        }
        // A prize not found in the table leaves all nine cells as blank entries and shows an error
        // message.
        int resultIndex_Temp = GetResultIndex(bingoData);
        if (resultIndex_Temp != -1)
        {
            isDouble = Random.Range(0, 100) < double_Rate;
            // Non-doubled: 6 fillers + 3 prize copies = 9. Doubled: 5 fillers + 1 X2 marker + 3
            // prize copies = 9.
            int needCount_Temp = isDouble ? 5 : 6;
            List<int> resultAy = new List<int>();
            int randomCount = 0;
            // randomCount stops at the first entry whose kind is 0, or at Length - 1 if none is,
            // so fillers come from indices 0 to randomCount - 1.
            for (randomCount = 0; randomCount < bagData.rewards.Length - 1; randomCount++)
            {
                if ((byte)bagData.rewards[randomCount].kind == 0)
                {
                    break;
                }
            }
            while (resultAy.Count < needCount_Temp)
            {
                int randomIndex_Temp = Random.Range(0, randomCount);
                // Fillers never use the prize index, and each index is used at most twice, so only
                // the prize appears three times.
                if (randomIndex_Temp.Equals(resultIndex_Temp))
                {
                    continue;
                }
                if (GetListCount(resultAy, randomIndex_Temp) >= 2)
                {
                    continue;
                }
                // In doubled mode a filler of the prize's kind whose count equals half the prize
                // is skipped, since the prize cells show that half value.
                if (isDouble)
                {
                    RewardData result_Temp = GetResultData(randomIndex_Temp, false);
                    if (bingoData.kind == result_Temp.kind)
                    {
                        if ((bingoData.stackCount / 2).Equals(result_Temp.stackCount))
                            continue;
                    }
                }
                resultAy.Add(randomIndex_Temp);
            }
            if (isDouble)
            {
                // Index Length is one past the table; the mapping below turns it into the X2 cell.
                resultAy.Add(bagData.rewards.Length);
            }
            // Prize copies go in at random positions until 9 entries exist: three copies after
            // either 6 fillers or 5 fillers plus the marker.
            while (resultAy.Count < 9)
            {
                int insertIndex = Random.Range(0, resultAy.Count);
                resultAy.Insert(insertIndex, resultIndex_Temp);
            }

            // An index past the last table entry becomes the Achieve marker; any other index
            // becomes its table reward.
            for (int i_Temp = 0; i_Temp < resultAy.Count; i_Temp++)
            {
                datas_Temp[i_Temp] = GetResultData(resultAy[i_Temp],
                    (resultAy[i_Temp] > bagData.rewards.Length - 1));
            }
        }
        else
        {
            UIs.AddCenterMessage("Reward Error!");
        }
        return datas_Temp;
    }

    #endregion 数据

    #region 控制

    /// <summary>
    /// Detaches EndInvoke so the scratcher finishing can't call OnShowReuslt a second time. It
    /// tells the scratcher to Skip after 1 second and shows the result itself after 1.5 seconds.
    /// isSkip blocks further presses until the next open.
    /// </summary>
    public void SkipToEnd()
    {
        if (!isSkip)
        {
            scrachter.EndInvoke = null;
            scrachter.Invoke("Skip", 1f);
            Effect.Play(5122, false, 5, Vector3.one, backgroundObject.transform);
            Invoke("OnShowReuslt", 1.5f);
            isSkip = true;
        }
    }

    #endregion 控制

    /// <summary>
    /// Counts occurrences of key; GetResultDatas uses it to cap each filler index at two.
    /// </summary>
    public int GetListCount(List<int> list, int key)
    {
        int count = 0;
        foreach (var value in list)
        {
            if (value.Equals(key))
            {
                count++;
            }
        }
        return count;
    }

}
