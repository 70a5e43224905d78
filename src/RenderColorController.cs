/*
 * Tints the attached renderer's material. Fade moves its color toward a target over a duration,
 * while Blend holds a color for a duration and then restores the fade target when it expires. Each
 * frame, Update runs the fade before the blend, so an active blend overrides the fade's color.
 * Both also set the shader float _Weight.
 */
using UnityEngine;

public class RenderColorController : MonoBehaviour
{	
	private class ColorData
	{
		public Color color;
		public Color oriColor;
		public float duration;
		public float weight;
		/// <summary>
		/// A startTime of 0 means not yet started. It is set on the first Update, so timing begins
		/// then rather than at the Fade or Blend call.
		/// </summary>
		public float startTime;
	}
	
	ColorData lerpColor;
	ColorData instantColor;
	
	public void Blend(Color color, float dur, float weight)
	{
		instantColor = new ColorData();
		instantColor.color = color;
		instantColor.duration = dur;
		instantColor.weight = weight;
	}
	
	public void Fade(Color color, float dur, float weight)
	{
		lerpColor = new ColorData();
		lerpColor.color = color;
		lerpColor.duration = dur;
		lerpColor.weight = weight;
	}
	
	void Update()
	{
		if (!renderer.material.HasProperty("_Color"))
			return;
		UpdateLerpColor();
		UpdateInstantColor();
	}
	
	void UpdateInstantColor()
	{
		if (instantColor != null)
		{
			float time = Time.time;
			ColorData data = instantColor;
			if (data.startTime.Equals(0))
			{
				data.startTime = time;
			}
			if (data.startTime + data.duration > time)
			{
				renderer.material.color = data.color;
				renderer.material.SetFloat("_Weight", data.weight);
			}
			else
			{          
				instantColor = null;
				if (lerpColor != null)
				{
					renderer.material.color = lerpColor.color;
					renderer.material.SetFloat("_Weight", lerpColor.weight);
				}
			}
		}
	}
	
	void UpdateLerpColor()
	{
		if (lerpColor != null)
		{
			float time = Time.time;
			ColorData data = lerpColor;
			if (data.startTime.Equals(0))
			{
				data.startTime = time;
				data.oriColor = renderer.material.color;
			}
			if (data.startTime + data.duration > time)
			{
				// For example, with a duration of 2 at 0.5 s in, t = 0.25. After the duration
				// ends, the color simply stays where it last was.
				renderer.material.color = Color.Lerp(data.oriColor, data.color, (Time.time - data.startTime) / data.duration);
				renderer.material.SetFloat("_Weight", data.weight);
			}
		}
	}
}
