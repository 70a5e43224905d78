/*
 * Holds the caption, level, added-value and requirement labels for showing an enhance result.
 */
using UnityEngine;

public class EnhanceResultController : MonoBehaviourEx {

	public UILabel label_Caption;
	public UILabel label_Level;
	public UILabel label_Level2;
	public UILabel label_Add;
	public UILabel label_Need;
	public UILabel label_Need2;
}
