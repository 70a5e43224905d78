/*
 * A dialog with a title, a message and up to three buttons, filled by position from the open
 * parameters: title, message, three button captions, then a MissMaCallback. A button whose caption
 * is missing or empty is hidden. When a callback was given, a click only reports its EResult and
 * leaves the dialog open for that logic to close; without one, any click closes the dialog.
 */
using UnityEngine;

public class UIMissMa : UIController
{
    public enum EResult : byte
    {
        Cancel,

        Button1,

        Button2,

        Button3
    }

    public delegate void MissMaCallback(EResult result);

    public UILabel label_Title;

    public UILabel label_Message;

    public UILabel label_Button1;

    public UILabel label_Button2;

    public UILabel label_Button3;

    private MissMaCallback callback;

    protected override void OnOpenUI(bool callByPrevius, object[] paramList)
    {
        base.OnOpenUI(callByPrevius, paramList);

        // Missing entries fall back to empty text; the casts expect each given entry to be a
        // string.
        this.label_Title.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        this.label_Message.text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;

        this.label_Button1.text = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
        this.label_Button1.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button1.text));

        this.label_Button2.text = paramList.Length >= 4 ? (string)paramList[3] : string.Empty;
        this.label_Button2.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button2.text));

        this.label_Button3.text = paramList.Length >= 5 ? (string)paramList[4] : string.Empty;
        this.label_Button3.gameObject.SetActive(!string.IsNullOrEmpty(this.label_Button3.text));

        // Set to null when no sixth entry is given, so a callback from an earlier open is never
        // reused.
        this.callback = paramList.Length >= 6 ? (MissMaCallback)paramList[5] : null;
    }

    public void MissMaButton1_OnClick()
    {
        if (this.callback != null)
        {
            //決定按鈕不直接關閉,把關閉過程通知邏輯後決定.
            this.callback(EResult.Button1);
            return;
        }
        UIs.CloseUI<UIMissMa>();
    }

    public void MissMaButton2_OnClick()
    {
        if (this.callback != null)
        {
            this.callback(EResult.Button2);
            return;
        }
        UIs.CloseUI<UIMissMa>();
    }

    public void MissMaButton3_OnClick()
    {
        if (this.callback != null)
        {
            this.callback(EResult.Button3);
            return;
        }
        UIs.CloseUI<UIMissMa>();
    }

    /// <summary>
    /// Cancel follows the same rule as the buttons: report when a callback exists, otherwise close.
    /// </summary>
    public void Cancel_OnClick()
    {
        if (this.callback != null)
        {
            //取消按鈕不直接關閉,把關閉過程通知邏輯後決定.
            this.callback(EResult.Cancel);
            return;
        }
        UIs.CloseUI<UIMissMa>();
    }
}
