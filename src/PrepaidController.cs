/*
 * Holds inspector references for one prepaid purchase entry: item, labels, sprites, buy button and
 * gold data.
 */
using UnityEngine;

public class PrepaidController : MonoBehaviour
{
    public UIItemController item;
    public UILabel payNum;
    public UILabel getNum;
    public ButtonController button_Buy;
    public UISprite getDouble;

    public UILabel label_Bonus;
    public UISprite sprite_Bonus;
    public IAGoldData iagoldData;
    public MCGoldData mcgoldData;
}
