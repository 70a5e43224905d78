// Stands in for NGUI: UIDragScrollView, which hands a finger's press, drag and release on its object to the scroll
// view that it is in (the nearest above it), while it is enabled.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	UIScrollView mScrollView;

	UIScrollView view
	{
		get
		{
			if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
			return mScrollView;
		}
	}

	void OnPress(bool pressed)
	{
		if (enabled && gameObject.activeInHierarchy && view != null) view.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (enabled && gameObject.activeInHierarchy && view != null) view.Drag();
	}
}
