/*
 * Tracks a player's progress through each warrior's story books and turns finished books into
 * bonuses. Rows in Singleton<Data>.Inst.warriorStoryData describe each warrior's books, chapters
 * and per-book effect. Bits in Singleton<Role>.Inst.warriorStoryFlag mark chapters already
 * collected, and warriorStoryStateSaveData holds a per-npc step from the server that decides which
 * chapters may be played or passed. Completed books feed bookReward for display and addAttribute
 * for the fight formula. SendGoStage and SendQueryWarriorStory build activity packets, the Recive
 * methods store the returned steps and remaining count, and ReciveUpdateStoryData refreshes a
 * visible UIWarriorStory.
 */
using System.Collections.Generic;

public class WarriorStory : Singleton<WarriorStory>{

    #region Class Define
    /// <summary>
    /// One display row built by InitCollectBook for a book whose effect kind is not None; bookId is
    /// the book's slot in the warrior's effect and books arrays, and title and reward are already
    /// formatted text.
    /// </summary>
    public class CollectBook{
        public ushort npcId;
        public byte bookId;
        public string title;
        public string reward;
    }

    /// <summary>
    /// Accumulated bonus for one attribute kind; AddBookEffect keeps at most one entry per kind in
    /// bookReward.
    /// </summary>
    public class BookReward{
        public EAttribute effect;
        public int value;
    }
    #endregion Class Define

    #region Field
    /// <summary>
    /// Per-npc step from the server, written by ReciveWarriorStep; IsChapterCanPlay and
    /// IsChapterCanPass compare it with the flat index from GetChapterIndex.
    /// </summary>
    public Dictionary<ushort, byte> warriorStoryStateSaveData = new Dictionary<ushort, byte>();
    /// <summary>
    /// Npc ids filtered and ordered by SetShowWarrior, which clears and rebuilds the list on each
    /// call.
    /// </summary>
    public List<ushort> showWarriorNpcId = new List<ushort>();
    /// <summary>
    /// Remaining count from the server, set by ReciveQueryWarriorStory or by an update of kind 2.
    /// </summary>
    public byte leftCount;
    /// <summary>
    /// True only when the last SetGetChapterFlag call set a chapter flag that was clear before.
    /// </summary>
    public bool isGetNewFlag;
    public List<CollectBook> collectBookDataList = new List<CollectBook>();
    /// <summary>
    /// Collection thresholds: SetAllCollecReward applies an entry's effects once compeleteBookCount
    /// reaches its parameters[0].
    /// </summary>
    public List<CollectData> collectDataList = new List<CollectData>();
    public List<BookReward> bookReward = new List<BookReward>();
    /// <summary>
    /// Summed fight-formula bonuses from completed books of open warriors, rebuilt by
    /// UpdateAddAttribute and read through GetAddAttribute.
    /// </summary>
    private Dictionary<EFightFormulaAttribute, int> addAttribute = new Dictionary<EFightFormulaAttribute, int>(EFightFormulaAttributeComparer.comparer);
    /// <summary>
    /// Completed-book count compared against the collection thresholds; SetAllCollecReward reads it
    /// but does not recompute it.
    /// </summary>
    public int compeleteBookCount;
    /// <summary>
    /// Guards InitCollectBook so the book list is built once until ReSet clears it.
    /// </summary>
    public bool initCollectBook;
    #endregion Field

    #region Function
    /// <summary>
    /// Drops the cached book list and the attribute bonuses so InitCollectBook rebuilds on its next
    /// call; bookReward and warriorStoryStateSaveData are not touched.
    /// </summary>
    public void ReSet(){
        collectBookDataList.Clear();
        initCollectBook = false;
        addAttribute = new Dictionary<EFightFormulaAttribute, int>();
    }

    /// <summary>
    /// Linear search for the first row with this npcId; on a miss it returns false and storyData is
    /// a freshly constructed WarriorStoryData, so callers must check the result first.
    /// </summary>
    public bool TryGetWarriorStoryData(ushort npcId,out WarriorStoryData storyData){
        bool isOk = false;
        storyData = new WarriorStoryData();
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length;i++){
            if (npcId == Singleton<Data>.Inst.warriorStoryData[i].npcId){
                isOk = true;
                storyData = Singleton<Data>.Inst.warriorStoryData[i];
                break;
            }
        }
        return isOk;
    }

    /// <summary>
    /// Rebuilds bookReward from scratch in two passes: first the effect of every book of an open
    /// warrior whose chapters are all flagged, then the effects of every collectDataList entry
    /// whose threshold compeleteBookCount has reached. AddBookEffect merges equal kinds, so two
    /// books each giving 5 of one attribute yield one entry of 10.
    /// </summary>
    public void SetAllCollecReward(){

        bookReward.Clear();
        WarriorStoryData warriorStoryData;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            warriorStoryData = Singleton<Data>.Inst.warriorStoryData[i];
            if(!warriorStoryData.isOpen){//武将未开启
                continue;
            }
            // effect[j] and books[j] describe the same book, so the effect slot also selects the
            // chapters to check; slots of kind None are skipped.
            for (int j = 0; j < warriorStoryData.effect.Length; j++){//每本书
                if (warriorStoryData.effect[j].kind!=(byte)EAttribute.None){
                    bool isAllGet = true;
                    // A book counts only when every chapter flag is set; one missing flag skips
                    // its effect, and a book with no chapters passes.
                    for (int k = 0; k < warriorStoryData.books[j].chapters.Length; k++){//每个章节
                        if (!Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)warriorStoryData.books[j].chapters[k].flag)){
                            isAllGet = false;
                            break;
                        }
                    }
                    if (!isAllGet){
                        continue;
                    }
                    AddBookEffect(warriorStoryData.effect[j]);
                }
            }
        }
        //收集奖励
        CollectData collectData = new CollectData();
        for (int i = 0; i < Singleton<WarriorStory>.Inst.collectDataList.Count; i++){
            collectData = Singleton<WarriorStory>.Inst.collectDataList[i];
            // parameters[0] is the number of completed books needed; with compeleteBookCount 3,
            // entries needing 1, 2 or 3 apply and one needing 4 does not.
            if(compeleteBookCount >= (long)collectData.parameters[0]){
                for (int j = 0; j < collectData.effects.Length; j++){
                    if (collectData.effects[j].kind != (byte)EAttribute.None){
                        AddBookEffect(collectData.effects[j]);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds effect.value to the entry of the same kind by replacing it with a new BookReward, or
    /// appends a new entry when none matches; an existing 10 plus an effect of 5 stores 15.
    /// </summary>
    private void AddBookEffect(CollectEffect effect){
        bool isHasEffect = false;
        for (int m = 0; m < bookReward.Count; m++){
            if (bookReward[m].effect == (EAttribute)effect.kind){
                isHasEffect = true;
                BookReward reward = new BookReward();
                reward.effect = bookReward[m].effect;
                reward.value = (ushort)(bookReward[m].value + effect.value);
                bookReward[m] = reward;
                break;
            }
        }
        if (!isHasEffect){
            BookReward reward = new BookReward();
            reward.effect = (EAttribute)effect.kind;
            reward.value = effect.value;
            bookReward.Add(reward);
        }
    }

    /// <summary>
    /// Builds collectBookDataList once: one entry per non-None effect slot of each open warrior, in
    /// table order, with the slot index as bookId. haveBook is passed empty, so titles carry only
    /// the npc name.
    /// </summary>
    public void InitCollectBook(){
        if(initCollectBook){
            return;
        }
        collectBookDataList.Clear();
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            WarriorStoryData warriorStoryData = Singleton<Data>.Inst.warriorStoryData[i];
            if (!warriorStoryData.isOpen)
            {//武将未开启
                continue;
            }
            for (int j = 0; j < warriorStoryData.effect.Length; j++){//每本书
                if (warriorStoryData.effect [j].kind != (byte)EAttribute.None) {
                    CollectBook collectBook = new CollectBook();
                    collectBook.npcId = warriorStoryData.npcId;
                    collectBook.bookId = (byte)j;
                    collectBook.title = GetBookTitle ((byte)j, Function.GetNpcName(warriorStoryData.npcId,false),string.Empty);
                    collectBook.reward = Function.GetAttributeText ((EAttribute)warriorStoryData.effect [j].kind, warriorStoryData.effect [j].value);
                    collectBookDataList.Add(collectBook);
                }
            }
        }
        initCollectBook = true;
    }
    
    /// <summary>
    /// Fills showWarriorNpcId for a tab: tag value 0 takes every warrior, any other tag takes
    /// warriors whose kind equals it, and the result is ordered by SortWarriorData.
    /// </summary>
    public void SetShowWarrior(UIWarriorStory.ETag tag){
        List<WarriorStoryData> tempList = new List<WarriorStoryData>();
        showWarriorNpcId.Clear();
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            if((int)tag ==0){
                tempList.Add(Singleton<Data>.Inst.warriorStoryData[i]);
            }
            else if ((byte)tag == (byte)Singleton<Data>.Inst.warriorStoryData[i].kind){
                tempList.Add(Singleton<Data>.Inst.warriorStoryData[i]);
            }
        }
        tempList.Sort(SortWarriorData);
        for (int i = 0; i < tempList.Count; i++){
            showWarriorNpcId.Add(tempList[i].npcId);
        }
    }

    /// <summary>
    /// Comparison for List.Sort: open warriors come before closed ones, and within each group the
    /// lower npcId comes first; open 12, closed 3 and open 5 sort to 5, 12, 3.
    /// </summary>
    public int SortWarriorData(WarriorStoryData a,WarriorStoryData b){
        if(a.isOpen && b.isOpen){
            return a.npcId.CompareTo(b.npcId);
        }
        else if(a.isOpen && !b.isOpen){
            return -1;
        }else if(!a.isOpen && b.isOpen){
            return 1;
        }
        else{
            return a.npcId.CompareTo(b.npcId);
        }
    }

    /// <summary>
    /// The first matching row decides; an unknown npcId gives false.
    /// </summary>
    public bool IsWarriorOpen(ushort npcId){
        bool isOpen = false;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            if (npcId == Singleton<Data>.Inst.warriorStoryData[i].npcId){
                isOpen = Singleton<Data>.Inst.warriorStoryData[i].isOpen;
                break;
            }
        }
        return isOpen;
    }

    /// <summary>
    /// Same lookup as IsWarriorOpen but reading isNew; an unknown npcId gives false.
    /// </summary>
    public bool IsWarriorNew(ushort npcId){
        bool isNew = false;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            if (npcId == Singleton<Data>.Inst.warriorStoryData[i].npcId){
                isNew = Singleton<Data>.Inst.warriorStoryData[i].isNew;
                break;
            }
        }
        return isNew;
    }


    /// <summary>
    /// A chapter is playable when its flat index is 0 or the saved step for the npc is at least
    /// that index; book 1, chapter 2 gives index 6, so step 6 or more is needed. With no saved step
    /// only index 0 is playable.
    /// </summary>
    public bool IsChapterCanPlay(ushort npcId,int bookIndex,int bookChapterIndex){
        bool canPlay = false;
        int chapterIndex  = GetChapterIndex(bookIndex, bookChapterIndex);
        if (chapterIndex ==0){
            canPlay = true;
        }
        else if(warriorStoryStateSaveData.ContainsKey(npcId)){
            
            if (warriorStoryStateSaveData[npcId] >= chapterIndex){
                canPlay = true;
            } 
        }
        return canPlay;
    }

    /// <summary>
    /// Passing needs the saved step to be strictly above the flat index, so with step 6 index 6 can
    /// be played but not passed, while index 5 can be passed. An npc with no saved step can pass
    /// nothing, not even index 0.
    /// </summary>
    public bool IsChapterCanPass(ushort npcId, int bookIndex,int bookChapterIndex){
        bool canPass= false;
        int chapterIndex = GetChapterIndex(bookIndex, bookChapterIndex);
        if (warriorStoryStateSaveData.ContainsKey(npcId))
        {
            if (warriorStoryStateSaveData[npcId] > chapterIndex)
            {
                canPass = true;
            }
        }
        return canPass;
    }

    /// <summary>
    /// Flattens a book and chapter into one index with four slots per book: book 2, chapter 1 gives
    /// 9. SendGoStage sends this value plus one.
    /// </summary>
    private int GetChapterIndex(int bookIndex, int chapterIndex){
        return bookIndex*4+chapterIndex;
    }

    /// <summary>
    /// Counts the npc's chapters with a non-zero stageId and how many of them have their flag set.
    /// When at least one is passed and none remain, it returns the text Text.Get gives for that id.
    /// Otherwise it returns "passed / total", such as "3 / 8", and an npc with no chapters gives "0
    /// / 0".
    /// </summary>
    public string GetProgressString(ushort npcId){
        string patchString = string.Empty;
        int totleChapterCount = 0;
        int passChapterCount = 0;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length;i++){
            if (Singleton<Data>.Inst.warriorStoryData[i].npcId==npcId){
                WarriorStoryData warriorStoryData = Singleton<Data>.Inst.warriorStoryData[i];
                for (int bookIndex = 0; bookIndex < warriorStoryData.books.Length;bookIndex++){
                    for (int chapterIndex =0;chapterIndex < warriorStoryData.books[bookIndex].chapters.Length;chapterIndex++){
                        // Chapters with stageId 0 are left out of both counts.
                        if(warriorStoryData.books[bookIndex].chapters[chapterIndex].stageId == 0){
                            continue;
                        }
                        totleChapterCount++;
                        if(Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag,(int)warriorStoryData.books[bookIndex].chapters[chapterIndex].flag)){
                            passChapterCount++;
                        }
                    }
                }
            }
        }
        if(passChapterCount!=0 && (passChapterCount >= totleChapterCount)){
            patchString = Text.Get(75571u);
        }
        else{
            patchString = string.Format("{0} / {1}",passChapterCount, totleChapterCount);
        }
        return patchString;
    }

    /// <summary>
    /// Returns the chapter's stage id, or 0 when the npc is not found or the book or chapter index
    /// is past the end of its array.
    /// </summary>
    public ushort GetChapterStageId(ushort npcId, int bookIndex, int bookChapterIndex){
        ushort stageId = 0;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            if (Singleton<Data>.Inst.warriorStoryData[i].npcId == npcId){
                if(Singleton<Data>.Inst.warriorStoryData[i].books.Length >bookIndex){
                    WarriorStoryData.Book book = Singleton<Data>.Inst.warriorStoryData[i].books[bookIndex];
                    if (book.chapters.Length > bookChapterIndex){
                        stageId = book.chapters[bookChapterIndex].stageId;
                    }
                }
                break;
            }
        }
        return stageId;
    }

    /// <summary>
    /// Counts books whose chapters are all flagged across every warrior row, open or not; a book
    /// with no chapters counts as complete.
    /// </summary>
    public int GetCompleteBookCount(){
        int count = 0;
        WarriorStoryData warriorStoryData;
        warriorStoryData = new WarriorStoryData();
        bool isAllGet = true;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            warriorStoryData = Singleton<Data>.Inst.warriorStoryData[i];
            for (int j = 0; j < warriorStoryData.books.Length; j++){
                
                for (int k = 0; k < warriorStoryData.books[j].chapters.Length; k++){
                    if (!Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)warriorStoryData.books[j].chapters[k].flag)){
                        isAllGet = false;
                        break;
                    }
                }
                if(isAllGet){
                    count++;
                }
                else{
                    // The flag carries over between books, so it is reset here; without this,
                    // every book after the first incomplete one would be counted as incomplete.
                    isAllGet = true;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Formats the title text for book slots 0 to 3 with the npc name and haveBook; any other
    /// bookId gives an empty string.
    /// </summary>
    public string GetBookTitle(byte bookId, string npcName, string haveBook){
        string book = string.Empty;
        switch (bookId){
            case 0: book = string.Format(Text.Get(75566u), npcName, haveBook); break;
            case 1: book = string.Format(Text.Get(75567u), npcName, haveBook); break;
            case 2: book = string.Format(Text.Get(75568u), npcName, haveBook); break;
            case 3: book = string.Format(Text.Get(75569u), npcName, haveBook); break;
        }
        return book;
    }

    /// <summary>
    /// Starts from true and turns false only when a chapter of the matched book lacks its flag, so
    /// a book with no chapters counts as complete.
    /// </summary>
    public bool IsBookCompelete(ushort npcId,int bookId){
        bool isCompelete = true;
        for(int i =0;i < Singleton<Data>.Inst.warriorStoryData.Length;i++){
            if(Singleton<Data>.Inst.warriorStoryData[i].npcId == npcId){
                if (Singleton<Data>.Inst.warriorStoryData[i].books.Length > bookId){
                    WarriorStoryData.Book book = Singleton<Data>.Inst.warriorStoryData[i].books[bookId];
                    for (int k = 0; k < book.chapters.Length; k++){
                        if (!Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)book.chapters[k].flag)){
                            isCompelete = false;
                            break;
                        }
                    }
                }
                break;
            }
        }

        return isCompelete;
    }

    /// <summary>
    /// Reports one chapter's collected flag; false when the npc, book or chapter is not found.
    /// </summary>
    public bool IsGetChapterFlag(ushort npcId, int bookIndex, int bookChapterIndex){
        bool isGet = false;
        for (int i = 0; i < Singleton<Data>.Inst.warriorStoryData.Length; i++){
            if (Singleton<Data>.Inst.warriorStoryData[i].npcId == npcId){
                if (Singleton<Data>.Inst.warriorStoryData[i].books.Length > bookIndex){
                    WarriorStoryData.Book book = Singleton<Data>.Inst.warriorStoryData[i].books[bookIndex];
                    if (book.chapters.Length > bookChapterIndex){
                        isGet = Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)book.chapters[bookChapterIndex].flag);
                    }
                }
                break;
            }
        }
        return isGet;
    }

    /// <summary>
    /// Reads isGetNewFlag before setting the flag, because afterwards it would always read as set.
    /// Only a newly set flag recomputes the Collect and warrior-story attribute bonuses and opens
    /// the chapter popup on a visible UIWarriorStory.
    /// </summary>
    public void SetGetChapterFlag(ushort flagNo){
        isGetNewFlag = !Function.GetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)flagNo);
        Function.SetFlag(Singleton<Role>.Inst.warriorStoryFlag, (int)flagNo,true);
        if (isGetNewFlag){
            Singleton<Collect>.Inst.UpdateAddAttribute(true);
            UpdateAddAttribute(true);
        }
        UIWarriorStory uIWarriorStory = UIs.GetUI<UIWarriorStory>();
        if (uIWarriorStory && uIWarriorStory.isVisible){
            if(isGetNewFlag){
                uIWarriorStory.OpenGetChapter();
            }
        }
    }
    #endregion Function

    #region Send

    /// <summary>
    /// Sends a request to enter or pass a chapter stage, returning without sending when the npc has
    /// no story row, the chapter's stageId is not in stageData, or the activity check fails. Packet
    /// order: activity id, item count, then bagIndex, itemIndex, itemId and itemNum per item, then
    /// npcId, the 1-based flat chapter index and isPassStage.
    /// </summary>
    public void SendGoStage(ushort npcId, int bookIndex, int bookChapterIndex, bool isPassStage){

        WarriorStoryData warriorStoryData;
        if(!TryGetWarriorStoryData(npcId,out warriorStoryData)){
            return;
        }

        StageData stageData;
        if (!Singleton<Data>.Inst.stageData.TryGetValue(warriorStoryData.books[bookIndex].chapters[bookChapterIndex].stageId, out stageData)){
            return;
        }
        int chapterIndex = GetChapterIndex(bookIndex, bookChapterIndex);
        ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.WarriorStory);
        List<TryItemData> itemList;

        if (!Singleton<Activity>.Inst.CheckActivity(activityId, false, out itemList, true, false)) return;

        ClientSocket.sendPacket.Clear ();
        ClientSocket.sendPacket.Add (activityId);
        ClientSocket.sendPacket.Add ((byte)itemList.Count);
        for (int i = 0; i < itemList.Count; i++) {
            ClientSocket.sendPacket.Add (itemList[i].bagIndex);
            ClientSocket.sendPacket.Add ((byte)itemList[i].itemIndex);
            ClientSocket.sendPacket.Add (itemList[i].itemId);
            ClientSocket.sendPacket.Add (itemList[i].itemNum);
        }
        ClientSocket.sendPacket.Add(npcId);
        // One more than GetChapterIndex: book 0, chapter 3 is sent as 4.
        ClientSocket.sendPacket.Add((byte)(chapterIndex+1));
        ClientSocket.sendPacket.Add(isPassStage);
        // A pass appends a second item list from Get_TryBagList, sized by the stage's
        // passItemCount and using the same per-item layout. If the bag cannot supply it, a center
        // message is shown and nothing is sent.
        if (isPassStage){
            if(!Singleton<Bag>.Inst.Get_TryBagList(31078,stageData.passItemCount, out itemList)){
                UIs.AddCenterMessage(Text.Get(38879u));
                return;
            }
            ClientSocket.sendPacket.Add((byte)itemList.Count);
            for (int i = 0; i < itemList.Count; i++){
                ClientSocket.sendPacket.Add(itemList[i].bagIndex);
                ClientSocket.sendPacket.Add((byte)itemList[i].itemIndex);
                ClientSocket.sendPacket.Add(itemList[i].itemId);
                ClientSocket.sendPacket.Add(itemList[i].itemNum);
            }
        }
        ClientSocket.Send((byte)ERequest.Activity, (byte)ERequest_Cmd_Activity.HappyActivity, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Sends only the warrior-story activity id under the QueryCaptainCopy command.
    /// </summary>
    public void SendQueryWarriorStory(){
        
        ushort activityId = Singleton<Activity>.Inst.GetActivityId(EActivity.WarriorStory);
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityId);
        ClientSocket.Send((byte)ERequest.Activity, (byte)ERequest_Cmd_Activity.QueryCaptainCopy, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Stores leftTimes, then reads a byte count followed by that many npc/step records, read in
    /// sequence by ReciveWarriorStep.
    /// </summary>
    public void ReciveQueryWarriorStory(byte leftTimes, Packet packet)
    {
        leftCount = leftTimes;
        byte stepCount = packet.Get<byte>((byte)0);
        for (int i = 0; i < stepCount;i++){
            ReciveWarriorStep(packet);
        }
     }

    /// <summary>
    /// Reads a ushort npc id, then a byte step, adding the npc or overwriting its earlier step.
    /// </summary>
    private void ReciveWarriorStep(Packet packet){
        ushort npcId = packet.Get<ushort>((ushort)0);
        byte step = packet.Get<byte>((byte)0);
        if(!warriorStoryStateSaveData.ContainsKey(npcId)){
            warriorStoryStateSaveData.Add(npcId,step);
        }
        else{
            warriorStoryStateSaveData[npcId] = step;
        }
    }

    /// <summary>
    /// Kind 1 carries one npc/step record and kind 2 a new remaining count; other kinds read
    /// nothing more. In every case a visible UIWarriorStory refreshes its books.
    /// </summary>
    public void ReciveUpdateStoryData(Packet packet){
        byte kind = packet.Get<byte>((byte)0);
        switch (kind)
        {
            case 1:
                ReciveWarriorStep(packet);
                break;
            case 2: 
                leftCount = packet.Get<byte>((byte)0);
                break;
            default: break;
        }
        UIWarriorStory uIWarriorStory = UIs.GetUI<UIWarriorStory>();
        if (uIWarriorStory && uIWarriorStory.isVisible)
        {
            uIWarriorStory.UpdateWarriorBook();
        }
    }
    
    /// <summary>
    /// Rebuilds addAttribute from the completed books of open warriors, summing values per
    /// converted fight attribute; two completed books giving 20 and 30 of the same attribute store
    /// 50. Then asks FightFormula to recompute the player's fight point, passing showMessage.
    /// </summary>
    public void UpdateAddAttribute(bool showMessage = true)
    {
        this.addAttribute.Clear();
        foreach (WarriorStoryData data in Singleton<Data>.Inst.warriorStoryData)
        {
            if (!data.isOpen)
                continue;
            for (int i = 0; i < data.effect.Length; i++)
            {
                if (!IsBookCompelete(data.npcId,i))
                    continue;

                EFightFormulaAttribute attr = FightFormula.ConvertGearEffect(data.effect[i].kind);
                int oldValue = 0;
                if (!this.addAttribute.TryGetValue(attr, out oldValue))
                    this.addAttribute.Add(attr, oldValue);

                this.addAttribute[attr] = oldValue + data.effect[i].value;
            }
        }
        FightFormula.UpdatePlayerFightPoint(showMessage);

    }

    /// <summary>
    /// Returns 0 for any attribute that no completed book contributes.
    /// </summary>
    public int GetAddAttribute(EFightFormulaAttribute attribute)
    {
        return this.addAttribute.ContainsKey(attribute) ? this.addAttribute[attribute] : 0;
    }
    #endregion Send
}
