/*
 * Holds the widgets of one reward entry: a title, a completion label, a button and seven item
 * slots by default, plus an index that other code can set.
 */
using UnityEngine;
using DG.Tweening;

public class LimitRewardController : MonoBehaviourEx
{
    const int max_item = 7;

    public UILabel label_Title;
    public UIEventTrigger btn;
    public UILabel label_Complete;
    public ButtonController sprite_Btn;
    public UIItemController[] reward_Item = new UIItemController[max_item];

    public uint index
    {
        get;
        set;
    }
}
