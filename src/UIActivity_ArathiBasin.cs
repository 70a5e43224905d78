/*
 * Shows the basin entries from static data in one scroll list and, on request, a ranked record
 * list in a second panel; both lists are filled by UIScrollController callbacks that
 * OnLoadComplete wires up. Opening the panel reads an activity id from the first parameter, hides
 * the basin list and sends an Open packet; the public UpdateUI then shows and refreshes the list.
 * Choosing an entry stores a 1-based currentArathiBasinId (dataIndex + 1), which the record,
 * submit and collect-timer code use to index arrays at id - 1. Whether activityData contains the
 * activity id switches the panel between a sign-up mode and a resource-contribution mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_ArathiBasin : UIController
{
    /// <summary>
    /// Widget references for one cell of the basin list. ScrollController_ArathiBasin_OnInit fills
    /// them once per cell, and every OnUpdate call rewrites their contents.
    /// </summary>
    public class ArathiBasinItem
    {
        public UITexture texture_ArathiBasin;
        public UILabel   label_InActivity;
        public UILabel   label_NotInActivity;
        public UILabel   label_Name;
        public UILabel   label_Kind;
        public UILabel   label_Content;
        public UILabel   label_GuildName;
        public UILabel   label_GuildScore;
        public UILabel   label_GuildTopScore;
        public UILabel   label_LeaderName;
        public UILabel   label_Empty;
        public UISprite  sprite_LeaderCareer;
        public UISprite  sprite_LeaderWeapon;
    }
    
    /// <summary>
    /// Widget references for one row of the record list, filled once by
    /// ScrollController_Record_OnInit.
    /// </summary>
    public class RecordItem
    {
        public UILabel label_Score;
        public UILabel label_GuildName;
        public UILabel label_GuildLv;
        public UILabel label_GuildScore;
        public UILabel label_PointCount;
    }
    
               public UITexture           texture_BG;
               public UILabel             label_Name;
               public UILabel             label_SelfScore;
               public UILabel             label_Submit;
               public UISprite            sprite_Submit;
               public UILabel             label_ResourceCount;
               public UILabel             label_ResourceTime;
               public UISprite            sprite_ChatTip;
               public UISprite            sprite_Record;
               public UIScrollController  scrollController_ArathiBasin;
    /// <summary>
    /// Indexed as [lineIndex, itemIndex], which is the pair the scroll controller passes to
    /// OnUpdate, and sized from the controller's item grid at init time.
    /// </summary>
    [HideInInspector] public ArathiBasinItem[,]   arathiBasinItems;
               public UIPanel             panel_Record;
               public UILabel             label_RecordName;
               public UIScrollController  scrollController_Record;
    [HideInInspector] public RecordItem[,]        recordItems;
    
    /// <summary>
    /// Selected basin as a 1-based id, so dataIndex 0 becomes 1. Every reader treats 0 as invalid.
    /// The field survives closing the panel, so reopening scrolls back to the last choice.
    /// </summary>
    private byte   currentArathiBasinId = 1;
    /// <summary>
    /// Read from the open parameters, with 0 when none are given. If activityData has this key, the
    /// panel runs in sign-up mode. Otherwise it runs in contribute mode, and the value 0
    /// additionally turns on the resource count and the collect timer.
    /// </summary>
    private ushort activityId;

    public  bool   haveStage;
    /// <summary>
    /// Time.time at which the next record refresh is due. It starts at 0, so the first frame with
    /// the record panel visible sends a request at once.
    /// </summary>
    private float  nextUpdateTime;

    private void Update()
    {
        // Runs every frame, even when the record panel is hidden, because the countdown label must
        // tick each frame.
        UpdateCollectTime();

        if (!panel_Record.gameObject.activeSelf) return;
        if (Time.time < nextUpdateTime) return;

        // The deadline is moved before the request so only one request goes out per minute; for
        // example, Time.time 100 gives the next request at 160.
        nextUpdateTime = Time.time + 60f;
        Record_OnClick();
    }

    #region - ScrollController -
    /// <summary>
    /// Builds the cell table by finding fixed child names under each template cell. Each name must
    /// exist in the cell prefab, because the FindChild result is used without a null check.
    /// </summary>
    private void ScrollController_ArathiBasin_OnInit(GameObject[,] items)
    {
        arathiBasinItems = new ArathiBasinItem[items.GetLength(0),items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                arathiBasinItems[i,j] = new ArathiBasinItem();
                
                arathiBasinItems[i,j].texture_ArathiBasin = items[i,j].transform.FindChild("Texture_ArathiBasin").GetComponent<UITexture>();
                arathiBasinItems[i,j].label_InActivity    = items[i,j].transform.FindChild("Label_InActivity").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_NotInActivity = items[i,j].transform.FindChild("Label_NotInActivity").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_Name          = items[i,j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_Kind          = items[i,j].transform.FindChild("Label_Kind").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_Content       = items[i,j].transform.FindChild("Label_Content").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_GuildName     = items[i,j].transform.FindChild("Label_GuildName").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_GuildScore    = items[i,j].transform.FindChild("Label_GuildScore").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_GuildTopScore = items[i,j].transform.FindChild("Label_GuildTopScore").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_LeaderName    = items[i,j].transform.FindChild("Label_LeaderName").GetComponent<UILabel>();
                arathiBasinItems[i,j].label_Empty         = items[i,j].transform.FindChild("Label_Empty").GetComponent<UILabel>();
                arathiBasinItems[i,j].sprite_LeaderCareer = items[i,j].transform.FindChild("Sprite_LeaderCareer").GetComponent<UISprite>();
                arathiBasinItems[i,j].sprite_LeaderWeapon = items[i,j].transform.FindChild("Sprite_LeaderWeapon").GetComponent<UISprite>();
            }
        }
    }
    
    /// <summary>
    /// Fills one cell from the static entry arathiBasinData[dataIndex] and the server state
    /// arathiBasinInfos[dataIndex], which share the same index. Returns false when dataIndex falls
    /// outside the static data; otherwise it returns true.
    /// </summary>
    private bool ScrollController_ArathiBasin_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Data>.Inst.arathiBasinData.Length) return false;

        var arathiBasinData = Singleton<Data>.Inst.arathiBasinData[dataIndex];
        var isInActivity    = Singleton<Data>.Inst.activityData.ContainsKey(activityId);
        arathiBasinItems[lineIndex,itemIndex].label_InActivity.gameObject.SetActive(isInActivity);
        arathiBasinItems[lineIndex,itemIndex].label_NotInActivity.gameObject.SetActive(!isInActivity);

        // The texture is cleared before loading so a recycled cell drops the picture of the entry
        // it showed before.
        arathiBasinItems[lineIndex,itemIndex].texture_ArathiBasin.mainTexture = null;
        // The picture number is zero-padded to three digits, so townPicture 7 loads "Dungeon_007".
        TextureManager.Load("Dungeon_"+arathiBasinData.townPicture.ToString("000"), arathiBasinItems[lineIndex,itemIndex].texture_ArathiBasin);
        arathiBasinItems[lineIndex,itemIndex].label_Name.text = Text.Get(arathiBasinData.name);
        arathiBasinItems[lineIndex,itemIndex].label_Content.text = Text.Get(arathiBasinData.description);

        // A limitPlayer of 1, 2 or 3 selects a fixed text id; any other value leaves the kind
        // label blank.
        switch (arathiBasinData.limitPlayer)
        {
            case 1:  arathiBasinItems[lineIndex,itemIndex].label_Kind.text = Text.Get(38711); break;
            case 2:  arathiBasinItems[lineIndex,itemIndex].label_Kind.text = Text.Get(38712); break;
            case 3:  arathiBasinItems[lineIndex,itemIndex].label_Kind.text = Text.Get(38713); break;
            default: arathiBasinItems[lineIndex,itemIndex].label_Kind.text = string.Empty; break;
        }
        
        // arathiBasinInfos is null until the server data is set, and OnCloseUI clears it again.
        // The array may also be shorter than the static data. In any of these cases the cell falls
        // back to the empty state.
        var achiBasionInfoExist = Singleton<ArathiBasin>.Inst.arathiBasinInfos   != null 
                               && dataIndex >= 0 && dataIndex < Singleton<ArathiBasin>.Inst.arathiBasinInfos.Length;
        var arathiBasinInfo     = achiBasionInfoExist ? Singleton<ArathiBasin>.Inst.arathiBasinInfos[dataIndex] : null;
        // A basin counts as held only when guildName is non-empty, so an info with a blank guild
        // name displays the same way as a missing info.
        if (arathiBasinInfo != null && !String.IsNullOrEmpty(arathiBasinInfo.guildName))
        {
            arathiBasinItems[lineIndex,itemIndex].label_GuildName.text         = Text.Get(38733) + " " + arathiBasinInfo.guildName;
            arathiBasinItems[lineIndex,itemIndex].label_GuildScore.text        = Text.Get(733)   + " " + StringUtil.ToMoneyString(arathiBasinInfo.guildScore);
            arathiBasinItems[lineIndex,itemIndex].label_GuildTopScore.text     = Text.Get(38740) + " " + StringUtil.ToMoneyString(arathiBasinInfo.guildTopScore);
            arathiBasinItems[lineIndex,itemIndex].label_LeaderName.text        = arathiBasinInfo.leaderName;
            arathiBasinItems[lineIndex,itemIndex].label_Empty.gameObject.SetActive(false);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderCareer.gameObject.SetActive(true);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderCareer.spriteName = Function.GetCareerPicture(arathiBasinInfo.leaderCareer);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderWeapon.gameObject.SetActive(true);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderWeapon.spriteName = Function.GetWeaponSpriteName(arathiBasinInfo.leaderWeapon);
        }
        else
        {
            arathiBasinItems[lineIndex,itemIndex].label_GuildName.text      = string.Empty;
            arathiBasinItems[lineIndex,itemIndex].label_GuildScore.text     = string.Empty;
            arathiBasinItems[lineIndex,itemIndex].label_GuildTopScore.text  = string.Empty;
            arathiBasinItems[lineIndex,itemIndex].label_LeaderName.text     = string.Empty;
            arathiBasinItems[lineIndex,itemIndex].label_Empty.gameObject.SetActive(true);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderCareer.gameObject.SetActive(false);
            arathiBasinItems[lineIndex,itemIndex].sprite_LeaderWeapon.gameObject.SetActive(false);
        }
        
        return true;
    }

    /// <summary>
    /// Runs when the selected cell changes. It stores the new id, then recomputes the own score,
    /// the resource widgets and the submit button for that basin.
    /// </summary>
    private void ScrollController_ArathiBasin_OnChange(int dataIndex, int lineIndex, int itemIndex)
    {
        if (dataIndex < 0 || dataIndex >= Singleton<Data>.Inst.arathiBasinData.Length) return;

        currentArathiBasinId = (byte)(dataIndex+1);
        var achiBasionInfoExist = Singleton<ArathiBasin>.Inst.arathiBasinInfos != null 
                               && dataIndex >= 0 && dataIndex < Singleton<ArathiBasin>.Inst.arathiBasinInfos.Length;
        var arathiBasinInfo = achiBasionInfoExist ? Singleton<ArathiBasin>.Inst.arathiBasinInfos[dataIndex] : null;
        label_SelfScore.text = arathiBasinInfo != null ? Text.Get(38732) + " " + StringUtil.ToMoneyString(arathiBasinInfo.selfScore) : string.Empty; 
        
        // The resource count and the collect time are shown only when the holder's guild name
        // equals the player's guild name by ordinal string comparison.
        label_ResourceCount.gameObject.SetActive(arathiBasinInfo != null && 
                (string.Equals(arathiBasinInfo.guildName, Singleton<Guild>.Inst.playerGuildData.GuildName))); 
        // The count text is filled only when activityId is 0. In every other case the label can be
        // visible but empty.
        label_ResourceCount.text = this.activityId == 0 && arathiBasinInfo != null ? String.Format(Text.Get(38725), arathiBasinInfo.currentResource) : string.Empty; 
        label_ResourceTime.gameObject.SetActive(arathiBasinInfo != null &&
                (string.Equals(arathiBasinInfo.guildName, Singleton<Guild>.Inst.playerGuildData.GuildName)));
        
        // In sign-up mode the button is always offered. In contribute mode it appears only for the
        // guild that holds the selected basin.
        if (Singleton<Data>.Inst.activityData.ContainsKey(activityId))
        {
            label_Submit.text = Text.Get(806);
            sprite_Submit.gameObject.SetActive(true);
        }
        else
        {
            label_Submit.text = Text.Get(38973);
            sprite_Submit.gameObject.SetActive(arathiBasinInfo != null && string.Equals(arathiBasinInfo.guildName, Singleton<Guild>.Inst.playerGuildData.GuildName));
        }
    }
    
    /// <summary>
    /// Same pattern as the basin init: it finds named children once per row template and fails on a
    /// missing name.
    /// </summary>
    private void ScrollController_Record_OnInit(GameObject[,] items)
    {
        recordItems = new RecordItem[items.GetLength(0),items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); ++i)
        {
            for (int j = 0; j < items.GetLength(1); ++j)
            {
                recordItems[i,j] = new RecordItem();
                
                recordItems[i,j].label_Score       = items[i,j].transform.FindChild("Label_Score").GetComponent<UILabel>();
                recordItems[i,j].label_GuildName   = items[i,j].transform.FindChild("Label_GuildName").GetComponent<UILabel>();
                recordItems[i,j].label_GuildLv     = items[i,j].transform.FindChild("Label_GuildLv").GetComponent<UILabel>();
                recordItems[i,j].label_GuildScore  = items[i,j].transform.FindChild("Label_GuildScore").GetComponent<UILabel>();
                recordItems[i,j].label_PointCount  = items[i,j].transform.FindChild("Label_PointCount").GetComponent<UILabel>();
            }
        }
    }
    
    /// <summary>
    /// Reads recordList in the order that UpdateRecord sorted it into. Returns false while the list
    /// is null or the index lies past its end.
    /// </summary>
    private bool ScrollController_Record_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (Singleton<ArathiBasin>.Inst.recordList == null) return false;
        if (dataIndex < 0 || dataIndex >= Singleton<ArathiBasin>.Inst.recordList.Count) return false;
        
        recordItems[lineIndex,itemIndex].label_Score.text       = StringUtil.ToMoneyString(Singleton<ArathiBasin>.Inst.recordList[dataIndex].score);
        recordItems[lineIndex,itemIndex].label_GuildName.text   = Singleton<ArathiBasin>.Inst.recordList[dataIndex].guildName;
        recordItems[lineIndex,itemIndex].label_GuildLv.text     = Singleton<ArathiBasin>.Inst.recordList[dataIndex].guildLv.ToString();
        recordItems[lineIndex,itemIndex].label_GuildScore.text  = StringUtil.ToMoneyString(Singleton<ArathiBasin>.Inst.recordList[dataIndex].guildScore);
        recordItems[lineIndex,itemIndex].label_PointCount.text  = Singleton<ArathiBasin>.Inst.recordList[dataIndex].pointCount.ToString();
        
        return true;
    }
    #endregion

    /// <summary>
    /// Callbacks are assigned before Initialize so they are in place when each controller starts.
    /// The record list gets no OnRootChange, because rows there cannot be selected.
    /// </summary>
    protected override void OnLoadComplete()
    {
        //ScrollController_ArathiBasin
        scrollController_ArathiBasin.OnInitializeEnd = ScrollController_ArathiBasin_OnInit;
        scrollController_ArathiBasin.OnItemUpdate    = ScrollController_ArathiBasin_OnUpdate;
        scrollController_ArathiBasin.OnRootChange    = ScrollController_ArathiBasin_OnChange;
        scrollController_ArathiBasin.Initialize();
        
        //ScrollController_Record
        scrollController_Record.OnInitializeEnd = ScrollController_Record_OnInit;
        scrollController_Record.OnItemUpdate    = ScrollController_Record_OnUpdate;
        scrollController_Record.Initialize();
    }

    /// <summary>
    /// Resets the widgets, restores the scroll position to the remembered basin and keeps the list
    /// hidden until UpdateUI runs. The Open packet is sent only after the base open has completed.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        TextureManager.Load("Guild_31022", texture_BG);
        
        // The first parameter must be a boxed ushort, because unboxing a value of any other type
        // throws InvalidCastException.
        activityId = paramList.Length >= 1 ? (ushort)paramList[0] : (ushort)0;

        // A byte can only fall below 1 when it is 0. Resetting it here keeps currentArathiBasinId
        // - 1 at 0 or more on the next line.
        if (currentArathiBasinId < 1) currentArathiBasinId = 1;

        label_Name.text = Singleton<Data>.Inst.activityData.ContainsKey(activityId) ? Text.Get(Singleton<Data>.Inst.activityData[activityId].name)
                                                                                    : Text.Get(38828); 
        label_SelfScore.text = string.Empty;
        label_Submit.text = string.Empty;
        panel_Record.gameObject.SetActive(false);
        sprite_Record.gameObject.SetActive(false);
        scrollController_ArathiBasin.UpdateTo(0, currentArathiBasinId-1);
        scrollController_ArathiBasin.gameObject.SetActive(false);

        base.OnOpenUI(callByPrevius, paramList);
        
        // sendPacket is a shared static buffer, so it must be cleared before every message is
        // built.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityId);
        ClientSocket.Send(ClientSocket.PackageType.Activity, ClientSocket.ActivityMessageType.ArathiBasin_Open, ClientSocket.sendPacket);
    }

    protected override bool OnCloseUI(params object[] paramList)
    {
        // Dropping the server state means the next opening cannot show data from an earlier
        // session before the Open reply arrives.
        Singleton<ArathiBasin>.Inst.arathiBasinInfos = null;
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Shows the basin list and redraws its visible cells. The record button appears only in
    /// sign-up mode, which matches the guard in Record_OnClick.
    /// </summary>
    public void UpdateUI()
    {
        var isInActivity = Singleton<Data>.Inst.activityData.ContainsKey(activityId);
        sprite_Record.gameObject.SetActive(isInActivity);
        scrollController_ArathiBasin.gameObject.SetActive(true);
        scrollController_ArathiBasin.Refresh();
    }
    
    /// <summary>
    /// Always hides the panel first. It shows the panel again only when recordList exists and
    /// arathiBasinId lies between 1 and the length of the static data, so a call with arathiBasinId
    /// 0 only hides it.
    /// </summary>
    public void UpdateRecord(ushort activityId, byte arathiBasinId)
    {
        panel_Record.gameObject.SetActive(false);
        if (Singleton<ArathiBasin>.Inst.recordList == null) return;
        if (arathiBasinId <= 0 || arathiBasinId > Singleton<Data>.Inst.arathiBasinData.Length) return;
        
        panel_Record.gameObject.SetActive(true);
        // Sorted in place, so row N of the list is rank N.
        Singleton<ArathiBasin>.Inst.recordList.Sort(SortRecord);
        label_RecordName.text = string.Format(Text.Get(38842), Text.Get(Singleton<Data>.Inst.arathiBasinData[arathiBasinId-1].name));
        scrollController_Record.UpdateTo(0, 0);
    }

    /// <summary>
    /// Sorts in descending order by score, then by guildScore, then by guildLv. For example, scores
    /// of 50 and 50 with guild scores of 300 and 200 return -1, which puts a first. Records equal
    /// in all three keys return 0, and List.Sort does not keep their order stable.
    /// </summary>
    private int SortRecord(ArathiBasinRecordData a, ArathiBasinRecordData b)
    {
        if (a.score > b.score) return -1;
        if (a.score < b.score) return 1;

        if (a.guildScore > b.guildScore) return -1;
        if (a.guildScore < b.guildScore) return 1;

        if (a.guildLv > b.guildLv) return -1;
        if (a.guildLv < b.guildLv) return 1;

        return 0;
    }

    /// <summary>
    /// The label is cleared first and written again only when every guard passes, so it stays blank
    /// outside contribute mode or when it is not shown in the hierarchy.
    /// </summary>
    private void UpdateCollectTime()
    {
        label_ResourceTime.text = string.Empty;
        if (activityId != 0) return;  
        
        if (!label_ResourceTime.gameObject.activeInHierarchy) return;
        if (Singleton<ArathiBasin>.Inst.arathiBasinInfos == null) return;

        if (currentArathiBasinId <= 0 || currentArathiBasinId > Singleton<ArathiBasin>.Inst.arathiBasinInfos.Length) return;
        var arathiBasinInfo = Singleton<ArathiBasin>.Inst.arathiBasinInfos[currentArathiBasinId-1];

        // A currentResource of 20 or more is shown with the full text in place of a countdown.
        if (arathiBasinInfo.currentResource >= 20) 
        {
            label_ResourceTime.text = Text.Get(38727);
            return;
        }
        
        if (Singleton<ArathiBasin>.Inst.nextResourceTime > Singleton<Role>.Inst.serverDateTime)
        {
            // Minutes and Seconds are TimeSpan components, not totals, so a remaining time of
            // 1:05:30 is shown as 5 and 30.
            var ts = Singleton<ArathiBasin>.Inst.nextResourceTime - Singleton<Role>.Inst.serverDateTime;
            label_ResourceTime.text = string.Format(Text.Get(38726), ts.Minutes, ts.Seconds);
        }
        else
        {
            // Once the next resource time has passed on the server clock, the countdown shows zero
            // until nextResourceTime changes.
            label_ResourceTime.text = string.Format(Text.Get(38726), 0, 0);
        }
    }

    #region - Event Callback -
    /// <summary>
    /// Requests the records of the selected basin. This works only in sign-up mode with a valid id.
    /// Update also calls it once a minute while the record panel is open.
    /// </summary>
    public void Record_OnClick()
    {
        if (!Singleton<Data>.Inst.activityData.ContainsKey(activityId)) return;
        if (currentArathiBasinId <= 0 || currentArathiBasinId > Singleton<Data>.Inst.arathiBasinData.Length) return;
        
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityId);
        ClientSocket.sendPacket.Add(currentArathiBasinId);
        ClientSocket.Send(ClientSocket.PackageType.Activity, ClientSocket.ActivityMessageType.ArathiBasin_Request, ClientSocket.sendPacket);
    }

    /// <summary>
    /// Sends a sign-up request in sign-up mode, or a resource contribution in contribute mode. The
    /// same id check guards both paths.
    /// </summary>
    public void Submit_OnClick()
    {
        if (currentArathiBasinId <= 0 || currentArathiBasinId > Singleton<Data>.Inst.arathiBasinData.Length) return;
        
        if (Singleton<Data>.Inst.activityData.ContainsKey(activityId))
        {
            // 报名
            List<TryItemData> tryItemList;
            // If CheckActivity returns false, no packet is sent.
            if (!Singleton<Activity>.Inst.CheckActivity(activityId, false, out tryItemList)) 
                return;
            
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(activityId);
            ClientSocket.sendPacket.Add(currentArathiBasinId);
            ClientSocket.Send(ClientSocket.PackageType.Activity, ClientSocket.ActivityMessageType.ArathiBasin_SignUp, ClientSocket.sendPacket);
        }
        else
        {
            // 提交资源点
            if (Singleton<ArathiBasin>.Inst.arathiBasinInfos == null) return;
            if (currentArathiBasinId <= 0 || currentArathiBasinId > Singleton<ArathiBasin>.Inst.arathiBasinInfos.Length) return;
            
            // With zero resources a center message is shown and nothing is sent.
            if (Singleton<ArathiBasin>.Inst.arathiBasinInfos[currentArathiBasinId-1].currentResource == 0)
            {
                UIs.AddCenterMessage(Text.Get(38720));
                return;
            }
            
            ClientSocket.sendPacket.Clear();
            // The contribute packet carries only the basin id, while sign-up also includes the
            // activity id.
            ClientSocket.sendPacket.Add(currentArathiBasinId);
            ClientSocket.Send(ClientSocket.PackageType.Activity, ClientSocket.ActivityMessageType.ArathiBasin_Contribute, ClientSocket.sendPacket);
        }
    }
    
    /// <summary>
    /// The color is applied only when the tip is shown; hiding the tip leaves its last color in
    /// place.
    /// </summary>
    public void SetChatTip(bool visible, Color tipColor)
    {
        sprite_ChatTip.gameObject.SetActive(visible);
        if (!visible) return;
        
        sprite_ChatTip.color = tipColor;
    }
    
    public void Chat_OnClick()
    {
        UIs.OpenUI<UIChat>();
    }

    public void Tutorial_OnClick()
    {
        // The local activityId hides the field, so the tutorial always follows the ArathiBasin
        // activity whatever id this panel was opened with.
        ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.ArathiBasin);
        ActivityData activityData;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out activityData)) return;
        if (!Singleton<Data>.Inst.tutorialData.ContainsKey(activityData.tutorialId)) return;
        
        UIs.OpenUI<UITutorial>(activityData.tutorialId);
    }
    
    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_ArathiBasin>();
    }
    
    /// <summary>
    /// Clearing recordList first makes UpdateRecord return right after hiding the panel. The hidden
    /// panel also stops the once-a-minute refresh in Update.
    /// </summary>
    public void RecordClose_OnClick()
    {
        Singleton<ArathiBasin>.Inst.recordList = null;
        UpdateRecord(0, 0);
    }
    #endregion
}
