/*
 * Runs a prize-wheel screen. Server packets fill the state fields and the reward widgets. Button
 * handlers send play, refresh and effect requests, either through the mall's query-then-consume
 * flow or as raw socket sends. A successful play stores the won rewards and the target box, and
 * StartRotation then either places the arrow at once or tweens it through several turns while
 * polling its angle to light the slice beneath it. When the spin ends or is cut short,
 * ShowGetItemBox shows the prizes and flushes the work held back during the spin: queued reward
 * redraws, a stored marquee message and an effect-ended notice. effectIndex selects the active
 * effect, and effect 3 keeps its state across spins, marks opened boxes and suppresses the refresh
 * request.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UILittleMary : UIController
{
    private const ushort    ACTIVITY_ID         = 10011;
    /// <summary>
    /// Used only by the animated path of StartRotation, where the target angle is taken off this
    /// 1800-degree total so the arrow makes several full turns before stopping.
    /// </summary>
    private const float     CYCLE_COUNT         = 360 * 5f;         // 旋转圈量
    private const int       PLAY_ONE_GOLD       = 50;               // 玩一次金币
    private const int       PLAY_TEN_GOLD       = 500;              // 玩十次金币
    /// <summary>
    /// Caps the leaderboard kept by UpdateLastBillboard: the newest entry plus at most 19 older
    /// ones.
    /// </summary>
    private const int       BILLBOARD_LEN       = 20;               // 排行榜总长
    /// <summary>
    /// Consumed by RefreshLittleMary only when no free refreshes remain; its bag count is shown in
    /// the refresh label.
    /// </summary>
    private const ushort    REFRESH_ITEM        = 31084;            // 刷新道具
    /// <summary>
    /// Besides spinning the arrow, its isActiveAndEnabled state serves as the "spin in progress"
    /// guard that most click handlers check before doing anything.
    /// </summary>
    [HideInInspector] 
    public TweenRotation    arrow;
    /// <summary>
    /// Pages the leaderboard; its rows are built by ScrollConutrollerOnInit and filled by
    /// ScrollControllerOnUpdate.
    /// </summary>
    public UIScrollController mScrollController;
    /// <summary>
    /// Grid of label holders with the same [line, index] shape as the scroll controller's pooled
    /// items, built once when the controller initializes.
    /// </summary>
    [HideInInspector] public ChallengeItem[,] mDrawLotsController = null;
    public GameObject       mEffectDig;
    /// <summary>
    /// When true, StartRotation places the arrow at its result immediately and shows the prizes;
    /// when false, it tweens. It starts true and changes only through SetPlayAnimMode.
    /// </summary>
    private bool            bPlayAnim                   = true;
    /// <summary>
    /// Ordered newest first; replaced wholesale by UpdateBillboard and prepended to by
    /// UpdateLastBillboard.
    /// </summary>
    private LittleMaryBillBoard[] boardData             = null;
    private byte            freeTime                    = 0;            // 免费玩次数
    private byte            freeRefreshTime             = 0;            // 剩余免费刷新次数
    /// <summary>
    /// Zero-based wheel slot of the last reward in the most recent play result; it also selects the
    /// lit slice and, under the break effect, the widget to blank.
    /// </summary>
    private byte            boxIndex                    = 0;            // 礼盒索引
    /// <summary>
    /// 0 means no effect; 1 to 4 match EffectKind and are used one-based against EffectString,
    /// shineGO and effectPrice.
    /// </summary>
    private byte            effectIndex                 = 0;            // 玩法效果索引
    /// <summary>
    /// Copy of effectIndex taken when an effect ends, so its name can still be shown after
    /// effectIndex has been reset to 0.
    /// </summary>
    private byte            effectMsgIndex              = 0;            // 玩法效果信息索引
    /// <summary>
    /// Zero-based slots already opened under the break effect, as read by UpdateLittleMary.
    /// </summary>
    private byte[]          boxArray                    = null;         // 打开的礼盒数组
    private ushort          effectValue                 = 0;            // 玩法效果价格索引
    /// <summary>
    /// Text ids of the four effect names, indexed by effectIndex - 1.
    /// </summary>
    private ushort[]        EffectString                = new ushort[]
                                                            {52625, 52626, 52627, 52628};
    // 视图
    public UIItemController[] rewardItem                = new UIItemController[12];
    public UILabel          freeTimeLab                 = null;         // 玩一次
    public UILabel          effectValueLab              = null;         // 刷新
    public UILabel          effectValueLab2             = null;         // 玩法效果
    /// <summary>
    /// Prices of the four effects, filled by UpdateLittleMary and UpdateEffect and shown by
    /// UpdateEffectPrice.
    /// </summary>
    private ushort[]        effectPrice                 = new ushort[4];
    public UILabel[]        effectPriceLab              = new UILabel[4];
    public GameObject[]     shineGO                     = new GameObject[4];
    /// <summary>
    /// One highlight per 30-degree slice; at most one is active at a time.
    /// </summary>
    public GameObject[]     shinePizza                  = new GameObject[12];
    // 设置保存
    private RewardData[]    playerRewards               = null;
    /// <summary>
    /// Latest leaderboard announcement; it is shown in the marquee by ShowGetItemBox and then
    /// emptied.
    /// </summary>
    private string          message                     = null;
    /// <summary>
    /// True from this client's own play click until its prize box opens; while true,
    /// UpdateLastBillboard leaves the list unredrawn.
    /// </summary>
    private bool            bSelfStart                  = false;
    /// <summary>
    /// Rewards from a refresh packet that are waiting to be applied to the widgets by
    /// UpdateReward().
    /// </summary>
    private RewardData[]    serverRewards               = null;
    /// <summary>
    /// Works as a one-shot queue: UpdateReward(Packet) adds UpdateReward, and either that packet
    /// handler (for kind 0) or ShowGetItemBox runs it and removes it.
    /// </summary>
    private System.Action   updateRewardDelegate        = null;
    /// <summary>
    /// Same one-shot pattern, for announcing the end of an effect after the prize box opens.
    /// </summary>
    private System.Action   effectMsgDelegate           = null;
    public UITexture        textureBG                   = null;
    /// <summary>
    /// 开始旋转
    /// </summary>
    /// <param name="boxIndex"> 礼盒索引 </param>
    public void StartRotation(int boxIndex)
    {
        // Instant mode: the arrow is set straight to the result and the prize box opens without
        // waiting for a tween.
        if (bPlayAnim)
        {
            // Slot centres sit 15 degrees into each 30-degree slice: box 0 gives 165 degrees and
            // box 3 gives 180 - 105 = 75, which ShowShinePizza maps back to slices 0 and 3.
            float angle = 180 - (15 + 30 * boxIndex);
            arrow.transform.localRotation = Quaternion.Euler(0, 0, angle);
            angle = 180 - 30f * boxIndex;
            for (int i = 0; i < this.shinePizza.Length; i++)
            {
                shinePizza[i].SetActive(i == boxIndex);
            }
            // No tween runs on this path, so the prize box is opened here instead of in
            // OnRotationFinished.
            ShowGetItemBox();
        }
        else
        {
            // Worked example for box 2: 180 - (15 + 60) = 105, so value = 1800 - 105 = 1695, and
            // the tween drives z to -1695, which lands on the same 105-degree orientation as the
            // instant path.
            float value = (CYCLE_COUNT - (180 - (15 + 30 * boxIndex)));
            // Starting from the current rotation makes each spin continue from where the previous
            // one stopped.
            arrow.SetStartToCurrentValue();
            arrow.to = new Vector3(0f, 0f, -value);
            arrow.duration = 5.9f;
            arrow.style = UITweener.Style.Once;
            arrow.ResetToBeginning();
            arrow.PlayForward();
            // Lights slices as the arrow passes them, every 0.05 s. The polling is cancelled by
            // OnRotationFinished and by OnOpenUI.
            InvokeRepeating("UpdateSSine", 0.01f, 0.05f);
        }
    }

    /// <summary>
    /// 显示指针藏匿时的披萨信息
    /// </summary>
    private void UpdateSSine()
    {
        // Polling does nothing once the tween component is off, for example after Close_OnClick
        // disables it.
        if (!arrow.isActiveAndEnabled)
        {
            return;
        }
        ShowShinePizza();
    }
    /// <summary>
    /// 刷新回调
    /// </summary>
    private void RefreshCallback()
    {
        // Under the break effect the wheel keeps its current boxes, so no new state is requested
        // when the prize box closes.
        if (!isBreak())
        {
            ClientSocket.Send((byte)22, (byte)35, true);
        }
    }
    /// <summary>
    /// 显示指针藏匿时的披萨信息
    /// </summary>
    private void ShowShinePizza()
    {
        // Unity reports the euler z in the range 0 to 360, whatever negative value the tween was
        // driving toward.
        float angle = arrow.transform.localEulerAngles.z;
        angle = ConvertAngle(angle);
        // Twelve slices of 30 degrees each: a converted angle of 105 gives slice 3.
        int index = (int)(angle / 30f);
        for (int i = 0; i < this.shinePizza.Length; i++)
        {
            shinePizza[i].SetActive(i == index);
        }
    }
    /// <summary>
    /// 转换方向
    /// </summary>
    /// <param name="angle"></param>
    /// <returns></returns>
    private float ConvertAngle(float angle)
    {
        // Traced values: z = 165 gives 15 (slice 0); z = 75 gives 105 (slice 3); z = 195 becomes
        // -165 and then 345 (slice 11). After the first step the angle is always below 180, so the
        // second step always applies.
        if (angle >= 180)
        {
            angle -= 360;
        }
        if (angle < 180)
        {
            angle = 180 - angle;
        }
        return angle;
    }
    /// <summary>
    /// 设置是否播放动画模式
    /// </summary>
    public void SetPlayAnimMode(bool b)
    {
        bPlayAnim = b;
    }
    /// <summary>
    /// 控制器初始化回调
    /// </summary>
    /// <param name="item">初始化的那个</param>
    void ScrollConutrollerOnInit(GameObject[,] item)
    {
        // Sizes the label grid from the controller's item grid so that ScrollControllerOnUpdate
        // can bounds-check against it.
        mDrawLotsController = new ChallengeItem[item.GetLength(0), item.GetLength(1)];

        for (int line = 0; line < item.GetLength(0); line++)
        {
            for (int index = 0; index < item.GetLength(1); index++)
            {
                mDrawLotsController[line, index] = new ChallengeItem();
                // Each pooled row must have a child named "Label_th" carrying a UILabel; the text
                // of every leaderboard row goes there.
                mDrawLotsController[line, index].label = item[line, index].transform.FindChild("Label_th").GetComponent<UILabel>();
            }
        }
    }
    /// <summary>
    /// 控制器 数据传递
    /// </summary>
    /// <param name="dataIndex">数据索引 </param>
    /// <param name="lineIndex">行索引</param>
    /// <param name="itemIndex">行内控件索引</param>
    bool ScrollControllerOnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Returns false, writing nothing, when the pooled slot or the data index falls outside the
        // grid or the leaderboard.
        if (lineIndex < 0 || lineIndex >= mDrawLotsController.GetLength(0))
        {
            return false;
        }

        if (itemIndex < 0 || itemIndex >= mDrawLotsController.GetLength(1))
        {
            return false;
        }
        // Also covers a leaderboard that has not arrived yet (null) or is empty.
        if (this.boardData == null || boardData.Length - 1 < dataIndex || this.boardData.Length == 0)
        {
            return false;
        }
        // An npc reward shows the npc name followed by the text 1016, coloured with the entry's
        // colour; otherwise the item name is used. UpdateLastBillboard builds the same text.
        if (boardData[dataIndex].npcId > 0)
        {
            mDrawLotsController[lineIndex, itemIndex].label.text = string.Format(Text.Get((uint)52606),
                                       boardData[dataIndex].name,
                                       Text.ColorText(Function.GetNpcName(boardData[dataIndex].npcId) + Text.Get((uint)1016), boardData[dataIndex].color),
                                       boardData[dataIndex].count);
        }
        else
        {
            mDrawLotsController[lineIndex, itemIndex].label.text = string.Format(Text.Get((uint)52606),
                                        boardData[dataIndex].name,
                                        Text.ColorText(Function.GetItemName(boardData[dataIndex].itemId), boardData[dataIndex].color),
                                        boardData[dataIndex].count);
        }
        return true;
    }
    /// <summary>
    /// 视图初始化
    /// </summary>
    protected override void OnLoadComplete()
    {
        // A disabled arrow means no spin is in progress, so the click guards allow input from the
        // first open.
        arrow.enabled = false;
        for (int i = 0; i < this.shinePizza.Length; i++)
        {
            shinePizza[i].SetActive(false);
        }

        // The init callback must be set before Initialize, because the label grid has to exist
        // before any row update can use it.
        this.mScrollController.OnInitializeEnd = ScrollConutrollerOnInit;
        this.mScrollController.Initialize();

        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Fix UITexture black on mainTexture when openning UI
        if (textureBG.mainTexture == null)
        {
            // The background loads asynchronously; LoadtextureBGEnd assigns it when the load
            // completes.
            TextureManager.Load("store_pap", LoadtextureBGEnd, null);
        }
        // Stops polling left over from a spin that was interrupted by closing the screen.
        CancelInvoke("UpdateSSine");
        mEffectDig.SetActive(false);
        UpdateUI();
        base.OnOpenUI(callByPrevius, paramList);
    }

    private void LoadtextureBGEnd(Texture texture, object parameter)
    {
        if (texture == null)
        {
            return;
        }

        // The same texture is also given to UIChange when that UI exists.
        textureBG.mainTexture = texture;
        UIChange ui = UIs.GetUI<UIChange>();
        if (ui != null)
        {
            ui.textureBG.mainTexture = texture;
        }
        
    }
    /// <summary>
    /// 刷新UI
    /// </summary>
    private void UpdateUI()
    {
        UpdatePlayValue();
        // 刷新图标
        mScrollController.OnItemUpdate = ScrollControllerOnUpdate;
        mScrollController.Refresh();
        mScrollController.UpdateTo(0, 0);
    }

    /// <summary>
    /// 刷新玩价信息
    /// </summary>
    private void UpdatePlayValue()
    {
        // Free refreshes are used first, so their count is shown while any remain; after that, the
        // bag count of the refresh item is shown.
        if (freeRefreshTime > 0)
        {
            effectValueLab.text = string.Format(Text.Get(52613), freeRefreshTime); // 免费刷新栏
        }
        else
        {
            effectValueLab.text = string.Format(Text.Get(52611), Singleton<Bag>.Inst.GetItemCount(REFRESH_ITEM)); // 刷新道具栏
        }
        effectValueLab2.text = string.Format(Text.Get(52607), effectValue);     // 玩法价格栏
        freeTimeLab.text = string.Format(Text.Get(52613), freeTime);            // 免费玩栏
    }
    /// <summary>
    /// 0点刷新
    /// </summary>
    public void CrossDayReset()
    {
        // 免费刷新次数 充值额外获取
        freeRefreshTime = Singleton<Data>.Inst.uiSellData[EUISell.LittleMaryFreeRefresh].buyLimit;
        // 玩法价格 开启效果时重置为0
        effectValue = 0;
        // 免费玩次数
        freeTime = Singleton<Data>.Inst.vipData[(ushort)Singleton<Role>.Inst.roleData.vip].littleMaryFreeTime;
        // 刷新
        UpdatePlayValue();
        // 排行版数据不重置
    }

    private bool isBreak()
    {
        // Effect 3 is the break effect. It keeps the effect across spins and marks opened boxes, so
        // no refresh is requested once the prize box closes.
        return effectIndex == (byte)EffectKind.Effect_3;
    }
    /// <summary>
    /// 关闭
    /// </summary>
    public void Close_OnClick()
    {
        // A spin cut short by closing still shows its prizes and runs the deferred updates before
        // the tween is stopped.
        if (arrow.isActiveAndEnabled)
        {
            ShowGetItemBox();
        }
        arrow.enabled = false;
        for (int i = 0; i < this.shinePizza.Length; i++)
        {
            shinePizza[i].SetActive(false);
        }
        UIs.CloseUI<UILittleMary>();
    }

    /// <summary>
    /// 旋转完成回调
    /// </summary>
    public void OnRotationFinished()
    {
        // Opens the prizes, stops the slice polling and then lights the winning box's slice,
        // overriding whatever slice the last poll lit.
        ShowGetItemBox();
        CancelInvoke("UpdateSSine");
        for (int i = 0; i < this.shinePizza.Length; i++)
        {
            shinePizza[i].SetActive(i == boxIndex);
        }
    }
    /// <summary>
    /// 显示要获取的箱子
    /// </summary>
    private void ShowGetItemBox()
    {
        // RefreshCallback runs when this box closes. Except under the break effect, it then requests
        // a new wheel state.
        UIs.OpenUI<UIGetItemBox>(Text.Get(807), string.Empty, playerRewards, false, false, (ushort)0,
                string.Empty, (ushort)0, new UIGetItemBox.CloseCallback(RefreshCallback));

        // Redraws the leaderboard, which was not redrawn during the player's own spin.
        UpdateUI();
        // Under the break effect the won box's widget is reset to an empty entry, matching how
        // UpdateLittleMary marks opened boxes.
        if (isBreak() && GUtil.CheckIndex<UIItemController>(rewardItem, boxIndex))
        {
            rewardItem[boxIndex].UpdateWidget(false, (ushort)0, 1, ECompare.False, null, null, EGear.White, true, 0);
        }
        // Applies a reward refresh that arrived mid-spin, then removes it so it runs only once.
        if (GUtil.In<System.Action>(updateRewardDelegate, UpdateReward))
        {
            updateRewardDelegate();
            updateRewardDelegate -= UpdateReward;
        }
        // From here on, leaderboard pushes redraw the list again.
        bSelfStart = false;
        // The announcement of this player's own win waits until the prize box is shown, then the
        // stored text is emptied.
        if (!string.IsNullOrEmpty(message))
        {
            UIs.AddMarqueeMessage(message);
            message = string.Empty;
        }
        if (GUtil.In<System.Action>(effectMsgDelegate, ShowEffectClearMessage))
        {
            effectMsgDelegate();
            effectMsgDelegate -= ShowEffectClearMessage;
        }
    }
    /// <summary>
    /// 提示效果结束信息
    /// </summary>
    private void ShowEffectClearMessage()
    {
        // effectMsgIndex is one-based, and 0 means nothing to announce; for example, 2 shows the
        // name EffectString[1].
        if (effectMsgIndex > 0 && GUtil.CheckIndex<ushort>(EffectString, effectMsgIndex - 1))
        {
            UIs.AddCenterMessage(string.Format(Text.Get((uint)52671), Text.Get(EffectString[effectMsgIndex - 1])));
        }

        effectMsgIndex = 0;
    }
    /// <summary>
    /// 刷新奖品
    /// </summary>
    private void UpdateReward()
    {
        // Writes widgets by position, one for each pending reward.
        for (int i = 0; i < serverRewards.Length; i++)
        {
            rewardItem[i].UpdateWidget(false, serverRewards[i], new EventDelegate(ChooseItem_OnClick), serverRewards[i]);
        }
    }
    /// <summary>
    /// 查看奖品
    /// </summary>
    public void ViewReward_OnClick()
    {
        // The reward list is blocked while a spin runs.
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        // The full prize list is shown from this lucky bag's reward table in local data.
        ushort luckyBagId = 12376;
        UIs.OpenUI<UIGetItemBox>(Text.Get(202), Text.Get(199), Singleton<Data>.Inst.luckyBagData[luckyBagId].rewards,
                            false, true, (ushort)1, string.Empty, luckyBagId);
    }
    public void EffectClose_OnClick()
    {
        mEffectDig.SetActive(false);
    }
    public void EffectOpen_OnClick()
    {
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        // Opens the effect panel with the current selection highlighted and the prices refreshed.
        mEffectDig.SetActive(true);
        ShowShineEffect();
        UpdateEffectPrice();
    }
    /// <summary>
    /// 显示选择的玩法效果
    /// </summary>
    private void ShowShineEffect()
    {
        for (int i = 0; i < this.shineGO.Length; i++)
        {
            // effectIndex is one-based: effect 2 lights shineGO[1], and 0 lights none.
            shineGO[i].SetActive(i + 1 == effectIndex);
        }
    }
    /// <summary>
    /// 更新玩法价格
    /// </summary>
    private void UpdateEffectPrice()
    {
        for (int i = 0; i < effectPriceLab.Length; i++)
        {
            effectPriceLab[i].text = string.Format(Text.Get((uint)52607), effectPrice[i]);
        }
    }
    /// <summary>
    /// 玩十次摇摇乐
    /// </summary>
    public void StartTen_OnClick()
    {
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        // Ten plays are refused while any effect is active.
        if (effectIndex > 0)
        {
            UIs.AddCenterMessage(Text.Get((uint)52667));
            return;
        }
        bSelfStart = true;
        SendPlayLittleMary((byte)PayKind.PayTen);
    }
    /// <summary>
    /// 玩一次摇摇乐
    /// </summary>
    public void Start_OnClick()
    {
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        bSelfStart = true;
        // A free play is used whenever any remain; otherwise one play is paid for.
        SendPlayLittleMary(freeTime > 0 ? (byte)PayKind.FreeOne : (byte)PayKind.PayOne);
    }
    /// <summary>
    /// 刷新
    /// </summary>
    public void Refresh_OnClick()
    {
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        // With an effect active, the player must confirm first, and the message names that effect;
        // only a True answer refreshes.
        if (effectIndex > 0)
        {
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(52609), string.Format(Text.Get(52750), Text.Get(EffectString[effectIndex - 1])),
                Text.Get(801), Text.Get(802), string.Empty,
                (UICheckBox.CheckCallback)QueryRefreshCheckCallback);
            return;
        }
        RefreshLittleMary();
    }
    private void QueryRefreshCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
        case UICheckBox.ECheckResult.False:
            break;
        case UICheckBox.ECheckResult.True:
            RefreshLittleMary();
            break;
        default:
            break;
        }
    }
    public void RefreshQuery(UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False,
        object param = null, bool extraCheck = false)
    {
        // Closes the dialog for any answer other than False; nothing else happens.
        if (result != UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }
    }
    public void RefreshLittleMary(UICheckBox.ECheckResult result = UICheckBox.ECheckResult.False,
                object param = null, bool extraCheck = false)
    {
        // The default arguments let this run both as a check callback and as a plain call.
        if (result != UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }
        // 先用免费的
        if (freeRefreshTime > 0)
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.LittleMaryFreeRefresh },
                BuyFreeRefreshQueryCallback);
        }
        // 再道具
        else if (Singleton<Bag>.Inst.GetItemCount(REFRESH_ITEM) > 0)
        {
            List<TryItemData> list;
            // If the bag cannot provide one of the refresh item, nothing is sent.
            if (!Singleton<Bag>.Inst.Get_TryBagList(REFRESH_ITEM, 1, out list))
            {
                return;
            }
            // Uses the first stack the bag lookup returns.
            Singleton<Item>.Inst.Send_UseItem(1, REFRESH_ITEM, list[0].bagIndex, list[0].itemIndex);
        }
        // 再元宝
        else
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.LittleMaryRefresh },
                BuyRefreshQueryCallback);
        }
    }
    /// <summary>
    /// 购买免费强制刷新回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="ids"></param>
    private void BuyFreeRefreshQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            // The consume is sent only when the query left a consumer entry for this sell id.
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.LittleMaryFreeRefresh))
            {
                return;
            }
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.LittleMaryFreeRefresh);
        }
    }
    /// <summary>
    /// 购买强制刷新回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="ids"></param>
    private void BuyRefreshQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.LittleMaryRefresh))
            {
                return;
            }
            // The paid refresh shows the queried nextPrice for confirmation; EnergyCheckCallback
            // sends the consume only on True.
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(52609), string.Format(Text.Get(52623), Singleton<Mall>.Inst.uiConsumer[EUISell.LittleMaryRefresh].nextPrice, Text.Get(52609)),
                Text.Get(801), Text.Get(802), string.Empty,
                (UICheckBox.CheckCallback)EnergyCheckCallback);
        }
    }
    private void EnergyCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        switch (result)
        {
        case UICheckBox.ECheckResult.False:
            break;
        case UICheckBox.ECheckResult.True:
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.LittleMaryRefresh);
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// 玩法说明
    /// </summary>
    public void Help_OnClick()
    {
        UIs.OpenUI<UITutorial>((ushort)62);
    }
    /// <summary>
    /// 开始玩法效果
    /// </summary>
    /// <param name="index"></param>
    public void StartEffect_OnClick(int index)
    {
        // index is one-based from the button: index 3 uses EffectString[2] and effectPrice[2], and
        // the index travels to the callback as a byte param.
        string content = string.Format(Text.Get((uint)52622), Text.Get(EffectString[index - 1]));
        UIs.OpenUI<UICheckBox>(content, string.Format(Text.Get((uint)52624), effectPrice[index - 1], content),
            Text.Get(801), Text.Get(802), string.Empty,
            (UICheckBox.CheckCallback)UseIconCheckCallback, (byte)index);
    }
    private void UseIconCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
        case UICheckBox.ECheckResult.False:
            break;
        case UICheckBox.ECheckResult.True:
            // param is the boxed byte from StartEffect_OnClick and is sent as the effect kind.
            SendUpdateEffect((byte)param);
            break;
        default:
            break;
        }
        UIs.CloseUI<UICheckBox>();
    }
    /// <summary>
    /// 开启摇摇乐
    /// </summary>
    public void OpenLittleMary()
    {
        ClientSocket.Send((byte)22, (byte)31, true);
    }
    /// <summary>
    /// 发送玩摇摇乐
    /// </summary>
    /// <param name="kind"></param>
    private void SendPlayLittleMary(byte kind)
    {
        // Each kind queries its own sell id. The free play is consumed as soon as the query
        // succeeds, while the paid plays go through a price confirmation first.
        switch (kind)
        {
        case (byte)PayKind.FreeOne:
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.LittleMaryFreeOne },
                BuyPayFreeQueryCallback);
            break;
        case (byte)PayKind.PayOne:
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.LittleMaryPayOne },
                BuyPayOneQueryCallback);
            break;
        case (byte)PayKind.PayTen:
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1] { EUISell.LittleMaryPayTen },
                BuyPayTenQueryCallback);
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// 购买免费摇摇乐回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="ids"></param>
    private void BuyPayFreeQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.LittleMaryFreeOne))
            {
                return;
            }
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.LittleMaryFreeOne);
        }
    }
    /// <summary>
    /// 购买1次摇摇乐回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="ids"></param>
    private void BuyPayOneQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.LittleMaryPayOne))
            {
                return;
            }
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(52614), string.Format(Text.Get(52623), Singleton<Mall>.Inst.uiConsumer[EUISell.LittleMaryPayOne].nextPrice, Text.Get(52614)),
                Text.Get(801), Text.Get(802), string.Empty,
                (UICheckBox.CheckCallback)BuyBlackBoardCheckCallback, (byte)PayKind.PayOne);
        }
    }
    /// <summary>
    /// 购买10次摇摇乐回调
    /// </summary>
    /// <param name="success"></param>
    /// <param name="ids"></param>
    private void BuyPayTenQueryCallback(bool success, EUISell[] ids)
    {
        if (success)
        {
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.LittleMaryPayTen))
            {
                return;
            }
            UIs.OpenWaitUI<UICheckBox>(
                Text.Get(52615), string.Format(Text.Get(52623), Singleton<Mall>.Inst.uiConsumer[EUISell.LittleMaryPayTen].nextPrice, Text.Get(52615)),
                Text.Get(801), Text.Get(802), string.Empty,
                (UICheckBox.CheckCallback)BuyBlackBoardCheckCallback, (byte)PayKind.PayTen);
        }
    }
    private void BuyBlackBoardCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.True)
        {
            return;
        }
        // param carries the PayKind chosen in the query callback, so one confirmation handler
        // serves both paid options.
        if ((byte)param == (byte)PayKind.PayOne)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.LittleMaryPayOne);
        }
        else if ((byte)param == (byte)PayKind.PayTen)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.LittleMaryPayTen);
        }
    }
    /// <summary>
    /// 发送玩法效果
    /// </summary>
    /// <param name="kind"></param>
    private void SendUpdateEffect(byte kind)
    {
        // The shared send buffer is cleared first, so only the one-byte effect kind goes out.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(kind);
        ClientSocket.Send((byte)22, (byte)33, ClientSocket.sendPacket, true);
    }
    /// <summary>
    /// 回调
    /// </summary>
    /// <param name="packet">服务端发来的参数</param>
    public void UpdateLittleMary(Packet packet)
    {
        // Packet order: free plays, free refreshes, then the reward count followed by (slot,
        // reward) pairs, then the price count followed by prices, then the effect price and the
        // effect index, and under the break effect the opened-box list.
        freeTime = packet.Get<byte>();
        freeRefreshTime = packet.Get<byte>();
        byte nums = packet.Get<byte>();
        RewardData[] serverRewards = new RewardData[nums];
        byte rewardIndex;

        for (int i = 0; i < nums; i++)
        {
            // The slot byte is read to keep the packet aligned, but the reward is placed by its
            // loop position i.
            rewardIndex = packet.Get<byte>();
            rewardIndex = (byte)Mathf.Max(rewardIndex - 1, 0);
            serverRewards[i] = packet.Get<RewardData>();
            rewardItem[i].UpdateWidget(false, serverRewards[i], new EventDelegate(ChooseItem_OnClick), serverRewards[i]);
        }
        nums = packet.Get<byte>();
        for (int i = 0; i < nums; i++)
        {
            effectPrice[i] = packet.Get<ushort>();
        }
        effectValue = packet.Get<ushort>();
        effectIndex = packet.Get<byte>();

        if (isBreak())
        {
            nums = packet.Get<byte>();
            // Server slots are one-based and are clamped to zero: slot 1 becomes 0, and 0 also
            // stays 0.
            boxArray = new byte[nums];
            for (int i = 0; i < boxArray.Length; i++)
            {
                rewardIndex = packet.Get<byte>();
                boxArray[i] = (byte)Mathf.Max(rewardIndex - 1, 0);
                if (isBreak())
                {
                    // 突破效果会显示破损的礼盒
                    rewardItem[boxArray[i]].UpdateWidget(false, (ushort)0, 1, ECompare.False, null, null, EGear.White, true, 0);
                }
                
            }
        }

        // 打开界面
        UIs.OpenUI<UILittleMary>();
    }
    /// <summary>
    /// 选择奖品
    /// </summary>
    public void ChooseItem_OnClick()
    {
        if (arrow.isActiveAndEnabled)
        {
            return;
        }
        if (UIEventTrigger.current == null)
        {
            return;
        }
        if (UIEventTrigger.current.triggerInfo == null)
        {
            return;
        }
        if(!(UIEventTrigger.current.triggerInfo is RewardData))
        {
            return;
        }
        RewardData rewardData = (RewardData)UIEventTrigger.current.triggerInfo;
        if (rewardData.itemId == 0 && rewardData.skillId == 0)
        {
            return;
        }
        if (!Singleton<Data>.Inst.itemData.ContainsKey(rewardData.itemId) && !Singleton<Data>.Inst.skillData.ContainsKey(rewardData.skillId))
        {
            return;
        }

        UIs.OpenUI<UIItemHint>(new Dictionary<string, object> { { "rewardData", rewardData } });
    }
    /// <summary>
    /// 玩摇摇乐
    /// </summary>
    /// <param name="packet"></param>
    public void PlayLittleMary(Packet packet)
    {
        byte result = packet.Get<byte>();
        switch (result)
        {
        // Result 1 is a successful play that carries the payload below; result 2 only shows a
        // message.
        case 1:
            // 破除的时候不清除效果  并且大保底下保留0.
            if (!isBreak())
            {
                // Effects 1 to 3 announce their end after the prize box opens; effect 4 is cleared
                // without a notice.
                if (effectIndex > 0 && effectIndex != (byte)EffectKind.Effect_4)
                {
                    effectMsgDelegate += ShowEffectClearMessage;
                    effectMsgIndex = effectIndex;
                }
                effectIndex = 0;
            }
            freeTime = packet.Get<byte>();
            effectValue = packet.Get<ushort>();
            byte rewardNums = packet.Get<byte>();
            playerRewards = new RewardData[rewardNums];
            for (int i = 0; i < rewardNums; i++)
            {
                // Overwritten on each pass, so the arrow targets the box of the last reward in the
                // packet; a slot of 5 gives box 4.
                boxIndex = packet.Get<byte>();
                boxIndex = (byte)Mathf.Max(boxIndex - 1, 0);
                playerRewards[i] = packet.Get<RewardData>();
            }
            StartRotation(boxIndex);
            UpdatePlayValue();
            break;
        case 2:
            UIs.AddCenterMessage(Text.Get((uint)52667));
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// 刷新玩法效果
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateEffect(Packet packet)
    {
        byte result = packet.Get<byte>();
        switch (result)
        {
        case 1:
            // On success the packet holds the effect price, the new effect index, then a count
            // followed by that many prices.
            effectValue = packet.Get<ushort>();
            effectIndex = packet.Get<byte>();
            byte nums = packet.Get<byte>();
            for (int i = 0; i < nums; i++)
            {
                effectPrice[i] = packet.Get<ushort>();
            }
            EffectClose_OnClick();
            UpdatePlayValue();
            // The notice is shown before effect 4 is reset to 0, so that effect is announced but
            // never stays active.
            ShowCenterMsg(effectIndex);
            if (effectIndex == 4)
            {
                effectIndex = 0;
            }
            break;
        case 2:
            // Failure codes 2 and 3 show different messages, and only code 2 closes the effect
            // panel.
            UIs.AddCenterMessage(Text.Get((uint)52669));
            mEffectDig.SetActive(false);
            break;
        case 3:
            UIs.AddCenterMessage(Text.Get((uint)52670));
            break;
        default:
            break;
        }
    } 
    /// <summary>
    /// 更新排行榜
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateBillboard(Packet packet)
    {
        // Replaces the whole leaderboard with the server's list, then redraws.
        byte nums = packet.Get<byte>();
        // 显示数据
        boardData = new LittleMaryBillBoard[nums];
        // 考虑到服务器可能配置表残缺，所以需要动态计算
        RewardData[] rewards = new RewardData[nums];
        for (int i = 0; i < nums; i++)
        {
            boardData[i] = new LittleMaryBillBoard();
            boardData[i].name = packet.Get<string>();
            rewards[i] = packet.Get<RewardData>();
            boardData[i].itemId = rewards[i].itemId;
            boardData[i].count = rewards[i].stackCount;
            boardData[i].npcId = rewards[i].npcId;
            boardData[i].color = rewards[i].GetColor();
        }
        UpdateUI();
    }
    /// <summary>
    /// 摇摇乐刷新
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateReward(Packet packet)
    {
        // kind 0 applies the new rewards at once; any other kind leaves them queued for
        // ShowGetItemBox, so the widgets do not change under a running spin.
        byte kind = packet.Get<byte>();
        freeRefreshTime = packet.Get<byte>();
        updateRewardDelegate += UpdateReward;
        byte nums = packet.Get<byte>();
        serverRewards = new RewardData[nums];
        byte rewardIndex;
        for (int i = 0; i < nums; i++)
        {
            rewardIndex = packet.Get<byte>();
            rewardIndex = (byte)Mathf.Max(rewardIndex - 1, 0);
            serverRewards[i] = packet.Get<RewardData>();
        }
        if (kind == 0)
        {
            updateRewardDelegate();
            updateRewardDelegate -= UpdateReward;
        }
        byte isNormal = packet.Get<byte>();
        // isNormal 0 means the effect has ended. For effects 1 to 3 the notice is shown now or
        // deferred, following kind, and the index is cleared; otherwise only the effect price is
        // reset.
        if (isNormal == 0)
        {
            // With effectIndex 0 the check on index -1 fails, so no notice is produced.
            if (effectIndex <= (byte)EffectKind.Effect_3 && GUtil.CheckIndex<ushort>(EffectString, effectIndex - 1))
            {
                if (kind == 0)
                {
                    UIs.AddCenterMessage(string.Format(Text.Get((uint)52671), Text.Get(EffectString[effectIndex - 1])));
                }
                else
                {
                    effectMsgDelegate += ShowEffectClearMessage;
                    effectMsgIndex = effectIndex;
                }
            }
            effectIndex = 0;
        }
        else
        {
            effectValue = 0;
        }
        UpdatePlayValue();
    }
    /// <summary>
    /// 接收最新的到排行榜
    /// </summary>
    /// <returns></returns>
    public void UpdateLastBillboard(Packet packet)
    {
        LittleMaryBillBoard billBoard = new LittleMaryBillBoard();
        billBoard.name = packet.Get<string>();
        RewardData rewardData = packet.Get<RewardData>();
        billBoard.itemId = rewardData.itemId;
        billBoard.count = rewardData.stackCount;
        billBoard.npcId = rewardData.npcId;
        billBoard.color = rewardData.GetColor();
        // Builds the reward name the same way as the leaderboard row formatter.
        string rewardName = billBoard.npcId > 0
            ? Text.ColorText(Function.GetNpcName(billBoard.npcId) + Text.Get((uint)1016), billBoard.color)
            : Text.ColorText(Function.GetItemName(billBoard.itemId), billBoard.color);
        message = string.Format(Text.Get(201), billBoard.name, Text.Get(52602), rewardName, billBoard.count);
        // Other players' wins scroll right away; this player's own win stays in message until the
        // prize box opens.
        if (!billBoard.name.Equals(Singleton<Stage>.Inst.roles[Singleton<Role>.Inst.roleId].name))
        {
            UIs.AddMarqueeMessage(message);
        }

        // While the screen is hidden, the announcement is still made but the list is left
        // unchanged.
        if (!UIs.Visible<UILittleMary>())
        {
            return;
        }
        if (boardData == null || boardData.Length < 0)
        {
            boardData = new LittleMaryBillBoard[1];
            boardData[0] = billBoard;
        }
        else
        {
            // Prepends the newest entry and keeps at most 20: a full list of 20 becomes the new
            // entry plus the first 19.
            List<LittleMaryBillBoard> list = new List<LittleMaryBillBoard>();
            list.Add(billBoard);
            for (int i = 0; i < boardData.Length; i++)
            {
                if (i >= BILLBOARD_LEN - 1)
                {
                    break;
                }
                list.Add(boardData[i]);
            }
            boardData = list.ToArray();
        }
        // During a spin or the player's own play, ShowGetItemBox redraws later instead.
        if (!arrow.isActiveAndEnabled && !bSelfStart)
        {
            UpdateUI();
        }
    }
    /// <summary>
    /// 显示中间提示文字
    /// </summary>
    private void ShowCenterMsg(byte index)
    {
        switch (index)
        {
        case (byte)EffectKind.Effect_1:
        case (byte)EffectKind.Effect_2:
        case (byte)EffectKind.Effect_3:
            // Reads the effectIndex field, which equals index at the only call in UpdateEffect.
            UIs.AddCenterMessage(string.Format(Text.Get((uint)52665), Text.Get(EffectString[effectIndex - 1])));
            break;
        case (byte)EffectKind.Effect_4:
            UIs.AddCenterMessage(Text.Get((uint)52666));
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// Holds the label of one leaderboard row.
    /// </summary>
    public class ChallengeItem
    {
        public UILabel label;
    }
    /// <summary>
    /// 发送协议用，只表示当前使用的
    /// </summary>
    private enum PayKind : byte
    {
        None        = 0,
        FreeOne     = 1,
        PayOne      = 2,
        PayTen      = 3,
    }
    /// <summary>
    /// 玩法效果
    /// </summary>
    private enum EffectKind : byte
    {
        /// <summary>
        /// Effect_3 is the break effect checked by isBreak; Effect_4 is reset to 0 right after
        /// UpdateEffect announces it.
        /// </summary>
        None        = 0,
        Effect_1    = 1,
        Effect_2    = 2,
        Effect_3    = 3,
        Effect_4    = 4
    }
}
