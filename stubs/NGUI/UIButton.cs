// Stands in for NGUI: UIButton, a clickable widget that runs its onClick list with UIButton.current set to it
// while the list runs, unless it is disabled (isEnabled). buttonInfo is the value that the screens put on a
// button. The host fires a tap with OnClick.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	/// <summary>What the button stands for, set by the screen that fills it.</summary>
	public object buttonInfo;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	[SerializeField] Color mDefaultColor = Color.white;

	[SerializeField] bool mEnabled = true;
	string mNormalSprite;

	/// <summary>Whether the button takes taps.</summary>
	public bool isEnabled
	{
		get { return mEnabled && enabled; }
		set { mEnabled = value; }
	}

	/// <summary>The sprite that the button shows when it is not pressed: the sprite on its object.</summary>
	public string normalSprite
	{
		get
		{
			if (mNormalSprite == null)
			{
				UISprite sp = GetComponent<UISprite>();
				if (sp != null) return sp.spriteName;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			UISprite sp = GetComponent<UISprite>();
			if (sp != null) sp.spriteName = value;
		}
	}

	GameObject mTweenTarget;
	bool mTweenTargetSet;

	/// <summary>The object whose widget takes the button's colour: the button's own object until set.</summary>
	public GameObject tweenTarget
	{
		get { return mTweenTargetSet ? mTweenTarget : gameObject; }
		set
		{
			mTweenTarget = value;
			mTweenTargetSet = true;
		}
	}

	/// <summary>The colour of the button at rest: set, it colours the tween target's widget.</summary>
	public Color defaultColor
	{
		get { return mDefaultColor; }
		set
		{
			mDefaultColor = value;
			UIWidget w = tweenTarget != null ? tweenTarget.GetComponent<UIWidget>() : null;
			if (w != null) w.color = value;
		}
	}

	public void OnClick()
	{
		if (!isEnabled || !gameObject.activeInHierarchy) return;
		UIButton previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = previous;
		}
	}
}
