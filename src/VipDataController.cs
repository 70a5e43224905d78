/*
 * Holds inspector references for one VIP level row: labels, get and buy buttons, and up to
 * max_item reward item controllers, plus a settable index. It has no behaviour of its own.
 */
using UnityEngine;
public class VipDataController : MonoBehaviourEx
{
    const int max_item = 4;

    public UILabel label_Detail;
    public UILabel label_VipLv;
    public UILabel label_VipGetReward;
    public UILabel label_VipBuyReward;
    public UIItemController goodsitem;
    public UILabel label_Get;
    public ButtonController GetBtn;
    public UILabel label_Buy;
    public UILabel label_BuyUnForSell;
    public ButtonController BuyBtn;
    public UILabel label_NotGet;
    public UILabel label_NotBuy;
    /// <summary>
    /// Sized by max_item, four slots that start as null.
    /// </summary>
    public UIItemController[] items = new UIItemController[max_item];

    public int index
    {
        get;
        set;
    }
}
