/*
 * Shows several kinds of short-lived overlay messages on one UI: a centered text that plays alpha,
 * scale and position tweens, a timed achievement or warning banner, a fight-point gain that rolls
 * random digits before settling, and a queue of marquee texts that scroll one at a time. Each
 * public Show method first opens the UI if it is hidden, then sets labels and timers. Update polls
 * this shared state every frame: it hides the banner once achievementTime has passed, drives the
 * fight-point digits from FightTimeCount, and starts the next marquee when none is running and no
 * UIWaiting is visible.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIMessage : UIController
{
    public UILabel label_Message;

    public TweenAlpha tweenAlpha_Message;

    public TweenScale tweenScale_Message;

    public TweenPosition tweenPosition_Message;

    public float disappearTime = 1.0f;

    public UILabel label_Marquee;

    public UISprite sprite_MarqueeBG;

    /// <summary>
    /// Seconds of scrolling per unit of text length reported by TextChecker.GetLength, so longer
    /// messages take proportionally longer to cross.
    /// </summary>
    public float marqueeSpeed = 0.3f;

    /// <summary>
    /// Pending marquee texts in arrival order; one is dequeued only when tweener_Marquee is null.
    /// </summary>
    private Queue<string> marqueeMessage = new Queue<string>();

    /// <summary>
    /// Non-null while a marquee scroll runs, which makes it the busy flag that keeps a second
    /// message from starting.
    /// </summary>
    private Tweener tweener_Marquee = null;

    //此处為成就專用
    public UILabel label_Achievement;

    public UILabel label_AchievementReward;

    public UISprite sprite_Achievement;

    public float achievementDisappearTime = 2.0f;

    /// <summary>
    /// Time.time at which Update hides the banner; ShowAchievementMessage and ShowVNWarning both
    /// set it, so a later call replaces the earlier deadline.
    /// </summary>
    float achievementTime;

    public GameObject FightPoint;

    public GameObject FightPointEffect;
    //戰鬥力數字特效
    public TweenPosition Tween_Effect;

    public TweenPosition Tween_Label;

    public UILabel label_FightPoint;

    int nowFightPoint = 0;
    /// <summary>
    /// Exclusive upper bound for the rolling digits, set in ShowFightPointChange from the digit
    /// count of the real value.
    /// </summary>
    int ranDomRange = 0;
    const float FightFinalTime = 0.8f;
    float FightTimeCount = 0.0f;
    /// <summary>
    /// Counts overlapping fight-point shows, so the panel is hidden only after the last effect
    /// ends.
    /// </summary>
    byte fightPointEffectCount = 0;
    

    //此為系統資訊用
    float warningDisappearTime = 10.0f;

    /// <summary>
    /// 記憶訊息資料用
    /// </summary>
    private class MessageData
    {
        public UILabel label_Message;

        public float time;

        public MessageData(UILabel label_Message)
        {
            this.label_Message = label_Message;
            this.time = 0;
        }
    }

    void Update()
    {
        #region 成就訊息
        // Achievement and warning share label_Achievement's object, so this one check ends either
        // display.
        if (label_Achievement.gameObject.activeSelf == true && achievementTime < Time.time)
        {
            label_Achievement.gameObject.SetActive(false);
        }
        #endregion

        if(FightPoint.activeSelf == true)
        {
            FightTimeCount += Time.deltaTime;
            // After 0.8 seconds the real value is shown with a plus sign; before that a new random
            // number below ranDomRange is drawn every frame.
            if (FightTimeCount > FightFinalTime)
            {
                
                label_FightPoint.text = "+ " + nowFightPoint.ToString();
            }
            else
            {
                System.Random rand = new System.Random();
                
                int displayNumber = rand.Next(0, ranDomRange);
                label_FightPoint.text = displayNumber.ToString();
            }
            
        }

            // The marquee is held back while UIWaiting is visible; queued texts wait and start on
            // a later frame.
            if (this.tweener_Marquee == null && 
            this.marqueeMessage.Count > 0 && 
            !UIs.Visible<UIWaiting>() )
        {
            Marquee_TweenStart();
        }
    }

    /// <summary>
    /// Hides the marquee, banner and fight-point parts before the base open so a reopened UI starts
    /// without stale overlays.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        this.sprite_MarqueeBG.gameObject.SetActive(false);

        this.label_Marquee.text = string.Empty;

        this.label_Achievement.gameObject.SetActive(false);

        this.FightPoint.SetActive(false);

        base.OnOpenUI(callByPrevius, paramList);
    }

    protected override void OnLoadComplete()
    {
        this.label_Message.gameObject.SetActive(false);

        base.OnLoadComplete();
    }

    public void ShowCenterMessage(string message)
    {
        if (!this.isVisible)
        {
            UIs.OpenUI<UIMessage>();
        }

        this.label_Message.text = message;

        this.label_Message.gameObject.SetActive(true);

        // Each tween is reset before it plays, so a new message restarts the animation even if the
        // previous one is midway.
        this.tweenAlpha_Message.ResetToBeginning();
        this.tweenAlpha_Message.PlayForward();

        this.tweenScale_Message.ResetToBeginning();
        this.tweenScale_Message.PlayForward();

        this.tweenPosition_Message.ResetToBeginning();
        this.tweenPosition_Message.PlayForward();
    }

    #region 成就訊息用

    public void ShowAchievementMessage(string achievementName, string achievementSpriteName)
    {
        if (this.isVisible == false)
        {
            UIs.OpenUI<UIMessage>();
        }

        this.label_Achievement.text = achievementName;
        this.label_AchievementReward.text = Text.Get(548);

        this.sprite_Achievement.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
        this.sprite_Achievement.spriteName = achievementSpriteName;

        this.label_Achievement.gameObject.SetActive(true);

        achievementTime = Time.time + achievementDisappearTime;
    }
    #endregion


    #region 系統資訊用訊息
    public void ShowVNWarning()
    {
        if (this.isVisible == false)
        {
            UIs.OpenUI<UIMessage>();
        }

        // Reuses the achievement banner with an empty title and the longer warningDisappearTime.
        this.label_Achievement.text = string.Empty;
        this.label_AchievementReward.text = Text.Get(53032);

        this.sprite_Achievement.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
        this.sprite_Achievement.spriteName = "04100";

        this.label_Achievement.gameObject.SetActive(true);

        achievementTime = Time.time + warningDisappearTime;
    }
    #endregion

    #region 戰鬥力變化用
    public void ShowFightPointChange(int fightPoint)
    {
        if (this.isVisible == false)
        {
            UIs.OpenUI<UIMessage>();
        }

        // Resetting the timer restarts the rolling phase even when a previous show is still on
        // screen.
        FightTimeCount = 0.0f;
        nowFightPoint = fightPoint;
        int count = nowFightPoint.ToString().Length;
        // Example: fightPoint 4521 has 4 characters, so the range is 9 × 10^3 = 9000 and rolled
        // values fall between 0 and 8999.
        ranDomRange = (int)(9 * Math.Pow(10, count-1));

        fightPointEffectCount += 1;
        //位置和字數與特效先近來設定
        this.FightPoint.SetActive(false);
        this.Tween_Effect.ResetToBeginning();
        this.Tween_Label.ResetToBeginning();
        CoroutineMgr.StartCoroutineEx(StartEffect());
    }

    IEnumerator StartEffect()
    {
        yield return new WaitForSeconds(0.1f);
        this.FightPoint.SetActive(true);
        this.Tween_Effect.PlayForward();
        this.Tween_Label.PlayForward();
        Effect.EndCallback _endcallBack = CloseShowFightPoint;
        // The end callback, CloseShowFightPoint, undoes the count increment made in
        // ShowFightPointChange.
        Effect.Play(5002, false, 5, this.FightPointEffect.transform, Vector3.zero, Vector3.zero, 0.5f, 1.0f, 0, 0, _endcallBack);
        this.label_FightPoint.bitmapFont = UIs.battleNumber;
    }
    #endregion

    void CloseShowFightPoint()
    {
        fightPointEffectCount -= 1;
        // Only the last pending effect hides the panel and rewinds its tweens.
        if (fightPointEffectCount <= 0)
        {
            this.FightPoint.SetActive(false);
            this.Tween_Effect.ResetToBeginning();
            this.Tween_Label.ResetToBeginning();
        }

    }

    /// <summary>
    /// Hides the centered label that ShowCenterMessage made visible.
    /// </summary>
    public void MessageTweenEnd()
    {
        this.label_Message.gameObject.SetActive(false);
    }

    private void Marquee_TweenStart()
    {
        if (this.tweener_Marquee != null)
        {
            return;
        }

        if (this.marqueeMessage.Count == 0)
        {
            return;
        }

        this.sprite_MarqueeBG.gameObject.SetActive(true);

        this.label_Marquee.text = this.marqueeMessage.Dequeue();

        // The label starts at the background's right edge and ends once its right side clears the
        // left edge: with a 400-wide background and a 200-wide label it moves from x 200 to x
        // -400.
        this.label_Marquee.transform.localPosition = new Vector3(this.sprite_MarqueeBG.width / 2, 0);

        //根據跑馬燈文字長度 控制時間
        Vector3 _end = new Vector3(-1 * (this.sprite_MarqueeBG.width / 2 +this.label_Marquee.width), 0);

        if (this.tweener_Marquee != null)
        {
            this.tweener_Marquee.Kill();
            this.tweener_Marquee = null;
        }

        // Linear motion whose duration is marqueeSpeed times the text length, e.g. 0.3 × 20 = 6
        // seconds.
        this.tweener_Marquee = this.label_Marquee.transform.DOLocalMove(
            _end,
            this.marqueeSpeed * TextChecker.GetLength(this.label_Marquee.text)
            ).
            SetEase(Ease.Linear).
            OnComplete(Marquee_TweenFinished);
    }

    /// <summary>
    /// Clearing tweener_Marquee lets Update start the next queued text on a following frame.
    /// </summary>
    private void Marquee_TweenFinished()
    {
        if (this.tweener_Marquee != null)
        {
            this.tweener_Marquee.Kill();

            this.tweener_Marquee = null;
        }

        this.sprite_MarqueeBG.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only queues the text; Update starts the scroll.
    /// </summary>
    public void ShowMarqueeMessage(string message)
    {
        this.marqueeMessage.Enqueue(message);

        if (!this.isVisible)
        {
            UIs.OpenUI<UIMessage>();
        }
    }

    /// <summary>
    /// Static, so pending marquee texts can be dropped without a reference to the UI; a scroll
    /// already running is left to finish.
    /// </summary>
    public static void Reset()
    {
        UIMessage message = UIs.GetUI<UIMessage>();

        if (message != null)
        {
            message.marqueeMessage.Clear();
        }
    }
}
