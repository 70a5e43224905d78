/*
 * Modal quantity picker. The caller passes texts, a reward, a unit price, a maximum and a
 * callback, and the user picks a count with the input field or the plus and minus buttons. Submit
 * hands that count back through EndCallback and closes the box. The count lives in currentValue:
 * UpdateInput copies it into the field, and UpdateContent recomputes the price line and item
 * widget after each change. Holding a button repeats its step from Update, with an interval that
 * shrinks on each repeat.
 */
using UnityEngine;

public class UICountBox : UIController
{
    public UILabel label_Title;
    public UILabel label_Tip;
    public UILabel label_Content;
    public UILabel label_Name;
    public UISprite sprite_AddBtn;
    public UISprite sprite_DecBtn;
    public UIInput input_Count;
    public UILabel label_BtnCaption;
    public UIItemController item;

    public UIEventTrigger add_EventTrigger;
    public UIEventTrigger dec_EventTrigger;

    object paramInfo = null;
    string titleText = string.Empty;
    string btnText = string.Empty;
    string tipText = string.Empty;
    string contentText = string.Empty;
    int currentValue = 0;
    int maxValue = 0;
    EndCallback callback = null;
    bool useInput = false;
    int price = 0;
    bool isUseByLot = false;
    RewardData rewardData;

    /// <summary>
    /// Press state and repeat timer for the held button. ReSetValue puts the timer back to a
    /// one-second first interval.
    /// </summary>
    bool bool_Add = false;
    bool bool_Dec = false;
    float countTime = 0f;
    float minCountTime = 1f;
    protected override void OnLoadComplete()
    {
        // Press and release are wired here so that Update can repeat Add_OnClick or Dec_OnClick
        // while a button is held down.
        EventDelegate.Add(add_EventTrigger.onPress, new EventDelegate.Callback(Add_OnPress));
        EventDelegate.Add(add_EventTrigger.onRelease, new EventDelegate.Callback(Add_OnRelease));

        EventDelegate.Add(dec_EventTrigger.onPress, new EventDelegate.Callback(Dec_OnPress));
        EventDelegate.Add(dec_EventTrigger.onRelease, new EventDelegate.Callback(Dec_OnRelease));
    }

    override protected void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Parameters are positional and optional: title, button caption, tip, content format,
        // useInput, reward, unit price, maximum (default 1), callback, callback data, and whether
        // to start at the maximum. Each cast must match the boxed type exactly or it throws.
        titleText = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        btnText = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        tipText = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
        contentText = paramList.Length >= 4 ? (string)paramList[3] : string.Empty;
        useInput = paramList.Length >= 5 ? (bool)paramList[4] : false;
        rewardData = paramList.Length >= 6 ? (RewardData)paramList[5] : new RewardData(EReward.None, 0, 0);
        price = paramList.Length >= 7 ? (int)paramList[6] : 0;
        maxValue = paramList.Length >= 8 ? (int)paramList[7] : 1;
        callback = paramList.Length >= 9 ? (EndCallback)paramList[8] : null;
        paramInfo = paramList.Length >= 10 ? paramList[9] : null;
        isUseByLot = paramList.Length >= 11 ? (bool)paramList[10] : false;
        // UpdateTitle has to run before UpdateInput, because it sets the starting count that
        // UpdateInput writes into the field it has just cleared.
        ReSetValue();
        UpdateTitle();
        UpdateInput();
        UpdateContent();
        base.OnOpenUI(callByPrevius, paramList);
    }

    void ReSetValue()
    {
        countTime = 0f;
        minCountTime = 1f;
    }

    void UpdateTitle()
    {
        label_Title.text = string.Empty;
        label_Name.text = string.Empty;
        label_Tip.text = string.Empty;
        label_BtnCaption.text = string.Empty;
        input_Count.value = string.Empty;
        item.gameObject.SetActive(false);
        sprite_AddBtn.gameObject.SetActive(useInput);
        sprite_DecBtn.gameObject.SetActive(useInput);
        input_Count.gameObject.SetActive(useInput);
        label_Content.gameObject.SetActive(false);

        // For the starting count, a box with isUseByLot and maxValue 5 opens at 5; any other box
        // opens at 1.
        currentValue = isUseByLot ? maxValue : 1;
        label_Title.text = titleText;
        label_BtnCaption.text = btnText;
        // The item, name, tip, content and layout are only shown when the reward id exists in
        // item data. Otherwise the box shows the title, the caption and, with useInput, the count
        // buttons and input (a warrior's coins in UIFurnace).
        if (Singleton<Data>.Inst.itemData.ContainsKey(rewardData.itemId))
        {
            item.gameObject.SetActive(true);
            label_Name.text = Function.GetItemName(rewardData.itemId);
            if (useInput)
            {
                label_Content.transform.localPosition = new Vector3(0f, -60f, 0f);
                label_Tip.transform.localPosition = new Vector3(0f, 3f, 0f);
            }
            else
            {
                label_Content.transform.localPosition = new Vector3(0f, -24f, 0f);
                label_Tip.transform.localPosition = new Vector3(0f, -24f, 0f);
            }

            sprite_AddBtn.gameObject.SetActive(useInput);
            sprite_DecBtn.gameObject.SetActive(useInput);
            input_Count.gameObject.SetActive(useInput);
            label_Tip.gameObject.SetActive(!string.IsNullOrEmpty(tipText));
            label_Content.gameObject.SetActive(!string.IsNullOrEmpty(contentText));
            if (label_Tip.gameObject.activeSelf)
            {
                label_Tip.text = tipText;
            }
        }
    }

    public void UpdateInput()
    {
        input_Count.value = currentValue.ToString();
    }

    public void UpdateContent()
    {
        label_Content.text = string.Empty;
        if (Singleton<Data>.Inst.itemData.ContainsKey(rewardData.itemId))
        {
            if (!string.IsNullOrEmpty(contentText))
            {
                try
                {
                    // contentText is a format string with {0} for the total, so price 20 and count
                    // 3 give 60. A malformed format throws FormatException, and the fallback
                    // appends the bare total to the raw text instead.
                    label_Content.text = string.Format(contentText, price * currentValue);
                }
                catch
                {
                    label_Content.text = contentText + (price * currentValue).ToString();
                }
            }
            item.UpdateWidget(false, rewardData, null);
        }
    }

    public void Input_OnChange()
    {
        // Typed text is clamped to 1..maxValue, so typing 99 with a maximum of 10 gives 10. Once
        // the field loses focus, Update writes the clamped value back into it.
        currentValue = Mathf.Clamp(StringUtil.ToInt(input_Count.value), 1, maxValue);
        UpdateContent();
    }

    void Update()
    {
        // While the field has focus, the user's typing is left alone; otherwise the field is
        // rewritten every frame from currentValue.
        if (!input_Count.isSelected)
        {
            UpdateInput();            
        }
        // Holding exactly one button repeats its step. Each repeat subtracts 0.25 divided by the
        // current interval: 1 becomes 0.75, then about 0.417, then about -0.18, which is replaced
        // by 0.01. Below 0.1 the interval stops changing, so after that the steps come about once
        // per frame.
        if (bool_Add && !bool_Dec)
        {
            countTime += Time.deltaTime;
            if (countTime >= minCountTime)
            {
                Add_OnClick();
                countTime = 0f;
                if (minCountTime > 0.1f)
                {
                    minCountTime -= 0.25f / minCountTime;
                    if (minCountTime < 0f)
                    {
                        minCountTime = 0.01f;
                    }
                }
            }
        }
        if (!bool_Add && bool_Dec)
        {
            countTime += Time.deltaTime;
            if (countTime >= minCountTime)
            {
                Dec_OnClick();
                countTime = 0f;
                if (minCountTime > 0.1f)
                {
                    minCountTime -= 0.25f / minCountTime;
                    if (minCountTime < 0f)
                    {
                        minCountTime = 0.01f;
                    }
                }
            }
        }

    }

    public void Add_OnClick()
    {
        if (currentValue >= maxValue) return;
        currentValue = Mathf.Min(currentValue+1, maxValue);
        UpdateInput();
        UpdateContent();
    }

    public void Add_OnPress()
    {
        // A press at the maximum starts no repeat. Any other press takes the first step at once
        // and resets the timer, so the next step waits a full interval.
        if (currentValue >= maxValue)
        {
            bool_Add = false;
            return;
        }
        Add_OnClick();
        ReSetValue();
        bool_Add = true;
    }

    public void Add_OnRelease()
    {
        ReSetValue();
        bool_Add = false;
    }

    public void Dec_OnClick()
    {
        if (currentValue <= 0) return;
        // The floor is 1, so the minus button never takes the count below one.
        currentValue = Mathf.Max(currentValue - 1, 1);
        UpdateInput();
        UpdateContent();
    }

    public void Dec_OnPress()
    {
        if (currentValue <= 0)
        {
            bool_Dec = false;
            return;
        }
        Dec_OnClick();
        ReSetValue();
        bool_Dec = true;
    }

    public void Dec_OnRelease()
    {
        ReSetValue();
        bool_Dec = false;
    }
    
    public void Submit_OnClick()
    {
        // Without a callback, Submit does nothing and the box stays open.
        if (callback == null) return;
        callback(paramInfo, currentValue);
        UIs.CloseUI<UICountBox>();
    }

    public void Mask_OnClick()
    {
        UIs.CloseUI<UICountBox>();
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UICountBox>();
    }

    /// <summary>
    /// Receives the caller's data object unchanged, together with the chosen count.
    /// </summary>
    public delegate void EndCallback(object data, int count);
}
