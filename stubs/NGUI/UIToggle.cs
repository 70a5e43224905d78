// Stands in for NGUI: UIToggle, a check box or radio button. Setting value runs onChange with UIToggle.current
// set; in a group (group above 0) turning one on turns the others of the group off.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	public static UIToggle current;
	static List<UIToggle> sList = new List<UIToggle>();

	public int group = 0;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	void OnEnable()
	{
		if (!sList.Contains(this)) sList.Add(this);
	}

	void OnDisable()
	{
		sList.Remove(this);
	}

	void Set(bool state)
	{
		// The last one on in its group stays on, unless the group may have none.
		if (!state && group != 0 && mIsActive && !optionCanBeNone && GetActiveToggle(group) == this) return;
		if (mIsActive == state) return;
		mIsActive = state;
		if (state && group != 0)
		{
			foreach (UIToggle t in sList.ToArray())
				if (t != this && t.group == group && t.mIsActive) t.SetOff();
		}
		Changed();
	}

	void SetOff()
	{
		mIsActive = false;
		Changed();
	}

	void Changed()
	{
		UIToggle previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = previous;
		}
	}

	// The toggle of the group that is on, or null.
	static UIToggle GetActiveToggle(int group)
	{
		foreach (UIToggle t in sList)
			if (t.group == group && t.mIsActive) return t;
		return null;
	}

	/// <summary>A tap: a check box flips, a radio button turns on.</summary>
	public void OnClick()
	{
		if (!isActiveAndEnabled) return;
		value = group != 0 && !optionCanBeNone ? true : !value;
	}
}
