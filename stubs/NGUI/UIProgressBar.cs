// Stands in for NGUI: UIProgressBar, a bar that shows a value from 0 to 1 with its foreground widget (a filled
// sprite's fill amount). Setting value runs onChange with UIProgressBar.current set.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			UIBasicSprite sp = foregroundWidget as UIBasicSprite;
			if (sp != null && sp.type == UIBasicSprite.Type.Filled) sp.fillAmount = v;
			UIProgressBar previous = current;
			current = this;
			try
			{
				EventDelegate.Execute(onChange);
			}
			finally
			{
				current = previous;
			}
		}
	}
}
