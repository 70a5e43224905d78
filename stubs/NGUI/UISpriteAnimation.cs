// Stands in for NGUI: UISpriteAnimation, which plays the atlas's sprites whose names begin with namePrefix on
// the sprite of its object, framesPerSecond frames a second, over and over when loop is set.
using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
	public string namePrefix = "";
	public bool loop = true;

	bool mActive = true;
	float mDelta = 0f;
	int mIndex = 0;
	List<string> mFrames = new List<string>();
	string mFramesPrefix;
	UIAtlas mFramesAtlas;

	UISprite sprite { get { return GetComponent<UISprite>(); } }

	/// <summary>The atlas of the sprite that shows the frames.</summary>
	public UIAtlas atlas
	{
		get { return sprite != null ? sprite.atlas : null; }
		set
		{
			if (sprite != null) sprite.atlas = value;
		}
	}

	void Update()
	{
		UISprite sp = sprite;
		if (!mActive || sp == null || framesPerSecond <= 0) return;
		if (mFramesPrefix != namePrefix || mFramesAtlas != sp.atlas)
		{
			mFramesPrefix = namePrefix;
			mFramesAtlas = sp.atlas;
			mFrames = mFramesAtlas != null ? mFramesAtlas.GetListOfSprites(namePrefix) : new List<string>();
			mIndex = 0;
			mDelta = 0f;
			if (mFrames.Count > 0) sp.spriteName = mFrames[0];
		}
		if (mFrames.Count < 2) return;
		mDelta += Time.deltaTime;
		float rate = 1f / framesPerSecond;
		while (mActive && mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mFrames.Count)
			{
				mIndex = 0;
				mActive = loop;
			}
			if (mActive) sp.spriteName = mFrames[mIndex];
		}
	}
}
