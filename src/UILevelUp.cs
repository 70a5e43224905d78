/*
 * Shows the level-up panel. Opening it resets and replays the intro tweens, loads the banner
 * texture, plays a sound and an effect on the player, and fills the labels from the level-up table
 * entry for the role's current level. preLv holds the level shown before the arrow: initPreLv
 * snapshots it before a gain, LevelNoChange compares against it, and Close_OnClick moves it
 * forward. isPlayTween is set by ReSetLevelUpGroup and cleared by OpenLevelUpFinish, and it blocks
 * Close_OnClick in between.
 */
using UnityEngine;

public class UILevelUp : UIController
{
	/// <summary>
	/// Sizes of the label arrays. The table arrays are indexed with the same i, so a table array
	/// longer than these would index past the labels.
	/// </summary>
	private const byte CountUpNum = 6;
	private const byte OpenNum = 4;
	public UITexture Texture_LevelUp;
	public UITexture Texture_LevelUpMask;
	public UISprite Sprite_Line;
	public UISprite Sprite_Title1;
	public UISprite Sprite_Title2;
	public UILabel Label_Title;
	public UILabel Label_PreLv;
	public UILabel Label_CurLv;
	public UILabel[] Label_CountUp = new UILabel[CountUpNum];
	public UILabel Label_Hint;
	public GameObject CountUp;
	public UILabel[] Label_CurrentLevelOpen = new UILabel[OpenNum];
	public UILabel[] Label_NextLevelOpen = new UILabel[OpenNum];
	public GameObject CurrentLevelOpen;
	public GameObject NextLevelOpen;
	public TweenPosition TweenPosition_Levelup;
	public TweenPosition TweenPosition_Levelup_Shadow;
	public TweenAlpha TweenAlpha_Levelup;
	public TweenAlpha TweenAlpha_Levelup_Shadow;
	public TweenScale TweenScale_LevelUp_BG;
	public GameObject Mask;
	public GameObject LevelUpEffect;
	public TweenAlpha TweenAlpha_LevelupGroup;
	/// <summary>
	/// Shown as "Lv.x" before the arrow; it stays 0 until initPreLv or Close_OnClick sets it.
	/// </summary>
	private ushort preLv = 0;
	private bool isNeedOpen = false;
	/// <summary>
	/// True from ReSetLevelUpGroup until OpenLevelUpFinish; while true, closing is ignored.
	/// </summary>
	private bool isPlayTween = false;
	public bool IsNeedOpen
	{
		set
		{
			isNeedOpen = value;
		}
		
		get
		{			
			return isNeedOpen;
		}
	}
	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		isNeedOpen = false;
		// ReSetLevelUpGroup comes before SetLevelShow, so the close guard is armed and the mask
		// shown before any label is filled.
		LoadTexture();
		ReSetLevelUpGroup();
		SetLevelShow();
        // Without a player (before the own role appears) the effect is skipped and the sound plays
        // unattached.
        if (Singleton<Stage>.Inst.player)
        {
            Effect.Play(5005, false, Singleton<Stage>.Inst.player.transform);
        }

        Audio.PlaySound(20011, Singleton<Stage>.Inst.player ? Singleton<Stage>.Inst.player.transform : null); 

		TweenAlpha_LevelupGroup.ResetToBeginning();
		TweenAlpha_LevelupGroup.PlayForward();

		base.OnOpenUI(callByPrevius, paramList);
	}


	void LoadTexture()
	{
		TextureManager.Load("congerlatelevelup", Texture_LevelUp);
		TextureManager.Load("congerlatelevelup", Texture_LevelUpMask);
	}

	public void SetLevelShow()
	{
		LVUpData lvUpData;
		// If no table entry matches the level, every label step below is skipped and the panel
		// keeps whatever it showed last time.
		if(!TryGetLvUpData(Singleton<Role>.Inst.roleData.level, out lvUpData))
			return;

		SetLvChange();
		SetCountUp(lvUpData);
		SetLevelOpen(lvUpData);
		SetHint();
		SetTitleLocation();
	}

	/// <summary>
	/// Linear scan with no early exit, so if the table holds duplicate levels the last match wins;
	/// on no match it returns false with a default-constructed entry.
	/// </summary>
	bool TryGetLvUpData(ushort level, out LVUpData lvUpData)
	{
		bool result = false;

		lvUpData = new LVUpData();

		for(int i = 0; i < Singleton<Data>.Inst.lvUpData.Length; ++i)
		{
			if(level == Singleton<Data>.Inst.lvUpData[i].level)
			{
				result = true;

				lvUpData = Singleton<Data>.Inst.lvUpData[i];
			}
		}

		return result;
	}

	void SetLvChange()
	{
		Label_Title.text = Function.GetCareerDescript(Singleton<Role>.Inst.appearanceData.career);
		Label_PreLv.text = "Lv." + preLv.ToString() + "  → ";
		// From level 300 up, a text-table suffix is appended to the number.
		if(Singleton<Role>.Inst.roleData.level>= 300)
		{
			Label_CurLv.text = Singleton<Role>.Inst.roleData.level.ToString() + Text.Get(139);
		}
		else
		{
			Label_CurLv.text = Singleton<Role>.Inst.roleData.level.ToString();
		}
	}

	/// <summary>
	/// Each nonzero text id fills and shows its label, and zero hides it. Example: countUp {12, 0,
	/// 0, 0, 0, 0} shows only label 0, and the group is shown because one entry was nonzero.
	/// </summary>
	void SetCountUp(LVUpData lvUpData)
	{
		bool isShowCountUp = false;
		for(int i = 0; i < lvUpData.countUp.Length; ++i)
		{
			uint curCountUp = lvUpData.countUp[i];
			if(curCountUp != 0)
			{
				isShowCountUp = true;
				Label_CountUp[i].text = Text.Get(curCountUp);
			}

			Label_CountUp[i].gameObject.SetActive(curCountUp != 0);
		}

		CountUp.SetActive(isShowCountUp);

	}

	/// <summary>
	/// Same show/hide rule as SetCountUp, applied separately to the current-level and next-level
	/// lists, each with its own group toggle.
	/// </summary>
	void SetLevelOpen(LVUpData lvUpData)
	{
		bool isShowCurOpen = false;
		for(int i = 0; i < lvUpData.curLvOpen.Length; ++i)
		{
			uint curLevelOpen = lvUpData.curLvOpen[i];
			if(curLevelOpen != 0)
			{
				isShowCurOpen = true;
				Label_CurrentLevelOpen[i].text = Text.Get(curLevelOpen);
			}
			
			Label_CurrentLevelOpen[i].gameObject.SetActive(curLevelOpen != 0);
		}
		
		CurrentLevelOpen.SetActive(isShowCurOpen);

		bool isShowNextOpen = false;
		for(int i = 0; i < lvUpData.nextLvOpen.Length; ++i)
		{
			uint nextLevelOpen = lvUpData.nextLvOpen[i];
			if(nextLevelOpen != 0)
			{
				isShowNextOpen = true;
				Label_NextLevelOpen[i].text = Text.Get(nextLevelOpen);
			}
			
			Label_NextLevelOpen[i].gameObject.SetActive(nextLevelOpen != 0);
		}
		
		NextLevelOpen.SetActive(isShowNextOpen);
	}

	void SetHint()
	{
		// Reads activeSelf of the three groups, so it must run after SetCountUp and SetLevelOpen.
		// The hint appears only when all three are hidden.
		Label_Hint.gameObject.SetActive(!CountUp.activeSelf && !CurrentLevelOpen.activeSelf && !NextLevelOpen.activeSelf);
		if(Singleton<Role>.Inst.roleData.level < 300)
		{
			Label_Hint.text = Text.Get(141);
		}
		else if( Singleton<Role>.Inst.roleData.level >= 300)
		{
			Label_Hint.text = Text.Get(130);
		}
	}

	/**调整拉伸标题的位置*/
	private void SetTitleLocation()
	{
		// Depends on the hint's state, so it runs after SetHint. With the hint shown, the title
		// row sits lower (line at y 30, labels at 51); without it, the row sits higher (65 and
		// 91).
		if (Label_Hint.gameObject.activeSelf)
		{
			Sprite_Line.transform.localPosition = new Vector3(Sprite_Line.transform.localPosition.x, 30, Sprite_Line.transform.localPosition.z);
			Sprite_Title1.transform.localPosition = new Vector3(Sprite_Title1.transform.localPosition.x, 55, Sprite_Title1.transform.localPosition.z);
			Sprite_Title2.transform.localPosition = new Vector3(Sprite_Title2.transform.localPosition.x, 54, Sprite_Title2.transform.localPosition.z);
			Label_Title.transform.localPosition = new Vector3(Label_Title.transform.localPosition.x, 51, Label_Title.transform.localPosition.z);
			Label_PreLv.transform.localPosition = new Vector3(Label_PreLv.transform.localPosition.x, 51, Label_PreLv.transform.localPosition.z);
			Label_CurLv.transform.localPosition = new Vector3(Label_CurLv.transform.localPosition.x, 51, Label_CurLv.transform.localPosition.z);
		}
		else
		{
			Sprite_Line.transform.localPosition = new Vector3(Sprite_Line.transform.localPosition.x, 65, Sprite_Line.transform.localPosition.z);
			Sprite_Title1.transform.localPosition = new Vector3(Sprite_Title1.transform.localPosition.x, 95, Sprite_Title1.transform.localPosition.z);
			Sprite_Title2.transform.localPosition = new Vector3(Sprite_Title2.transform.localPosition.x, 93, Sprite_Title2.transform.localPosition.z);
			Label_Title.transform.localPosition = new Vector3(Label_Title.transform.localPosition.x, 91, Label_Title.transform.localPosition.z);
			Label_PreLv.transform.localPosition = new Vector3(Label_PreLv.transform.localPosition.x, 91, Label_PreLv.transform.localPosition.z);
			Label_CurLv.transform.localPosition = new Vector3(Label_CurLv.transform.localPosition.x, 91, Label_CurLv.transform.localPosition.z);
		}
	}

    /// <summary>
    /// Call before the level changes so the panel can show the old level.
    /// </summary>
    public void initPreLv()
    {
		preLv = Singleton<Role>.Inst.roleData.level;
    }

	public bool LevelNoChange()
	{
		if(preLv == Singleton<Role>.Inst.roleData.level)
			return true;

		return false;
	}

	/// <summary>
	/// Hides the mask and plays every intro tween forward from the start set by ReSetLevelUpGroup.
	/// </summary>
	public void OpenLevelUpGroup()
	{
		Mask.gameObject.SetActive(false);
		TweenPosition_Levelup.PlayForward();
		TweenPosition_Levelup_Shadow.PlayForward();
		TweenAlpha_Levelup.PlayForward();
		TweenAlpha_Levelup_Shadow.PlayForward();
		TweenScale_LevelUp_BG.PlayForward();
	}

	/// <summary>
	/// Starts the effect that Close_OnClick stops, and clears the flag so the panel can be closed.
	/// </summary>
	public void OpenLevelUpFinish()
	{
		//End texiao//
		Effect.Play(5031, true, 5, LevelUpEffect.transform);
		isPlayTween = false;
	}

	void ReSetLevelUpGroup()
	{
		isPlayTween = true;
		Mask.gameObject.SetActive(true);
		TweenPosition_Levelup.ResetToBeginning();
		TweenPosition_Levelup_Shadow.ResetToBeginning();
		TweenAlpha_Levelup.ResetToBeginning();
		TweenAlpha_Levelup_Shadow.ResetToBeginning();
		TweenScale_LevelUp_BG.ResetToBeginning();
	}

	/// <summary>
	/// Clicks during the intro are ignored. Storing the current level means the next level-up shows
	/// its change from this one.
	/// </summary>
	public void Close_OnClick()
	{
		if(isPlayTween)	
			return;

		preLv = Singleton<Role>.Inst.roleData.level;
		//End texiao//
		Effect.Stop(5031, LevelUpEffect.transform);
		UIs.CloseUI<UILevelUp>();
	}
}
