/*
 * Shows the result of a warrior search: a chest animation, then the rewards revealed one slot at a
 * time or all together, then the again and exit buttons. Opening takes a purchase type and a
 * reward array. Ten rewards fill all ten slots, a single reward uses slot 2, and any other length
 * shows no slot. nowStep drives a small state machine: Set_Step sets up each step's objects, and
 * FixedUpdate polls Update_Step to advance when the current animation ends, opening UINewWarrior
 * for warrior rewards. Submit_OnClick sends the consume again, falling back to a confirmation
 * dialog in some free-type cases.
 */
using UnityEngine;

public class UISearchWarrior : UIController
{
    /// <summary>
    /// Slot count, and the reward length that selects the full ten-slot sequence.
    /// </summary>
    const int max_rewardItems = 10;
    const int sound_ChestClick = 20014;

    /// <summary>
    /// Purchase type from paramList[0]; decides which check Submit_OnClick applies.
    /// </summary>
    EUISell consumerId;
    /// <summary>
    /// Rewards from paramList[1], or null; only lengths 10 and 1 have a layout.
    /// </summary>
    RewardData[] rewards;

    public Animation chest;
    public Animation[] itemAnis = new Animation[max_rewardItems];
    public UIItemController[] items = new UIItemController[max_rewardItems];
    public ButtonController againBtn;
    public UISprite exitBtn;

    protected override void OnLoadComplete()
    {
    }

    /// <summary>
    /// Missing parameters default to type 0 and null rewards. Step -1 hides everything, then
    /// UpdateUI fills the slots and starts the chest at step 0.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        consumerId = (EUISell)(paramList.Length >= 1 ? (int)paramList[0] : 0);
        rewards = paramList.Length >= 2 ? (RewardData[])paramList[1] : null;

        Set_Step(-1);
        UpdateUI();
        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// -1 is hidden, 0 the chest, 1 to 10 one slot each (only 1 for a single reward); any higher
    /// step shows the buttons.
    /// </summary>
    int nowStep;
    /// <summary>
    /// Refreshes the slot widgets, then advances one step. With ten rewards, step 11 lands in
    /// Set_Step's default branch and shows the buttons.
    /// </summary>
    public void Next_Step()
    {
        UpdateItem();

        Set_Step(nowStep + 1);
    }

    /// <summary>
    /// A warrior reward opens UINewWarrior and turns off every slot's light particle without
    /// advancing nowStep; any other reward advances through Next_Step.
    /// </summary>
    public void AniEnd_CheckAwark(int index)
    {
        if (GUtil.CheckIndex(rewards, index)
            && rewards[index].kind == EReward.Warrior)
        {
            UIs.OpenUI<UINewWarrior>(rewards[index]);
            for (int i = 0; i < max_rewardItems; ++i) items[i].Particle_Light.gameObject.SetActive(false);
        }
        else
        {
            Next_Step();
        }
    }

    /// <summary>
    /// Skips the per-slot sequence: nowStep becomes 11, past every polled case, so Update_Step does
    /// nothing more. With ten rewards all slots show at once, and each warrior is saved directly if
    /// UINewWarrior is already visible, otherwise it opens it. The again button stays hidden under
    /// a teach lock.
    /// </summary>
    public void ShowOneStep()
    {
        UpdateItem();

        nowStep = max_rewardItems + 1;

        if (rewards == null) { return; }

        if (rewards.Length == max_rewardItems)
        {
            for (int i = 0; i < max_rewardItems; ++i)
            {
                itemAnis[i].gameObject.SetActive(true);
                if (GUtil.CheckIndex(rewards, i)
            && rewards[i].kind == EReward.Warrior)
                {
                    if (UIs.GetUI<UINewWarrior>().isVisible)
                    {
                        Warrior.Inst.SaveNewWarrior(rewards[i]);
                    }
                    else
                    {
                        UIs.OpenUI<UINewWarrior>(rewards[i]);
                    }
                }
            }

            againBtn.gameObject.SetActive(!Teach.Inst.IsTeachLock());
            exitBtn.gameObject.SetActive(true);
        }
        else if (rewards.Length == 1)
        {
            itemAnis[2].gameObject.SetActive(true);

            againBtn.gameObject.SetActive(!Teach.Inst.IsTeachLock());
            exitBtn.gameObject.SetActive(true);
            if (GUtil.CheckIndex(rewards, 0)
            && rewards[0].kind == EReward.Warrior)
            {
                UIs.OpenUI<UINewWarrior>(rewards[0]);
            }
        }
    }

    /// <summary>
    /// Step 0 waits for the chest animation, then steps one slot at a time when
    /// storeShowEffectEnable is on, or shows everything at once otherwise. Steps 1 to 10 wait for
    /// their slot's animation; a single reward waits on slot 2 and checks reward 0.
    /// </summary>
    public void Update_Step()
    {
        if (nowStep == 0)
        {
            if (!chest.isPlaying)
            {
                if (Setting.Inst.storeShowEffectEnable)
                {
                    Next_Step();
                }
                else
                {
                    ShowOneStep();
                }
            }
        }
        else
        {
            if (rewards == null) { return; }

            if (rewards.Length == max_rewardItems)
            {
                switch (nowStep)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        int index = nowStep - 1;
                        if (GUtil.CheckIndex(itemAnis, index)
                            && !itemAnis[index].isPlaying)
                        {
                            AniEnd_CheckAwark(index);
                        }
                        break;
                }
            }
            else if (rewards.Length == 1)
            {
                switch (nowStep)
                {
                    case 1:
                        if (!itemAnis[2].isPlaying)
                        {
                            AniEnd_CheckAwark(0);
                        }
                        break;
                }
            }
        }
    }


    /// <summary>
    /// Only sets up objects for a step; Next_Step and ShowOneStep do the advancing. Step 0 also
    /// plays the chest sound.
    /// </summary>
    public void Set_Step(int step)
    {
        nowStep = step;
        if (nowStep == -1)
        {
            chest.gameObject.SetActive(false);
            againBtn.gameObject.SetActive(false);
            exitBtn.gameObject.SetActive(false);

            for (int i = 0; i < max_rewardItems; ++i)
            {
                itemAnis[i].gameObject.SetActive(false);
            }
        }
        else if (nowStep == 0)
        {
            chest.gameObject.SetActive(true);
            Audio.PlaySound(sound_ChestClick, transform);
        }
        else
        {
            // With no rewards, steps above 0 change nothing but nowStep.
            if (rewards == null) { return; }

            if (rewards.Length == max_rewardItems)
            {
                switch (nowStep)
                {
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                    case 10:
                        int index = nowStep - 1;
                        if (GUtil.CheckIndex(itemAnis, index))
                        {
                            itemAnis[index].gameObject.SetActive(true);
                        }
                        break;
                    default:
                        againBtn.gameObject.SetActive(!Teach.Inst.IsTeachLock());
                        exitBtn.gameObject.SetActive(true);
                        break;
                }
            }
            else if (rewards.Length == 1)
            {
                switch (nowStep)
                {
                    case 1:
                        itemAnis[2].gameObject.SetActive(true);
                        break;
                    default:
                        againBtn.gameObject.SetActive(!Teach.Inst.IsTeachLock());
                        exitBtn.gameObject.SetActive(true);
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Polls the step machine at the fixed-update rate.
    /// </summary>
    void FixedUpdate()
    {
        Update_Step();
    }

    /// <summary>
    /// A single reward is drawn in slot 2, the slot whose animation plays for it.
    /// </summary>
    void UpdateItem()
    {
        if (rewards == null) { return; }

        if (rewards.Length == max_rewardItems)
        {
            for (int i = 0; i < max_rewardItems; ++i)
            {
                items[i].UpdateWidget(false, rewards[i]);
            }
        }
        else if (rewards.Length == 1)
        {
            items[2].UpdateWidget(false, rewards[0]);
        }
    }

    /// <summary>
    /// Without a reward array there is nothing to reveal: only the exit button shows.
    /// </summary>
    void UpdateUI()
    {
        UpdateItem();
        if (rewards == null) { exitBtn.gameObject.SetActive(true); return; }

        // The caption of the again button depends on the reward count; the chest step only starts
        // when rewards exist.
        if (rewards.Length == max_rewardItems)
        {
            againBtn.label_Caption.text = Text.Get(50540);
        }
        else if (rewards.Length == 1)
        {
            againBtn.label_Caption.text = Text.Get(50539);
        }

        Set_Step(0);
    }

    /// <summary>
    /// Free types: while GetUIConsumerTime is later than server time, or FreeStealth already has 5
    /// uses, the window closes and OpenUICheckBox picks a type instead of sending. Paid Stealth or
    /// Trace also sends the matching free type first when its time has passed. Every path that
    /// doesn't return sends consumerId and closes.
    /// </summary>
    public void Submit_OnClick()
    {
        if (consumerId == EUISell.FreeStealth)
        {
            if (Mall.Inst.GetUIConsumerTime(consumerId) > Role.Inst.serverDateTime
                || Mall.Inst.uiConsumer[EUISell.FreeStealth].count >= 5)
            {
                UIs.CloseUI<UISearchWarrior>();
                ids[0] = consumerId;
                OpenUICheckBox(true, ids);
                return;
            }
        }
        else if (consumerId == EUISell.FreeTrace)
        {
            if (Mall.Inst.GetUIConsumerTime(consumerId) > Role.Inst.serverDateTime)
            {
                UIs.CloseUI<UISearchWarrior>();
                ids[0] = consumerId;
                OpenUICheckBox(true, ids);
                return;
            }
        }
        else if (consumerId == EUISell.Stealth)
        {
            if (Mall.Inst.GetUIConsumerTime(EUISell.FreeStealth) <= Role.Inst.serverDateTime)
            {
                Mall.Inst.Send_UIConsume(EUISell.FreeStealth);
            }
        }
        else if (consumerId == EUISell.Trace)
        {
            if (Mall.Inst.GetUIConsumerTime(EUISell.FreeTrace) <= Role.Inst.serverDateTime)
            {
                Mall.Inst.Send_UIConsume(EUISell.FreeTrace);
            }
        }

        Mall.Inst.Send_UIConsume(consumerId);

        UIs.CloseUI<UISearchWarrior>();
    }

    /// <summary>
    /// Holder for the type passed to OpenUICheckBox; only index 0 is set, and the method's
    /// parameter of the same name hides this field inside it.
    /// </summary>
    EUISell[] ids = new EUISell[2];
    /// <summary>
    /// Does nothing when success is false. Stealth family: under 5 free uses, vip below 4 gets the
    /// free type only once its time has passed, while vip 4 or above always gets it; at 5 uses it
    /// is the paid type. Trace family: free once its time has passed, else paid. Other types pass
    /// through unchanged.
    /// </summary>
    public void OpenUICheckBox(bool success, EUISell[] ids)
    {
        if (success)
        {
            EUISell consumerId_Temp = EUISell.None;
            if (GUtil.In(ids[0], EUISell.Stealth, EUISell.FreeStealth))
            {
                if (Mall.Inst.uiConsumer[EUISell.FreeStealth].count < 5)
                {
                    if (Role.Inst.roleData.vip < 4)
                    {
                        if (Mall.Inst.GetUIConsumerTime(EUISell.FreeStealth) > Role.Inst.serverDateTime)
                        {
                            consumerId_Temp = EUISell.Stealth;
                        }
                        else
                        {
                            consumerId_Temp = EUISell.FreeStealth;
                        }
                    }
                    else
                    {
                        consumerId_Temp = EUISell.FreeStealth;
                    }
                }
                else
                {
                    consumerId_Temp = EUISell.Stealth;
                }
            }
            else if (GUtil.In(ids[0], EUISell.Trace, EUISell.FreeTrace))
            {
                if (Mall.Inst.GetUIConsumerTime(EUISell.FreeTrace) > Role.Inst.serverDateTime)
                {
                    consumerId_Temp = EUISell.Trace;
                }
                else
                {
                    consumerId_Temp = EUISell.FreeTrace;
                }
            }
            else
            {
                consumerId_Temp = ids[0];
            }

            // A type missing from either table ends here with no dialog and no consume.
            if (!Data.Inst.uiSellData.ContainsKey(consumerId_Temp)) return;
            if (!Mall.Inst.uiConsumer.ContainsKey(consumerId_Temp)) return;

            // Kind 3 consumes at once without asking; other kinds show a confirm dialog with
            // nextPrice formatted into the text.
            if (Mall.Inst.uiConsumer[consumerId_Temp].kind == 3)
            {
                DoubleCheck_UIConsumer(UICheckBox.ECheckResult.True, consumerId_Temp, false);
            }
            else
            {
                int consumerPrice = Mall.Inst.uiConsumer[consumerId_Temp].nextPrice;
                string caption = string.Empty;
                string content = string.Empty;

                switch (consumerId_Temp)
                {
                    case EUISell.Stealth:
                        {
                            caption = Text.Get(353);
                            content = string.Format(Text.Get(50541), consumerPrice);
                            break;
                        }
                    case EUISell.Stealth10:
                        {
                            caption = Text.Get(353);
                            content = string.Format(Text.Get(50542), consumerPrice);
                            break;
                        }
                    case EUISell.Trace:
                        {
                            caption = Text.Get(354);
                            content = string.Format(Text.Get(50543), consumerPrice);
                            break;
                        }
                    case EUISell.Trace10:
                        {
                            caption = Text.Get(354);
                            content = string.Format(Text.Get(50544), consumerPrice);
                            break;
                        }
                    case EUISell.TopWarrior:
                        {
                            caption = Text.Get(355);
                            content = string.Format(Text.Get(50545), consumerPrice);
                            break;
                        }
                    case EUISell.BlackMarketRefresh:
                        {
                            caption = Text.Get(367);
                            content = string.Format(Text.Get(50531), consumerPrice);
                            break;
                        }
                    // Types without a case get a dialog with an empty caption and content.
                    default:
                        break;
                }
                UIs.OpenWaitUI<UICheckBox>(caption
                , content
                , Text.Get(801)
                , Text.Get(802)
                , string.Empty
                , new UICheckBox.CheckCallback(DoubleCheck_UIConsumer), consumerId_Temp);
            }
        }
    }

    /// <summary>
    /// Callback for the dialog and for the kind-3 path: closes the check box and sends the consume
    /// only on True; param must be an EUISell.
    /// </summary>
    public void DoubleCheck_UIConsumer(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        EUISell ids_Temp = (EUISell)param;
        if (result == UICheckBox.ECheckResult.True)
        {
            Mall.Inst.Send_UIConsume(ids_Temp);
        }
    }

    /// <summary>
    /// Clears Mall's isSearchWarrior flag before closing; Submit_OnClick closes without touching
    /// it.
    /// </summary>
    public void Exit_OnClick()
    {
        Mall.Inst.isSearchWarrior = false;
        UIs.CloseUI<UISearchWarrior>();
    }
}
