/*
 * Drives the client screen for an O/X quiz activity: up to 30 avatar slots, with slot 0 reserved
 * for the local role, sit on two halves of the screen, and server packets move them, post
 * questions, reveal results and show chat bubbles. OnLoadComplete copies the inspector arrays into
 * players, and OXGame then maps role ids to copies of those slot structs. FindFreeSlot,
 * UpdatePlayerState and the bubble code all work through that dictionary. UpdateQuestion starts a
 * one-second UpdateSec countdown and sends an initial answer, and O/X taps move self and send
 * again. PublishAnswer counts results and, on the second wrong one, leads into ShowGameOver, which
 * either starts the UpdateContinue countdown or closes the UI; because timers run through Invoke
 * by method name, OnOpenUI cancels any left from an earlier session.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

//O X遊戲

public class UIActivity_OOXX : UIController
{
    /// <summary>
    /// 顯示出來的玩家人物上限，第一個為self
    /// </summary>
    const int TOTAL_PLAYERS = 30;
    /// <summary>
    /// 頭上對話框秒數
    /// </summary>
    const float CHAT_SEC = 3;
    /// <summary>
    /// 正面可以移動的範圍
    /// </summary>
    const float R_X1 = 100;
    /// <summary>
    /// Right-side x range in local UI units; UpdateGameState picks a random x between R_X1 and R_X2
    /// for players who answered 1.
    /// </summary>
    const float R_X2 = 360;
    /// <summary>
    /// Y1 and Y2 bound the vertical band shared by both sides, so a moved avatar lands somewhere
    /// between 10 and -164.
    /// </summary>
    const float Y1 = 10;
    const float Y2 = -164;
    /// <summary>
    /// 背面可以移動的範圍
    /// </summary>
    const float W_X1 = -360;
    /// <summary>
    /// Left-side x range, used for players who answered 0; the gap between -115 and 100 keeps the
    /// two crowds apart.
    /// </summary>
    const float W_X2 = -115;
    /// <summary>
    /// 特效參數
    /// </summary>
    const int EASE = 5;
    /// <summary>
    /// MID is the last question number drawn from the medium table in UpdateQuestion; numbers 5 to
    /// 7 are medium and 8 or more are hard.
    /// </summary>
    const int MID = 7;
    /// <summary>
    /// ShowGameOver compares the count of published answers with LAST_NO to choose between the
    /// continue countdown and closing the game.
    /// </summary>
    const int LAST_NO = 10;

    /// <summary>
    /// 男女生圖片
    /// </summary>
    const string BOY_PIC = "05010";
    /// <summary>
    /// Sprite names chosen by gender for each avatar in AddSelfIntoFirst and EnterGame.
    /// </summary>
    const string GIRL_PIC = "05020";
    /// <summary>
    /// 遊戲結束後等待時間
    /// </summary>
    const uint CONTINUE_SEC = 10;

    /// <summary>
    /// A value type: OXGame stores copies, so changing isRightSide needs the struct read out,
    /// edited and written back. Its object fields still point at the same scene objects as the
    /// matching players entry, which is how FindFreeSlot recognises a used slot.
    /// </summary>
    public struct PlayerPacket
    {
        public GameObject GO;
        public UISprite Pic;
        public UILabel Name;
        public GameObject ChatGO;
        public GameObject EmoteGO;
        public UILabel Chat;
        public UISprite Emote;
        public bool isRightSide;
    }

    /// <summary>
    /// Half the screen size, truncated to whole pixels, taken once when the component is
    /// constructed. O_Onclick and X_OnClick subtract it from the touch position to move the origin
    /// to screen centre; for example, on a 1280x720 screen a tap at (1000, 300) becomes (360, -60)
    /// before scaling.
    /// </summary>
    Vector2 Offset = new Vector2((int)(Screen.width / 2), (int)(Screen.height / 2));

    /// <summary>
    /// 玩家答對移動目標
    /// </summary>
    float SELF_RIGHT = 220f;
    /// <summary>
    /// 玩家答錯移動目標
    /// </summary>
    float SELF_WRONG = -250f;
    /// <summary>
    /// Self's target y; like SELF_RIGHT and SELF_WRONG it starts at a default and is overwritten by
    /// the last O or X tap.
    /// </summary>
    float SELF_Y = -50;
    /// <summary>
    /// 所有封包資料
    /// </summary>
    public PlayerPacket[] players = new PlayerPacket[TOTAL_PLAYERS];

    /// <summary>
    /// 定型文板
    /// </summary>
    public GameObject defMessage;
    /// <summary>
    /// 定型表情板
    /// </summary>
    public GameObject defEmote;
    /// <summary>
    /// 題目數
    /// </summary>
    public UILabel mNo;
    /// <summary>
    /// 題目內容
    /// </summary>
    public UILabel mQuestion;
    /// <summary>
    /// 剩餘回答時間
    /// </summary>
    public UILabel mSec;
    /// <summary>
    /// 結算剩餘秒數
    /// </summary>
    public UILabel mContinueSec;
    /// <summary>
    /// 結算
    /// </summary>
    public GameObject mContinue;
    /// <summary>
    /// 結算提示文
    /// </summary>
    public UILabel mAns;
    /// <summary>
    /// 遊戲幣加購按鈕
    /// </summary>
    public UILabel mMoneyLab;
    /// <summary>
    /// 鑽石加購按鈕
    /// </summary>
    public UILabel mGoldLab;
    /// <summary>
    /// ○按鈕
    /// </summary>
    public GameObject mO;
    /// <summary>
    /// ×按鈕
    /// </summary>
    public GameObject mX;
    /// <summary>
    /// 背景圖-1
    /// </summary>
    public UITexture mTextureO_1;
    /// <summary>
    /// 背景圖-2
    /// </summary>
    public UITexture mTextureO_2;
    /// <summary>
    /// 背景圖-3
    /// </summary>
    public UITexture mTextureO_3;
    /// <summary>
    /// 背景圖-4
    /// </summary>
    public UITexture mTextureO_4;
    /// <summary>
    /// 背景圖
    /// </summary>
    public UITexture mTextureX_1;
    /// <summary>
    /// The three remaining X-side backgrounds, all loaded with the same texture in SetTexture.
    /// </summary>
    public UITexture mTextureX_2;
    public UITexture mTextureX_3;
    public UITexture mTextureX_4;

    /// <summary>
    /// 玩家是否已送出答案
    /// </summary>
    bool bSelfSendAns = false;
    /// <summary>
    /// 第一次答錯
    /// </summary>
    bool bFirstAnsError = false;
    /// <summary>
    /// 遊戲是否被中斷
    /// </summary>
    public bool bEndGame = false;
    /// <summary>
    /// 題目編號
    /// </summary>
    byte QNO = 0;
    /// <summary>
    /// 目前題目剩餘秒數
    /// </summary>
    uint ServerSec = 0;

    /// <summary>
    /// 遊戲結束後等待回合切換秒數
    /// </summary>
    uint continueSce = 0;

    /// <summary>
    /// 玩家是否開始遊戲
    /// </summary>
    public bool bStart = false;
    /// <summary>
    /// 題目順序
    /// </summary>
    public byte mAnsIndex = 0;
    /// <summary>
    /// 活動共用推送OX代號
    /// </summary>
    public ushort mActivityID;

    /// <summary>
    /// 玩家物件
    /// </summary>
    Dictionary<uint, PlayerPacket> OXGame = new Dictionary<uint, PlayerPacket>();

    /// <summary>
    /// 標頭佇列
    /// </summary>
    Queue<uint> chatQueue = new Queue<uint>();

    /// <summary>
    /// 標頭內容
    /// </summary>
    uint[] chatKind =
        {
            38208, //我好緊張
            38209, //我腳在發抖
            38210, //我要贏回成本
            38211, //我要輸錢了
    };
    /// <summary>
    /// 標頭表情
    /// </summary>
    string[] emoteKind =
        {
            "moving",
            "noo",
            "cry",
            "heart",
    };
    /// <summary>
    /// 目前每個標頭的GameObject
    /// </summary>
    public GameObject[] mGO = new GameObject[TOTAL_PLAYERS];
    /// <summary>
    /// 每個標頭的人物圖片
    /// </summary>
    public UISprite[] mPic = new UISprite[TOTAL_PLAYERS];
    /// <summary>
    /// 每個標頭的名稱文字
    /// </summary>
    public UILabel[] mName = new UILabel[TOTAL_PLAYERS];

    /// <summary>
    /// 每個標頭的標頭GameObject
    /// </summary>
    public GameObject[] mGhatGO = new GameObject[TOTAL_PLAYERS];

    /// <summary>
    /// 每個標頭上的表情GameObject
    /// </summary>
    public GameObject[] mEmoteGO = new GameObject[TOTAL_PLAYERS];

    /// <summary>
    /// 標頭的內容label
    /// </summary>
    public UILabel[] mChat = new UILabel[TOTAL_PLAYERS];

    /// <summary>
    /// 標頭的表情內容label
    /// </summary>
    public UISprite[] mEmote = new UISprite[TOTAL_PLAYERS];
    /// <summary>
    /// Wrong is 0 and Right is 1, the same values as the answer bytes in SendAns and
    /// UpdateGameState, though only ShowSelf takes this enum.
    /// </summary>
    private enum ansKind : byte
    {
        Wrong,
        Right,
    }
    protected override void OnLoadComplete()
    {
        // Slots must be wired before anything reads players; HideDiglog in OnOpenUI dereferences
        // every slot's objects.
        InitPlayerPacket();
    }

    /// <summary>
    /// 初始化玩家物件
    /// </summary>
    void InitPlayerPacket()
    {
        // Copies the seven parallel inspector arrays slot by slot, so each needs at least
        // players.Length entries, and the chat and emote objects must be assigned because they are
        // hidden here.
        for (int i = 0; i != players.Length; i++)
        {
            players[i].GO = mGO[i];
            players[i].Pic = mPic[i];
            players[i].Name = mName[i];
            players[i].ChatGO = mGhatGO[i];
            players[i].EmoteGO = mEmoteGO[i];
            players[i].Emote = mEmote[i];

            players[i].ChatGO.SetActive(false);
            players[i].EmoteGO.SetActive(false);

            players[i].Chat = mChat[i];

        }
    }

    /// <summary>
    /// 移動自身物件
    /// </summary>
    void ShowSelf(ansKind ans)
    {
        // The x comes from the fields the O/X tap handlers set just before calling, so self glides
        // over one second to where the player touched.
        float x = (ans == ansKind.Wrong) ? (SELF_WRONG) : (SELF_RIGHT);
        Vector3 pos = new Vector3(x, SELF_Y, players[0].GO.transform.position.z);

        players[0].GO.transform.DOLocalMove(pos, 1f).SetEase(Ease.Linear);
    }


    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Per-session flags are reset, but OXGame and bStart are not; ExitGame is what clears
        // those.
        bEndGame = false;
        bFirstAnsError = false;
        mAnsIndex = 0;
        chatQueue.Clear();

        // Hides every avatar and bubble; later server packets show avatars again through OXGame.
        HideDiglog();

        // Both prices come from the same sell entries that Gold_OnClick and Money_OnClick send, so
        // the labels match what a purchase charges.
        mMoneyLab.text = Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXMoney].price.ToString();
        mGoldLab.text = Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXGold].price.ToString();

        //Set default status
        defMessage.SetActive(false);
        defEmote.SetActive(false);
        mContinue.SetActive(false);

        // Cancels timers from a previous session; without this, a CloseUI scheduled by ExitGame
        // could close the freshly reopened screen three seconds later.
        CancelInvoke("UpdateSec");
        CancelInvoke("CloseUI");
        // Also stops the settlement sound along with the continue countdown.
        CancelUpdateContinue();
        ClearQuestion();

        SetTexture();

        //等待開始遊戲
        if (!bStart)
        {
            // Activity 10000 and 10001 show different waiting texts; any other id leaves the
            // question label empty, as ClearQuestion just set it.
            if (mActivityID == 10000)
            {
                mQuestion.text = Text.Get(38203); //等待遊戲開始
            }
            else if (mActivityID == 10001)
            {
                mQuestion.text = Text.Get(38652); //等待遊戲開始
            }
        }

        base.OnOpenUI(callByPrevius, paramList);
    }

    /// <summary>
    /// 背景圖載入
    /// </summary>
    void SetTexture()
    {
        string name = "cho_o";
        TextureManager.Load(name, mTextureO_1);
        TextureManager.Load(name, mTextureO_2);
        TextureManager.Load(name, mTextureO_3);
        TextureManager.Load(name, mTextureO_4);
        name = "cho_x";
        TextureManager.Load(name, mTextureX_1);
        TextureManager.Load(name, mTextureX_2);
        TextureManager.Load(name, mTextureX_3);
        TextureManager.Load(name, mTextureX_4);
    }

    /// <summary>
    /// 清除題目
    /// </summary>
    void ClearQuestion()
    {
        mNo.text = string.Empty;
        mQuestion.text = string.Empty;
        mSec.text = string.Empty;
        QNO = 0;
    }

    protected override bool OnCloseUI(object[] paramList)
    {

        // Refreshes the red-dot markers of three functions as the screen closes.
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.Activity);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.TreasureYang);
        Singleton<Role>.Inst.UpdateRedDot(EUIFunction.BattleShip);

        return base.OnCloseUI(paramList);
    }

    /// <summary>
    /// 更新玩家畫面狀態
    /// </summary>
    public void UpdatePlayerState()
    {
        // Hides all 30 slots and shows only those still mapped; this is how avatars removed by
        // KickOutWrongPlayer disappear, since removal itself does not hide them.
        HidePlayer();
        foreach (var item in OXGame)
        {
            item.Value.GO.SetActive(true);
        }
    }

    /// <summary>
    /// 離開遊戲
    /// </summary>
    /// <param name="bShowMsg"></param>
    public void ExitGame(bool bShowMsg)
    {
        // bEndGame stops UpdateSec from auto-sending; the screen closes after CHAT_SEC seconds so
        // any centre message can be read first.
        bEndGame = true;
        bStart = false;
        chatQueue.Clear();
        OXGame.Clear();
        if (bShowMsg) UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(38215)); //遊戲結束提示
        Invoke("CloseUI", CHAT_SEC);
    }

    /// <summary>
    /// 關閉UI
    /// </summary>
    void CloseUI()
    {
        UIs.CloseUI<UIActivity_OOXX>();
    }

    /// <summary>
    /// 放入自己
    /// </summary>
    /// <param name="roleId"></param>
    void AddSelfIntoFirst(uint roleId)
    {
        // Acts only for the local role and only once, claiming slot 0. The name lookup needs the
        // role to exist in the stage's role table.
        if (Singleton<Role>.Inst.roleId == roleId && !OXGame.ContainsKey(Singleton<Role>.Inst.roleId))
        {
            OXGame.Add(roleId, players[0]);
            OXGame[roleId].Pic.spriteName = (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? (BOY_PIC) : (GIRL_PIC);
            OXGame[roleId].Name.text = Singleton<Stage>.Inst.roles[roleId].name;
            OXGame[roleId].GO.SetActive(true);
        }
    }

    /// <summary>
    /// 一次隱藏一個標頭
    /// </summary>
    void HideChat()
    {
        // Each ShowChat or ShowEmote enqueues one role id and schedules one HideChat, so each call
        // retires the oldest bubble.
        if (chatQueue.Count <= 0)
        {
            return;
        }
        uint roleId = chatQueue.Dequeue();
        if (!OXGame.ContainsKey(roleId))
        {
            return;
        }
        // A later entry for the same role means a newer bubble is showing, so hiding waits for
        // that entry. For example, if A chats at 0s and again at 2s, the queue holds A twice; the
        // call at 3s keeps the bubble, and the call at 5s hides it.
        if (chatQueue.Contains(roleId))
        {
            return;
        }
        OXGame[roleId].ChatGO.SetActive(false);
        OXGame[roleId].EmoteGO.SetActive(false);
    }

    /// <summary>
    /// 關掉所有標頭
    /// </summary>
    void HideDiglog()
    {
        // Unlike HidePlayer, this also clears both bubble objects of every slot.
        for (int i = 0; i != players.Length; i++)
        {
            players[i].ChatGO.SetActive(false);
            players[i].EmoteGO.SetActive(false);
            players[i].GO.SetActive(false);
        }
    }

    /// <summary>
    /// Set All players are hide.
    /// </summary>
    void HidePlayer()
    {
        for (int i = 0; i != players.Length; i++)
        {
            players[i].GO.SetActive(false);
        }
    }

    /// <summary>
    /// Show right particle
    /// </summary>
    void ShowRightEffect()
    {
        // Plays effect 5107 on the side self stood on and 5108 on the other, using isRightSide
        // (set true by the O button). It needs self to be in OXGame.
        Audio.PlaySound(20025, mO.transform, 0f);
        if (OXGame[Singleton<Role>.Inst.roleId].isRightSide)
        {
            Effect.Play(5107, false, (byte)EASE, mO.transform);
            Effect.Play(5108, false, (byte)EASE, mX.transform);
        }
        else
        {
            Effect.Play(5107, false, (byte)EASE, mX.transform);
            Effect.Play(5108, false, (byte)EASE, mO.transform);
        }
    }

    /// <summary>
    /// Show wrong particle
    /// </summary>
    void ShowWrongEffect()
    {
        // The mapping is swapped from ShowRightEffect, so 5107 lands on the side opposite self
        // when the result byte is not 1.
        Audio.PlaySound(20026, mX.transform, 0f);
        if (OXGame[Singleton<Role>.Inst.roleId].isRightSide)
        {
            Effect.Play(5107, false, (byte)EASE, mX.transform);
            Effect.Play(5108, false, (byte)EASE, mO.transform);
        }
        else
        {
            Effect.Play(5107, false, (byte)EASE, mO.transform);
            Effect.Play(5108, false, (byte)EASE, mX.transform);
        }
    }

    /// <summary>
    /// 公佈答案
    /// </summary>
    /// <param name="packet"></param>
    public void PublishAnswer(Packet packet)
    {
        // Counts published answers; ShowGameOver compares this with LAST_NO.
        ++mAnsIndex;
        //答對
        if (packet.Get<byte>((byte)0) == 1)
        {
            ShowRightEffect();
        }
        //答錯
        else
        {
            ShowWrongEffect();
            // The first wrong answer only shows a message and sets the flag. The second schedules
            // ShowGameOver 2.5 seconds later; for example, wrong on the 3rd and 6th answers gives
            // mAnsIndex 6, which is below 10, so the continue countdown opens. The flag is cleared
            // only in OnOpenUI.
            if (bFirstAnsError)
            {
                Invoke("ShowGameOver", 2.5f);
            }
            else
            {
                bFirstAnsError = true;
                UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(38237)); //被反殺啦 等下題抵銷殘局
            }
        }
    }

    /// <summary>
    /// 顯示遊戲結束
    /// </summary>
    public void ShowGameOver()
    {
        //尚未答完10題
        if (mAnsIndex < LAST_NO)
        {
            //結算 XX秒後進入下一回合
            mContinue.SetActive(true);

            //音效
            Audio.PlaySound(20019, null, 0f);

            // The first tick comes almost at once and then one per second, showing 10 down to 1
            // before UpdateContinue closes the screen.
            continueSce = CONTINUE_SEC;
            InvokeRepeating("UpdateContinue", 0.01f, 1f);
        }
        else
        {
            // After ten or more answers there is no next round, so the screen closes at once with
            // the end message.
            UIs.CloseUI<UIActivity_OOXX>();
            UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(38215)); //遊戲結束提示
        }
    }

    /// <summary>
    /// 更新結算剩餘時間
    /// </summary>
    void UpdateContinue()
    {
        // For this uint, <= 0 means exactly 0. That happens on the eleventh tick, about ten
        // seconds in; the decrement after it wraps the value, but ShowGameOver reassigns it from
        // CONTINUE_SEC before the next countdown.
        if (continueSce <= 0)
        {
            CancelUpdateContinue();
            UIs.CloseUI<UIActivity_OOXX>();
        }
        else
        {
            mContinueSec.text = continueSce.ToString("0");
        }
        --continueSce;
    }

    /// <summary>
    /// 玩家離開遊戲
    /// </summary>
    public void UserExitGame()
    {
        // The confirm text differs depending on whether the game has started.
        string msg = (bStart) ? Text.Get(38207) : Text.Get(38206);
        UIs.OpenWaitUI<UICheckBox>(Text.Get(817), msg, Text.Get(801), Text.Get(802), string.Empty, new UICheckBox.CheckCallback(SendGetClose));
    }

    /// <summary>
    /// 玩家離開遊戲詢問視窗結果
    /// </summary>
    /// <param name="result"></param>
    /// <param name="param"></param>
    /// <param name="extraCheck"></param>
    void SendGetClose(UICheckBox.ECheckResult result, object param, bool extraCheck)
    {
        // On confirm, the screen closes and the end-game request carries a single 0 byte, like
        // ContinueExit_OnClick. A False result closes only the dialog, and any other result does
        // nothing here.
        if (result == UICheckBox.ECheckResult.True)
        {
            UIs.CloseUI<UIActivity_OOXX>();
            UIs.CloseUI<UICheckBox>();
            ClientSocket.sendPacket.Clear();
            ClientSocket.sendPacket.Add((byte)(0));
            ClientSocket.Send((byte)asInst.Activity, (byte)ActivitySubInst.OOXXEndGame, ClientSocket.sendPacket, true);
        }
        else if (result == UICheckBox.ECheckResult.False)
        {
            UIs.CloseUI<UICheckBox>();
        }
    }

    /// <summary>
    /// 踢掉玩家
    /// </summary>
    /// <param name="pID"></param>
    void KickOutWrongPlayer(uint pID)
    {
        // Removal frees the slot for FindFreeSlot, but the avatar stays visible until
        // UpdatePlayerState runs.
        if (OXGame.ContainsKey(pID))
        {
            OXGame.Remove(pID);
        }
        else
        {
            D.Log("can't remove player's roleID : " + pID);
        }
    }

    /// <summary>
    /// 更新左右配對狀態
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateGameState(Packet packet)
    {
        // The packet holds a byte count, that many player answer states, then a second byte count
        // and that many role ids to remove. Reads must follow this order.
        byte size = packet.Get<byte>((byte)0);
        for (int i = 0; i != size; ++i)
        {
            //新增玩家 加入左右活人
            OXGamePlayerAnsState playerAns = packet.Get<OXGamePlayerAnsState>(new OXGamePlayerAnsState());
            // Adds unseen players, and on first sight the local role, before their side is
            // checked.
            EnterGame(playerAns);
            //設定有在佇列中的玩家
            if (OXGame.ContainsKey(playerAns.roleID) && Singleton<Role>.Inst.roleId != playerAns.roleID)
            {
                //往右方移動
                if (playerAns.ans == 1)
                {
                    // Only a change of side moves an avatar, so repeated reports of the same
                    // answer do not make it jump. A new entry starts with isRightSide false, so it
                    // moves only when it reports 1.
                    if (!OXGame[playerAns.roleID].isRightSide)
                    {
                        // A random point in the right area; z is kept from the current local
                        // position.
                        Vector3 pos = new Vector3(UnityEngine.Random.Range(R_X1, R_X2), UnityEngine.Random.Range(Y1, Y2), OXGame[playerAns.roleID].GO.transform.localPosition.z);
                        OXGame[playerAns.roleID].GO.transform.DOLocalMove(pos, 1f).SetEase(Ease.Linear);
                        // Written back because the dictionary holds a struct copy.
                        PlayerPacket p = OXGame[playerAns.roleID];
                        p.isRightSide = true;
                        OXGame[playerAns.roleID] = p;
                    }
                }
                //往左方移動
                if (playerAns.ans == 0)
                {
                    // Answer 0 moves right-side players to a random point in the left area; answer
                    // values other than 0 and 1 leave the avatar where it is.
                    if (OXGame[playerAns.roleID].isRightSide)
                    {
                        Vector3 pos = new Vector3(UnityEngine.Random.Range(W_X1, W_X2), UnityEngine.Random.Range(Y1, Y2), OXGame[playerAns.roleID].GO.transform.localPosition.z);
                        OXGame[playerAns.roleID].GO.transform.DOLocalMove(pos, 1f).SetEase(Ease.Linear);
                        PlayerPacket p = OXGame[playerAns.roleID];
                        p.isRightSide = false;
                        OXGame[playerAns.roleID] = p;
                    }
                }
            }
        }

        // The second section lists role ids to drop from the game.
        size = packet.Get<byte>((byte)0);
        //踢掉地板
        for (int i = 0; i != size; ++i)
        {
            KickOutWrongPlayer(packet.Get<uint>(0u));
        }
        //畫面更新
        UpdatePlayerState();
    }

    /// <summary>
    /// 加入遊戲
    /// </summary>
    /// <param name="p"></param>
    public void EnterGame(OXGamePlayerAnsState p)
    {
        // Runs first so the local role claims slot 0 the first time it appears in a packet.
        AddSelfIntoFirst(p.roleID);
        if (OXGame.ContainsKey(p.roleID))
        {
            return;
        }
        if (Singleton<Role>.Inst.roleId == p.roleID)
        {
            return;
        }
        // The +1 reserves room for self: with 30 slots, another player is accepted only while
        // fewer than 29 entries exist.
        if (OXGame.Count + 1 < players.Length)
        {
            //登入遊戲
            if (OXGame.ContainsKey(Singleton<Role>.Inst.roleId))
            {
                // Once self is in OXGame, slot 0 is taken, so the lowest slot not held by any
                // current player is used.
                OXGame.Add(p.roleID, players[FindFreeSlot()]);
            }
            else
            {
                // Without self in OXGame, the search starts at slot 1 so slot 0 stays free for
                // AddSelfIntoFirst.
                OXGame.Add(p.roleID, players[FindFreeSlot()]); //第一個位置是self
            }
            // Fills the slot just taken from the packet's gender and name, then shows it.
            OXGame[p.roleID].Pic.spriteName = (p.gender == EGender.Boy) ? (BOY_PIC) : (GIRL_PIC);
            OXGame[p.roleID].Name.text = p.name;
            OXGame[p.roleID].GO.SetActive(true);
        }
    }

    /// <summary>
    /// 找出未被使用的位置(從1開始)
    /// </summary>
    private int FindFreeSlot()
    {
        // Scans slots 1 to 29, comparing each slot's object with every entry's object; slot 0 is
        // never returned.
        for (int i = 1; i < players.Length; i++)
        {
            bool used = false;
            foreach (var item in OXGame)
            {
                if (item.Value.GO == players[i].GO)
                {
                    used = true;
                    break;
                }
            }
            if (!used) return i;
        }
        // Reached only when every slot from 1 up is held, and then the last slot is returned.
        return players.Length - 1;
    }

    /// <summary>
    /// 更新題目
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateQuestion(Packet packet)
    {
        // Packet layout: question number byte, question id ushort, seconds uint.
        byte no = packet.Get<byte>((byte)0);
        ushort qID = packet.Get<ushort>((ushort)0);
        uint sec = packet.Get<uint>(0u);

        ServerSec = sec;

        mNo.text = string.Format(Text.Get(38202), no);
        QNO = no;
        QuestionData[] datas = Singleton<Data>.Inst.questionEasyData;
        // Numbers below 5 use the easy table, 5 to 7 the medium table, and higher ones the hard
        // table; for example, question 6 reads from the medium table.
        if (no < 5)
        {
            //簡單題
            datas = Singleton<Data>.Inst.questionEasyData;
        }
        else if (no <= MID && no > 4)
        {
            //中等題
            datas = Singleton<Data>.Inst.questionMidData;
        }
        else
        {
            //地獄
            datas = Singleton<Data>.Inst.questionHardData;
        }

        //題目表先由1開始
        qID = (ushort)(Mathf.Max(qID - 1, 0));
        // The server id is 1-based: id 1 reads index 0. The subtraction happens in int, so id 0
        // gives -1, which Max clamps to 0.
        mQuestion.text = datas[qID].question;
        mSec.text = string.Format(Text.Get(38204), sec);
        // UpdateSec refreshes the label each second and cancels itself at zero.
        InvokeRepeating("UpdateSec", 0.01f, 1f);

        //玩家與所有人動作，玩家還在卻故意不選左右都算自動對
        bSelfSendAns = false;
        // Sends the side self currently stands on as an initial answer, so a player who never taps
        // still has one recorded; a later O or X tap sends again.
        AutoSendAns();
    }

    /// <summary>
    /// 更新題目時間
    /// </summary>
    void UpdateSec()
    {
        // ServerSec is a uint, so this triggers at exactly 0. With 10 seconds, the calls show 10
        // down to 01, and the eleventh shows 0 and stops; the wrap from the final decrement is
        // overwritten by the next question.
        if (ServerSec <= 0)
        {
            mSec.text = string.Format(Text.Get(38204), 0);
            CancelInvoke("UpdateSec");
            if (!bSelfSendAns && !bEndGame)
            {
                AutoSendAns();
            }
        }
        else
        {
            // Two-digit format, so 5 shows as 05.
            mSec.text = string.Format(Text.Get(38204), ServerSec.ToString("00"));
        }
        --ServerSec;
    }

    /// <summary>
    /// 自己所處的位置
    /// </summary>
    void AutoSendAns()
    {
        //對
        if (OXGame[Singleton<Role>.Inst.roleId].isRightSide)
        {
            // Needs self in OXGame; the side flag becomes the answer byte, 1 for the right side
            // and 0 for the left.
            SendAns((byte)(1));
        }
        else
        {
            SendAns((byte)(0));
        }
    }

    /// <summary>
    /// 更新該題答案
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateAnswer(Packet packet)
    {
        // Only logs the server's verdict; the visible reaction comes from PublishAnswer.
        if (packet.Get<byte>((byte)0) == 1)
        {
            D.Log("答對");
        }
        else
        {
            D.Log("答錯了");
        }
    }

    /// <summary>
    /// 送出定型文
    /// </summary>
    /// <param name="kind"></param>
    public void SendChat(byte kind)
    {
        // Closes the picker and sends the 1-based message kind.
        defMessage.SetActive(false);
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(kind));
        ClientSocket.Send((byte)asInst.Activity, (byte)ActivitySubInst.OOXXMsg, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 送出表情
    /// </summary>
    /// <param name="kind"></param>
    public void SendEmote(byte kind)
    {
        // Same flow as SendChat, but for the emote kind.
        defEmote.SetActive(false);
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(kind));
        ClientSocket.Send((byte)asInst.Activity, (byte)ActivitySubInst.OOXXEmote, ClientSocket.sendPacket, true);
    }

    /// <summary>
    /// 顯示標頭內容
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateMsg(Packet packet)
    {
        // C# evaluates arguments left to right, so the packet must hold the role id before the
        // message byte.
        ShowChat(packet.Get<uint>(0u), packet.Get<byte>((byte)0));
    }

    /// <summary>
    /// 實際顯示的function
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="msg"></param>
    public void ShowChat(uint roleId, byte msg)
    {
        if (!OXGame.ContainsKey(roleId))
        {
            return;
        }
        // msg is 1-based: 0 or anything above the table size is dropped, and for example msg 2
        // shows chatKind[1].
        if (msg == 0 || msg - 1 >= chatKind.Length)
        {
            return;
        }
        // Chat and emote share the bubble position, so showing one hides the other.
        OXGame[roleId].ChatGO.SetActive(true);
        OXGame[roleId].EmoteGO.SetActive(false);
        OXGame[roleId].Chat.text = Text.Get(chatKind[msg - 1]);
        chatQueue.Enqueue(roleId);
        Invoke("HideChat", CHAT_SEC);
    }

    /// <summary>
    /// 顯示表情
    /// </summary>
    /// <param name="packet"></param>
    public void UpdateEmote(Packet packet)
    {
        ShowEmote(packet.Get<uint>(0u), packet.Get<byte>((byte)0));
    }

    /// <summary>
    /// 實際顯示表情
    /// </summary>
    /// <param name="roleId"></param>
    /// <param name="msg"></param>
    public void ShowEmote(uint roleId, byte msg)
    {
        if (!OXGame.ContainsKey(roleId))
        {
            return;
        }
        if (msg == 0 || msg - 1 >= emoteKind.Length)
        {
            return;
        }
        OXGame[roleId].ChatGO.SetActive(false);
        OXGame[roleId].EmoteGO.SetActive(true);
        // Adds the NGUI sprite animation only if the sprite lacks one. It loops at 4 frames per
        // second over sprites whose names start with the emote name.
        UISpriteAnimation ani = NGUITools.AddMissingComponent<UISpriteAnimation>(OXGame[roleId].Emote.gameObject);
        ani.framesPerSecond = 4;
        if (msg - 1 >= 0)
        {
            ani.namePrefix = emoteKind[msg - 1];
        }
        ani.loop = true;
        OXGame[roleId].Emote.spriteName = emoteKind[msg - 1];
        // Queued with the chat ids, so HideChat retires emotes on the same three-second schedule.
        chatQueue.Enqueue(roleId);
        Invoke("HideChat", CHAT_SEC);
    }

    /// <summary>
    /// 打開定型文
    /// </summary>
    public void Msg_OnClick()
    {
        // Toggles the message picker; sending a message also closes it.
        defMessage.SetActive(!defMessage.activeSelf);
    }

    /// <summary>
    /// 打開表情選單
    /// </summary>
    public void Emote_OnClick()
    {
        defEmote.SetActive(!defEmote.activeSelf);
    }

    /// <summary>
    /// 離開
    /// </summary>
    public void Close_OnClick()
    {
        // Leaving always goes through the confirm dialog.
        UserExitGame();
    }

    /// <summary>
    /// 結算畫面時按下離開
    /// </summary>
    public void ContinueExit_OnClick()
    {
        // Sends the end-game request with a 0 byte, then closes after CHAT_SEC without a centre
        // message and stops the settlement sound.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(0));
        ClientSocket.Send((byte)asInst.Activity, (byte)ActivitySubInst.OOXXEndGame, ClientSocket.sendPacket, true);
        ExitGame(false);
        Audio.StopSound(20019);
    }

    /// <summary>
    /// 送出O答案至server
    /// </summary>
    public void O_Onclick()
    {
        // The touch point, moved to a centre origin and multiplied by UIs.scale, becomes self's
        // right-side target. For example, on 1280x720 at scale 1, a tap at (1000, 300) gives
        // SELF_RIGHT 360 and SELF_Y -60.
        SELF_RIGHT = ((UICamera.lastTouchPosition - Offset) * UIs.scale).x;
        SELF_Y = ((UICamera.lastTouchPosition - Offset) * UIs.scale).y;
        // Self must already be in OXGame; the struct is edited and written back.
        PlayerPacket p = OXGame[Singleton<Role>.Inst.roleId];
        p.isRightSide = true;
        OXGame[Singleton<Role>.Inst.roleId] = p;

        ShowSelf(ansKind.Right);

        if (!OXGame[Singleton<Role>.Inst.roleId].isRightSide)
            return;

        // Answer 1 is tagged with the current question number in SendAns.
        SendAns((byte)(1));
    }

    /// <summary>
    /// 送出X答案至server
    /// </summary>
    public void X_OnClick()
    {
        // Same conversion as O_Onclick, stored as the left-side target.
        SELF_WRONG = ((UICamera.lastTouchPosition - Offset) * UIs.scale).x;
        SELF_Y = ((UICamera.lastTouchPosition - Offset) * UIs.scale).y;

        PlayerPacket p = OXGame[Singleton<Role>.Inst.roleId];
        p.isRightSide = false;
        OXGame[Singleton<Role>.Inst.roleId] = p;

        ShowSelf(ansKind.Wrong);

        if (OXGame[Singleton<Role>.Inst.roleId].isRightSide == true)
            return;

        // Answer 0, the mirror of O_Onclick.
        SendAns((byte)(0));
    }

    /// <summary>
    /// 傳送答案
    /// </summary>
    /// <param name="ans"></param>
    void SendAns(byte ans)
    {
        // Payload is the question number, then the answer byte. QNO is 0 until UpdateQuestion sets
        // it.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(QNO));
        ClientSocket.sendPacket.Add((byte)(ans));
        ClientSocket.Send((byte)asInst.Activity, (byte)ActivitySubInst.OOXXAns, ClientSocket.sendPacket, true);
        // UpdateSec checks this flag before auto-sending at timeout.
        bSelfSendAns = true;
    }

    /// <summary>
    /// 播談話聲
    /// </summary>
    /// <param name="boy"></param>
    /// <param name="girl"></param>
    void PlaySound(ushort boy, ushort girl)
    {
        // The voice follows the local role's gender: the first argument for boys, the second
        // otherwise.
        ushort sndKey = (Singleton<Role>.Inst.appearanceData.gender == EGender.Boy) ? (boy) : (girl);
        Audio.PlaySound(sndKey, defMessage.transform, 0f);
    }

    /// <summary>
    /// Each message button sends its 1-based kind and plays a boy and girl voice pair.
    /// </summary>
    public void Msg_1_OnClick()
    {
        SendChat(1);
        PlaySound(21017, 21013);
    }

    public void Msg_2_OnClick()
    {
        SendChat(2);
        PlaySound(21018, 21014);
    }

    public void Msg_3_OnClick()
    {
        SendChat(3);
        PlaySound(21019, 21015);
    }

    public void Msg_4_OnClick()
    {
        SendChat(4);
        PlaySound(21020, 21016);
    }

    /// <summary>
    /// Each emote button sends its 1-based index into emoteKind.
    /// </summary>
    public void Emote_1_Onclick()
    {
        SendEmote(1);
    }

    public void Emote_2_Onclick()
    {
        SendEmote(2);
    }

    public void Emote_3_Onclick()
    {
        SendEmote(3);
    }

    public void Emote_4_Onclick()
    {
        SendEmote(4);
    }

    /// <summary>
    /// 送出鑽石
    /// </summary>
    public void Gold_OnClick()
    {
        // Purchase payload: pack type byte, currency byte, then the price as a uint from the gold
        // sell entry.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(EPackType.CommonProp));
        ClientSocket.sendPacket.Add((byte)(Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXGold].currency));
        ClientSocket.sendPacket.Add((uint)(Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXGold].price));
        // Cleared before sending so no earlier consumer callback runs for this purchase.
        Singleton<Mall>.Inst.uiConsumerCallback = null;
        ClientSocket.Send((byte)asInst.Shop, (byte)ShopSubInst.ProductBuy, ClientSocket.sendPacket, true);
        Audio.StopSound(20019);
    }

    /// <summary>
    /// 送出遊戲幣
    /// </summary>
    public void Money_OnClick()
    {
        // Same layout as Gold_OnClick, with the chip pack type and the money sell entry.
        ClientSocket.sendPacket.Clear();
        ClientSocket.sendPacket.Add((byte)(EPackType.Chip));
        ClientSocket.sendPacket.Add((byte)(Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXMoney].currency));
        ClientSocket.sendPacket.Add((uint)(Singleton<Data>.Inst.uiSellData[EUISell.ActivityOOXXMoney].price));
        Singleton<Mall>.Inst.uiConsumerCallback = null;
        ClientSocket.Send((byte)asInst.Shop, (byte)ShopSubInst.ProductBuy, ClientSocket.sendPacket, true);
        Audio.StopSound(20019);
    }

    //cancel invoke
    public void CancelUpdateContinue()
    {
        // Stops the settlement sound and the countdown together; OnOpenUI and the purchase and
        // exit buttons rely on this pairing.
        Audio.StopSound(20019);
        CancelInvoke("UpdateContinue");
    }
}
