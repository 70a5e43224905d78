// Stands in for NGUI: UITexture, a widget that shows a whole texture with a shader (the widgets' usual
// "Unlit/Transparent Colored" until one is set).
using UnityEngine;

public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;
	[SerializeField] Shader mShader;

	public Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public Shader shader
	{
		get
		{
			if (mShader == null) mShader = Shader.Find("Unlit/Transparent Colored");
			return mShader;
		}
		set { mShader = value; }
	}
}
