// Stands in for NGUI: UIRoot, the top object of the UI. Active roots are kept in UIRoot.list; the size that the
// UI is laid out for is manualWidth x manualHeight.
using System.Collections.Generic;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualWidth = 1280;
	public int manualHeight = 720;

	void OnEnable()
	{
		if (!list.Contains(this)) list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}
}
