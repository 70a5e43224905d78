/*
 * Shows a modal prompt with a title, body text, up to three buttons and an optional extra
 * checkbox, all set from the positional paramList passed to OnOpenUI. OnOpenUI fills the labels,
 * hides each button whose text is empty, and places the visible buttons according to how many
 * there are. It also stores the callback and a value supplied by the caller. Each button click
 * reports a fixed ECheckResult and the checkbox state to that callback, or closes the box when no
 * callback was given. The checkbox state is held only in the active flag of sprite_ExtraCheck,
 * which is reset to unchecked on every open.
 */
using UnityEngine;
/// <summary>消息弹出框</summary>
public class UICheckBox : UIController
{
    #region UI Components
    #region Label
    /// <summary>标题</summary>
    public UILabel label_Title;
    /// <summary>提示内容</summary>
    public UILabel label_Content;
    /// <summary>额外提示内容</summary>
    public UILabel label_Hint;
    /// <summary>按钮1 文字</summary>
    public UILabel label_Button_1;
    /// <summary>按钮2 文字</summary>
    public UILabel label_Button_2;
    /// <summary>按钮3 文字</summary>
    public UILabel label_Button_3;
    #endregion
    #region Sprite
    /// <summary>按钮1 背景</summary>
    public UISprite sprite_Button_1;
    /// <summary>按钮2 背景</summary>
    public UISprite sprite_Button_2;
    /// <summary>按钮3 背景</summary>
    public UISprite sprite_Button_3;
    /// <summary>文字内容背景</summary>
    public UISprite sprite_ContentBG;
    /// <summary>主背景</summary>
    public UISprite sprite_BG;
    /// <summary>额外Check按钮 背景</summary>
    public UISprite sprite_ExtraCheckBG;
    /// <summary>额外Check按钮</summary>
    public UISprite sprite_ExtraCheck;
    #endregion
    #endregion

    /// <summary>
    /// Value taken from paramList[6] and passed back as the second callback argument.
    /// </summary>
    private object param;
    /// <summary>
    /// Set from paramList[5]; when it is null, each button closes the box instead of reporting a
    /// result.
    /// </summary>
    private CheckCallback callback;

    #region Event
    /// <summary>
    /// paramList is positional: 0 title, 1 content, 2 to 4 button texts, 5 callback, 6 param, 7
    /// hint, 8 extra checkbox flag. Each missing trailing entry falls back to empty text, null or
    /// false, so an empty array gives an untitled box with no buttons. An entry of the wrong type
    /// makes its cast throw.
    /// </summary>
    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        // Counts the buttons with non-empty text; the count selects the layout in the switch
        // below.
        int btnCount = 0;

        this.label_Button_1.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
        this.label_Button_2.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
        this.label_Button_3.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
        this.label_Hint.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
        this.label_Content.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);

        this.label_Title.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        // The title object is hidden when no title text is set.
        this.label_Title.gameObject.SetActive(this.label_Title.text != string.Empty);

        this.label_Content.text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;

        this.label_Button_1.text = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
        // A button with null or empty text is hidden and is skipped by the positioning below.
        this.sprite_Button_1.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button_1.text));
        btnCount += string.IsNullOrEmpty(this.label_Button_1.text) ? 0 : 1;

        this.label_Button_2.text = paramList.Length >= 4 ? (string)paramList[3] : string.Empty;
        this.sprite_Button_2.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button_2.text));
        btnCount += string.IsNullOrEmpty(this.label_Button_2.text) ? 0 : 1;

        this.label_Button_3.text = paramList.Length >= 5 ? (string)paramList[4] : string.Empty;
        this.sprite_Button_3.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button_3.text));
        btnCount += string.IsNullOrEmpty(this.label_Button_3.text) ? 0 : 1;

        int x_pos = 0, x_pos_offset = 0;
        // Visible buttons are placed in order 1, 2, 3 along x, starting at x_pos and moving by
        // x_pos_offset after each one. The label and the sprite get the same position so the text
        // stays on its background.
        switch (btnCount)
        {
            // A single button sits at x 0; the offset is 0 because no other button follows it.
            case 1:
                x_pos = 0;
                x_pos_offset = 0;
                if (!string.IsNullOrEmpty(this.label_Button_1.text))
                {
                    this.label_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_2.text))
                {
                    this.label_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_3.text))
                {
                    this.label_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                break;
            // Two buttons sit at 90 and -90 whichever two are shown; for example, buttons 1 and 3
            // put 1 at 90 and 3 at -90.
            case 2:
                x_pos = 90;
                x_pos_offset = -180;
                if (!string.IsNullOrEmpty(this.label_Button_1.text))
                {
                    this.label_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_2.text))
                {
                    this.label_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_3.text))
                {
                    this.label_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                break;
            // Covers three buttons, placed at 175, 0 and -175. It also covers zero buttons: every
            // branch is skipped and nothing moves.
            default:
                x_pos = 175;
                x_pos_offset = -175;
                if (!string.IsNullOrEmpty(this.label_Button_1.text))
                {
                    this.label_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_1.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_2.text))
                {
                    this.label_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_2.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                if (!string.IsNullOrEmpty(this.label_Button_3.text))
                {
                    this.label_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    this.sprite_Button_3.transform.localPosition = new Vector3(x_pos, 0f, 0f);
                    x_pos += x_pos_offset;
                }
                break;
        }

        this.callback = paramList.Length >= 6 ? (CheckCallback)paramList[5] : null;
        this.param = paramList.Length >= 7 ? paramList[6] : null;
        this.label_Hint.text = paramList.Length >= 8 ? (string)paramList[7] : string.Empty;
        // Unboxing paramList[8] needs a bool; when true, the checkbox background is shown.
        bool extraCheckBox = paramList.Length >= 9 ? (bool)paramList[8] : false;
        this.sprite_ExtraCheckBG.gameObject.SetActive(extraCheckBox);
        // The tick starts hidden on each open, so a previous check does not carry over.
        this.sprite_ExtraCheck.gameObject.SetActive(false);

        base.OnOpenUI(callByPrevius, paramList);
    }
    #endregion

    #region Consts
    /// <summary>选择框选择结果类型</summary>
    public enum ECheckResult
    {
        /// <summary>点击确认</summary>
        True,
        /// <summary>点击取消</summary>
        False,
        /// <summary>关闭选择框</summary>
        Cancel,
        /// <summary>
        /// These aliases share the value of True, so comparing a result against any of them matches
        /// button 1.
        /// </summary>
        OK = True, Ok = True, Yes = True, Confirm = True, CONFIRM = True, button1_Ok = True,
    }
    /// <summary>选择框回调代理</summary>
    /// <param name="result">选择结果</param>
    /// <param name="param">传入参数</param>
    public delegate void CheckCallback(ECheckResult result, object param, bool extraCheck);
    /// <summary>额外Check按扭点击时</summary>
    public void ExtraCheck_OnClick()
    {
        // Toggles the tick; its active flag is the checked state that the button handlers pass as
        // extraCheck.
        this.sprite_ExtraCheck.gameObject.SetActive(!this.sprite_ExtraCheck.gameObject.activeSelf);
    }
    #endregion

    #region Button Event
    /// <summary>HINT消息框按钮1点击时</summary>
    public void Button_1_OnClick()
    {
        // With a callback, this handler reports True and does not close the box itself; without a
        // callback it closes the box.
        if (callback != null)
            callback(ECheckResult.True, param, this.sprite_ExtraCheck.gameObject.activeSelf);
        else
            UIs.CloseUI<UICheckBox>();
    }
    /// <summary>HINT消息框按钮2点击时</summary>
    public void Button_2_OnClick()
    {
        // Same as button 1 but reports False.
        if (callback != null)
            callback(ECheckResult.False, param, this.sprite_ExtraCheck.gameObject.activeSelf);
        else
            UIs.CloseUI<UICheckBox>();
    }
    /// <summary>HINT消息框按钮3点击时</summary>
    public void Button_3_OnClick()
    {
        // Same as button 1 but reports Cancel.
        if (callback != null)
            callback(ECheckResult.Cancel, param, this.sprite_ExtraCheck.gameObject.activeSelf);
        else
            UIs.CloseUI<UICheckBox>();
    }
    #endregion
}
