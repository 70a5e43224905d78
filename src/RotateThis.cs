using UnityEngine;

public class RotateThis : MonoBehaviourEx
{
	public Vector3 rotationVector = new Vector3(90f, 0f, 0f);
	// Update is called once per frame
	void Update()
	{
		// Degrees per second, scaled by deltaTime, so it stops while paused.
		transform.Rotate(rotationVector * Time.deltaTime);
	}
}
