// Stands in for NGUI: UICamera, which turns touches into UI events. No screen is touched here: its statics are
// plain state that the host (or a test) sets, such as the object under the pointer and the last touch.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	/// <summary>One pointer: where it is now.</summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
	}

	/// <summary>The camera that draws the UI.</summary>
	public static Camera currentCamera;
	public static MouseOrTouch currentTouch = new MouseOrTouch();
	/// <summary>The object under the pointer, as the host sets it.</summary>
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;

	void Awake()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	/// <summary>
	/// Whether a UI object is under the screen position: there is nothing drawn to test here, so it is the
	/// object that the host put under the pointer (hoveredObject).
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		return hoveredObject != null;
	}
}
