/*
 * Runs a shake-to-play cup-toss activity screen in two modes: MaxTimes, where the score is a
 * streak capped at 99, and CumulativeScores, where a best score unlocks up to five prize tiers.
 * Opening the screen queries mall spend counts and loads six textures. Until the last texture
 * arrives and the first server data lands through UpdateData, the isDrop flag and the load flag
 * keep Update from reading the accelerometer. A shake or tap goes through DoDropCup, which plays
 * an effect whose callback SendDrop sends the toss packet. Replies come back through UpdateData,
 * DoFunction or ReSetCumulativeGame, which merge into dropCupData and redraw through the Update*
 * methods. isDrop, isWait and inBox gate input between a request and its reply.
 */
using UnityEngine;

/// <summary> 摇奖乐 </summary>
public class UIActivity_DropCup : UIController
{
    /// <summary>
    /// Chosen by the caller through SetActivityID; almost every method branches on it.
    /// </summary>
    public enum DropCupType
    {
        MaxTimes,
        CumulativeScores,
    }

    /// <summary>
    /// Starts at 1; only the CumulativeScores mode shows these tabs.
    /// </summary>
    enum TagType
    {
        Game = 1,
        Prize,
        Explain,
    }

    const float posMoveV = 30f;

    public GameObject Show_ParticlePos;

    public UILabel Label_RankNo;
    public UILabel Label_ContinuousTitle;
    public UILabel Label_ContinuousCount;
    public UILabel Label_ContinuousText;
    public UILabel Label_BoxMessage;
    public UILabel Label_GameTypeText;
    public UILabel Label_EndGameText;
    public UILabel Label_BoxName;
    public UISprite Sprite_BoxEffect;
    public UISprite Sprite_BoxUp;
    public UISprite Sprite_BuyRePlay;
    public UITexture Texture_BoxR;
    public UITexture Texture_BoxL;
    public UITexture Texture_ShakePic;
    public UITexture Texture_CupA;
    public UITexture Texture_CupB;
    public GameObject Sprite_WinBG;
    public GameObject Sprite_WinAni;
    public GameObject Sprite_LoseBG;

    public UIPanel Panel_BoxInfo;
    public UILabel Label_BoxInfoAddMessage;
    public UILabel Label_BoxInfoAddValue;
    public UILabel Label_BoxInfoRemainNum;


    public UIPanel Panel_TagPage;
    public UIPanel Panel_TagMessage;
    public UILabel Label_TagMessage;
    public UILabel Label_ShowNumber;
    public UISlider Slider_ShowBar;
    public GameObject Group_TagPage;
    public GameObject Group_TagBG;
    public GameObject Group_TagPrize;

    public UIScrollView scrollView_Content;
    public UISprite Sprite_TagGame;
    public UILabel Label_TagGame;
    public UISprite Sprite_TagPrize;
    public UILabel Label_TagPrize;
    public UISprite Sprite_TagExplain;
    public UILabel Label_TagExplain;
    /// <summary>
    /// PrizeItemAy, PrizeMaskAy and PrizeGetAy are indexed in parallel by tier minus one, so
    /// SetPrizeInfo needs the other two to be at least as long as PrizeItemAy.
    /// </summary>
    public UIItemController[] PrizeItemAy;
    public GameObject[] PrizeMaskAy;
    public GameObject[] PrizeGetAy;

    #region 程式參數
    /// <summary>
    /// True while a toss is waiting for its server reply. OnOpenUI also sets it, so Update stays
    /// idle until UpdateData clears it.
    /// </summary>
    bool isDrop;
    /// <summary>
    /// Set by UpdateGameType after a win or a scored toss. CheckWaiting clears it once the
    /// one-second countdown ends, and until then CheckUILock blocks taps.
    /// </summary>
    bool isWait;
    bool isWin;
    /// <summary>
    /// Set when a 100% purchase is confirmed. In Cumulative mode it makes UpdateNowScore and
    /// UpdateGameType return early until UpdateData resets it at its very end.
    /// </summary>
    bool isDonation;
    /// <summary>
    /// True while the box info panel is open; Update ignores shakes during that time.
    /// </summary>
    bool inBox;
    /// <summary>
    /// Armed by SendDrop so that the UpdateGameType run caused by the reply plays a result sound,
    /// and in MaxTimes may also request the prize.
    /// </summary>
    bool playResultSound;

    int gameMaxScore;//遊戲過關分數
    float waitingTime;
    float deltaTime;
    float distance;
    /// <summary>
    /// Current Cumulative-mode tab. Tosses are only accepted on the Game tab.
    /// </summary>
    TagType tagType = TagType.Game;

    Vector3 oldShake = Vector3.zero;
    Vector3 newShake = Vector3.zero;

    DropCupType gameType;//遊戲類型
    /// <summary>
    /// Sent as the first field of every packet and used as the key into the activity data table.
    /// </summary>
    ushort activityID;

    /// <summary>
    /// Score currently shown in MaxTimes mode. The value -1 means nothing has been shown yet, which
    /// makes UpdateNowScore skip the milestone sounds. CheckOverMax also reads it in MaxTimes mode.
    /// </summary>
    int oldCount = -1;
    /// <summary>
    /// Holds nowScore across a close, so a reopen with callByPrevius can put it back.
    /// </summary>
    int previusCount;
    Texture[] cupTextureAy = new Texture[4];
    TweenScale tweenCountText;

    /// <summary>
    /// LoadTextureEnd switches on these same strings. The first four fill cupTextureAy slots 0–3 in
    /// order, and the count of completed loads is compared against this array's length.
    /// </summary>
    readonly string[] loadTextureName = new string[] { "tum_c_01", "tum_c_02", "tum_g_01", "tum_g_02", "tum_hand", "tum_tab_c" };
    /// <summary>
    /// fontSizeAy and colorAy are both indexed by GetShowLv, which returns 0–4, so each needs five
    /// entries. Cumulative mode always uses their last entries.
    /// </summary>
    readonly int[] fontSizeAy = new int[] { 70, 75, 80, 85, 90 };
    readonly Color32[] colorAy = new Color32[] 
    { new Color32(60, 170, 70, 255), new Color32(140, 175, 58, 255), new Color32(220, 180, 45, 255),
      new Color32(225, 133, 65, 255), new Color32(230, 85, 85, 255) };
    /// <summary>
    /// Nine rows of cup placements, with column 0 for cup A and column 1 for cup B. In each entry,
    /// x and y become the local position and z the rotation in degrees about Z. Row 0 is the fixed
    /// layout for a MaxTimes toss at score 0.
    /// </summary>
    Vector3[,] DropCupRandomPosAy = new Vector3[,]
    { {new Vector3(-160, 16,-48), new Vector3(-26,-12, 132)},
      {new Vector3(-160,-34,-152), new Vector3(-32, 18,-150)},
      {new Vector3(-186,-8, 168), new Vector3(-36,-32,-26)},
      {new Vector3(-202, 12,-138), new Vector3(-18,-32, -34)},
      {new Vector3(-186,-14,-150), new Vector3(-8,-42, 176)},
      {new Vector3(-184,-10, -42), new Vector3(-22,-42, 164)},
      {new Vector3(-202, 44,-72), new Vector3(0,-42, 170)},
      {new Vector3(-166,20, 156), new Vector3(-6,-32,-172)},
      {new Vector3(-202,48,-150), new Vector3(-10,-32, 140)}
    };

    DropCupData dropCupData;
    #endregion

    #region UI共用事件
    /// <summary>
    /// Caches the TweenScale on the count label. It may be missing, so every use checks it first.
    /// </summary>
    protected override void OnLoadComplete()
    {
        tweenCountText = Label_ContinuousCount.transform.GetComponent<TweenScale>();
    }
    bool isLoad;
    bool isloadTextureEnd;
    int loadTextureCount;
    /// <summary>
    /// Called when the screen opens: it starts the spend query and texture load, and restores a
    /// saved score when reopened as the previous screen.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Blocks Update and the UI lock until the first data arrives through UpdateData.
        isDrop = true;
        oldCount = -1;

        GetUISpendInfo();

        base.OnOpenUI(callByPrevius, paramList);

        LoadTexture();
        // On a return to this screen the server data is not re-sent, so the score saved in
        // OnCloseUI is restored and pushed through UpdateData to redraw everything.
        if (callByPrevius)
        {                       
            dropCupData.nowScore = (byte)previusCount;
            UpdateData(dropCupData);
        }
    }

    /// <summary>
    /// Saves the shown score for a later reopen and clears the pending sound and purchase flags, so
    /// a late reply after closing starts from a clean state.
    /// </summary>
    protected override bool OnCloseUI(object[] paramList)
    {
        previusCount = dropCupData.nowScore;
        dropCupData.nowScore = 0;
        playResultSound = false;
        isDonation = false;
        return base.OnCloseUI(paramList);
    }
    /// <summary>
    /// The guards run in order: no toss pending, no box panel, textures ready; then the post-result
    /// countdown; then remaining plays. Only after all of these is the accelerometer sampled, so a
    /// shake during a wait is not counted.
    /// </summary>
    void Update()
    {
        if (isDrop || inBox || !isloadTextureEnd)
            return;

        if (CheckWaiting())
            return;

        if (!CheckCanPlay())//沒次數晃動無效
            return;

        if (CheckShake())//搖骰子
            DoDropCup();
    }

    /// <summary>
    /// isLoad keeps a second open from starting duplicate loads while one is in flight. The RMS
    /// lock is held until every callback has arrived.
    /// </summary>
    void LoadTexture()
    {
        if (isLoad) return;
        isLoad = true;
        isloadTextureEnd = false;
        loadTextureCount = 0;
        RMS.AddRMSLock("DropCup");
        for (int i = 0; i < loadTextureName.Length; ++i)
        {
            TextureManager.Load(loadTextureName[i], LoadTextureEnd, loadTextureName[i]);
        }
    }
    /// <summary>
    /// Each load callback stores its texture by name and counts it. When six have arrived, it
    /// releases the lock and draws the cups through UpdateGameType. A name outside the list is not
    /// counted.
    /// </summary>
    void LoadTextureEnd(Texture texture, object parameter)
    {
        switch ((string)parameter)
        {
            case "tum_c_01": cupTextureAy[0] = texture; loadTextureCount++; break;
            case "tum_c_02": cupTextureAy[1] = texture; loadTextureCount++; break;
            case "tum_g_01": cupTextureAy[2] = texture; loadTextureCount++; break;
            case "tum_g_02": cupTextureAy[3] = texture; loadTextureCount++; break;
            case "tum_hand": Texture_ShakePic.mainTexture = texture; loadTextureCount++; break;
            case "tum_tab_c": Texture_BoxR.mainTexture = Texture_BoxL.mainTexture = texture; loadTextureCount++; break;
        }

        if (loadTextureCount >= loadTextureName.Length)
        {
            isLoad = false;
            isloadTextureEnd = true;
            RMS.DelRMSLock("DropCup");
            UpdateGameType();
        }
    }
    /// <summary>
    /// Counts down waitingTime by frame time. It returns true while time remains, and false on the
    /// frame it reaches zero, so that frame goes on to the play checks. Example: ClearShakeInfo
    /// sets 1 second, which at 60 fps lasts about 60 frames.
    /// </summary>
    bool CheckWaiting()
    {
        if (waitingTime > 0f)
        {
            waitingTime -= Time.deltaTime;
            if (waitingTime <= 0f)
            {
                waitingTime = 0f;
                if (isWait)
                {                    
                    Sprite_WinAni.SetActive(false);
                    if (gameType == DropCupType.CumulativeScores)
                    {
                        Sprite_WinBG.SetActive(false);
                        // The rebuy button appears only once no Cumulative plays remain.
                        Sprite_BuyRePlay.gameObject.SetActive(dropCupData.useSilverNum == 0);
                    }
                    isWait = false;
                }
            }
            return waitingTime != 0;
        }
        return false;
    }
    /// <summary>
    /// Samples Input.acceleration, measured in g, at most every 0.6 s and compares it with the
    /// previous sample. Example: going from (0,0,-1) to (0,0.7,-1) gives a distance of 0.7, scaled
    /// to 700, which is above 600 and counts as a shake.
    /// </summary>
    bool CheckShake()
    {
        deltaTime += Time.deltaTime;
        if (deltaTime > 0.6f)
        {
            deltaTime = 0f;
            newShake = Input.acceleration;
            distance = Vector3.Distance(newShake, oldShake) * 1000;
            oldShake = newShake;
            if (distance > 600f)
                return true;
        }
        return false;
    }


    /// <summary>是否已達破千座</summary>
    bool CheckOverMax()
    {
        // In MaxTimes mode it compares the displayed streak oldCount with 99, so UpdateNowScore
        // must have run first. In Cumulative mode it compares the best score maxScore with the
        // last tier's threshold.
        return (gameType == DropCupType.MaxTimes) ? oldCount >= gameMaxScore : dropCupData.maxScore >= gameMaxScore;
    }

    /// <summary>是否有活動次數</summary>
    bool CheckCanPlay()
    {
        // In MaxTimes mode a play is allowed only when the server kind is 0, which GetDropCupKind
        // maps to Yes. In Cumulative mode useSilverNum counts the remaining plays.
        return (gameType == DropCupType.MaxTimes)? dropCupData.gameType == 0 : (dropCupData.useSilverNum != 0);
    }
    
    /// <summary>鎖定不能點選的東西</summary>
    bool CheckUILock()
    {
        return isWait || isDrop;
    }

    /// <summary>
    /// idx is 1-based. A tier can be claimed when maxScore has reached its threshold and the flag
    /// at position idx in getPrize's bytes is not set.
    /// </summary>
    bool CheckCanGetPrize(DropCupData data, int idx)
    {
        if (gameType != DropCupType.CumulativeScores)
            return false;

        return data.maxScore >= GetPrizeConditions(idx) && !Function.GetFlag(System.BitConverter.GetBytes(data.getPrize), idx);
    }
    /// <summary>
    /// Returns true when no tier is claimable. This includes the case where no threshold has been
    /// reached yet.
    /// </summary>
    bool CheckGetAllPrize(DropCupData data)
    {
        for (int i = 0; i < PrizeItemAy.Length; ++i)
        {
            if (CheckCanGetPrize(data, i + 1))            
                return false;        
        }
        return true;
    }

    /// <summary>檢查是否都領取了，重刷</summary>
    public bool CheckReSetGame(DropCupData data)
    {
        if (data.useGoldNum == 0)
            return false;

        if (CheckGetAllPrize(data))
        {
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add(activityID);
            ClientSocket.Send((byte)22, (byte)4, ClientSocket.sendPacket, true);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Maps tier 1–5 to rewards[0–4]; any other index gives a default RewardData.
    /// </summary>
    RewardData GetPrizeInfo(int idx)
    {
        ActivityData activityData = Singleton<Data>.Inst.activityData[activityID];//活動資料
        switch (idx)
        {
            case 1: return activityData.rewards[0];
            case 2: return activityData.rewards[1];
            case 3: return activityData.rewards[2];
            case 4: return activityData.rewards[3];
            case 5: return activityData.rewards[4];
        }
        return default(RewardData);
    }

    /// <summary>
    /// Thresholds for tiers 1–5 are fields A–E of formula 20064; any other index returns 0.
    /// Example: with five prize items, gameMaxScore is field E.
    /// </summary>
    ushort GetPrizeConditions(int idx)
    {
        FormulaData formulaData = Singleton<Data>.Inst.formulaData[(ushort)20064];
        switch (idx)
        {
            case 1: return formulaData.A;
            case 2: return formulaData.B;
            case 3: return formulaData.C;
            case 4: return formulaData.D;
            case 5: return formulaData.E;
        }
        return 0;
    }

    /// <summary>
    /// Waits one second and uses the current acceleration as the new baseline, so motion from
    /// before this point cannot count as a shake.
    /// </summary>
    void ClearShakeInfo()
    {
        waitingTime = 1f;
        deltaTime = 0f;
        oldShake = Input.acceleration;
        newShake = Input.acceleration;
    }
    #endregion

    #region Mall

    /// <summary>
    /// Cumulative mode ignores this because UpdateData takes its counts from the server. In
    /// MaxTimes mode the two donation counts come from the mall's consumer counts and refresh the
    /// box panel.
    /// </summary>
    void UIQueryBack(bool success, EUISell[] ids)
    {
        if (gameType == DropCupType.CumulativeScores)
            return;

        if (success)
        {
            for (int i = 0; i < ids.Length; ++i)
            {
                switch (ids[i])
                {
                    case EUISell.MeritGoldDonate:
                        dropCupData.useGoldNum = Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.MeritGoldDonate);
                        break;
                    case EUISell.MeritMoneyDonate:
                        dropCupData.useSilverNum = Singleton<Mall>.Inst.GetUIConsumerCount(EUISell.MeritMoneyDonate);
                        break;
                }
            }
            UpdateBoxInfo();
        }
    }
    void GetUISpendInfo()
    {
        // Queries five sell IDs, though UIQueryBack reads only the two donation counts.
        Singleton<Mall>.Inst.Send_UIQueryAndConsume(new EUISell[] { EUISell.MeritGoldDonate, EUISell.MeritMoneyDonate, EUISell.BuyDropCupTimes, EUISell.BuyDropCupTimes2, EUISell.BuyDropCup100Percent }, UIQueryBack);
    }
    /// <summary>
    /// The larger of the two donation counts. Example: silver 1 and gold 2 give 2, which
    /// UpdateBoxInfo turns into 1 remaining.
    /// </summary>
    int GetDonationNum()
    {
        return Mathf.Max((int)dropCupData.useSilverNum, (int)dropCupData.useGoldNum);
    }
    #endregion
    #region 外部呼叫
    /// <summary>
    /// Plays remain and the game is not yet over the maximum; the result depends on oldCount being
    /// current in MaxTimes mode.
    /// </summary>
    bool IsPlaying
    {
        get
        {
            switch (gameType)
            {
                case DropCupType.MaxTimes:
                    return dropCupData.gameType == 0 && !CheckOverMax();
                case DropCupType.CumulativeScores:
                    return dropCupData.useSilverNum != 0 && !CheckOverMax();
            }
            return false;
        }
    }

    /// <summary>
    /// activityID and gameType feed every packet and every mode branch, so they need setting before
    /// server data arrives. The tab also resets to Game.
    /// </summary>
    public void SetActivityID(ushort id, DropCupType type)
    {
        activityID = id;
        gameType = type;
        tagType = TagType.Game;
    }

    /// <summary>
    /// Handles server replies by kind. Kinds 1 and 2 update a single field and redraw its widgets.
    /// Kind 3 shows a dialog whose Yes closes the screen. Kind 11 stores the prize flags. Kinds 3
    /// and any unknown kind clear isDrop so input unlocks.
    /// </summary>
    public void DoFunction(byte kind, uint value)
    {
        switch (kind)
        {
            case 1:
                dropCupData.maxScore = (ushort)value;        
                UpdateRank();
                break;
            case 2:
                dropCupData.addProbability = (byte)value;
                // Only a bonus value of exactly 30 plays the extra sound.
                if (dropCupData.addProbability == 30)
                {
                    Audio.PlaySound(21008);
                }
                UpdateBox();
                break;
            case 3:
                UIs.OpenWaitUI<UICheckBox>(Text.Get(817), Text.Get(38617), Text.Get(818),string.Empty, string.Empty, new UICheckBox.CheckCallback(GameTimeUp));
                isDrop = false;
                break;
            case 11:
                dropCupData.getPrize = value;
                // When CheckReSetGame sends a reset request, the redraw is left to the reply of
                // that request.
                if (!CheckReSetGame(dropCupData))                
                    UpdateData(dropCupData);            
                break;
            default:
                D.Log("22_4 Fail " + kind);
                isDrop = false;
                break;
        }
    }

    /// <summary>
    /// Only a Yes answer closes this screen and the dialog.
    /// </summary>
    void GameTimeUp(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        if (result == UICheckBox.ECheckResult.Yes)
        {
            UIs.CloseUI<UIActivity_DropCup>();
            UIs.CloseUI<UICheckBox>();
        }
    }

    /// <summary>重刷累計型遊戲</summary>
    public void ReSetCumulativeGame(byte cupType, ushort addvalue, ushort allvalue, byte addPercent)
    {
        dropCupData.gameType = cupType;
        dropCupData.nowScore = addvalue;
        dropCupData.maxScore = allvalue;
        dropCupData.addProbability = addPercent;
        dropCupData.useSilverNum--;
        UpdateData(dropCupData);
    }

    /// <summary>更新資料</summary>
    public void UpdateData(DropCupData data)
    {
        isDrop = false;
        inBox = false; 
        // Sets 99 for MaxTimes, or the last tier's threshold for Cumulative mode.
        gameMaxScore = (gameType == DropCupType.MaxTimes)? 99 : GetPrizeConditions(PrizeItemAy.Length);
        // Must run before nowScore is overwritten. Example: stored score 3, incoming 4, and no
        // prize flags give a win.
        isWin = data.getPrize == 0 && dropCupData.nowScore < data.nowScore;
        ClearShakeInfo();

        Panel_BoxInfo.gameObject.SetActive(false);
        Group_TagPage.SetActive(gameType == DropCupType.CumulativeScores);

        dropCupData.nowScore = data.nowScore;
        // MaxTimes takes the play kind from the server but keeps the mall-derived donation counts.
        // Cumulative keeps its local kind but takes gold and silver counts from the data.
        dropCupData.gameType = gameType == DropCupType.MaxTimes? data.gameType : dropCupData.gameType;
        dropCupData.maxScore = data.maxScore;
        dropCupData.addProbability = data.addProbability;
        dropCupData.getPrize = data.getPrize;
        dropCupData.useGoldNum = gameType == DropCupType.MaxTimes? dropCupData.useGoldNum : data.useGoldNum;
        dropCupData.useSilverNum = gameType == DropCupType.MaxTimes? dropCupData.useSilverNum : data.useSilverNum;

        // UpdateNowScore runs before UpdateBox and UpdateGameType because it refreshes oldCount,
        // which CheckOverMax reads.
        UpdateRank();
        UpdateNowScore();
        UpdateBox();
        UpdateBoxInfo();
        UpdateGameType();
        UpdateTagPage();
        isDonation = false;
    }

    void UpdateRank()
    {
        switch (gameType)
        {
            case DropCupType.MaxTimes:
                Label_RankNo.text = string.Format(Text.Get(38282), dropCupData.maxScore);
                break;
            case DropCupType.CumulativeScores:
                Label_RankNo.text = string.Format(Text.Get(38565), dropCupData.maxScore);
                break;
        }
    }

    /// <summary>
    /// Maps the streak to a 0–4 style level. Examples: scores 0–5 give 0, 6 gives 1, 16–20 give 3,
    /// and anything above 20 gives 4.
    /// </summary>
    int GetShowLv()
    {
        if (oldCount > 20)
            return 4;

        int value = oldCount - 1 < 0? 0 : oldCount - 1;
        return value / 5;
    }

    void UpdateNowScore()
    {
        // First display after open or reset, when no milestone sound should play.
        bool nap = oldCount == -1;
        switch (gameType)
        {
            case DropCupType.MaxTimes:
                Label_ContinuousTitle.gameObject.SetActive(true);
                Label_ContinuousCount.gameObject.SetActive(true);
                Label_ContinuousText.gameObject.SetActive(true);
                Label_ContinuousTitle.text = Text.Get(38284);
                // Nothing changes when the score is unchanged, so the tween and sound do not
                // replay on unrelated redraws.
                if (oldCount == dropCupData.nowScore)
                    return;

                oldCount = dropCupData.nowScore;
                Label_ContinuousCount.text = oldCount.ToString();

                int level = GetShowLv();

                Label_ContinuousCount.fontSize = fontSizeAy[level];
                Label_ContinuousCount.color = colorAy[level];
                // A score of 0 is shown without the pop tween.
                if (oldCount == 0)
                    return;

                if (tweenCountText)
                    tweenCountText.PlayForward();

                if (nap)
                    return;

                // Milestone sounds play only at 15, 20, 25 and 30, and only on a change after the
                // first display.
                switch (dropCupData.nowScore)
                {
                    case 15: Audio.PlaySound(21009); break;
                    case 20: Audio.PlaySound(21010); break;
                    case 25: Audio.PlaySound(21011); break;
                    case 30: Audio.PlaySound(21012); break;
                }

                break;
            case DropCupType.CumulativeScores:
                if (isDonation)
                    return;

                // The count labels are shown only after a scoring toss.
                bool isone = dropCupData.nowScore != 0;
                Label_ContinuousTitle.gameObject.SetActive(isone);
                Label_ContinuousCount.gameObject.SetActive(isone);
                Label_ContinuousText.gameObject.SetActive(false);
                if (isone)
                {
                    Label_ContinuousTitle.text = Text.Get(38649);
                    Label_ContinuousCount.text = dropCupData.nowScore.ToString();
                    Label_ContinuousCount.fontSize = fontSizeAy[fontSizeAy.Length - 1];
                    Label_ContinuousCount.color = colorAy[colorAy.Length - 1];
                }

                break;
        }
    }

    /// <summary>
    /// Shows either the bonus effect or the plain box sprite, with a message. Once play has ended,
    /// MaxTimes shows the plain sprite and an end message, while Cumulative hides both and clears
    /// the message.
    /// </summary>
    void UpdateBox()
    {
        switch (gameType)
        {
            case DropCupType.MaxTimes:
                Sprite_BoxEffect.gameObject.SetActive(IsPlaying && dropCupData.addProbability != 0);
                Sprite_BoxUp.gameObject.SetActive((IsPlaying && dropCupData.addProbability == 0) || !IsPlaying);

                Label_BoxMessage.text = IsPlaying ? (dropCupData.addProbability == 0 ? Text.Get(38286) : string.Format(Text.Get(38298), dropCupData.addProbability)) : Text.Get(38619);
                break;
            case DropCupType.CumulativeScores:
                Sprite_BoxEffect.gameObject.SetActive(IsPlaying);
                Sprite_BoxUp.gameObject.SetActive(IsPlaying && dropCupData.addProbability == 0);

                Label_BoxMessage.text = IsPlaying ? (dropCupData.addProbability == 0 ? Text.Get(38286) : Text.Get(38567)) : string.Empty;
                break;
        }
    }

    /// <summary>
    /// MaxTimes only. Donation counts 1–3 pick a message that gets the bonus percent. Any other
    /// count resets num to 0, which gives an empty message and a remaining count of 3. Example: num
    /// 2 leaves 1.
    /// </summary>
    void UpdateBoxInfo()
    {
        if (gameType == DropCupType.CumulativeScores)
            return;

        string message = string.Empty;
        int num = GetDonationNum();
        switch (num)
        {
            case 1: message = Text.Get(38288); break;
            case 2: message = Text.Get(38289); break;
            case 3: message = Text.Get(38290); break;
            default: num = 0; break;
        }

        Label_BoxInfoAddMessage.text = num == 0? message : string.Format(message, dropCupData.addProbability);
        Label_BoxInfoAddValue.text = string.Format(Text.Get(38292), dropCupData.addProbability);
        Label_BoxInfoRemainNum.text = string.Format(Text.Get(38296), 3 - num);
    }

    /// <summary>
    /// Server kinds 0, 1 and 2 map to Yes, Maybe and No. Any other kind picks No or Maybe at
    /// random, because Random.Range with ints excludes the upper bound.
    /// </summary>
    EDropCup GetDropCupKind()
    {
        switch (dropCupData.gameType)
        {
            case 0: return EDropCup.Yes;
            case 1: return EDropCup.Maybe;
            case 2: return EDropCup.No;
            default:
                return Random.Range(0, 2) == 0 ? EDropCup.No : EDropCup.Maybe;
        }
    }

    /// <summary>建立骰子杯</summary>
    void SetDropCup(EDropCup eDropCup, bool isOver)
    {
        // Picks row 0–8 and side 0–1. The first MaxTimes toss at score 0 always uses row 0 and
        // side 0.
        int randomPos = (gameType == DropCupType.MaxTimes)? (dropCupData.nowScore == 0)? 0 : Random.Range(0, 9) : Random.Range(0, 9);
        int randomSide = (gameType == DropCupType.MaxTimes)? (dropCupData.nowScore == 0)? 0 : Random.Range(0, 2) : Random.Range(0, 2);
        // Base slot in cupTextureAy: Yes starts at 0, Maybe at 2, No at 3.
        int num = (eDropCup == EDropCup.Yes) ? 0 : (eDropCup == EDropCup.Maybe) ? 2 : 3;
        Texture_CupA.gameObject.SetActive(true);
        Texture_CupB.gameObject.SetActive(true);
        if (gameType == DropCupType.MaxTimes)
        {
            // In MaxTimes mode, a Yes puts textures 0 and 1 on the two cups, swapped by side.
            // Maybe puts texture 2 on both, and No puts texture 3 on both.
            Texture_CupA.mainTexture = cupTextureAy[num + ((eDropCup == EDropCup.Yes) ?
                ((eDropCup == EDropCup.Yes || isOver) && randomSide == 0 ? 0 : 1) : 0)];        
            Texture_CupB.mainTexture = cupTextureAy[num + ((eDropCup == EDropCup.Yes) ?
                ((eDropCup == EDropCup.Yes || isOver) && randomSide != 0 ? 0 : 1) : 0)];
            
        }
        else
        {
            // Cumulative mode uses only slots 0 and 1. Yes splits them by side, Maybe uses 0 on
            // both, and No uses 1 on both.
            Texture_CupA.mainTexture = cupTextureAy[eDropCup == EDropCup.Yes ? randomSide == 0? 0 : 1 : eDropCup == EDropCup.Maybe? 0 : 1];
            Texture_CupB.mainTexture = cupTextureAy[eDropCup == EDropCup.Yes? randomSide != 0? 0 : 1 : eDropCup == EDropCup.Maybe? 0 : 1];
        }

        Texture_CupA.transform.localPosition = new Vector3(DropCupRandomPosAy[randomPos, 0].x, DropCupRandomPosAy[randomPos, 0].y, 0f);
        Texture_CupB.transform.localPosition = new Vector3(DropCupRandomPosAy[randomPos, 1].x, DropCupRandomPosAy[randomPos, 1].y, 0f);
        Texture_CupA.transform.localRotation =  Quaternion.Euler(new Vector3(0f, 0f, DropCupRandomPosAy[randomPos, 0].z));
        Texture_CupB.transform.localRotation =  Quaternion.Euler(new Vector3(0f, 0f, DropCupRandomPosAy[randomPos, 1].z));
    }

    /// <summary>
    /// Draws the result state for the current mode. In MaxTimes mode it may also request the prize
    /// via SendGetPrize.
    /// </summary>
    void UpdateGameType()
    {
        EDropCup eType = GetDropCupKind();
        bool over = CheckOverMax();
        Label_GameTypeText.gameObject.SetActive(true);
        switch (gameType)
        {
            case DropCupType.MaxTimes:
                // Reaching the maximum always shows a Yes pair.
                if (over) eType = EDropCup.Yes;

                if (IsPlaying)
                {
                    Label_GameTypeText.text = isWin ? Text.Get(38297) : string.Empty;
                    Label_EndGameText.text = string.Empty;
                    // After a win the result stays up, and CheckWaiting hides the animation once
                    // the countdown ends.
                    isWait = isWin;
                }
                else
                {
                    Label_GameTypeText.text = over ? Text.Get(38297) : (eType == EDropCup.Maybe) ? Text.Get(38299) : Text.Get(38300);
                    Label_EndGameText.text = over ? Text.Get(38448) : Text.Get(38350);
                }
                Sprite_BuyRePlay.gameObject.SetActive(false);
                Texture_ShakePic.gameObject.SetActive(IsPlaying);
                Sprite_WinBG.SetActive((IsPlaying && isWin) || over);
                Sprite_WinAni.SetActive(IsPlaying && isWin);
                Sprite_LoseBG.SetActive(!IsPlaying && !over);

                SetDropCup(eType, over);

                // Runs only for the redraw that follows a toss. A loss, or a win that reaches the
                // maximum, requests the prize.
                if (playResultSound)
                {
                    if (isWin)
                    {
                        if (over)
                            SendGetPrize();
                        Audio.PlaySound(20025);
                    }
                    else
                    {
                        SendGetPrize();
                        Audio.PlaySound(20026);
                    }
                    playResultSound = false;
                }
                else if (over && dropCupData.getPrize == 0)
                {
                    // Covers reaching the maximum outside a toss reply, such as on reopen, when no
                    // prize flag is set yet.
                    SendGetPrize();
                }
                break;
            case DropCupType.CumulativeScores:
                if (isDonation)
                    return;

                // A scored toss holds the result on screen through the countdown.
                isWait = dropCupData.nowScore > 0;
                Label_GameTypeText.text = dropCupData.nowScore > 0 ? eType == EDropCup.Yes ? Text.Get(38297) : eType == EDropCup.Maybe ? Text.Get(38299) : Text.Get(38300) : string.Empty;
                Label_EndGameText.text = string.Format(Text.Get(38568), dropCupData.useSilverNum);

                Sprite_BuyRePlay.gameObject.SetActive(dropCupData.useSilverNum == 0);
                Texture_ShakePic.gameObject.SetActive(IsPlaying);
                Sprite_WinBG.SetActive((dropCupData.nowScore > 0));
                Sprite_WinAni.SetActive((dropCupData.nowScore > 0));
                Sprite_LoseBG.SetActive(false);

                SetDropCup(eType, false);

                if (playResultSound)
                {
                    Audio.PlaySound(20025);
                    playResultSound = false;
                }
                break;
        }
    }

    /// <summary>更新label tag</summary>
    void UpdateTagPage()
    {
        if (gameType != DropCupType.CumulativeScores) return;

        Panel_TagPage.gameObject.SetActive(true);
        Sprite_TagGame.color = tagType == TagType.Game ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        Sprite_TagPrize.color = tagType == TagType.Prize ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;
        Sprite_TagExplain.color = tagType == TagType.Explain ? Consts.Unity_Color_TagChoose : Consts.Unity_Color_TagNotChoose;

        Label_TagGame.color = tagType == TagType.Game ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        Label_TagPrize.color = tagType == TagType.Prize ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;
        Label_TagExplain.color = tagType == TagType.Explain ? Consts.Unity_Color_TextChoose : Consts.Unity_Color_TextNotChoose;

        if (tagType == TagType.Explain)
        {
            Panel_TagMessage.gameObject.SetActive(true);
            Label_TagMessage.text = Text.Get(38575);
            scrollView_Content.ResetPosition();
        }
        else
        {
            Panel_TagMessage.gameObject.SetActive(false);
        }

        // The Game tab shows a message only when useGoldNum is 1 or the game is over the maximum.
        // Otherwise the whole tab panel is hidden so the play area is visible.
        if (tagType == TagType.Game)
        {
            if (dropCupData.useGoldNum == 1)
            {
                Panel_TagMessage.gameObject.SetActive(true);
                Label_TagMessage.text = Text.Get(38653);
                scrollView_Content.ResetPosition();
            }
            else if(CheckOverMax())
            {
                Panel_TagMessage.gameObject.SetActive(true);
                Label_TagMessage.text = Text.Get(38654);
                scrollView_Content.ResetPosition();
            }
            else
            {
                Panel_TagPage.gameObject.SetActive(false);
            }            
        }

        if (tagType == TagType.Prize)
        {
            Group_TagPrize.SetActive(true);
            SetPrizeInfo();
        }
        else
        {
            Group_TagPrize.SetActive(false);
        }
    }

    /// <summary>給釋放禮物的物件判斷流程用</summary>
    void SetPrizeInfo()
    {
        ushort maxMum = dropCupData.maxScore;
        ushort condtion = 0;
        uint getPrize = dropCupData.getPrize;

        bool isGet = false;
        bool runMax = false;

        Label_ShowNumber.text = string.Format(Text.Get(38572), maxMum, gameMaxScore);
        // Example: a best score of 150 against a threshold of 300 gives 0.5.
        Slider_ShowBar.value = 1f * maxMum / (float)gameMaxScore;

        RewardData rewardData = new RewardData();
        for (int i = 0; i < PrizeItemAy.Length; ++i)
        {
            condtion = GetPrizeConditions(i + 1);//取最高連莊數
            isGet = Function.GetFlag(System.BitConverter.GetBytes(getPrize), i + 1);//是否領取
            runMax = maxMum >= condtion;//是否已經達到

            rewardData = GetPrizeInfo(i + 1);
            PrizeItemAy[i].UpdateWidget(true, rewardData, new EventDelegate(DoPrize_OnClick), rewardData);
            // The threshold text shows only while a tier is neither claimed nor reached. The claim
            // marker shows for a tier that is reached but unclaimed, and the mask shows for a
            // claimed tier.
            PrizeItemAy[i].label_Name.text = (isGet || runMax)?  string.Empty : string.Format(Text.Get(38571), GetPrizeConditions(i + 1));
            PrizeItemAy[i].label_Name.color = Color.white;
            PrizeGetAy[i].SetActive(!isGet && runMax);
            PrizeMaskAy[i].SetActive(isGet);            
        }
    }
    #endregion

    #region 外部點選
    public void DoPrize_OnClick()
    {
        UIItemHint.OpenRewardHint();
    }

    /// <summary>搖骰子</summary>
    public void DoDropCup()
    {
        //檢查能不能動作
        if (!isloadTextureEnd)
            return;

        if (!CheckCanPlay())
            return;

        if (CheckUILock())
            return;

        if (CheckOverMax())
            return;

        if (gameType == DropCupType.CumulativeScores && tagType != TagType.Game)
            return;

        isDrop = true;
        Label_GameTypeText.gameObject.SetActive(false);
        Texture_CupA.gameObject.SetActive(false);
        Texture_CupB.gameObject.SetActive(false);
        Sprite_WinBG.gameObject.SetActive(false);
        Sprite_WinAni.gameObject.SetActive(false);
        Sprite_LoseBG.gameObject.SetActive(false);

        if (gameType == DropCupType.CumulativeScores)
        {
            // Clears the shown Cumulative score so the previous result disappears while the toss
            // runs.
            dropCupData.nowScore = 0;
            Label_ContinuousTitle.gameObject.SetActive(false);
            Label_ContinuousCount.gameObject.SetActive(false);
        }

        Function.MobileVibrate();
        // SendDrop is passed to Effect.Play as a callback, so the request is sent from there
        // rather than here.
        Effect.Play((ushort)5114, false, 5, Show_ParticlePos.transform, Vector3.zero, new Vector3(-90, 0, 0), 1, 1, 3, 0, SendDrop);
    }
    /// <summary>
    /// Sets playResultSound before sending so the reply's redraw plays the result. MaxTimes sends
    /// 22/3; Cumulative sends 20/1 with an extra zero byte.
    /// </summary>
    void SendDrop()
    {
        playResultSound = true;
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityID);
        switch (gameType)
        {
            case DropCupType.MaxTimes:
                ClientSocket.Send((byte)22, (byte)3, ClientSocket.sendPacket, false);
                break;
            case DropCupType.CumulativeScores:
                ClientSocket.sendPacket.Add((byte)0);
                ClientSocket.Send((byte)20, (byte)1, ClientSocket.sendPacket, false);
                break;
        }
    }

    /// <summary>
    /// Puts the label back to normal scale and rewinds the tween, so the next PlayForward in
    /// UpdateNowScore starts from the beginning.
    /// </summary>
    public void TweenEndContinuousCount()
    {
        Label_ContinuousCount.transform.localScale = Vector3.one;
        if (tweenCountText)
        {
            tweenCountText.ResetToBeginning();
        }
    }

    /// <summary>使用捐贈盒</summary>
    public void UseDonationBox()
    {
        if (CheckUILock())
            return;

        switch (gameType)
        {
            case DropCupType.MaxTimes:
                if (IsPlaying)
                {
                    // inBox pauses shake detection until CloseBoxInfo_OnClick.
                    inBox = true;
                    Panel_BoxInfo.gameObject.SetActive(true);
                }
                else
                {
                    UIs.OpenWaitUI<UICheckBox>(Text.Get(817), Text.Get(38616), Text.Get(818), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(DoPlayAgain));
                }
                break;
            case DropCupType.CumulativeScores:
                if (!IsPlaying)//不符合條件不能動
                    return;

                if (dropCupData.addProbability != 0)//若有%數 不動作
                    return;
                
                UIs.OpenWaitUI<UICheckBox>(Text.Get(817), Text.Get(38566), Text.Get(818), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(Do100Percent));
                break;
        }
    }

    /// <summary>再玩一次</summary>
    void DoPlayAgain(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.Yes)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyDropCupTimes, new UIConsumerParams(activityID, 0), PlayAgainResult, null, true);
        }
    }

    /// <summary>再玩一次(累積型)</summary>
    void DoPlayAgain2(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.Yes)
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyDropCupTimes2, new UIConsumerParams(activityID, 0), null, null, true);
        }
    }

    /// <summary>支付泫寶購買</summary>
    void Do100Percent(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        UIs.CloseUI<UICheckBox>();
        if (result == UICheckBox.ECheckResult.Yes)
        {
            // Set before the purchase so Cumulative redraws wait for the following UpdateData.
            isDonation = true;
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.BuyDropCup100Percent, new UIConsumerParams(activityID, 0), null, null, true);
        }
    }
    /// <summary>
    /// On success it replaces the whole record with a new DropCupData and redraws only the box
    /// info.
    /// </summary>
    public void PlayAgainResult(bool success, EUISell id)
    {
        if (success)
        {
            dropCupData = new DropCupData();
            UpdateBoxInfo();
        }
    }

    /// <summary>
    /// A player can make at most three donations, counted by the larger of the two counters.
    /// </summary>
    public void DoDonationSilver()
    {
        if (GetDonationNum() >= 3)
        {
            UIs.AddCenterMessage(Text.Get(38472));
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.MeritMoneyDonate, null, DonationResult);
        }
    }

    public void DoDonationGlod()
    {
        if (GetDonationNum() >= 3)
        {
            UIs.AddCenterMessage(Text.Get(38472));
        }
        else
        {
            Singleton<Mall>.Inst.Send_UIConsume(EUISell.MeritGoldDonate, null, DonationResult);
        }
    }

    /// <summary>
    /// Cumulative mode ignores donation results. Either purchase raises both counters by one, so
    /// GetDonationNum grows by one per donation.
    /// </summary>
    public void DonationResult(bool success, EUISell id)
    {
        if (gameType == DropCupType.CumulativeScores)
            return;

        if (success)
        {
            switch (id)
            {
                case EUISell.MeritGoldDonate:
                    dropCupData.useGoldNum += 1;
                    dropCupData.useSilverNum += 1;
                    break;
                case EUISell.MeritMoneyDonate:
                    dropCupData.useGoldNum += 1;
                    dropCupData.useSilverNum += 1;
                    break;
            }
            UpdateBoxInfo();
        }
    }

    /// <summary>領取禮物</summary>
    public void DoTakePrize_OnClick(GameObject obj)
    {
        // Expects a name of exactly three underscore-separated parts, whose last part is the
        // 1-based tier. Example: a name ending in "_3" gives tier 3.
        string[] nameAy = obj.name.Split('_');
        if (nameAy.Length != 3) return;

        int idx = StringUtil.ToInt(nameAy[2]);
        // An index outside PrizeGetAy falls back to 0 before the claim check.
        idx = Function.CheckAyIdx(PrizeGetAy, idx - 1) ? idx : 0;

        if (!CheckCanGetPrize(dropCupData, idx))
            return;

        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityID);
        // idx goes into the packet as an int after the activity ID, then the 22/5 request is sent.
        ClientSocket.sendPacket.Add(idx);
        ClientSocket.Send((byte)22, (byte)5, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// Tab switches are blocked while a toss or result wait is in progress.
    /// </summary>
    public void DoTagGame_OnClick()
    {
        if (CheckUILock())
            return;

        tagType = TagType.Game;
        UpdateTagPage();
    }

    public void DoTagPrize_OnClick()
    {
        if (CheckUILock())
            return;

        tagType = TagType.Prize;
        UpdateTagPage();
    }

    public void DoTagExplain_OnClick()
    {
        if (CheckUILock())
            return;

        tagType = TagType.Explain;
        UpdateTagPage();
    }

    /// <summary>重新購買次數</summary>
    public void DoBuyAgain_OnClick()
    {
        if (gameType != DropCupType.CumulativeScores)
            return;

        int value = Singleton<Mall>.Inst.GetUIConsumerNextPrice(EUISell.BuyDropCupTimes2);
        UIs.OpenWaitUI<UICheckBox>(Text.Get(817), string.Format(Text.Get(38570), value), Text.Get(818), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(DoPlayAgain2));
    }
    /// <summary>
    /// Unpauses shake detection and restarts the one-second wait with a fresh baseline, so closing
    /// the panel does not trigger a toss.
    /// </summary>
    public void CloseBoxInfo_OnClick()
    {
        inBox = false;
        Panel_BoxInfo.gameObject.SetActive(false);        
        ClearShakeInfo();
    }

    /// <summary>
    /// Closing is blocked while a toss or result wait is in progress, so a reply cannot arrive
    /// after the screen closes.
    /// </summary>
    public void Close_OnClick()
    {
        if (CheckUILock())
            return;

        UIs.CloseUI<UIActivity_DropCup>();
    }
    #endregion

    /// <summary>
    /// Sends the 22/2 prize request with the activity ID; UpdateGameType decides when to call it.
    /// </summary>
    void SendGetPrize()
    {
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add(activityID);
        ClientSocket.Send((byte)22, (byte)2, ClientSocket.sendPacket, false);
    }
}
