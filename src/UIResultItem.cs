/*
 * Shows an item result that compares the old item from Item, in compareHint, with the new item, in
 * hint. OnOpenUI reads four flags that choose which repeat buttons appear, plus a warrior index
 * used for the detail text. Each hint gets its name, colour, direction and detail text. Its
 * background is sized to the number of detail lines, and its star sprites show only for items that
 * can evolve or take mosaics. For the new item, stars up to its evolution level are lit, and on an
 * evolution or mosaic level-up the reached star plays its scale and rotation tweens. Closing
 * clears the old item before the screen closes.
 */
using UnityEngine;

public class UIResultItem : UIController
{
    public HintController hint, compareHint;
    public UISprite btn_MakeSuitAgain, btn_EvolutionLvUpAgain, btn_EvolutionChangeValueAgain, btn_MosaicAgain;

    /// <summary>
    /// Background height is 190 plus 22 per detail line.
    /// </summary>
    const int Base_Height = 190;
    const int Text_Height = 22;
    /// <summary>
    /// Caps the cached star tweens at twelve; OnLoadComplete fills one entry per star sprite of
    /// hint.
    /// </summary>
    const int max_StarCount = 12;

    private bool isMakeSuitAgain, isEvolutionLvUp, isEvolutionChangeValue, isMosaicLvUp;
    private ushort warriorIndex;
    private TweenScale[] tweenScale_Stars = new TweenScale[max_StarCount];
    private TweenRotation[] tweenRotation_Stars = new TweenRotation[max_StarCount];
    private Vector3[] base_tweenScale_Stars = new Vector3[max_StarCount];
    private Quaternion[] base_tweenRotation_Stars = new Quaternion[max_StarCount];

    /// <summary>
    /// Fills the same header fields as Update_Hint but takes its detail from Get_Detail, with no
    /// background resize or star handling.
    /// </summary>
    public void Update_AppraiserHint(HintController hint, ItemSaveData itemSaveData)
    {
        hint.item.UpdateWidget(false, itemSaveData.itemId);
        hint.label_Name.text = Singleton<Hint>.Inst.Get_ItemName(itemSaveData);
        hint.label_Name.color = Function.GetItemColor(Singleton<Data>.Inst.itemData[itemSaveData.itemId].color);
        hint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(itemSaveData);
        HintInfo hintInfo = new HintInfo();
        hintInfo.source = string.Empty;
        hintInfo.width = hint.label_Detail.width;
        hintInfo.size = hint.label_Detail.fontSize;
        hintInfo.lineCount = 0;
        hintInfo = Get_Detail(hintInfo, itemSaveData);
        hint.label_Detail.text = hintInfo.source;
    }

    public void Update_Hint(HintController hint, ItemSaveData itemSaveData, bool isNewItem = false)
    {
        hint.item.UpdateWidget(false, itemSaveData.itemId);
        hint.label_Name.text = Singleton<Hint>.Inst.Get_ItemName(itemSaveData);
        hint.label_Name.color = Function.GetItemColor(Singleton<Data>.Inst.itemData[itemSaveData.itemId].color);
        hint.label_Direction.text = Singleton<Hint>.Inst.Get_DirectionText(itemSaveData);
        HintInfo hintInfo = new HintInfo();
        hintInfo.source = string.Empty;
        hintInfo.width = hint.label_Detail.width;
        hintInfo.size = hint.label_Detail.fontSize;
        hintInfo.lineCount = 0;
        hintInfo = Singleton<Hint>.Inst.Get_DetailText(hintInfo, itemSaveData, warriorIndex);
        hint.label_Detail.text = hintInfo.source;
        // With 4 detail lines the height is 190 + 88 = 278, and the y below is 325 - (640 - 278) /
        // 2 = 325 - 181 = 144.
        int height = Base_Height + hintInfo.lineCount * Text_Height;
        hint.sprite_BG.height = height;
        hint.sprite_BG.ResizeCollider();
        Vector3 pos = hint.sprite_BG.transform.localPosition;
        hint.sprite_BG.transform.localPosition = new Vector3(pos.x, 325 - (640 - height) / 2, 0);

        IsEvolutionItem(ItemUtil.IsCanEvolutionLvUp(Singleton<Data>.Inst.itemData[itemSaveData.itemId]) || ItemUtil.IsMosaic(Singleton<Data>.Inst.itemData[itemSaveData.itemId]), hint);
        // isNewItem picks whether hint or compareHint stars are coloured, but the loop length
        // comes from hint, so compareHint needs at least as many stars.
        SetStarColor(itemSaveData.evolutionLv, isNewItem);
        
        if (isNewItem)
        {
            // Only the new item animates, and only when the level-up or mosaic flag was passed.
            ResetShow(isEvolutionLvUp || isMosaicLvUp, itemSaveData.evolutionLv);
        }
    }

    protected override void OnLoadComplete()
    {
        // Caches each star's tweens and starting scale and rotation, so ResetShow can stop the
        // animations and restore the stars.
        if (hint.sprite_Stars != null)
        {
            for (int i = 0; i < hint.sprite_Stars.Length; i++)
            {
                tweenScale_Stars[i] = hint.sprite_Stars[i].gameObject.GetComponent<TweenScale>();
                base_tweenScale_Stars[i] = hint.sprite_Stars[i].gameObject.transform.localScale;
                tweenRotation_Stars[i] = hint.sprite_Stars[i].gameObject.GetComponent<TweenRotation>();
                base_tweenRotation_Stars[i] = hint.sprite_Stars[i].gameObject.transform.rotation;
            }
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        isMakeSuitAgain = paramList.Length >= 1 ? (bool)paramList[0] : false;
        isEvolutionLvUp = paramList.Length >= 2 ? (bool)paramList[1] : false;
        isEvolutionChangeValue = paramList.Length >= 3 ? (bool)paramList[2] : false;
        isMosaicLvUp = paramList.Length >= 4 ? (bool)paramList[3] : false;
        // Parameter order is make-suit, evolution level-up, evolution change-value, mosaic,
        // warrior index; missing flags read false and a missing index reads 0. They must be set
        // before UpdateUI because Update_Hint reads them.
        warriorIndex = paramList.Length >= 5 ? (ushort)paramList[4] : (ushort)0;
        UpdateUI();

        base.OnOpenUI(callByPrevius, paramList);
    }

    private void UpdateUI()
    {
        btn_MakeSuitAgain.gameObject.SetActive(isMakeSuitAgain);
        btn_EvolutionLvUpAgain.gameObject.SetActive(isEvolutionLvUp);
        btn_EvolutionChangeValueAgain.gameObject.SetActive(isEvolutionChangeValue);
        btn_MosaicAgain.gameObject.SetActive(isMosaicLvUp);
        Update_Hint(compareHint, Singleton<Item>.Inst.oldItem);
        Update_Hint(hint, Singleton<Item>.Inst.newItem, true);
		Audio.PlaySound(20012, transform, 0f);
    }

    public HintInfo Get_Detail(HintInfo hintInfo, ItemSaveData saveItem)
    {
        // The fixed text ids are looked up through Text.Get, and the item's random five-element
        // lines are appended last.
        hintInfo = Singleton<Hint>.Inst.DrawText_SubString(hintInfo, Text.Get(50903), Text.yellow);
        hintInfo = Singleton<Hint>.Inst.DrawText_Line(hintInfo);
        hintInfo = Singleton<Hint>.Inst.DrawText_SubString(hintInfo, Text.Get(50904), Text.white);
        hintInfo = Singleton<Hint>.Inst.DrawText_Line(hintInfo);
        string str = Text.Get(50905);
        hintInfo = Singleton<Hint>.Inst.DrawText_SubString(hintInfo, str, Text.white);
        hintInfo = Singleton<Hint>.Inst.DrawText_RandFiveElement(hintInfo, saveItem);
        return hintInfo;
    }

    //================================================================
    // Event.
    //================================================================
    public void MakeSuitAgain_OnClick()
    {
        Singleton<Item>.Inst.MakeSuitAgain();
    }

    public void EvolutionLvUp_OnClick()
    {
        Singleton<Item>.Inst.EvolutionLvUpAgain();
    }

    public void EvolutionChangeValue_OnClick()
    {
        Singleton<Item>.Inst.EvolutionChangeValueAgain();
    }

    public void MosaicLvUp_OnClick()
    {
        Singleton<Item>.Inst.MosaicLvUpAgain();
    }

    public void Close_OnClick()
    {
        // When Item.fromUI is 2, UIItemHint is reopened and its identify action triggered before
        // this screen closes.
        if (Singleton<Item>.Inst.fromUI == 2)
        {
            UIs.OpenUI<UIItemHint>();
            UIItemHint uiItemHint = UIs.GetUI<UIItemHint>();
            uiItemHint.Identify_OnClick();
        }
        // The old item is reset to an empty ItemSaveData with 0.
        Singleton<Item>.Inst.Set_OldItem(new ItemSaveData(), 0);
        UIAppraiser appraiser = UIs.GetUI<UIAppraiser>();
        if (appraiser && appraiser.isVisible)
        {
            appraiser.Return_OnClick(); 
        }
        UIs.CloseUI<UIResultItem>();
    }

    /// <summary>
    /// Every cached star first has its tweens stopped and its scale and rotation restored. With
    /// isLvUp and index above 0, star index-1 replays from the start, so evolution level 3 animates
    /// the third star. An index of 0 recurses with isLvUp false, which only resets.
    /// </summary>
    public void ResetShow(bool isLvUp, int index)
    {
        for (int i = 0; i < tweenScale_Stars.Length; i++)
        {
            tweenScale_Stars[i].enabled = false;
            tweenRotation_Stars[i].enabled = false;
            tweenScale_Stars[i].gameObject.transform.localScale = base_tweenScale_Stars[i];
            tweenRotation_Stars[i].gameObject.transform.rotation = base_tweenRotation_Stars[i];
        }

        if (isLvUp)
        {
            if (index == 0)
            {
                ResetShow(false, 0);
                return;
            }
            else
            {
                index--;
            }

            tweenScale_Stars[index].enabled = true;
            tweenRotation_Stars[index].enabled = true;
            tweenScale_Stars[index].ResetToBeginning();
            tweenRotation_Stars[index].ResetToBeginning();
            tweenScale_Stars[index].PlayForward();
            tweenRotation_Stars[index].PlayForward();
        }
    }

    public void SetStarColor(int index, bool isNew)
    {
        for (int i = 0; i < hint.sprite_Stars.Length; i++)
        {
            if (isNew)
            {
                // Star i is white when i is below the level: level 3 lights stars 0 to 2, and
                // level 0 lights none.
                hint.sprite_Stars[i].color = (index - 1 >= i && index != 0) ? Consts.Unity_Color_White : Consts.Unity_Color_DarkerGeay;
            }
            else {
                compareHint.sprite_Stars[i].color = (index - 1 >= i && index != 0) ? Consts.Unity_Color_White : Consts.Unity_Color_DarkerGeay;
            }
        }
    }

    public void IsEvolutionItem(bool kind, HintController hint)
    {
        for (int i = 0; i < hint.sprite_Stars.Length; i++)
        {
            // All star sprites of the given hint are shown or hidden together.
            hint.sprite_Stars[i].gameObject.SetActive(kind);
        }
    }
}
