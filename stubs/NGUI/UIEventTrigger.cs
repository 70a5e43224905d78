// Stands in for NGUI: UIEventTrigger, which runs its EventDelegate lists when its object is clicked, pressed,
// released or has something dropped on it. While they run, UIEventTrigger.current is the trigger; triggerInfo is the
// value that the screens put on a trigger to know which item was tapped. The host fires a tap with OnClick (or
// OnPress), a finger's press and release with OnPress, and its drop with OnDrop.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	/// <summary>What the tapped item stands for, set by the screen that fills it.</summary>
	public object triggerInfo;

	public List<EventDelegate> onPress = new List<EventDelegate>();
	public List<EventDelegate> onRelease = new List<EventDelegate>();
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public List<EventDelegate> onDrop = new List<EventDelegate>();

	void Run(List<EventDelegate> list)
	{
		// A disabled or hidden trigger takes no taps.
		if (!isActiveAndEnabled) return;
		UIEventTrigger previous = current;
		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = previous;
		}
	}

	public void OnPress(bool pressed)
	{
		Run(pressed ? onPress : onRelease);
	}

	public void OnClick()
	{
		Run(onClick);
	}

	/// <summary>The object that was dragged here was let go over this one.</summary>
	public void OnDrop(GameObject go)
	{
		Run(onDrop);
	}
}
