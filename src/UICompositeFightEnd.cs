/*
 * Shows the end-of-fight result for the composite activity. OnOpenUI unpacks the result values,
 * sets the win or lose background colour and texture, and fills the reward icon through
 * SetItemIcon. ShowResult then picks the message and decides which of the item, again and exit
 * widgets stay visible, and every assigned tweener is restarted. Close_OnClick reads bFightTen on
 * UIComposite to choose between closing this panel and returning to town.
 */
using UnityEngine;

public class UICompositeFightEnd : UIController
{
    public UITexture texture_Activity;
    public UILabel label_Result;
    public UISprite sprite_BG;
    public UISprite sprite_Score;
    public UISprite itemSprite_BG;
    public UILabel itemName;
    public Color color_Win;
    public Color color_Lose;
    public UITweener[] tweenrs;
    public GameObject itemGO;
    public GameObject AgainBtn;
    public GameObject ExitBtn;

    override protected void OnLoadComplete()
    {
        base.OnLoadComplete();
    }

    override protected void OnOpenUI(bool callByPrevius, params object[] paramList)
    {
        // Every parameter is optional and defaults to 0 when the list is shorter. The casts unbox,
        // so the caller must pass boxed bytes, and a boxed ushort as the third value; a boxed int
        // would throw InvalidCastException.
        byte success = paramList.Length >= 1 ? (byte)paramList[0] : (byte)0;
        sprite_BG.color = success == 1 ? color_Win : color_Lose;
        texture_Activity.mainTexture = null;
        TextureManager.Load(success == 1 ? "Activity_End1" : "Activity_End02", texture_Activity);
        byte grabKind = paramList.Length >= 2 ? (byte)paramList[1] : (byte)0;
        ushort clipId = paramList.Length >= 3 ? (ushort)paramList[2] : (ushort)0;  //道具ID
        byte fightKind = paramList.Length >= 4 ? (byte)paramList[3] : (byte)0;     //战斗种类
        byte times = paramList.Length >= 5 ? (byte)paramList[4] : (byte)0;         //场次
        // This is only a first setting: ShowResult sets itemGO again in every branch, and its
        // choice wins.
        itemGO.SetActive(clipId > 0);
        SetItemIcon(clipId);
        ShowResult(success, grabKind, clipId, fightKind, times);
        base.OnOpenUI(callByPrevius, paramList);
        if (tweenrs != null)
        {
            for (int i = 0; i < tweenrs.Length; i++)
            {
                if (tweenrs[i] == null) continue;
                // Resetting before PlayForward restarts each animation from its start on every
                // opening, instead of leaving it in its end state.
                tweenrs[i].ResetToBeginning();
                tweenrs[i].PlayForward();
            }
        }
    }

    void SetItemIcon(ushort clipId)
    {
        ItemData itemData;
        // An id missing from itemData, 0 included, leaves the colour, name and sprite from the
        // previous showing unchanged.
        if (Singleton<Data>.Inst.itemData.TryGetValue(clipId, out itemData))
        {
            itemSprite_BG.color = Function.GetItemColor(itemData.color);
            itemName.text = Text.Get(itemData.name);
            sprite_Score.spriteName = Function.GetItemPicture(clipId);
        }
    }

    void ShowResult(byte success, byte grabKind, ushort clipId, byte fightKind, byte times)
    {
        // A round count takes priority: with fightKind 3 and times 2 the round message is
        // formatted with 2, whatever success and grabKind are. Without a round count, a win with
        // grabKind 1 shows the item and a win with grabKind 0 offers again and exit. Any other
        // combination hides all three.
        if (fightKind > 0 && times > 0)
        {
            itemGO.SetActive(clipId > 0);
            AgainBtn.SetActive(false);
            ExitBtn.SetActive(false);
            if (success == 1) label_Result.text = string.Format(Text.Get(52387), times);
            else label_Result.text = string.Format(Text.Get(52782), times);
        }
        else if (success == 1 && grabKind == 1)
        {
            itemGO.SetActive(true);
            AgainBtn.SetActive(false);
            ExitBtn.SetActive(false);
            label_Result.text = Text.Get(52383);
        }
        else if (success == 1 && grabKind == 0)
        {
            itemGO.SetActive(false);
            AgainBtn.SetActive(true);
            ExitBtn.SetActive(true);
            label_Result.text = Text.Get(52384);
        }
        else
        {
            itemGO.SetActive(false);
            AgainBtn.SetActive(false);
            ExitBtn.SetActive(false);
            label_Result.text = Text.Get(52385);
        }
    }

    public void FightAgain_OnClick()
    {
        UIs.GetUI<UIComposite>().SendFightAgain();
    }

    public void Close_OnClick()
    {
        // Outside ten-fight mode, the panel returns to the town UIComposite and sends a socket
        // message. It also requests stage info when the role flag is set.
        if (UIs.GetUI<UIComposite>().bFightTen)
        {
            UIs.CloseUI<UICompositeFightEnd>();
        }
        else
        {
            UIs.OpenTownUI<UIComposite>();
            ClientSocket.Send(10, 9);

            if (Singleton<Role>.Inst.appActivityEndExit)
            {
                Singleton<Stage>.Inst.SendRequestStageInfo();
            }
        }
    }
}
