/*
 * Holds the title and detail labels for one display entry.
 */
using UnityEngine;

public class CountTonicController : MonoBehaviourEx {

	public UILabel lable_Title;
	public UILabel label_Detail;
}
