using UnityEngine;

public class MoveThis : MonoBehaviour
{
	public float translationSpeedX;
	public float translationSpeedZ;
	public float translationSpeedY = 1f;
	// Update is called once per frame
	void Update()
	{
		// Units per second along the object's local axes.
		transform.Translate(new Vector3(translationSpeedX, translationSpeedY, translationSpeedZ) * Time.deltaTime);
	}
}
