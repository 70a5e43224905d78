/*
 * Shows an NPC's name, story and up to three relation groups for the NPC id passed as the first
 * parameter. SetRelationInfo counts the NPC's nonzero relation ids, shows that many group objects
 * and fills each one through SetRelationGroup. A group shows its partner portraits, white and lit
 * for warriors the player owns and gray otherwise. The portrait row shifts by the number of
 * partners. The group lists its attribute bonuses, computed from a tally of owned partners by star
 * level, and its name and bonus text turn gray unless every partner is owned.
 */
using UnityEngine;

public class UIRelation : UIController 
{
    //================================================================
    // Field.
    //================================================================
    public UILabel label_warriorName;
    public UILabel label_warriorStory;

    public GameObject spriteGroupOne;
    public GameObject spriteGroupTwo;
    public GameObject spriteGroupThree;

    /// <summary>
    /// The three group roots, indexed in parallel with the per-group arrays below;
    /// SetOpenRelationGroup touches exactly indices 0 to 2.
    /// </summary>
    public GameObject[] relatioinGroup = new GameObject[3];
    public UISprite[] groupOneSprite = new UISprite[3];
    public UILabel[] groupOneName = new UILabel[3];
	public UISprite[] groupOneSpriteLight = new UISprite[3];

    public UISprite[] groupTwoSprite = new UISprite[3];
    public UILabel[] groupTwoName = new UILabel[3];
	public UISprite[] groupTwoSpriteLight = new UISprite[3];

    public UISprite[] groupThreeSprite = new UISprite[3];
    public UILabel[] groupThreeName = new UILabel[3];
	public UISprite[] groupThreeSpriteLight = new UISprite[3];

    public UILabel[] groupRelationName = new UILabel[3];
    public UILabel[] groupRelationEffect = new UILabel[3];

    //================================================================
    // Protected.
    //================================================================
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // With no parameter the id is 0; an id absent from npcData makes SetRelationInfo return
        // early, leaving every label and group as it was.
        ushort npcId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;

        SetRelationInfo(npcId);

        base.OnOpenUI(callByPrevius, paramList);
    }
    
    private void SetRelationInfo(ushort npcId)
    {
        NpcData npcData;
        if (!Singleton<Data>.Inst.npcData.TryGetValue(npcId, out npcData))
        {
            return;
        }
        label_warriorName.text = Function.GetNpcName(npcData.Id);
        label_warriorStory.text = Text.Get(npcData.girlDescription);

        // The count is the number of nonzero entries, and the loop below reads that many entries
        // by position from the start of npcData.relation.
        int relationCount = GeRelationCount(npcId);
        SetOpenRelationGroup(relationCount);
    
        for (int i = 0; i < relationCount; i++)
        {
            SetRelationGroup(i, npcData.relation[i]);
        }
    }

    private void SetOpenRelationGroup(int relationCount)
    {
        // Groups below the count are shown and the rest hidden; a count of 2 shows groups 0 and 1
        // and hides group 2.
        for (int i = 0; i < 3; i++)
        {
            if (i < relationCount)
            {
                relatioinGroup[i].SetActive(true);
            }
            else
            {
                relatioinGroup[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// 获得这个英雄的关系数
    /// </summary>
    private int GeRelationCount(ushort npcId)
    {
        // Returns 0 for an unknown NPC, so no group is shown.
        int result = 0;
        NpcData npcData = default(NpcData);
        if (Singleton<Data>.Inst.npcData.TryGetValue(npcId, out npcData))
        {
            for (int i = 0; i < npcData.relation.Length; ++i)
            {
                if (npcData.relation[i] != 0)
                {
                    result += 1;
                }
            }
        }
        return result;
    }

    private void SetRelationGroup(int GroupIdx, ushort relationId)
    {
        if (!Singleton<Data>.Inst.npcRelationData.ContainsKey(relationId))
        {
            return;
        }
        NpcRelationData relationData = Singleton<Data>.Inst.npcRelationData[relationId];

        // Counts nonzero partner ids; SetRelationLocation uses this to place the portrait row.
        byte relationShowCount = 0;
        for (int j = 0; j < relationData.relationWith.Length; ++j)
        {
            if (relationData.relationWith[j] != 0)
            {
                relationShowCount += 1;
            }
        }

        //设置绘画位置
        switch(GroupIdx)
        {
            case 0:
                SetRelationLocation(relationShowCount, spriteGroupOne);
                break;
            case 1:
                SetRelationLocation(relationShowCount, spriteGroupTwo);
                break;
            case 2:
                SetRelationLocation(relationShowCount, spriteGroupThree);
                break;
        }

        // Every slot, zero or not, is passed on so SetRelationShow can hide empty ones; j also
        // indexes the group's widget arrays, so relationWith must be no longer than them.
        for (int j = 0; j < relationData.relationWith.Length; j++)
        { 
            switch(GroupIdx)
            {
                case 0:
                    SetRelationShow(j, groupOneName[j], groupOneSprite[j], groupOneSpriteLight[j], relationData);
                    break;
                case 1:
                    SetRelationShow(j, groupTwoName[j], groupTwoSprite[j], groupTwoSpriteLight[j], relationData);
                    break;
                case 2:
                    SetRelationShow(j, groupThreeName[j], groupThreeSprite[j], groupThreeSpriteLight[j], relationData);
                    break;
            }
        }

        // isSetRelation stays true only if every nonzero partner is owned; the first unowned
        // partner ends the scan, so the star tally then covers only partners before it.
        bool isSetRelation = true;
        // Slot s-1 counts owned partners with star s, for stars 1 to 5; partners at stars 2, 2 and
        // 5 give {0, 2, 0, 0, 1}. Star 0 is skipped by the check below.
        int[] relationWarriorStarCount = new int[5];

        for (int i = 0; i < relationData.relationWith.Length; ++i)
        {
            if (relationData.relationWith[i] == 0)
            {
                continue;
            }

            if (!Singleton<Warrior>.Inst.HaveWarrior(relationData.relationWith[i]))
            {
                isSetRelation = false;
                break;
            }
            ushort warroirIdx = Singleton<Warrior>.Inst.GetWarriorIndex(relationData.relationWith[i]);
            if (Singleton<Warrior>.Inst.GetWarrior(warroirIdx).star-1 >= 0)
            {
                relationWarriorStarCount[Singleton<Warrior>.Inst.GetWarrior(warroirIdx).star-1] += 1;
            }
        }

        ///======================APPLY ON UI====================================
        groupRelationName[GroupIdx].text = Text.Get(relationData.name);
        groupRelationName[GroupIdx].color = isSetRelation ? Consts.Unity_Color_White : Consts.Unity_Color_Gray;

        string valueText = string.Empty;
        for (int i = 0; i < relationData.attribute.Length; ++i)
        {
            if (relationData.attribute[i].kind == EAttribute.None)
            {
                continue;
            }
            
            // Each non-None attribute value is a formula evaluated against the star tally and
            // appended as a "+text " piece.
            int value = Function.GetFormulaResult(relationData.attribute[i].value, relationWarriorStarCount);
            valueText = valueText + "+" + Function.GetAttributeText(relationData.attribute[i].kind, value) + " ";
        }
        groupRelationEffect[GroupIdx].text = valueText;
        groupRelationEffect[GroupIdx].color = isSetRelation ? Consts.Unity_Color_Red : Consts.Unity_Color_Gray;
    }

    private void SetRelationShow(int spriteIdx, UILabel warriorName, UISprite warriorSprite, UISprite lightSprite, NpcRelationData data)
    {
        // For an empty slot only the portrait is hidden; its name label and light sprite keep
        // their earlier state.
        warriorSprite.gameObject.SetActive(data.relationWith[spriteIdx] != 0);
        if (data.relationWith[spriteIdx] == 0)
        {
            return;
        }
        
        warriorSprite.spriteName = Function.GetNpcPicture(data.relationWith[spriteIdx]);
        warriorName.text = Function.GetNpcName(data.relationWith[spriteIdx]);

        if (Singleton<Warrior>.Inst.HaveWarrior(data.relationWith[spriteIdx]))
        {
            lightSprite.gameObject.SetActive(true);
            warriorSprite.color = Color.white;
        }
        else
        {
            lightSprite.gameObject.SetActive(false);
            warriorSprite.color = Color.gray;
        }
    }

    private void SetRelationLocation(byte relationCount, GameObject relationGroup)
    {
        // The row moves 40 left per extra partner: 1 partner gives x 80, 2 give 40, and 3 give 0.
        // Any other count leaves the position unchanged.
        switch (relationCount)
        {
            case 1:
                relationGroup.transform.localPosition = new Vector3(80, 0, 0);
                break;
            case 2:
                relationGroup.transform.localPosition = new Vector3(40, 0, 0);
                break;
            case 3:
                relationGroup.transform.localPosition = new Vector3(0, 0, 0);
                break;
        }
    }

    //================================================================
    // Event.
    //================================================================
    public void Close_OnClick()
    {
        UIs.CloseUI<UIRelation>();
    }

}
