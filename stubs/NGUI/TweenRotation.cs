// Stands in for NGUI: TweenRotation, a tween of the object's local rotation between two sets of Euler angles
// (so a turn of more than 360 degrees spins round).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }
}
