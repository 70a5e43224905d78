/*
 * Holds UI references for viewing another player: name, power, model texture and position, and
 * arrays of item slots and slot level sprites.
 */
using UnityEngine;

public class CheckOtherPlayerController : MonoBehaviour {

	public int index
	{
		get;
		set;
	}
	/// <summary>
	/// Both arrays start with 12 elements from these constants, though Unity serialization may
	/// replace them with inspector-set arrays.
	/// </summary>
	private const int max_item = 12;
	private const int max_itemLv = 12;
	public UILabel playerName;
	public UILabel playerPower;
	public UITexture model_Texture;
	public Transform model_Position;
	public UIItemController[] items = new UIItemController[max_item];
	public UISprite[] fieldLv = new UISprite[max_itemLv];
}
