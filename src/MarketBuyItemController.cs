/*
 * Holds the widgets of one market buy row, together with fields for several kinds of goods and bag
 * data that the row can carry; it has no logic.
 */
using UnityEngine;

public class MarketBuyItemController : MonoBehaviourEx 
{
	public UISprite sprite_BG;
	public UILabel label_Caption;
	public UILabel label_Name;
	public UILabel label_Level;
	public UILabel label_Price;
	public UILabel label_Kind;
	public UIItemController item;
	public MarketGoods marketGoods;
	public MyGoods myGoods;
	public MyBagItem myBagItem;
	public ItemSaveData itemSaveData;
	public UISprite sprite_Select;
}
