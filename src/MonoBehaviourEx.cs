using UnityEngine;

/// <summary>
/// Caches gameObject and transform after first use. The shortcut properties below return copies of
/// the values, so they are read-only.
/// </summary>
public class MonoBehaviourEx : MonoBehaviour
{
    private GameObject cachedGameObject;

	private Transform cachedTransform;

	/// <summary>
	/// Gets the cached Unity GameObject instance attached to this component, get and caches it if it has not been used before.
	/// </summary>
	/// <value>The cached Unity GameObject instance.</value>
	public new GameObject gameObject
	{
		get
		{
			if (this.cachedGameObject == null)
			{
				this.cachedGameObject = base.gameObject;
			}
			return this.cachedGameObject;
		}
	}

	/// <summary>
	/// Gets the cached Unity Transform component attached to this gameobject, gets and caches it if it has not been used before.
	/// </summary>
	/// <value>The cached Unity Transform component instance.</value>
	public new Transform transform
	{
		get
		{
			if (this.cachedTransform == null)
			{
				this.cachedTransform = base.transform;
			}
			return this.cachedTransform;
		}
	}
    
    public Vector3 localPosition { get { return this.transform.localPosition; } }
    public Vector3 position { get { return this.transform.position; } }
    public Vector3 localScale { get { return this.transform.localScale; } }
    public Vector3 lossyScale { get { return this.transform.lossyScale; } }
    public Quaternion localRotation { get { return this.transform.localRotation; } }
    public Quaternion rotation { get { return this.transform.rotation; } }
    public Vector3 angle { get { return this.transform.rotation.eulerAngles; } }

}

public static class Texture2DUtil
{
    /// <summary>
    /// Fills every pixel and uploads with Apply. The texture must be readable, and the same texture
    /// is returned for chaining.
    /// </summary>
    public static Texture2D MakeTex(this Texture2D val, Color col)
    {
        Color[] pix = new Color[val.width * val.height];
        for (int i = 0; i < pix.Length; i++)
            pix[i] = col;

        val.SetPixels(pix);
        val.Apply();
        return val;
    }
}
