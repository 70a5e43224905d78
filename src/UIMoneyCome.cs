/*
 * Runs a two-tab window where the player drags a money texture downward to spend cash on the next
 * roll stage, with a countdown that closes the window when time runs out. OnOpenUI selects the
 * tab, loads the textures, fills the stage labels through SetMoneyIsCanPlay and computes the
 * deadline. Update then watches the texture position every frame and calls GetGoldMoney once per
 * pull. GetGoldMoney tweens the texture from where it was released and sends the play request
 * through SendPlay. MoneyBackFinish re-arms dragging afterwards.
 */
using UnityEngine;
using System;

internal class UIMoneyCome : UIController
{
    /// <summary>
    /// Sizes the four tab arrays and must equal the number of eTab values, because the loops index
    /// the arrays by every value from Money to Explain.
    /// </summary>
    private const byte MAX_TAB = 2;
    
    public enum eTab : int
    {
        Money = 0,
        Explain = 1
    }
    
    /// <summary>
    /// Static, so all instances share it and it keeps its value between openings; the roll data
    /// looked up is always for id moneyStage + 1.
    /// </summary>
    public static byte moneyStage = 0;
    private eTab currentTab = eTab.Money;
    
    public UIEventTrigger[] tabButton = new UIEventTrigger[MAX_TAB];
    public UILabel[] tabButtonLabel = new UILabel[MAX_TAB];
    public UISprite[] tabButtonSprite = new UISprite[MAX_TAB];
    public GameObject[] tabPage = new GameObject[MAX_TAB];

    public GameObject MoneyEffect;
    
    public UITexture texture_BG;
    public UITexture texture_Money;
    
    public UILabel label_Explain;
    public UILabel label_Play;
    public UILabel label_Complete;
    public UILabel label_Hint;
    
    public TweenPosition tweenPosition_Money;
    public UIDragObject dragObject_Money;

    /// <summary>
    /// Set by SetMoneyIsCanPlay when roll data exists for the next stage; GetGoldMoney checks it
    /// before sending anything.
    /// </summary>
    private bool moneyCanPlay = false;
    /// <summary>
    /// True from the moment a pull triggers GetGoldMoney until MoneyBackFinish runs; it stops
    /// Update from triggering again while the texture travels.
    /// </summary>
    private bool moneyBackPosition = false;
    
    /// <summary>
    /// If OnOpenUI finds no MoneyCome entry this stays default(DateTime), so Update sees no time
    /// left and closes the window on its first frame.
    /// </summary>
    private DateTime overTime;

    protected override void OnLoadComplete()
    {
        // Tags each tab button with its own eTab so TabPage_OnClick can read the chosen tab back
        // from triggerInfo.
        for (eTab kind = eTab.Money; kind <= eTab.Explain; kind++)
        {
            tabButton[(int)kind].triggerInfo = kind;
        }
    }
    
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // When a first parameter is given it must be an eTab; otherwise the money tab opens.
        currentTab = paramList.Length >= 1 ? (eTab)paramList[0] : eTab.Money;
        
        OpenTabPage();
        SetTexture();
        SetMoneyIsCanPlay();

        // Takes the first MoneyCome entry in dictionary enumeration order; its conditionValue is
        // the number of days after role creation until the deadline.
        foreach (var _data in Singleton<Data>.Inst.functionUIData.Values)
        {
            if (_data.kind == EUIFunction.MoneyCome)
            {
                overTime = Singleton<Role>.Inst.roleData.createDateTime.AddDays(_data.conditionValue);
                break;
            }
        }
        
        base.OnOpenUI(callByPrevius, paramList);
    }
    
    private void OpenTabPage()
    {
        // Exactly one tab ends up highlighted with its page active; every other tab gets the
        // not-chosen colours and a hidden page.
        for (eTab kind = eTab.Money; kind <= eTab.Explain; kind++)
        {
            if (currentTab == kind)
            {
                tabButtonLabel[(int)kind].color = Consts.Unity_Color_TextChoose;
                tabButtonSprite[(int)kind].color = Consts.Unity_Color_TagChoose;

                tabPage[(int)kind].SetActive(true);
            }
            else
            {
                tabButtonLabel[(int)kind].color = Consts.Unity_Color_TextNotChoose;
                tabButtonSprite[(int)kind].color = Consts.Unity_Color_TagNotChoose;

                tabPage[(int)kind].SetActive(false);
            }
        }
    }
    
    private void SetTexture()
    {
        TextureManager.Load("LoginAward_31013", texture_BG);
        TextureManager.Load("LoginAward_06016", texture_Money);
    }

    public void SetMoneyIsCanPlay()
    {
        moneyCanPlay = false;
        MoneyRollData _data;
        // The next stage is one above the current one, so moneyStage 0 looks up roll data id 1.
        byte _level = (byte) (moneyStage + 1);
        // With no row for the next stage the labels switch to the completion text, and a pull then
        // only shows a message.
        if (TryGetMoneyRollData(_level, out _data))
        {
            label_Explain.text = string.Format(Text.Get(38538), _data.cost, _data.endMoney);
            label_Play.text = string.Format(Text.Get(38539), _data.cost);
            label_Complete.text = string.Empty;
            moneyCanPlay = true;
        }
        else
        {
            label_Explain.text = string.Empty;
            label_Play.text = string.Empty;
            label_Complete.text = Text.Get(38541);
            moneyCanPlay = false;
        }
    }

    private bool TryGetMoneyRollData(byte stage, out MoneyRollData moneyRollData)
    {
        bool isFound = false;
        // This default value is what comes back with false when no id matches; callers use the
        // data only when the result is true.
        moneyRollData = new MoneyRollData();

        // Linear scan where the first row whose id equals the stage wins, so any later rows with
        // the same id are never used.
        for (int index = 0; index < Singleton<Data>.Inst.moneyRollData.Length; index++)
        {
            if (stage == Singleton<Data>.Inst.moneyRollData[index].id)
            {
                moneyRollData = Singleton<Data>.Inst.moneyRollData[index];
                isFound = true;
                break;
            }
        }

        return isFound;
    }
    
    private void Update()
    {
        // A pull counts once the texture's local y reaches -454 or lower, and only while no return
        // is pending.
        if (!moneyBackPosition)
        {
            if (texture_Money.transform.localPosition.y <= -454)
            {
                GetGoldMoney();
            }
        }
        // Any position above -325 is pushed down to -335, which keeps the texture from being
        // dragged up past that line.
        if (texture_Money.transform.localPosition.y > -325)
        {
            texture_Money.transform.localPosition = new Vector3(texture_Money.transform.localPosition.x, -335, texture_Money.transform.localPosition.z);
        }

        TimeSpan timeSpan = overTime.Subtract(Singleton<Role>.Inst.serverDateTime);
        if (timeSpan.TotalSeconds > 0)
        {
            // Whole days are folded into the hour field, so 1 day, 3 h, 5 min, 9 s shows as 27,
            // 05, 09.
            int _days = timeSpan.Days * 24;
            label_Hint.text = string.Format(Text.Get(38537), (timeSpan.Hours + _days).ToString("00"), timeSpan.Minutes.ToString("00"), timeSpan.Seconds.ToString("00"));
        }
        else
        {
            // Once the deadline passes, the hint is cleared and the window closes itself.
            label_Hint.text = string.Empty;
            UIs.CloseUI<UIMoneyCome>();
        }
    }

    private void GetGoldMoney()
    {
        // Dragging stops and the tween starts from wherever the texture was released;
        // MoneyBackFinish reverses both settings.
        moneyBackPosition = true;
        dragObject_Money.enabled = false;

        tweenPosition_Money.from = new Vector3(texture_Money.transform.localPosition.x, texture_Money.transform.localPosition.y, texture_Money.transform.localPosition.z);
        tweenPosition_Money.ResetToBeginning();
        tweenPosition_Money.PlayForward();

        // The tween runs even when no stage is left; in that case only a message appears and no
        // request is sent.
        if (!moneyCanPlay)
        {
            UIs.AddCenterMessage(Text.Get(38542));
            return;
        }
        SendPlay();
    }

    public void MoneyBackFinish()
    {
        // Clears the pull lock and re-enables dragging so Update can detect the next pull.
        moneyBackPosition = false;
        dragObject_Money.enabled = true;
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIMoneyCome>();
    }

    public void TabPage_OnClick()
    {
        // Reads the eTab that OnLoadComplete stored on the clicked button and ignores a click on
        // the tab already shown.
        if (currentTab == (eTab) UIEventTrigger.current.triggerInfo)
        {
            return;
        }
        currentTab = (eTab) UIEventTrigger.current.triggerInfo;

        OpenTabPage();
    }

    public void PlayMoneyEffect()
    {
        Effect.Play((ushort)5129, false, 5, MoneyEffect.transform);
        Audio.PlaySound(20016);
    }

    public void SendQuery()
    {
        // Sends a request with no payload, sharing its first byte with the message SendPlay sends.
        ClientSocket.Send(
            (byte)22, 
            (byte)22);
    }

    private void SendPlay()
    {
        byte _level = ((byte) (moneyStage + 1));
        MoneyRollData _data;
        // Re-resolves the next stage instead of trusting moneyCanPlay, and stops silently when the
        // row is missing or the role cannot pay its cost.
        if (!TryGetMoneyRollData(_level, out _data))
        {
            return;
        }

        if (!Singleton<Role>.Inst.CheckPrice(ECurrency.Cash, _data.cost))
        {
            return;
        }

        // The shared send buffer is cleared first so the payload carries only the stage byte.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(_level);
        ClientSocket.Send(
            (byte)22, 
            (byte)21, 
            ClientSocket.sendPacket);
    }
}
