/*
 * Runs a timed food-sorting mini-game. Four foods wait in a queue, and each left or right click
 * takes the front food, judges it against what the left-side customers want, and refills the queue
 * at random. OnOpenUI schedules the ready banner, the start banner and InitGame with Invoke.
 * InitGame then starts a once-per-second UpdateGameTime countdown; at zero the score goes to the
 * server and Update animates the result bar. Correct sorts add combo-scaled points and, after
 * STAGE_THRESHOLD of them, switch to Hard mode with four food kinds and four customers. Wrong
 * sorts cost points and reset the combo.
 */
#define DEBUG_LEVEL_LOG

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class UIActivity_Feast : UIController
{
	/// <summary>
	/// Number of correct sorts after which UpdateRight switches to Hard mode, which widens the food
	/// range to four kinds and shows the third and fourth customers.
	/// </summary>
	const int STAGE_THRESHOLD = 20;
	/// <summary>
	/// Points for a correct sort with no combo; each further combo step adds 3, so the 5th correct
	/// sort in a row earns 250 + 3*4 = 262.
	/// </summary>
	const int BASE_SCORE = 250;
	/// <summary>
	/// Round length in seconds; UpdateGameTime counts mSec down from here once per second.
	/// </summary>
	const int TOTAL_SEC = 40;
	const float READY_GO_SEC= 2.0f;
	const int FINAL_SEC = 10;
	const int FINAL_ORDER_SEC = 12;//提示最后訂單剩餘時間
	/// <summary>
	/// Horizontal distance the flying food sprite travels left or right from the first queue slot.
	/// </summary>
	const float HOTWEEN_MOVE = 220f;
	/// <summary>
	/// Score that fills the result bar completely; 20000 points fills it halfway.
	/// </summary>
	const float SCORE_VALUE = 40000;
	/// <summary>
	/// Points removed on a wrong sort; UpdateError clamps so the score never drops below zero.
	/// </summary>
	const uint ERROR_SCORE = 500;
	/// <summary>
	/// Length of the visible food queue; mReadyFood and mCustomFood both hold this many entries
	/// during a round.
	/// </summary>
	const byte SHOW_FOOD_NUM = 4;
	const int HEAD_EFFECT_NUM = 4;//客人表情底圖数量
	
	private enum ModeKind : byte
	{
        Easy = 0,
		Hard = 1
	}
	
	public UISprite Custom1;
	public UISprite Custom2;
	public UISprite Custom3;
	public UISprite Custom4;
	/// <summary>
	/// Slot 0 is the next food to be sorted; the sprites mirror mCustomFood in queue order.
	/// </summary>
	public UISprite[] mReadyFood = new UISprite[SHOW_FOOD_NUM];
	/// <summary>
	/// Flying copy of the sorted food, animated out to one side by ShowHoTween.
	/// </summary>
	public UISprite mHoTweenFood;
	public GameObject mComboGO;
	public GameObject mMainGameUI;
	public GameObject mBackgroundUI;
	public UILabel mComboCount;
	
	public GameObject mContinue;
	
	public UILabel mScoreLab;
	public UILabel mTopScoreLab;
	public UILabel mSecLab;
	
	public UISlider mTimeBar;
	public UISlider mScreoBar;
	//bonus effect
	public TweenScale[] mCustHeadScale = new TweenScale[HEAD_EFFECT_NUM];
	public TweenAlpha[] mCustHeadSAlpha = new TweenAlpha[HEAD_EFFECT_NUM];
	public TweenScale[] mCustHeadScale2 = new TweenScale[HEAD_EFFECT_NUM];
	public TweenAlpha[] mCustHeadSAlpha2 = new TweenAlpha[HEAD_EFFECT_NUM];
	
	public TweenColor mFinalSec;
	public TweenPosition mOPos;
	public TweenScale mOScale;
	
	public TweenPosition mXPos;
	public TweenScale mXScale;
	public TweenScale mComboScale;
	public TweenScale mReadyScale;
	public TweenScale mStartScale;
	public TweenScale mTimeupScale;
	
	public UITexture mTextureFood_1;
	public UITexture mTextureFood_2;
	public UITexture mTextureFood_3;
	public UITexture mTextureFood_4;
	
	public UITexture mCombo;
	public UITexture mTexturMainBG_1;
	public UITexture mTexturMainBG_2;
	public UITexture mTextureReady;
	public UITexture mTextureStart;
	public UITexture mTextureTimeUp;
	
	public UITexture mTextureO;
	public UITexture mTextureX;
	public GameObject mEffectRoot;
	
	public UITexture C1;
	public UITexture C2;
	public UITexture C3;
	public UITexture C4;
	
	public GameObject TexturTarget;
	
	/// <summary>
	/// Seconds left in the round. It is zero until InitGame runs, which makes Left_OnClick and
	/// Right_OnClick ignore clicks during the ready/start countdown.
	/// </summary>
	private int mSec;
	/// <summary>
	/// Indexed by food kind 0-3, as stored in the queue and in the customer fields.
	/// </summary>
	private string[] mFoodSprite = new string[]{"meal_food_1", "meal_food_2","meal_food_3", "meal_food_4"};
	/// <summary>
	/// Easy draws foods 0-1 only; Hard draws 0-3 and changes how SetCustomWant lays out the
	/// customers.
	/// </summary>
	private ModeKind mState;
	/// <summary>
	/// Food kinds waiting to be sorted; the front entry is what the next click judges.
	/// </summary>
	private Queue<byte> mCustomFood = new Queue<byte>();
	/// <summary>
	/// Food kind the left click accepts; in Hard mode LeftCoustomNeedHard is accepted as well.
	/// </summary>
	private byte LeftCoustomNeed; 
	private byte LeftCoustomNeedHard;
	
	/// <summary>
	/// Food kind shown by each of the four customers; ChangeBGColor checks the sorted food against
	/// these in order to pick which customer reacts.
	/// </summary>
	private byte CNF_1;
	private byte CNF_2;
	private byte CNF_3;
	private byte CNF_4;
	/// <summary>
	/// Running score; it is unsigned, so UpdateError clamps at zero instead of subtracting past it.
	/// </summary>
	private uint mScore;
	/// <summary>
	/// Correct sorts this round, counted toward STAGE_THRESHOLD; unlike ComboCount, a wrong sort
	/// does not reset it.
	/// </summary>
	private int RightCount;
	
	private int ComboCount ;
	
	public ushort mActivityID;
	
	/// <summary>
	/// Best score shown at time up; raised here when the round beats it.
	/// </summary>
	public uint mTodayTopScore;
	
	private bool bStartCombo;
	private Vector3 originalPos;
	private Color OriginalFaded;
	private Color faedOutColor;
	private Vector3 targetRight;
	private Vector3 targetLef;
	
	/// <summary>
	/// While true, Update animates the result bar.
	/// </summary>
	private bool bShowScoreBar;
	/// <summary>
	/// Target fill for the result bar: score / SCORE_VALUE, capped at 1.
	/// </summary>
	private float mScoreBarValue;
	/// <summary>
	/// Stays false until the first OnOpenUI, which uses the longer intro delays.
	/// </summary>
	private bool bFirstAction;
	
	protected override void OnLoadComplete ()
	{
		// Cache the sprite's normal color and a fully transparent copy, so every flight can
		// restart opaque and fade to alpha 0.
		OriginalFaded = mHoTweenFood.color;
		faedOutColor = new Color (mHoTweenFood.color.r, mHoTweenFood.color.g, mHoTweenFood.color.b, 0.0f);
		base.OnLoadComplete ();
	}
	
	private void InitOpen()
	{
		mTextureReady.gameObject.SetActive(false);
		mTextureStart.gameObject.SetActive(false);
		mTextureTimeUp.gameObject.SetActive(false);
		mTextureO.gameObject.SetActive(false);
		mTextureX.gameObject.SetActive(false);
		mContinue.SetActive(false);
		mMainGameUI.SetActive(false);
		mFinalSec.enabled = false;
		
		// ExitGame destroys the effect root, so a later open rebuilds it under the background.
		if(mEffectRoot == null)
		{
			mEffectRoot = new GameObject("mEffectRoot");
			mEffectRoot.transform.parent = mBackgroundUI.transform;
			mEffectRoot.transform.localPosition = new Vector3(0,-160f,0);
		}
		
		mTimeBar.backgroundWidget.color = Color.white;
		// Stop the final-seconds and time-up sounds that may still be playing from an earlier
		// round.
		Audio.StopMusic(20019);
		Audio.StopMusic(20020);
		
		SetCustHeadFalse();
	}
	
	private void SetCustHeadFalse()
	{
		for(int i=0;i<HEAD_EFFECT_NUM;i++)
		{
			mCustHeadScale[i].enabled = false;
			mCustHeadSAlpha[i].enabled = false;
			mCustHeadScale2[i].enabled = false;
			mCustHeadSAlpha2[i].enabled = false;
		}
	}
	
	private void ShowStart()
	{
		mTextureReady.gameObject.SetActive(false);
		mTextureStart.gameObject.SetActive(true);
		
		mStartScale.ResetToBeginning();
		mStartScale.enabled = true;
		
		Audio.PlaySound(21002,mComboGO.transform);
		
		mTextureTimeUp.gameObject.SetActive(false);
		mTextureO.gameObject.SetActive(false);
		mTextureX.gameObject.SetActive(false);
	}
	
	protected override void OnOpenUI( bool callByPrevius, params object[] paramList )
	{
		// Drop any Invoke or InvokeRepeating still pending from a previous open, such as the
		// countdown.
		CancelInvoke();
		
		InitOpen();
		// The first open waits 4, 5.5 and 6.5 s before ready, start and game; later opens use
		// RestartAction's 0.1, 1 and 2 s.
		if(!bFirstAction)
		{
			FirstAction();
		}
		else
		{
			RestartAction();
		}
	
		bFirstAction = true;
		ResetTimeBar();
		SetTexture();
		
		base.OnOpenUI( callByPrevius, paramList );
	}
	
	private void FirstAction()
	{
		Invoke("ShowReady",4f);
		Invoke("ShowStart",5.5f);
		Invoke("InitGame",6.5f);
	}
	
	private void ShowReady()
	{
		mTextureReady.gameObject.SetActive(true);
		mReadyScale.ResetToBeginning();
		mReadyScale.enabled = true;
		Audio.PlaySound(21001,mComboGO.transform);
	}
		
	private void ResetTimeBar()
	{
		mTimeBar.value = 1f;
		mSecLab.text = TOTAL_SEC.ToString();
	}
	
	private void SetTexture()
	{
		TextureManager.Load("meal_pupu_2", mTextureFood_1);
		TextureManager.Load("meal_pupu_2", mTextureFood_2);
		TextureManager.Load("meal_pupu_2", mTextureFood_3);
		TextureManager.Load("meal_pupu_2", mTextureFood_4);
		
		TextureManager.Load("meal_combo", mCombo);
		TextureManager.Load("meal_31015", mTexturMainBG_1);
		TextureManager.Load("meal_31016", mTexturMainBG_2);
		
		TextureManager.Load("meal_ready", mTextureReady);
		TextureManager.Load("meal_start", mTextureStart);
		TextureManager.Load("meal_timeup", mTextureTimeUp);
		TextureManager.Load("meal_great", mTextureO);
		TextureManager.Load("meal_wrong", mTextureX);
		
		ShowCustomerTexture();
	}
	private void ShowCustomerTexture()
	{		
		// Each customer model is rendered into its own UITexture, one coroutine per slot, each
		// with its own index.
		CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(0, TexturTarget.transform, new Appearance(0, (ushort)2,false), C1));
		CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(1, TexturTarget.transform, new Appearance(0, (ushort)3,false), C2));
		CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(2, TexturTarget.transform, new Appearance(0, (ushort)17,false), C3));
		CoroutineMgr.StartCoroutineEx(RenderTextureManager.ShowModel(3, TexturTarget.transform, new Appearance(0, (ushort)1,false), C4));
	}
	
	/// <summary>
	/// Runs after the intro delay. It tells the server the game started, resets round state, fills
	/// the queue, sets the customers and starts the countdown.
	/// </summary>
	private void InitGame()
	{
		SendStartGame();
		mMainGameUI.SetActive(true);
		
		mSec = TOTAL_SEC;
		mComboGO.SetActive(false);
		mSecLab.text = TOTAL_SEC.ToString();
		ComboCount = 0;
		mScore = 0;
		RightCount = 0;
		// Reset to Easy before drawing any food, because GetRandomFood and SetCustomWant both read
		// mState.
		mState = ModeKind.Easy;
		mCustomFood.Clear();
	
		for(int i=0;i<SHOW_FOOD_NUM;i++)
		{
			byte f = GetRandomFood();
			mReadyFood[i].spriteName = mFoodSprite[f];
			mCustomFood.Enqueue(f);
		}
		
		// Preload the flying sprite with the front food so the first flight shows the correct
		// food.
		mHoTweenFood.spriteName = mReadyFood[0].spriteName;
		SetCustomWant();
		// Only two customers are shown until UpgradeHard turns these two on.
		Custom3.gameObject.SetActive(false);
		Custom4.gameObject.SetActive(false);
		// The first tick comes after 0.1 s and then one every second, so the 40th tick, which
		// reaches zero, lands at about 39.1 s.
		InvokeRepeating("UpdateGameTime",0.1f,1f);
		mTextureStart.gameObject.SetActive(false);
	
		bShowScoreBar = false;
	}
	
	private void UpdateGameTime()
	{
		mSec--;
		// Bar shows the fraction of time left; for example, 30 seconds left gives 0.75.
		mTimeBar.value = (float)mSec/TOTAL_SEC;
		mSecLab.text =  mSec.ToString();
		
		if(mSec == FINAL_ORDER_SEC)
		{
			// The message is shown only while this UI is visible.
			if( UIs.Visible<UIActivity_Feast>())
			{
				UIs.GetUI<UIMessage>().ShowCenterMessage(Text.Get(38529u));
			}
		}
		else if(mSec == FINAL_SEC)
		{
			if(mEffectRoot != null)
			{
				Audio.PlaySound(20019,mEffectRoot.transform);
			}
			// Reroll the customers for the final stretch. In Hard mode this is the first time they
			// get the Hard layout, since SetCustomWant otherwise runs only in InitGame.
			SetCustomWant();
			mFinalSec.enabled = true;
			
		}
		else if(mSec <= 0)
		{
			CancelInvoke("UpdateGameTime");
			// Show whichever is higher of this round and the stored best, then store the new best.
			mTopScoreLab.text =  mScore > mTodayTopScore? mScore.ToString(): mTodayTopScore.ToString();
			if(mScore > mTodayTopScore)
			{
				mTodayTopScore = mScore;
			}
			mScoreLab.text =  mScore.ToString();
			
			// The score is sent to the server once per round, when the countdown reaches zero.
			SendScore();
			mFinalSec.enabled = false;
			mTimeBar.backgroundWidget.color = Color.white;
			// Time-up banner after 1 s, result bar after 2 s.
			Invoke("ShowTimeUp",1f);
			Invoke("ShowScoreBar",2f);
		}
	}
	
	private void ShowTimeUp()
	{
		if(mEffectRoot != null)
			Audio.PlaySound(20020,mEffectRoot.transform);
		mTextureTimeUp.gameObject.SetActive(true);
		mTimeupScale.ResetToBeginning();
		mTimeupScale.enabled = true;
		Audio.PlaySound(21003,mComboGO.transform);
		mTextureO.gameObject.SetActive(false);
		mTextureX.gameObject.SetActive(false);
	}
	
	private void ResetScore()
	{
		mScore = 0;
		mScreoBar.value = 0;
		mScoreValue = 0;
	}
	
	float mScoreValue = 0;
	public void ShowScoreBar()
	{
		mContinue.SetActive(true);
		mScoreValue = 0;
		// For example, 10000 points gives a target of 0.25.
		mScoreBarValue = mScore >= SCORE_VALUE? 1: (float)mScore/SCORE_VALUE;
		bShowScoreBar = true;
		// Result sound tiers: up to 10000, up to 20000, up to 30000, and above 30000.
		if(mScore <= 10000)
		{
			Invoke("PlaySource_1",0.5f);
		}
		else if(mScore <= 20000 && mScore> 10000)
		{
			Invoke("PlaySource_2",0.5f);
		}
		else if(mScore <= 30000 && mScore> 20000)
		{
			Invoke("PlaySource_3",0.5f);
		}
		else 
		{
			Invoke("PlaySource_4",0.5f);
		}
	}
	
	private void PlaySource_1()
	{
		Audio.PlaySound(21004,mComboGO.transform);
	}
	
	private void PlaySource_2()
	{
		Audio.PlaySound(21005,mComboGO.transform);
	}
	
	private void PlaySource_3()
	{
		Audio.PlaySound(21006,mComboGO.transform);
	}
	
	private void PlaySource_4()
	{
		Audio.PlaySound(21007,mComboGO.transform);
	}
	
	private void Update()
	{
		if(!bShowScoreBar)
			return;	
	
		if(mScore == 0)
		{
			mScreoBar.value = 0;
			return;
		}
		// mScoreValue starts at 0 and grows by half the frame time, so a full bar takes 2 seconds
		// and a 0.5 target takes 1 second.
		if(mScoreValue  >= 0)
		{
			mScoreValue += Time.deltaTime/2;
		}
		mScreoBar.value = mScoreValue;
		// While the bar fills, the label flickers through random values below the score; the real
		// score replaces them once the target fill is reached.
		mScoreLab.text =  Random.Range(0f,(float)mScore).ToString();
		if(mScoreValue >= mScoreBarValue)
		{
			bShowScoreBar = false;
			mScoreLab.text =  mScore.ToString();
		}
	}
	
	private void SendStartGame()
	{
		// Start-of-game notice: main code 22, sub code 17, no payload.
		ClientSocket.Send((byte)22, (byte)17, true);
	}
	
	private void SendScore()
	{
		// The shared send buffer is cleared before the score is added, so no earlier payload goes
		// along.
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(mScore);
		ClientSocket.Send((byte)22, (byte)18, ClientSocket.sendPacket, true);
	}
	
	/// <summary>
	/// Steps to the next food kind and wraps 3 back to 0, so Hard-mode customers get four
	/// consecutive kinds.
	/// </summary>
	private byte GetNext(byte f)
	{
		f+=1;
		if(f>=255)
		{
			return 0;
		}
		return f>=4?(byte)0:f;
	}
	
	/// <summary>
	/// Picks each customer's food and the kinds the left side accepts; LeftCoustomNeed is always
	/// customer 1's food.
	/// </summary>
	private void SetCustomWant()
	{
		byte tempF = GetRandomFood();
		LeftCoustomNeed = tempF ;
		CNF_1 = tempF;
		// Easy layout: customers 1-2 split kinds 0 and 1, and customers 3-4 split 2 and 3, so all
		// four differ. For example, tempF 1 gives 1,0, and Random.Range(2,4) returning 3 gives
		// 3,2.
		if(mState == ModeKind.Easy)
		{
			Custom1.spriteName = mFoodSprite[tempF];
			Custom2.spriteName = tempF == 0?mFoodSprite[1]:mFoodSprite[0];
			CNF_2 = tempF == 0?(byte)1:(byte)0;
			tempF = (byte)Random.Range(2,4);
			LeftCoustomNeedHard = tempF;
			CNF_3 = tempF;
			Custom3.spriteName = mFoodSprite[tempF];
			Custom4.spriteName = tempF == 2?mFoodSprite[3]:mFoodSprite[2];
			CNF_4 = tempF == 2?(byte)3:(byte)2;
		}
		else
		{	
			// Hard layout: four consecutive kinds from a random start, e.g. a start of 2 gives
			// 2,3,0,1. In both layouts the left side accepts the foods of customers 1 and 3.
			Custom1.spriteName = mFoodSprite[tempF];
			tempF = GetNext(tempF);
			CNF_2 = tempF;
			Custom2.spriteName = mFoodSprite[tempF];
			tempF = GetNext(tempF);
			LeftCoustomNeedHard = tempF ;
			CNF_3 = tempF;
			Custom3.spriteName = mFoodSprite[tempF];
			tempF = GetNext(tempF);
			CNF_4 = tempF;
			Custom4.spriteName = mFoodSprite[tempF];
		}
	}
	
	/// <summary>
	/// Random.Range with ints excludes the upper bound, so Hard gives 0-3 and Easy gives 0-1.
	/// </summary>
	private byte GetRandomFood()
	{
		if(mState == ModeKind.Hard)
			return (byte)Random.Range(0,4);
		
		return (byte)Random.Range(0,2);
    }
	
	protected override bool OnCloseUI (params object[] paramList)
	{
		return base.OnCloseUI (paramList);
	}
	
	public void Close_OnClick()
	{
		// Confirmation dialog; only OK in SendClose leaves the game.
		UIs.OpenWaitUI<UICheckBox>( Text.Get(817u), Text.Get(38205u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(SendClose));
	}
	
	private void SendClose(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if(result == UICheckBox.ECheckResult.OK)
		{
			ExitGame();
		}
	}
	
	private void ExitGame()
	{
		// Stop the countdown and destroy the effect root before closing; InitOpen recreates the
		// root on the next open.
		CancelInvoke("UpdateGameTime");
		Object.Destroy(mEffectRoot);
		UIs.CloseUI<UIActivity_Feast>();
	}
	
	public void CloseOver_OnClick()
	{
		UIs.OpenWaitUI<UICheckBox>(Text.Get(817u), Text.Get(38682u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(SendCloseOver));
	}
	
	private void SendCloseOver(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if(result == UICheckBox.ECheckResult.OK)
		{
			ExitGame();
		}
	}
	
	/// <summary>
	/// Last dequeued food, read by ChangeBGColor after a correct sort.
	/// </summary>
	byte deq;
	private void DeqFood(bool bLeft)
	{
		// The flight starts at the first slot and targets HOTWEEN_MOVE to either side; ShowHoTween
		// reads these positions.
		originalPos = mReadyFood[0].gameObject.transform.localPosition;
		mHoTweenFood.transform.localPosition = originalPos ;
		targetRight =  new Vector3(mHoTweenFood.transform.localPosition.x + HOTWEEN_MOVE,mHoTweenFood.transform.localPosition.y,0);
		targetLef = new Vector3(mHoTweenFood.transform.localPosition.x - HOTWEEN_MOVE,mHoTweenFood.transform.localPosition.y,0);
		
		 deq = mCustomFood.Dequeue();
		
		// The food is judged before the refill, so an upgrade to Hard here already widens the
		// range of the food drawn next.
		CheckFood(deq, bLeft);
		
		byte mEnq = GetRandomFood();
		mCustomFood.Enqueue(mEnq);
		
		byte[] mshowFoods  = mCustomFood.ToArray();
		// Taken before the slots are refreshed, so the flying sprite still shows the food just
		// sorted.
		mHoTweenFood.spriteName = mReadyFood[0].spriteName;
		
		for(int i=0;i<mshowFoods.Length;i++)
		{
			mReadyFood[i].spriteName = mFoodSprite[mshowFoods[i]];
		}
	}
	
	private void UpgradeHard()
	{
		mState = ModeKind.Hard;
		Custom3.gameObject.SetActive(true);
		Custom4.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Correct sort: plays feedback, counts toward Hard mode, grows the combo and adds BASE_SCORE
	/// plus 3 for each earlier combo step.
	/// </summary>
	private void UpdateRight(byte foodKind, bool adj)
	{
		if(mEffectRoot != null)
		{
			Audio.PlaySound(20017,mEffectRoot.transform);
			Effect.Play((ushort)5109, false, 5, mEffectRoot.transform);
		}
		
		mTextureO.gameObject.SetActive(true);
		mOPos.ResetToBeginning();
		mOScale.ResetToBeginning();
		mOPos.enabled = true;
		mOScale.enabled = true;
		mTextureX.gameObject.SetActive(false);
		
		DG.Tweening.TweenCallback cb = () => { mTextureO.color = new Color(1.0f,1.0f,1.0f,255.0f); mTextureO.gameObject.SetActive(false);};
		// Fade the check mark out over 0.5 s, then hide it.
		DOTween.To(() => mTextureO.color, x => mTextureO.color = x, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f).SetEase(Ease.Linear).OnComplete(cb);
		bStartCombo = true;
		RightCount++;
		if(RightCount >= STAGE_THRESHOLD && mState != ModeKind.Hard)
			UpgradeHard();
		
		if(bStartCombo)
		{
			ComboCount++;
		}
		if(ComboCount>=1)
		{
			mScore += (uint)(BASE_SCORE + 3 * (ComboCount - 1));
			mComboGO.SetActive(true);
			mComboScale.ResetToBeginning();
			mComboScale.enabled = true;
			mComboCount.text = ComboCount.ToString();
		}else
		{
			D.Log("combo count error!");
		}
		D.Log("score : " + mScore.ToString());
		ChangeBGColor();
	}
	
	private void ShowCustomHeadEffect(int idx)
	{
		mCustHeadScale[idx].ResetToBeginning();
		mCustHeadScale[idx].enabled = true;
		mCustHeadSAlpha[idx].ResetToBeginning();
		mCustHeadSAlpha[idx].enabled = true;
		mCustHeadScale2[idx].ResetToBeginning();
		mCustHeadScale2[idx].enabled = true;
		mCustHeadSAlpha2[idx].ResetToBeginning();
		mCustHeadSAlpha2[idx].enabled = true;
	}
	
	/// <summary>
	/// Highlights the customer whose food was just sorted, meaning the first of CNF_1..CNF_4 equal
	/// to deq. The four values differ in both layouts, so at most one matches.
	/// </summary>
	private void ChangeBGColor()
	{
		if(deq == CNF_1)
		{
			ShowCustomHeadEffect(0);
			DG.Tweening.TweenCallback cb = () => mTextureFood_1.color = new Color(113f/255f,44f/255f,42f/255f);
			// Tween the backdrop to a light transparent tint over 0.2 s, then set it to a dark
			// shade.
			DOTween.To(() => mTextureFood_1.color, x => mTextureFood_1.color = x,
			           new Color(246f/255f,114f/255f,108f/255f,0f), 0.2f).SetEase(Ease.Linear).OnComplete(cb);
		}
		else if(deq == CNF_2)
		{
			ShowCustomHeadEffect(1);
			DG.Tweening.TweenCallback cb = () => mTextureFood_2.color = new Color(50f/255f,91f/255f,57f/255f);
			DOTween.To(() => mTextureFood_2.color, x => mTextureFood_2.color = x,
			         	new Color(114f/255,196f/255,126f/255,0f), 0.2f).SetEase(Ease.Linear).OnComplete(cb);
					
		}
		else if(deq == CNF_3)
		{
			ShowCustomHeadEffect(2);
			DG.Tweening.TweenCallback cb = () => mTextureFood_3.color = new Color(128f/255,79f/255,35f/255);
			DOTween.To(() => mTextureFood_3.color, x => mTextureFood_3.color = x,
			           new Color(223f/255,115f/255,77f/255,0f), 0.2f).SetEase(Ease.Linear).OnComplete(cb);
		}
		else if(deq == CNF_4)
		{
			ShowCustomHeadEffect(3);
			DG.Tweening.TweenCallback cb = () => mTextureFood_4.color = new Color(43f/255,70f/255,80f/255);
			DOTween.To(() => mTextureFood_4.color, x => mTextureFood_4.color = x,
			           new Color(98f/255,162f/255,185f/255,0f), 0.2f).SetEase(Ease.Linear).OnComplete(cb);
		}
	}
	
	/// <summary>
	/// Wrong sort: shows the X mark, takes the penalty and resets the combo.
	/// </summary>
	private void UpdateError()
	{
		mTextureO.gameObject.SetActive(false);
		mTextureX.gameObject.SetActive(true);
		mXPos.ResetToBeginning();
		mXScale.ResetToBeginning();
		mXPos.enabled = true;
		mXScale.enabled = true;
		
		DG.Tweening.TweenCallback cb = () => { mTextureX.color = new Color(1.0f,1.0f,1.0f,255.0f); mTextureX.gameObject.SetActive(false);};
		DOTween.To(() => mTextureX.color, x => mTextureX.color = x, new Color(1.0f, 1.0f, 1.0f, 0.0f), 0.5f).SetEase(Ease.Linear).OnComplete(cb);
		
		// Clamped because mScore is unsigned; for example, 300 becomes 0 instead of wrapping
		// around.
		if(mScore >= ERROR_SCORE)
		{
			mScore -= ERROR_SCORE;
		}else
		{
			mScore = 0;
		}
		
		if(mEffectRoot != null)
		{
			Audio.PlaySound(20018,mEffectRoot.transform);
			Effect.Play((ushort)5111, false, 5, mEffectRoot.transform);
		}
		ComboCount = 0;
		bStartCombo = false;
		mComboGO.SetActive(false);
    }
	
	/// <summary>
	/// Left is correct when the food matches a left-accepted kind, and right is correct when it
	/// matches none; each branch calls exactly one of UpdateRight or UpdateError.
	/// </summary>
	private void CheckFood(byte foodKind, bool bLeft)
	{
		if(bLeft)
		{
			if(mState == ModeKind.Hard)
			{
				// Hard mode accepts both LeftCoustomNeed and LeftCoustomNeedHard on the left.
				if(foodKind == LeftCoustomNeed || foodKind == LeftCoustomNeedHard)
				{
					UpdateRight(foodKind,false);
					return;
				}
				UpdateError();
			}
			else
			{
				if(foodKind == LeftCoustomNeed)
				{
					UpdateRight(foodKind,false);
					return;
				}
				UpdateError();
			}
			
		}else//right 
		{
			if(mState == ModeKind.Hard)
			{
				if(foodKind != LeftCoustomNeed && foodKind != LeftCoustomNeedHard)
				{
					UpdateRight(foodKind,true);
					return;
				}
				UpdateError();
			}else
			{
				if(foodKind != LeftCoustomNeed)
				{
					UpdateRight(foodKind,true);
					return;
				}
				UpdateError();
			}
		}
	}
	
	public void Right_OnClick()
	{
		// Ignored when no round is running, i.e. before InitGame or after time up.
		if(mSec <= 0)
			return;
	
		// A right click is judged as not-left, and the food flies to the right.
		DeqFood(false);
		ShowHoTween(true);
	}
	
	public void Left_OnClick()
	{
		if(mSec <= 0)
			return;
		DeqFood(true);
		ShowHoTween(false);
	}
	
	private void ShowHoTween(bool bRight)
	{
		// Each flight restarts from the first slot at full opacity.
		mHoTweenFood.transform.localPosition = originalPos;
		mHoTweenFood.color = OriginalFaded;
	
		if(bRight)
		{
			mHoTweenFood.transform.DOLocalMove(targetRight,0.3f).SetEase(Ease.Linear);
		}
		else
		{
			mHoTweenFood.transform.DOLocalMove(targetLef,0.3f).SetEase(Ease.Linear);
		}
		
		// After the fade, the flying sprite takes the new front food, ready for the next flight.
		DG.Tweening.TweenCallback cb = () => mHoTweenFood.spriteName = mReadyFood[0].spriteName;
		DOTween.To(() => mHoTweenFood.color, x => mHoTweenFood.color = x, faedOutColor, 0.3f).SetEase(Ease.Linear).OnComplete(cb);
	}
	
	public void CloseFromContinum_OnClick()
	{
		// Closes without confirmation and stops the countdown.
		UIs.CloseUI<UIActivity_Feast>();
		CancelInvoke("UpdateGameTime");
	}
	
	public void ReStart_OnClick()
	{
		// Same reset as an open, but with the short intro delays, plus a cleared score and result
		// bar.
		InitOpen();
		RestartAction();
		
		ResetTimeBar();
		ResetScore();
	}
	
	private void RestartAction()
	{
		Invoke("ShowReady",0.1f);
		Invoke("ShowStart",1f);
		Invoke("InitGame",2f);
	}
	
	public void GetGift_OnClick()
	{
		UIs.OpenWaitUI<UICheckBox>(Text.Get(817u), Text.Get(38683u), Text.Get(801u), Text.Get(802u), string.Empty, new UICheckBox.CheckCallback(this.SendGetGifCallBack));
	}
	
	private void SendGetGifCallBack(UICheckBox.ECheckResult result, object param, bool extraCheck)
	{
		UIs.CloseUI<UICheckBox>();
		if(result == UICheckBox.ECheckResult.OK)
		{
			SendGetGift();
		}
	}
	
	private void SendGetGift()
	{
		ClientSocket.sendPacket.Clear();
		ClientSocket.sendPacket.Add(mActivityID);
		// Gift request with the activity ID: main code 22, sub code 19. The UI closes right after
		// sending, and the score is cleared.
		ClientSocket.Send((byte)22, (byte)19, ClientSocket.sendPacket, true);
		UIs.CloseUI<UIActivity_Feast>();
		ResetScore();
	}
}
