/*
 * Data asset listing the textures that CombineComplete turns into one material each.
 */
using UnityEngine;

public class CompleteOverlay : ScriptableObject
{
	public Shader shader;
	public Texture[] usetexture;
}
