// Stands in for NGUI: UIScrollView, which scrolls the panel on its object: moving the panel's object by an amount
// moves the panel's clip offset back by the same amount, so the content slides under a fixed window. A drag
// amount of 0 is where the view started; 1 is scrolled to the far end of its content (its active widgets). A finger
// (Press, Drag, from UIDragScrollView) moves the content with it along the view's movement; as it is lifted,
// onDragFinished is told (UICenterOnChild centres on the nearest child then).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public Movement movement = Movement.Horizontal;

	public delegate void OnDragNotification();

	public OnDragNotification onDragFinished;

	UIPanel mPanel;
	bool mHasStart;
	Vector3 mStartPosition;
	bool mPressed;
	Plane mPlane;
	Vector3 mLastPos;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	void Start()
	{
		KeepStart();
	}

	// Where the view starts: drag amount 0.
	void KeepStart()
	{
		if (mHasStart || panel == null) return;
		mHasStart = true;
		mStartPosition = transform.localPosition;
	}

	/// <summary>The box around the active widgets under the view, in the view's own space.</summary>
	public Bounds bounds
	{
		get
		{
			Bounds b = new Bounds();
			bool any = false;
			foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
			{
				foreach (Vector3 corner in w.localCorners)
				{
					Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
					if (!any) b = new Bounds(p, Vector3.zero);
					else b.Encapsulate(p);
					any = true;
				}
			}
			return b;
		}
	}

	/// <summary>Moves the content by the amount (in the view's space) under the fixed window.</summary>
	public void MoveRelative(Vector3 relative)
	{
		KeepStart();
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
	}

	/// <summary>A finger goes down on the view (true) or is lifted (false).</summary>
	public void Press(bool pressed)
	{
		if (pressed)
		{
			mPlane = new Plane(transform.rotation * Vector3.back, transform.position);
			mPressed = TouchPoint(mPlane, out mLastPos);
			return;
		}
		if (!mPressed) return;
		mPressed = false;
		if (onDragFinished != null) onDragFinished();
	}

	/// <summary>The finger has moved: the content follows it, where the view may move.</summary>
	public void Drag()
	{
		Vector3 currentPos;
		if (!mPressed || !TouchPoint(mPlane, out currentPos)) return;
		Vector3 offset = transform.InverseTransformPoint(currentPos) - transform.InverseTransformPoint(mLastPos);
		mLastPos = currentPos;
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		if (offset != Vector3.zero) MoveRelative(offset);
	}

	// Where the finger's ray (UICamera.currentTouch) meets the view's plane.
	static bool TouchPoint(Plane plane, out Vector3 hit)
	{
		hit = Vector3.zero;
		if (UICamera.currentCamera == null) return false;
		Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
		float dist;
		if (!plane.Raycast(ray, out dist)) return false;
		hit = ray.GetPoint(dist);
		return true;
	}

	/// <summary>Scrolls to the amount: 0 is the start, 1 the far end (right, and down).</summary>
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		if (panel == null) return;
		KeepStart();
		Vector2 view = panel.GetViewSize();
		Vector3 size = bounds.size;
		float rangeX = Mathf.Max(0f, size.x - view.x);
		float rangeY = Mathf.Max(0f, size.y - view.y);
		Vector3 target = mStartPosition + new Vector3(-x * rangeX, y * rangeY, 0f);
		Vector3 relative = target - transform.localPosition;
		if (!canMoveHorizontally) relative.x = 0f;
		if (!canMoveVertically) relative.y = 0f;
		relative.z = 0f;
		MoveRelative(relative);
	}

	/// <summary>Back to the start of the content.</summary>
	public void ResetPosition()
	{
		if (!gameObject.activeInHierarchy) return;
		SetDragAmount(0f, 0f, false);
	}

	/// <summary>Keeps the scroll bars in step with the position; there are none here.</summary>
	public void UpdatePosition()
	{
	}

	/// <summary>Stops the spring that pulls the view back; the view here moves only when told.</summary>
	public void DisableSpring()
	{
	}
}
