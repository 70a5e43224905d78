/*
 * Shows who defends one stage from the defenseInfo in the ArathiBasin singleton: a header with the
 * holding guild, a combined score and an action text, plus one scroll row per defending player
 * with up to five warriors. UpdateUI closes the panel when defenseInfo is missing, the stage id is
 * not in stageData, or currentArathiBasinId is out of range. Otherwise it sizes the background to
 * the basin's player limit and redraws the rows. Fight sends a battle-enter packet for a stage
 * that is unheld or held by another guild, and closes the panel in every case.
 */
using System;
using UnityEngine;

public class UIActivity_ArathiBasin_Defense : UIController 
{
    /// <summary>
    /// Widgets for one defender row. It has exactly five warrior slots, matching the children
    /// Sprite_Warrior_1..5 and Label_WarriorLv_1..5.
    /// </summary>
    private class DefenseItem
    {
        public UISprite     sprite_Career;
        public UISprite     sprite_Weapon;
        public UILabel      label_Level;
        public UILabel      label_Name;
        public UILabel      label_Score;
        public UISprite[]   sprite_Warrior   = new UISprite[5];
        public UILabel[]    label_WarriorLv  = new UILabel[5];
    }
    
    public UISprite            sprite_BG;
    public UILabel             label_Empty;
    public UILabel             label_arathiBasin_DefGuild;
    public UILabel             label_arathiBasin_DefScore;
    public UILabel             label_arathiBasin_DefFight;
    public UIScrollController  scrollController;
    public UILabel             label_GiveUp;
    
    /// <summary>
    /// Indexed as [lineIndex, itemIndex], as passed to ScrollController_OnUpdate.
    /// </summary>
    private DefenseItem[,]     defenseItems;
    
    #region - ScrollController -
    private void ScrollController_OnInit(GameObject[,] items)
    {
        defenseItems = new DefenseItem[items.GetLength(0),items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                defenseItems[i,j] = new DefenseItem();
                defenseItems[i,j].sprite_Career  = items[i,j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
                defenseItems[i,j].sprite_Weapon  = items[i,j].transform.FindChild("Sprite_Weapon").GetComponent<UISprite>();
                defenseItems[i,j].label_Level    = items[i,j].transform.FindChild("Label_Level").GetComponent<UILabel>();
                defenseItems[i,j].label_Name     = items[i,j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                defenseItems[i,j].label_Score    = items[i,j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                
                // k runs from 0 to 4, while the child names use k + 1, that is suffixes _1 to _5.
                for (int k = 0; k < 5; ++k)
                {
                    defenseItems[i,j].sprite_Warrior[k]  = items[i,j].transform.FindChild("Sprite_Warrior_" + (k+1)).GetComponent<UISprite>();
                    defenseItems[i,j].label_WarriorLv[k] = items[i,j].transform.FindChild("Label_WarriorLv_" + (k+1)).GetComponent<UILabel>();
                }
            }
        }
    }
    
    /// <summary>
    /// Fills one row from playerInfo[dataIndex]. Returns false when there is no defenseInfo or the
    /// index lies past the player list.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (Singleton<ArathiBasin>.Inst.defenseInfo == null) return false;
        if (dataIndex < 0 || dataIndex >= Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo.Count) return false;

        defenseItems[lineIndex,itemIndex].sprite_Career.spriteName  = Function.GetCareerPicture(Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].career);
        defenseItems[lineIndex,itemIndex].sprite_Weapon.spriteName  = Function.GetWeaponSpriteName(Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].weapon);
        defenseItems[lineIndex,itemIndex].label_Level.text          = "Lv."+Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].level;
        defenseItems[lineIndex,itemIndex].label_Name.text           = Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].name;
        defenseItems[lineIndex,itemIndex].label_Score.text          = StringUtil.ToMoneyString(Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].score);

        for (int i = 0; i < 5; ++i)
        {
            // A warrior slot is shown only when its id exists in npcData, and an unknown id hides
            // the slot. warrior and warriorLv must each hold at least five entries.
            if (Singleton<Data>.Inst.npcData.ContainsKey(Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].warrior[i]))
            {
                defenseItems[lineIndex,itemIndex].sprite_Warrior[i].gameObject.SetActive(true);
                defenseItems[lineIndex,itemIndex].sprite_Warrior[i].spriteName  = Function.GetNpcPicture(Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].warrior[i]);
                defenseItems[lineIndex,itemIndex].label_WarriorLv[i].text       = "Lv." + Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[dataIndex].warriorLv[i];
            }
            else
            {
                defenseItems[lineIndex,itemIndex].sprite_Warrior[i].gameObject.SetActive(false);
                defenseItems[lineIndex,itemIndex].label_WarriorLv[i].text       = string.Empty;
            }
        }
        
        return true;
    }
    #endregion
    
    protected override void OnLoadComplete()
    {
        // Callbacks are assigned before Initialize; the base load step runs after the controller
        // is set up.
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate    = ScrollController_OnUpdate;
        scrollController.Initialize();
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);
        // Called on every opening, so the panel always reflects the current defenseInfo or closes
        // itself.
        UpdateUI();
    }

    public void UpdateUI()
    {
        if (Singleton<ArathiBasin>.Inst.defenseInfo == null)
        {
            UIs.CloseUI<UIActivity_ArathiBasin_Defense>();
            return;
        }

        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(Singleton<ArathiBasin>.Inst.defenseInfo.stageId, out stageData))
        {
            UIs.CloseUI<UIActivity_ArathiBasin_Defense>();
            return;
        }

        if (Singleton<ArathiBasin>.Inst.currentArathiBasinId <= 0 || Singleton<ArathiBasin>.Inst.currentArathiBasinId > Singleton<Data>.Inst.arathiBasinData.Length)
        {
            UIs.CloseUI<UIActivity_ArathiBasin_Defense>();
            return;
        }

        // Adds one row height per allowed player to a fixed 140 and floors the result. For
        // example, ItemHeight 100.5 with limitPlayer 3 gives 140 + 301 = 441.
        var height = 140 + Mathf.FloorToInt(scrollController.ItemHeight * Singleton<Data>.Inst.arathiBasinData[Singleton<ArathiBasin>.Inst.currentArathiBasinId-1].limitPlayer);
        sprite_BG.height = height;
        
        uint score = 0;
        // Only the first three players count toward the score. With two players scoring 100 and
        // 250 the total is 350.
        for (int i = 0; i < 3;  ++i)
        {
            if (i < Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo.Count)
                score += Singleton<ArathiBasin>.Inst.defenseInfo.playerInfo[i].score;
        }
        
        // An empty guild name means the stage is unheld. That case shows label_Empty and a
        // placeholder guild text, and leaves the score blank.
        var isEmpty = string.IsNullOrEmpty(Singleton<ArathiBasin>.Inst.defenseInfo.guildName);
        label_Empty.gameObject.SetActive(isEmpty);
        label_arathiBasin_DefGuild.text = Text.Get(stageData.name) + " - " + (!isEmpty ? Singleton<ArathiBasin>.Inst.defenseInfo.guildName : Text.Get(38969));
        label_arathiBasin_DefScore.text = !isEmpty ? Text.Get(733) + " " + StringUtil.ToMoneyString(score) : string.Empty;
        // The action label is visible only while a UIPuzzle is visible, but its text is set in
        // every case.
        label_arathiBasin_DefFight.gameObject.SetActive(UIs.Visible<UIPuzzle>());
        if (isEmpty)
        {
            label_arathiBasin_DefFight.text = Text.Get(38968);
        }
        else
        {
            if (Singleton<ArathiBasin>.Inst.defenseInfo.guildName.Equals(Singleton<Guild>.Inst.playerGuildData.GuildName))
            {
                label_arathiBasin_DefFight.text = Text.Get(38737);
            }
            else
            {
                label_arathiBasin_DefFight.text = Text.Get(531);
            }
        }

        // Give Up is offered only when this stage is the one that ownStageId names.
        label_GiveUp.gameObject.SetActive(Singleton<ArathiBasin>.Inst.defenseInfo.stageId == Singleton<ArathiBasin>.Inst.ownStageId);
        
        scrollController.UpdateTo(0, 0);
    }

    #region - Event Callback - 
    public void GiveUp_OnClick()
    {
        // An ownStageId of 0 means there is nothing to give up. The confirmation result goes to
        // the singleton's GiveUpCheckCallback.
        if(Singleton<ArathiBasin>.Inst.ownStageId == 0) return;
        UIs.OpenUI<UICheckBox>(Text.Get(38987), Text.Get(38988), Text.Get(499), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(Singleton<ArathiBasin>.Inst.GiveUpCheckCallback));  
    }

    public void Fight_OnClick()
    {
        // Both sending branches build the same enter packet. A stage held by the player's own
        // guild sends nothing, yet the panel still closes below.
        if (Singleton<ArathiBasin>.Inst.defenseInfo == null) return;
        
        if (String.IsNullOrEmpty(Singleton<ArathiBasin>.Inst.defenseInfo.guildName))
        {
            // 抢据点
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.activityId);
            ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.stageId);
            ClientSocket.sendPacket.Add((uint)0);
            ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
            ClientSocket.Send(ClientSocket.PackageType.Battle, ClientSocket.BattleMessageType.ArathiBasin_Enter, ClientSocket.sendPacket);
        }
        else
        {
            if (!Singleton<ArathiBasin>.Inst.defenseInfo.guildName.Equals(Singleton<Guild>.Inst.playerGuildData.GuildName))
            {
                // 抢据点
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.activityId);
                ClientSocket.sendPacket.Add(Singleton<ArathiBasin>.Inst.defenseInfo.stageId);
                ClientSocket.sendPacket.Add((uint)0);
                ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
                ClientSocket.Send(ClientSocket.PackageType.Battle, ClientSocket.BattleMessageType.ArathiBasin_Enter, ClientSocket.sendPacket);
            }
        }

        UIs.CloseUI<UIActivity_ArathiBasin_Defense>();
    }
    
    
    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_ArathiBasin_Defense>();
    }
    #endregion
}
