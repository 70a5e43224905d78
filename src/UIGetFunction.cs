/*
 * Plays a short fly-to animation for a function given by id. OnOpenUI looks up the function's
 * display data and points the position tween at the matching area of the main UI. It then sets the
 * icon and name and starts all three tweens. TweenEnd closes the window and runs the tutorial
 * check for that function.
 */
using UnityEngine;

public class UIGetFunction : UIController
{
    public UISprite sprite_Icon;
    public UILabel label_Name;

    public TweenPosition tweenPosition;
    public TweenScale tweenScale;
    public TweenAlpha tweenAlpha;


    private FunctionUIData functionUIData;

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        byte openUIId = paramList.Length >= 1 ? (byte)paramList[0] : (byte)0;

        base.OnOpenUI(callByPrevius, paramList);

        // Closes at once when the id has no data or UIMain is not open; base.OnOpenUI has already
        // run by this point.
        if (Singleton<Data>.Inst.functionUIData.TryGetValue(openUIId, out functionUIData) == false)
        {
            UIs.CloseUI<UIGetFunction>();
            return;
        }

        UIMain ui = UIs.GetUI<UIMain>();
        if (!ui)
        {
            UIs.CloseUI<UIGetFunction>();
            return;
        }

        tweenPosition.ResetToBeginning();
        tweenScale.ResetToBeginning();
        tweenAlpha.ResetToBeginning();

        // Groups 0 to 3 pick the target area, shifted up by the top or bottom anchor's y. Any
        // other group leaves tweenPosition.to at its previous value.
        switch (functionUIData.group)
        {
            case 0:
                tweenPosition.to = ui.scrollController_Left.transform.parent.localPosition + Vector3.up * ui.topAnchor.localPosition.y;
                break;
            case 1:
                tweenPosition.to = ui.widget_FunctionSwitch.transform.localPosition + Vector3.up * ui.bottomAnchor.localPosition.y;
                break;
            case 2:
                tweenPosition.to = ui.scrollController_Top.transform.parent.localPosition + Vector3.up * ui.topAnchor.localPosition.y;
                break;
            case 3:
                tweenPosition.to = ui.scrollController_Right.transform.parent.localPosition + Vector3.up * ui.topAnchor.localPosition.y;
                break;
        }
        sprite_Icon.spriteName = functionUIData.spriteName;
        label_Name.text = Text.Get(functionUIData.name);

        tweenPosition.PlayForward();
        tweenScale.PlayForward();
        tweenAlpha.PlayForward();
    }

    public void TweenEnd()
    {
        UIs.CloseUI<UIGetFunction>();

        // Uses functionUIData from the last successful OnOpenUI.
        Singleton<Teach>.Inst.CheckTeach(ETeachKind.Funtion, functionUIData.Id);
    }
}
