/*
 * Holds one row's rank, name and money labels plus an assigned index.
 */
using UnityEngine;

public class DrawLotsController : MonoBehaviourEx {

	public uint index
	{
		get;
		set;
	}

	public UILabel label_th;
	public UILabel label_Name;
	public UILabel label_Money;
}
