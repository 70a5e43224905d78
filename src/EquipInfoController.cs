/*
 * Links an item slot, a button controller and the reward data it shows.
 */
using UnityEngine;

public class EquipInfoController : MonoBehaviourEx {

	public UIItemController item;
	public ButtonController sprite_Btn;
	public RewardData rewardData;
}
