/*
 * Asset holding a shader, a base texture, and arrays of overlay textures and origin points.
 */
using UnityEngine;

public class ModelOverlay : ScriptableObject
{
    public Shader shader;
    public Texture basetexture;
    public Texture[] ovtexture;
    public Vector2[] ovorigin;
}
