// Stands in for NGUI: UICenterOnChild, on the content of a scroll view: CenterOn scrolls the view so that the
// child sits in the middle of the window, then tells onCenter. When it starts, or is shown again, it centres on
// the active child nearest the middle, and again when a finger that dragged the view is lifted.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	public delegate void OnCenterCallback(GameObject centeredObject);

	public OnCenterCallback onCenter;

	bool mStarted;

	void Start()
	{
		mStarted = true;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null) sv.onDragFinished += OnDragFinished;
		Recenter();
	}

	void OnDragFinished()
	{
		if (enabled) Recenter();
	}

	void OnEnable()
	{
		if (mStarted) Recenter();
	}

	/// <summary>Centres on the active child nearest the middle of the window.</summary>
	public void Recenter()
	{
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv == null || sv.panel == null) return;
		Vector3 middle = Middle(sv.panel);
		Transform closest = null;
		float best = float.MaxValue;
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			Vector3 p = sv.panel.cachedTransform.InverseTransformPoint(child.position);
			float d = (new Vector2(p.x, p.y) - new Vector2(middle.x, middle.y)).sqrMagnitude;
			if (d < best)
			{
				best = d;
				closest = child;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn(Transform target)
	{
		if (target == null) return;
		UIScrollView sv = NGUITools.FindInParents<UIScrollView>(gameObject);
		if (sv != null && sv.panel != null)
		{
			Vector3 p = sv.panel.cachedTransform.InverseTransformPoint(target.position);
			Vector3 offset = p - Middle(sv.panel);
			if (!sv.canMoveHorizontally) offset.x = 0f;
			if (!sv.canMoveVertically) offset.y = 0f;
			offset.z = 0f;
			sv.MoveRelative(-offset);
		}
		if (onCenter != null) onCenter(target.gameObject);
	}

	// The middle of the panel's window, in the panel's space.
	static Vector3 Middle(UIPanel panel)
	{
		Vector4 clip = panel.finalClipRegion;
		return new Vector3(clip.x, clip.y, 0f);
	}
}
