/*
 * Holds one entry's UI references: an index, a limit label, a lottery label, a lottery button and
 * a GameObject.
 */
using UnityEngine;

public class ChangeController : MonoBehaviourEx {

	public int index;
	public UILabel limitText;
	public UILabel lotteryText;
	public UIButton lotteryBtn;
	public GameObject go;

}
