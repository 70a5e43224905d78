// Stands in for NGUI: UICamera, which turns touches into UI events. Nothing is drawn here: the object under the
// pointer is found as NGUI finds it, by the UI camera's ray through the colliders of the layers that the camera
// sees (Raycast), where a view gives its widget a collider; the host (or a test) sets the rest of its statics as
// plain state, such as the object that it puts under the pointer and the last touch.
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
	/// <summary>The object under the pointer: the host's, or the last one that Raycast hit.</summary>
	public static GameObject hoveredObject;
	public static RaycastHit lastHit;
	public static Vector2 lastTouchPosition = Vector2.zero;

	void Awake()
	{
		if (currentCamera == null) currentCamera = GetComponent<Camera>();
	}

	/// <summary>
	/// Whether a UI object is under the screen position: the nearest collider that the UI camera's ray through it
	/// hits, within the camera's clip range and on the layers that it sees, becomes hoveredObject (the hit lastHit).
	/// Most widgets have no collider in their views here: where the ray hits none, the object that the host put under
	/// the pointer (hoveredObject) stays.
	/// </summary>
	public static bool Raycast(Vector3 inPos)
	{
		RaycastHit hit;
		if (currentCamera != null && Physics.Raycast(currentCamera.ScreenPointToRay(inPos), out hit,
			currentCamera.farClipPlane - currentCamera.nearClipPlane, currentCamera.cullingMask))
		{
			lastHit = hit;
			hoveredObject = hit.collider.gameObject;
			return true;
		}
		return hoveredObject != null;
	}
}
