using UnityEngine;

/// <summary>
/// One companion tab in the other player's view: portrait, level and name. A tap asks that screen
/// for the companion at this tab's position.
/// </summary>
public class NpcTabController : MonoBehaviourEx
{
    public UISprite Sprite_Warrior;
    public UILabel label_Lv;
    public UILabel label_Name;

    /// <summary>
    /// Position of the companion in the viewed player's list, set when the tab is filled in.
    /// </summary>
    public uint index
    {
        get;
        set;
    }

    public void OnClick()
    {
        UICheckOtherPlayer ui = UIs.GetUI<UICheckOtherPlayer>();
        if (ui && ui.isVisible)
        {
            ui.Npc_OnClick(index);
        }
    }
}
