/*
 * Shows the state of a shared-enemy activity: the enemy model and background, its HP percentage,
 * time left, the player's damage and a damage ranking. Server state arrives through UpdateUI,
 * which converts relative seconds into absolute server times. Update then recounts those times
 * every frame and sends a packet with the activity id every 10 seconds. The Enhance and Start
 * buttons check local limits first. When payment is needed, they go through a Mall price query,
 * then a confirmation dialog, then a consume request, each step handing off to the next callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIActivity_PublicEnemy : UIController
{
    /// <summary>
    /// Widget references for one ranking row, cached once by ScrollController_OnInit.
    /// </summary>
    private class RankItem
    {
        public UILabel label_Rank;

        public UILabel label_Name;

        public UILabel label_Hurt;

        public UISprite sprite_Flag;
    }

    private const byte requestTimeSpan = 10;

    public UILabel label_ActivityName;

    public UILabel label_Time;

    public UILabel label_MyHurt;

    public UILabel label_EnemyName;

    public Transform transform_Enemy;

    public UITexture texture_Enemy;

    public UITexture texture_EnemyBG;

    public UILabel label_EnemyHp;

    public UIProgressBar progressBar_EnemyHp;

    public UISprite sprite_Enhance;

    public UILabel label_Enhance;

    public UISprite sprite_Start;

    public UILabel label_Start;

    public UIScrollController scrollController;

    private RankItem[,] rankItems;

    /// <summary>
    /// Stays at its default until UpdateUI stores one, so polling in Update only starts once this
    /// id has ActivityData.
    /// </summary>
    private ushort activityId;

    private byte enhanceCount;

    /// <summary>
    /// Absolute server times derived from the endTime and cdTime offsets in UpdateUI.
    /// </summary>
    private DateTime endDateTime;

    private DateTime cdDateTime;

    private float lastRequestTime;

    /// <summary>
    /// Parallel lists from UpdateUI: entry i is the name and damage of rank i + 1; stored as given,
    /// not copied.
    /// </summary>
    private List<string> rankName;

    private List<uint> rankHurt;

    private void Update()
    {
        UpdateTime();
        // Runs at most every 10 seconds; UpdateUI also pushes lastRequestTime forward, so a fresh
        // update delays the next request.
        if (Time.time > lastRequestTime && Singleton<Data>.Inst.activityData.ContainsKey(activityId))
        {
            lastRequestTime = Time.time + 10f;
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(activityId);
            ClientSocket.Send(20, 2, ClientSocket.sendPacket, false);
        }
    }

    private void ScrollController_OnInit(GameObject[,] items)
    {
        rankItems = new RankItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                rankItems[i, j] = new RankItem();
                rankItems[i, j].label_Rank = items[i, j].transform.FindChild("Label_Rank").GetComponent<UILabel>();
                rankItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
                rankItems[i, j].label_Hurt = items[i, j].transform.FindChild("Label_Hurt").GetComponent<UILabel>();
                rankItems[i, j].sprite_Flag = items[i, j].transform.FindChild("Sprite_Flag").GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// A row is drawn only when both rank lists cover its index; if their lengths differ, the
    /// shorter one limits the rows shown.
    /// </summary>
    private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        if (rankName == null || rankHurt == null)
        {
            return false;
        }
        if (dataIndex < 0 || dataIndex >= rankName.Count || dataIndex >= rankHurt.Count)
        {
            return false;
        }
        rankItems[lineIndex, itemIndex].label_Rank.text = string.Format(Text.Get(38630u), dataIndex + 1);
        rankItems[lineIndex, itemIndex].label_Name.text = rankName[dataIndex];
        rankItems[lineIndex, itemIndex].label_Hurt.text = StringUtil.ToMoneyString(rankHurt[dataIndex]);
        // Only the top three ranks get a flag sprite; other rows keep whatever name was set last
        // but hide the flag object below.
        switch (dataIndex)
        {
            case 0:
                rankItems[lineIndex, itemIndex].sprite_Flag.spriteName = "activity_icon01";
                break;
            case 1:
                rankItems[lineIndex, itemIndex].sprite_Flag.spriteName = "activity_icon02";
                break;
            case 2:
                rankItems[lineIndex, itemIndex].sprite_Flag.spriteName = "activity_icon03";
                break;
        }
        rankItems[lineIndex, itemIndex].sprite_Flag.gameObject.SetActive(dataIndex < 3);
        return true;
    }

    protected override void OnLoadComplete()
    {
        scrollController.OnInitializeEnd = ScrollController_OnInit;
        scrollController.OnItemUpdate = ScrollController_OnUpdate;
        scrollController.Initialize();
        base.OnLoadComplete();
    }

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        lastRequestTime = Time.time + 10f;
        base.OnOpenUI(callByPrevius, paramList);
        UIs.OpenUI<UIAssistant>(false);
    }

    protected override bool OnCloseUI(object[] paramList)
    {
        UIs.CloseUI<UIAssistant>();
        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// Fields are stored before the data lookups, so a failed lookup still leaves them updated
    /// while the screen closes with an error message.
    /// </summary>
    public void UpdateUI(ushort activityId, ushort endTime, byte hpRate, byte enhanceCount, byte cdTime, uint playerHurt, List<string> rankName, List<uint> rankHurt)
    {
        lastRequestTime = Time.time + 10f;
        this.activityId = activityId;
        this.enhanceCount = enhanceCount;
        this.rankName = rankName;
        this.rankHurt = rankHurt;
        if (!Singleton<Data>.Inst.activityData.TryGetValue(activityId, out ActivityData value))
        {
            UIs.AddCenterMessage("Activity Data Error");
            UIs.CloseUI<UIActivity_PublicEnemy>();
        }
        else if (!Singleton<Data>.Inst.npcData.TryGetValue(value.parameter[4], out NpcData value2))
        {
            UIs.AddCenterMessage("Npc Data Error");
            UIs.CloseUI<UIActivity_PublicEnemy>();
        }
        else if (!Singleton<Data>.Inst.stageData.TryGetValue(value.parameter[0], out StageData value3))
        {
            UIs.AddCenterMessage("Stage Data Error");
            UIs.CloseUI<UIActivity_PublicEnemy>();
        }
        else
        {
            CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, transform_Enemy, new Appearance(0u, value2.Id, false), texture_Enemy));
            TextureManager.Load(Function.GetStagePicture(value3.Id), texture_EnemyBG);
            label_ActivityName.text = Text.Get(value.name);
            label_EnemyName.text = Function.GetNpcName(value2.Id, false);
            // hpRate is a percentage: 37 gives a bar value of 0.37 and the text "37%".
            progressBar_EnemyHp.value = 0.01f * (float)(int)hpRate;
            label_EnemyHp.text = hpRate.ToString() + "%";
            // endTime and cdTime are seconds from now on the server clock, e.g. endTime 90 puts
            // the end 90 seconds after the current serverDateTime.
            endDateTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(endTime);
            cdDateTime = Singleton<Role>.Inst.serverDateTime.AddSeconds(cdTime);
            UpdateTime();
            label_MyHurt.text = string.Format(Text.Get(38377u), StringUtil.ToMoneyString(playerHurt));
            // Shows enhancements used out of the cap of 10 that Enhance_OnClick enforces.
            label_Enhance.text = Text.Get(38383u) + " " + enhanceCount.ToString() + "/" + 10.ToString();
            scrollController.UpdateTo(0);
        }
    }

    /// <summary>
    /// The remaining time shows total minutes and seconds, so an hour or more folds into minutes:
    /// 1:05:30 left shows "65:30".
    /// </summary>
    private void UpdateTime()
    {
        if (Singleton<Role>.Inst.serverDateTime >= endDateTime)
        {
            label_Time.text = Text.Get(38215u);
        }
        else
        {
            TimeSpan timeSpan = endDateTime - Singleton<Role>.Inst.serverDateTime;
            label_Time.text = Text.Get(38500u) + " " + ((int)timeSpan.TotalMinutes).ToString() + ":" + timeSpan.Seconds.ToString("00");
        }
        // The cooldown label shows whole seconds left, rounded down: 4.7 seconds remaining shows
        // 4.
        if (Singleton<Role>.Inst.serverDateTime < cdDateTime)
        {
            label_Start.text = string.Format(Text.Get(38382u), Mathf.FloorToInt((float)(cdDateTime - Singleton<Role>.Inst.serverDateTime).TotalSeconds));
        }
        else
        {
            label_Start.text = Text.Get(806u);
        }
    }

    /// <summary>
    /// Enhancing is refused at 10 uses or within the last 10 seconds before the end; otherwise the
    /// price is queried and the confirmation dialog opens from the callback.
    /// </summary>
    public void Enhance_OnClick()
    {
        if (enhanceCount >= 10)
        {
            UIs.AddCenterMessage(Text.Get(38441u));
        }
        else if (Singleton<Role>.Inst.serverDateTime.AddSeconds(10.0) >= endDateTime)
        {
            UIs.AddCenterMessage(Text.Get(38475u));
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1]{ EUISell.PublicEnemyEnhance }, EnhanceQueryCallback);
        }
    }

    private void EnhanceQueryCallback(bool success, EUISell[] ids)
    {
        // The dialog opens only when the query succeeded and the Mall holds a price entry for this
        // item.
        if (success && Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.PublicEnemyEnhance))
        {
            UIs.OpenWaitUI<UICheckBox>(Text.Get(38383u), string.Format(Text.Get(38384u), Singleton<Mall>.Inst.uiConsumer[EUISell.PublicEnemyEnhance].nextPrice), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(EnhanceCheckCallback));
        }
    }

    private void EnhanceCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // Only True and False close the dialog; True also sends the consume request carrying
        // activityId.
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.PublicEnemyEnhance, new UIConsumerParams(activityId, 0u), null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    /// <summary>
    /// CheckActivity fills ret with the items to report; after the end time nothing is sent, during
    /// cooldown a paid cooldown reset is offered instead, otherwise the start packet is sent.
    /// </summary>
    public void Start_OnClick()
    {
        if (Singleton<Activity>.Inst.CheckActivity(activityId, true, out List<TryItemData> ret, true, false))
        {
            if (Singleton<Role>.Inst.serverDateTime >= endDateTime)
            {
                UIs.AddCenterMessage(Text.Get(38215u));
            }
            else if (Singleton<Role>.Inst.serverDateTime < cdDateTime)
            {
                Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[1]{ EUISell.PublicEnemyResetCD }, ResetCDQueryCallback);
            }
            else
            {
                ClientSocket.sendPacket.Clear();
                ClientSocket.sendPacket.Add(activityId);
                // The packet holds the activity id, an item count cast to a byte, then bag index,
                // item index, item id and count per item, and finally the deploy index.
                ClientSocket.sendPacket.Add((byte)ret.Count);
                for (int i = 0; i < ret.Count; i++)
                {
                    ClientSocket.sendPacket.Add(ret[i].bagIndex);
                    ClientSocket.sendPacket.Add((byte)ret[i].itemIndex);
                    ClientSocket.sendPacket.Add(ret[i].itemId);
                    ClientSocket.sendPacket.Add(ret[i].itemNum);
                }
                ClientSocket.sendPacket.Add(Singleton<Warrior>.Inst.deployIndex);
                ClientSocket.Send(20, 1, ClientSocket.sendPacket);
            }
        }
    }

    private void ResetCDQueryCallback(bool success, EUISell[] ids)
    {
        // Same query-then-confirm flow as enhancing, for resetting the cooldown.
        if (success && Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.PublicEnemyResetCD))
        {
            UIs.OpenWaitUI<UICheckBox>(Text.Get(38453u), string.Format(Text.Get(38385u), Singleton<Mall>.Inst.uiConsumer[EUISell.PublicEnemyResetCD].nextPrice), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(ResetCDCheckCallback));
        }
    }

    private void ResetCDCheckCallback(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        switch (result)
        {
            case UICheckBox.ECheckResult.True:
                UIs.CloseUI<UICheckBox>();
                Singleton<Mall>.Inst.Send_UIConsume(EUISell.PublicEnemyResetCD, new UIConsumerParams(activityId, 0u), null, null, true);
                break;
            case UICheckBox.ECheckResult.False:
                UIs.CloseUI<UICheckBox>();
                break;
        }
    }

    public void Close_OnClick()
    {
        UIs.CloseUI<UIActivity_PublicEnemy>();
    }
}
