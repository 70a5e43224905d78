/*
 * Scrolls the renderer's main texture every frame by an offset that grows linearly with game time,
 * so a speed of 0.5 moves half a texture per second.
 */
using UnityEngine;

public class MaterialScrollController : MonoBehaviourEx
{
	public float horizontalSpeed;
	public float verticalSpeed;

	void Update ()
	{
		if (renderer != null && renderer.material != null)
		{
			renderer.material.mainTextureOffset = new Vector2(horizontalSpeed * Time.time, verticalSpeed * Time.time);
		}
	}
}
