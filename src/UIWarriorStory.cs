/*
 * Drives a screen for browsing warrior story books and collection rewards. Tag clicks set
 * currentTag, and UpdateUI then either filters the warrior list or rebuilds the collection list
 * through two scroll controllers, which call back per visible cell. Picking an owned warrior
 * stores currentNpcId and opens a book window, where currentBookIndex and currentBookChapterIndex
 * choose what UpdateWarriorBook draws and which chapter GoStage or PassStage sends to the
 * WarriorStory singleton. Those three fields outlive closing the whole screen and are zeroed only
 * when the book window is closed, so reopening the screen with a nonzero npc id reopens the book.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;


public class UIWarriorStory : UIController
{
    /// <summary>
    /// Total through Cloud are filters for the warrior list, CollectReward switches to the
    /// collection panel, and Length only sizes the per-tag arrays and bounds the loops over them.
    /// </summary>
    public enum ETag
    {
        Total = 0,
        Tang = 1,
        Legend = 2,
        Qin = 3,
        Cloud = 4,
        CollectReward = 5,
        Length = 6,
    }

    //Tag
    public GameObject tag_warrior;
    public GameObject tag_collectReward;

    //Warrior
    public GameObject warriorBookWindow;                                            //剧本界面
    public GameObject passStageButton;                                              //越过当前剧本关卡按钮
    
    public UIScrollController warriorController;
    /// <summary>
    /// Built in WarriorController_OnInit with the controller's line-by-item layout and indexed by
    /// the lineIndex and itemIndex passed to Warrior_OnUpdate.
    /// </summary>
    private WarriorItem[,] warriorItem;

    public UITexture texture_BookWarrior;
    public UITexture texture_BookBG;
    public UILabel label_BookWarriorName;
    public UILabel label_BookTitle;
    public UILabel label_BookReward;
    public UILabel label_BookInfo;
    public UILabel label_LeftCount;
    public UIGrid bookGrid;
    public GameObject bookGroup;
    public GameObject chapterGroup;

    /// <summary>
    /// Zero means no book is open: OnOpenUI reopens the book window only when this is nonzero, and
    /// ClearWarriorBookData resets it.
    /// </summary>
    private ushort currentNpcId;        //当前剧本武将
    private byte currentBookIndex;              //当前剧本索引
    private byte currentBookChapterIndex;       //当前剧章节索引

    //CollectReward
    public UILabel label_CollectedBookCount;
    public UILabel label_CollectedReward;
    public UIScrollController collectController;
    private CollectItem[,] collectItem;

    //Data
    private ETag currentTag = ETag.Tang;

    /// <summary>
    /// Indexed by (int)ETag, so each array needs one entry per tag in enum order, Length entries in
    /// all.
    /// </summary>
    public UISprite[] sprite_Tag = new UISprite[(int)ETag.Length];
    public UILabel[] label_Tag = new UILabel[(int)ETag.Length];
    public UIEventTrigger[] eventTrigger_Tag = new UIEventTrigger[(int)ETag.Length];

    /// <summary>
    /// Fixed at four slots, bound to the children Book1-Book4 and Chapter1-Chapter4 in
    /// OnLoadComplete, so story data can show at most four books and four chapters per book. Book
    /// and Chapter are structs, so fields must be set through the array element as done here;
    /// changing a local copy would leave the array unchanged.
    /// </summary>
    Book[] books = new Book[4];
    Chapter[] chapters = new Chapter[4];

    /// <summary>
    /// Both controllers get their callbacks before Initialize, because Initialize is what calls
    /// OnInitializeEnd to build the cell caches.
    /// </summary>
    protected override void OnLoadComplete()
    {
        //初始化WarriorController
        warriorController.OnInitializeEnd = WarriorController_OnInit;
        warriorController.OnItemUpdate = Warrior_OnUpdate;
        warriorController.Initialize();

        //初始化CollectController
        collectController.OnInitializeEnd = CollectController_OnInit;
        collectController.OnItemUpdate = Collect_OnUpdate;
        collectController.Initialize();

        //初始化Tag
        for (ETag tag = ETag.Total; tag < ETag.Length; tag++)
        {
            // Each tag trigger carries its own ETag, which Tag_OnClick casts back to ETag, so the
            // stored type and the cast must match.
            eventTrigger_Tag[(int)tag].triggerInfo = tag;
        }

        //初始化Book
        string goName = string.Empty;
        string goName2 = string.Empty;

        for (byte index = 0; index < 4; index++)
        {
            goName = "Book" + (index + 1);
            books[index].bookObj = bookGroup.transform.FindChild(goName).gameObject;
            books[index].eventTrigger_book = bookGroup.transform.FindChild(goName).FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
            books[index].sprite_Light = bookGroup.transform.FindChild(goName).FindChild("Sprite_Light").GetComponent<UISprite>();
            books[index].sprite_Mask = bookGroup.transform.FindChild(goName).FindChild("Sprite_Mask").GetComponent<UISprite>();
            // The boxed byte index is read back with a (byte) cast in Book_Onclick;
            // Chapter_OnClcik does the same for the chapter triggers.
            books[index].eventTrigger_book.triggerInfo = index;

            goName2 = "Chapter" + (index + 1);
            chapters[index].chapterObj = chapterGroup.transform.FindChild(goName2).gameObject;
            chapters[index].label_ChapterName = chapterGroup.transform.FindChild(goName2).FindChild("Label_ChapterName").GetComponent<UILabel>();
            chapters[index].eventTrigger_Chapter = chapterGroup.transform.FindChild(goName2).FindChild("Sprite_ItemBG").GetComponent<UIEventTrigger>();
            chapters[index].eventTrigger_Chapter.triggerInfo = index;
            chapters[index].sprite_ItemLight = chapterGroup.transform.FindChild(goName2).FindChild("Sprite_ItemLight").GetComponent<UISprite>();
            chapters[index].sprite_Mask = chapterGroup.transform.FindChild(goName2).FindChild("Sprite_Mask").GetComponent<UISprite>();
            chapters[index].sprite_Checkmark = chapterGroup.transform.FindChild(goName2).FindChild("Sprite_Checkmark").GetComponent<UISprite>();
        }
    }

    protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // The first parameter, when given, must be an ETag; with no parameters the screen opens on
        // Tang.
        currentTag = paramList.Length >= 1 ? (ETag)paramList[0] : ETag.Tang;

        // The book window starts hidden and is shown again below only when a warrior was still
        // selected from an earlier visit.
        warriorBookWindow.SetActive(false);

        //更新UI
        UpdateUI();

        if (currentNpcId != 0)
        {
            OpenBook();
        }

        //打开剧章节
        if (Singleton<WarriorStory>.Inst.isGetNewFlag)
        {
            // Announces the chapter named by the current npc, book and chapter indexes, so it
            // relies on those still pointing at the chapter just gained.
            OpenGetChapter();
        }

        //发送查询
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[]{EUISell.WarriorStory});

        base.OnOpenUI(callByPrevius, paramList);

        //如果和前界面交换则清空数据
        if (UIs.currentWaitUI == typeof(UIWarriorStory).ToString())
        {
            UIs.currentWaitUI = string.Empty;
        }
    }

    //--------------------------Warrior-------------------------------
    private void WarriorController_OnInit(GameObject[,] items)
    {
        // The cache mirrors the controller's grid of reusable cells, e.g. items of 5 lines by 3
        // gives a 5 by 3 WarriorItem array.
        warriorItem = new WarriorItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                warriorItem[i, j] = new WarriorItem();
                warriorItem[i, j].texture_Warrior = items[i, j].transform.FindChild("Texture_Warrior").GetComponent<UITexture>();
                warriorItem[i, j].texture_BG = items[i, j].transform.FindChild("Texture_BG").GetComponent<UITexture>();
                warriorItem[i, j].label_WarriorName = items[i, j].transform.FindChild("Label_WarriorName").GetComponent<UILabel>();
                warriorItem[i, j].sprite_Mask = items[i, j].transform.FindChild("Sprite_Mask").GetComponent<UISprite>();
                warriorItem[i, j].eventTrigger_Button = items[i, j].transform.FindChild("Sprite_Button").GetComponent<UIEventTrigger>();
                warriorItem[i, j].sprite_Button = items[i, j].transform.FindChild("Sprite_Button").GetComponent<UISprite>();
                warriorItem[i, j].label_Button = items[i, j].transform.FindChild("Label_Button").GetComponent<UILabel>();
                warriorItem[i, j].sprite_New = items[i, j].transform.FindChild("Sprite_New").GetComponent<UISprite>();
                warriorItem[i, j].label_Compelete = items[i, j].transform.FindChild("Label_Compelete").GetComponent<UILabel>();
            }
        }
    }

    private bool Warrior_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // Returning false tells the controller that the cell has no data, which happens for
        // indexes past the filtered list.
        if (dataIndex < 0 || dataIndex >= Singleton<WarriorStory>.Inst.showWarriorNpcId.Count)
        {
            return false;
        }

        ushort npcId = Singleton<WarriorStory>.Inst.showWarriorNpcId[dataIndex];

        // Cells are reused for different warriors, so the old portrait is cleared before the new
        // texture loads and does not show in the meantime.
        warriorItem[lineIndex, itemIndex].texture_Warrior.mainTexture = null;
        TextureManager.Load(Function.GetWarriorTextureName(npcId), warriorItem[lineIndex, itemIndex].texture_Warrior);
        TextureManager.Load("store_pap", warriorItem[lineIndex, itemIndex].texture_BG);
        warriorItem[lineIndex, itemIndex].label_WarriorName.text = Function.GetNpcName(npcId);
        warriorItem[lineIndex, itemIndex].sprite_New.gameObject.SetActive(Singleton<WarriorStory>.Inst.IsWarriorNew(npcId));
        warriorItem[lineIndex, itemIndex].label_Compelete.text = Singleton<WarriorStory>.Inst.GetProgressString(npcId);

        bool isWarriorOpen = Singleton<WarriorStory>.Inst.IsWarriorOpen(npcId);
        warriorItem[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(!isWarriorOpen);
        // Open warriors get the chosen colours and one button text, locked ones get the not-chosen
        // colours, another text and a visible mask.
        if (isWarriorOpen)
        {
            warriorItem[lineIndex, itemIndex].sprite_Button.color = Consts.Unity_Color_TagChoose;
            warriorItem[lineIndex, itemIndex].label_Button.color = Consts.Unity_Color_TextChoose;
            warriorItem[lineIndex, itemIndex].label_Button.text = Text.Get(806);    //查看
        }
        else
        {
            warriorItem[lineIndex, itemIndex].sprite_Button.color = Consts.Unity_Color_TagNotChoose;
            warriorItem[lineIndex, itemIndex].label_Button.color = Consts.Unity_Color_TextNotChoose;
            warriorItem[lineIndex, itemIndex].label_Button.text = Text.Get(318);  //寻访
        }

        // OpenWarriorBook_OnClick reads this back as a ushort npc id.
        warriorItem[lineIndex, itemIndex].eventTrigger_Button.triggerInfo = npcId;

        return true;
    }

    //--------------------------CollectReward-------------------------------
    private void CollectController_OnInit(GameObject[,] items)
    {
        // Same grid-mirroring as WarriorController_OnInit, here for the collection cells.
        collectItem = new CollectItem[items.GetLength(0), items.GetLength(1)];
        for (int i = 0; i < items.GetLength(0); i++)
        {
            for (int j = 0; j < items.GetLength(1); j++)
            {
                collectItem[i, j] = new CollectItem();
                collectItem[i, j].label_CollectTarget = items[i, j].transform.FindChild("Label_CollectTarget").GetComponent<UILabel>();
                collectItem[i, j].label_CollectReward = items[i, j].transform.FindChild("Label_CollectReward").GetComponent<UILabel>();
                collectItem[i, j].sprite_Mask = items[i, j].transform.FindChild("Sprite_Mask").GetComponent<UISprite>();
            }
        }
    }

    private bool Collect_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
    {
        // The collection list is two lists laid end to end: book entries first, then count-based
        // entries.
        int totalDataCount = Singleton<WarriorStory>.Inst.collectBookDataList.Count + Singleton<WarriorStory>.Inst.collectDataList.Count;
        if (dataIndex < 0 || dataIndex >= totalDataCount)
        {
            return false;
        }

        // Example: with 3 book entries and 5 collect entries, total is 8; dataIndex 2 shows the
        // third book entry, and dataIndex 4 shows collectDataList[4 - 3] = collectDataList[1].
        if (Singleton<WarriorStory>.Inst.collectBookDataList.Count > dataIndex)
        {
            WarriorStory.CollectBook collectData = Singleton<WarriorStory>.Inst.collectBookDataList[dataIndex];
            collectItem[lineIndex, itemIndex].label_CollectTarget.text = collectData.title;
            collectItem[lineIndex, itemIndex].label_CollectReward.text = collectData.reward;
            // A book entry stays masked until that npc's book is completed.
            collectItem[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(!Singleton<WarriorStory>.Inst.IsBookCompelete(collectData.npcId, collectData.bookId));
        }
        else
        {
            CollectData collectData = Singleton<WarriorStory>.Inst.collectDataList[dataIndex - Singleton<WarriorStory>.Inst.collectBookDataList.Count];
            collectItem[lineIndex, itemIndex].label_CollectTarget.text = string.Format(Text.Get(collectData.targetTitle), collectData.parameters[0]);

            StringBuilder sb = new StringBuilder();
            string attributeTextStr = string.Empty;
            // Effects whose attribute text is empty are skipped; each kept one is followed by a
            // space, so the label ends with a trailing space.
            for (int i = 0; i < collectData.effects.Length; i++)
            {
                attributeTextStr = Function.GetAttributeText((EAttribute)collectData.effects[i].kind, collectData.effects[i].value);
                if (string.IsNullOrEmpty(attributeTextStr))
                {
                    continue;
                }
                sb.Append(attributeTextStr);
                sb.Append(" ");
            }
            collectItem[lineIndex, itemIndex].label_CollectReward.text = sb.ToString();
            // Masked while the required count is above the completed count, e.g. a target of 10
            // with 7 books done stays masked, and becomes unmasked at 10.
            collectItem[lineIndex, itemIndex].sprite_Mask.gameObject.SetActive(collectData.parameters[0] > Singleton<WarriorStory>.Inst.compeleteBookCount);
        }

        return true;
    }

    //------------------UI更新-------------------------------------------------
    private void UpdateUI()
    {
        //1_切换Tag内容
        SwitchTagObj();

        //2_更新Tag图片
        UpdateTagSprite();

        //3_更新Tag
        UpdateTag();
    }

    //1_切换Tag内容
    private void SwitchTagObj()
    {
        // All five warrior tags share one panel; only CollectReward shows the other one.
        tag_warrior.SetActive(GUtil.In(currentTag, ETag.Total, ETag.Tang,
            ETag.Legend, ETag.Qin, ETag.Cloud));
        tag_collectReward.SetActive(currentTag == ETag.CollectReward);
    }

    //2_更新Tag图片
    private void UpdateTagSprite()
    {
        // Exactly one tag, the current one, gets the chosen colours; every other tag is reset to
        // not-chosen.
        for (ETag tag = ETag.Total; tag < ETag.Length; tag++)
        {
            if (currentTag == tag)
            {
                sprite_Tag[(int)tag].color = Consts.Unity_Color_TagChoose;
                label_Tag[(int)tag].color = Consts.Unity_Color_TextChoose;
            }
            else
            {
                sprite_Tag[(int)tag].color = Consts.Unity_Color_TagNotChoose;
                label_Tag[(int)tag].color = Consts.Unity_Color_TextNotChoose;
            }
        }
    }

    //3_更新Tag
    private void UpdateTag()
    {
        switch (currentTag)
        {
            case ETag.Total:
            case ETag.Tang:
            case ETag.Legend:
            case ETag.Qin:
            case ETag.Cloud:
                // Filters showWarriorNpcId by tag before the list redraws, then UpdateTo(0, 0)
                // scrolls back to the start so old scroll positions do not point past the new
                // list.
                Singleton<WarriorStory>.Inst.SetShowWarrior(currentTag);
                warriorController.UpdateTo(0, 0);
                break;

            case ETag.CollectReward:
                // The completed count is stored first because InitCollectBook, Collect_OnUpdate
                // and UpdateCollectReward all run after it and the last two read
                // compeleteBookCount.
                Singleton<WarriorStory>.Inst.compeleteBookCount = Singleton<WarriorStory>.Inst.GetCompleteBookCount();
                Singleton<WarriorStory>.Inst.InitCollectBook();
                collectController.UpdateTo(0, 0);
                UpdateCollectReward();
                break;
        }
    }

    private void UpdateCollectReward()
    {
        // SetAllCollecReward fills bookReward before it is read; each reward becomes one line, and
        // the last is followed by a newline too.
        Singleton<WarriorStory>.Inst.SetAllCollecReward();
        string rewardStr = string.Empty;
        for (int i = 0; i < Singleton<WarriorStory>.Inst.bookReward.Count; i++)
        {
            rewardStr += Function.GetAttributeText(Singleton<WarriorStory>.Inst.bookReward[i].effect,
                Singleton<WarriorStory>.Inst.bookReward[i].value);
            rewardStr += "\n";
        }
        label_CollectedReward.text = rewardStr;
        label_CollectedBookCount.text = string.Format(Text.Get(75579), Singleton<WarriorStory>.Inst.compeleteBookCount);
    }

    //----------- 更新剧本界面 --------------
    public void UpdateWarriorBook()
    {
        // Portrait, background and name load before the data check, so they update even when no
        // story data exists for this npc and the method returns early.
        TextureManager.Load(Function.GetWarriorTextureName(currentNpcId), texture_BookWarrior);
        TextureManager.Load("store_pap", texture_BookBG);
        label_BookWarriorName.text = Function.GetNpcName(currentNpcId);
        WarriorStoryData warriorStoryData;
        if (!Singleton<WarriorStory>.Inst.TryGetWarriorStoryData(currentNpcId, out warriorStoryData))
        {
            return;
        }

        //1 剧本名称
        for (int index = 0; index < warriorStoryData.books.Length; index++)
        {
            // A book slot whose first chapter has stage id 0 is treated as empty and hidden.
            if (warriorStoryData.books[index].chapters[0].stageId != 0)
            {
                books[index].bookObj.SetActive(true);
            }
            else
            {
                books[index].bookObj.SetActive(false);
            }
            // Every slot is highlighted only when it is the current book and masked until that
            // book is completed.
            books[index].sprite_Light.gameObject.SetActive(currentBookIndex == index);
            books[index].sprite_Mask.gameObject.SetActive(!Singleton<WarriorStory>.Inst.IsBookCompelete(currentNpcId, index));
        }
        // The grid is enabled after the book slots are shown or hidden.
        bookGrid.enabled = true;

        //2 剧本描述
        WarriorStoryData.Chapter tChapterInfo = new WarriorStoryData.Chapter();

        //2.1 标题
        string npcName = Function.GetNpcName(currentNpcId);
        // The title is built from the book index, npc name and a completed or not-completed status
        // text.
        string bookStatus = Singleton<WarriorStory>.Inst.IsBookCompelete(currentNpcId, currentBookIndex) ? Text.Get(75571) : Text.Get(75572);
        string bookTitleStr = Singleton<WarriorStory>.Inst.GetBookTitle(currentBookIndex, npcName, bookStatus);
        label_BookTitle.text = bookTitleStr;
        //2.2 描述
        label_BookInfo.text = Text.Get(warriorStoryData.storyString[currentBookIndex]);
        //2.3 奖励
        label_BookReward.text = string.Format(Text.Get(75570),
            Function.GetAttributeText((EAttribute)warriorStoryData.effect[currentBookIndex].kind, warriorStoryData.effect[currentBookIndex].value));

        //3 章节领取情况
        for (int chapterIndex = 0; chapterIndex < warriorStoryData.books[currentBookIndex].chapters.Length; chapterIndex++)
        {
            tChapterInfo = warriorStoryData.books[currentBookIndex].chapters[chapterIndex];
            if (tChapterInfo.stageId != 0)
            {
                bool isLock = !Singleton<WarriorStory>.Inst.IsChapterCanPlay(currentNpcId, currentBookIndex, chapterIndex);
                chapters[chapterIndex].chapterObj.SetActive(true);
                chapters[chapterIndex].sprite_Mask.gameObject.SetActive(isLock);
                chapters[chapterIndex].label_ChapterName.text = string.Format(Text.Get(39001), (chapterIndex + 1)) + Function.GetStageName(tChapterInfo.stageId);
                chapters[chapterIndex].sprite_ItemLight.gameObject.SetActive(
                    currentBookChapterIndex == chapterIndex && !isLock);

                // The checkmark is white when this chapter's flag bit is set in the role's story
                // flags and grey otherwise.
                if (Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, tChapterInfo.flag))
                {
                    chapters[chapterIndex].sprite_Checkmark.color = new Color32(255, 255, 255, 255);
                }
                else
                {
                    chapters[chapterIndex].sprite_Checkmark.color = new Color32(110, 110, 110, 255);
                }
            }
            else
            {
                chapters[chapterIndex].chapterObj.SetActive(false);
            }
        }

        //5 剩余次数
        if (Singleton<WarriorStory>.Inst.leftCount <= 0)
        {
            label_LeftCount.text = Text.Get(38528);
        }
        else
        {
            label_LeftCount.text = Text.Get(486) + Singleton<WarriorStory>.Inst.leftCount;
        }

        //7 更新按钮
        passStageButton.SetActive(Singleton<WarriorStory>.Inst.IsChapterCanPass(currentNpcId, currentBookIndex, currentBookChapterIndex));
    }

    //清空剧本数据
    private void ClearWarriorBookData()
    {
        // Zeroing the npc id is what stops OnOpenUI from reopening the book window.
        currentNpcId = 0;
        currentBookIndex = 0;
        currentBookChapterIndex = 0;
    }

    public void CloseUI_OnClcik()
    {
        UIs.CloseUI<UIWarriorStory>();
    }

    public void NewHand_OnClick()
    {
        UIs.OpenUI<UITutorial>((ushort)67);
    }

    //---------------------标签----------------------
    public void Tag_OnClick()
    {
        // Works for any tag trigger because each carries its ETag from OnLoadComplete.
        ETag tag = (ETag)UIEventTrigger.current.triggerInfo;
        currentTag = tag;
        UpdateUI();
    }

    //----------------- 剧本界面 ----------------
    public void OpenWarriorBook_OnClick()
    {
        //是否开启此剧本
        ushort npcId = (ushort)(UIEventTrigger.current.triggerInfo);
        // Clicks on locked warriors do nothing.
        if (!Singleton<WarriorStory>.Inst.IsWarriorOpen(npcId))
        {
            return;
        }

        // If the warrior is not owned, a confirm box is shown and the npc id is passed on as its
        // parameter, and currentNpcId is left unchanged.
        if (!Singleton<Warrior>.Inst.HaveWarrior(npcId))
        {
            //没有此武将
            UIs.OpenWaitUI<UICheckBox>(string.Empty, Text.Get(75550), Text.Get(320),string.Empty,Text.Get(802),
                new UICheckBox.CheckCallback(OpenWarriorSource), npcId);
            return;
        }

        // The book and chapter indexes are not reset here, so they keep whatever values they held
        // before, which is zero after CloseWarriorBook_OnClick.
        currentNpcId = npcId;

        OpenBook();
    }

    private void OpenBook()
    {
        // Clears the last portrait before UpdateWarriorBook loads the new one.
        texture_BookWarrior.mainTexture = null;
        UpdateWarriorBook();
        warriorBookWindow.SetActive(true);
    }

    public void OpenGetChapter()
    {
        string warriorName = Function.GetNpcName(currentNpcId);
        ushort stageId = Singleton<WarriorStory>.Inst.GetChapterStageId(currentNpcId, currentBookIndex, currentBookChapterIndex);
        StageData stageData;
        // If the stage is unknown the flag stays set, so the notice is tried again on the next
        // open.
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
        {
            return;
        }

        UIs.OpenWaitUI<UICheckBox>(Text.Get(75562), string.Format(Text.Get(75564), warriorName, (currentBookChapterIndex + 1), Text.Get(stageData.name)), Text.Get(801));
        // Cleared only after the popup opens, so the notice shows once per new chapter.
        Singleton<WarriorStory>.Inst.isGetNewFlag = false;
    }

    //打开武将来源
    private void OpenWarriorSource(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.Yes)
        {
            return;
        }

        // The parameter is the ushort npc id given in OpenWarriorBook_OnClick; it is sent as a
        // one-item list.
        ushort npcId = (ushort)param;
        List<ushort> warriorIdList = new List<ushort>();
        warriorIdList.Add(npcId);
        UIs.OpenUI<UIWarriorInfo>(warriorIdList, npcId, UIWarriorInfo.EWhoUse.Warrior, true);
    }

    public void CloseWarriorBook_OnClick()
    {
        // Resetting the selection and refreshing the list lets list cells show progress or marks
        // changed while the book was open.
        ClearWarriorBookData();
        warriorBookWindow.SetActive(false);
        warriorController.Refresh();
    }

    //------------------- 剧本 -----------------
    public void Book_Onclick()
    {
        // Only the book changes; currentBookChapterIndex keeps its value for the new book.
        currentBookIndex = (byte)(UIEventTrigger.current.triggerInfo);
        UpdateWarriorBook();
    }

    //------------------- 章节 -----------------
    public void Chapter_OnClcik()
    {
        byte chapterIndex = (byte)(UIEventTrigger.current.triggerInfo);
        // Locked chapters cannot be selected, so the selection only changes to a playable chapter.
        if (!Singleton<WarriorStory>.Inst.IsChapterCanPlay(currentNpcId, currentBookIndex, chapterIndex))
        {
            return;
        }

        currentBookChapterIndex = chapterIndex;
        UpdateWarriorBook();
    }

    //去战斗
    public void GoStage_OnClick()
    {
        CheckGoStage();
    }

    //越过某关剧本
    public void PassStage_OnClick()
    {
        // The mall query is sent again so the price data is current if CheckGoStage has to offer a
        // purchase.
        Singleton<Mall>.Inst.Send_UIQuery(new EUISell[] { EUISell.WarriorStory });
        ushort stageId = Singleton<WarriorStory>.Inst.GetChapterStageId(currentNpcId, currentBookIndex, currentBookChapterIndex);
        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(stageId, out stageData))
        {
            return;
        }

        // The confirm box shows the stage's pass item count and the bag count of item 31078;
        // PassStage runs on the answer.
        UIs.OpenUI<UICheckBox>(Text.Get(38875), string.Format(Text.Get(38876), stageData.passItemCount), Text.Get(801),
            string.Empty, Text.Get(802), new UICheckBox.CheckCallback(PassStage), true, string.Format(Text.Get(38877), Singleton<Bag>.Inst.GetItemCount(31078)));
    }

    private void PassStage(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.Yes)
        {
            return;
        }

        // Passing stops here if the activity check for WarriorStory fails.
        ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.WarriorStory);
        List<TryItemData> tryItem;
        if (!Singleton<Activity>.Inst.CheckActivity(activityId, false, out tryItem, true, false))
        {
            return;
        }

        CheckGoStage(true);
    }

    private void CheckGoStage(bool isPassStage = false)
    {
        // With no attempts left, a purchase is offered instead, which needs the mall data from
        // Send_UIQuery; without it only a message is shown.
        if (Singleton<WarriorStory>.Inst.leftCount <= 0)
        {
            //购买剧本
            if (!Singleton<Mall>.Inst.uiConsumer.ContainsKey(EUISell.WarriorStory))
            {
                UIs.AddCenterMessage(Text.Get(52446));
                return;
            }

            int price = Singleton<Mall>.Inst.uiConsumer[EUISell.WarriorStory].nextPrice;
            UIs.OpenWaitUI<UICheckBox>(Text.Get(38436), string.Format(Text.Get(75584), price), Text.Get(801), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(BuyUiSell));
            return;
        }

        //领获取
        if (Singleton<WarriorStory>.Inst.IsGetChapterFlag(currentNpcId, currentBookIndex, currentBookChapterIndex))
        {
            string contentStr = isPassStage ? Text.Get(75563) : Text.Get(75565);
            UIs.OpenUI<UICheckBox>(Text.Get(52255), contentStr, Text.Get(801), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(GoStage), isPassStage);
        }
        else
        {
            Singleton<WarriorStory>.Inst.SendGoStage(currentNpcId, currentBookIndex, currentBookChapterIndex, isPassStage);
        }
    }

    private void GoStage(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.Yes)
        {
            return;
        }
        // The parameter is the bool isPassStage passed in CheckGoStage, so fighting and passing
        // share this path.
        Singleton<WarriorStory>.Inst.SendGoStage(currentNpcId, currentBookIndex, currentBookChapterIndex, (bool)param);
    }

    private void BuyUiSell(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result != UICheckBox.ECheckResult.Yes)
        {
            return;
        }

        // Buys one more attempt through the mall; the book screen is not refreshed here.
        Singleton<Mall>.Inst.Send_UIConsume(EUISell.WarriorStory, null, null, null, true);
    }

    /// <summary>
    /// A class, so each cell is created with new in WarriorController_OnInit before its fields are
    /// filled.
    /// </summary>
    private class WarriorItem
    {
        public UITexture texture_Warrior;
        public UITexture texture_BG;
        public UILabel label_WarriorName;
        public UISprite sprite_Mask;
        public UIEventTrigger eventTrigger_Button;
        public UISprite sprite_Button;
        public UILabel label_Button;
        public UISprite sprite_New;
        public UILabel label_Compelete;
    }

    /// <summary>
    /// Holds the looked-up parts of one book slot; filled in place inside the books array.
    /// </summary>
    private struct Book
    {
        public GameObject bookObj;
        public UIEventTrigger eventTrigger_book;
        public UISprite sprite_Light;
        public UISprite sprite_Mask;
    }

    /// <summary>
    /// Holds the looked-up parts of one chapter slot; filled in place inside the chapters array.
    /// </summary>
    private struct Chapter
    {
        public GameObject chapterObj;
        public UILabel label_ChapterName;
        public UIEventTrigger eventTrigger_Chapter;
        public UISprite sprite_ItemLight;
        public UISprite sprite_Mask;
        public UISprite sprite_Checkmark;
    }

    /// <summary>
    /// A struct, so CollectController_OnInit sets each field through the array element, which
    /// changes the stored value in place.
    /// </summary>
    private struct CollectItem
    {
        public UILabel label_CollectTarget;
        public UILabel label_CollectReward;
        public UISprite sprite_Mask;
    }
}
