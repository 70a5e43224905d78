/*
 * A modal input dialog. OnOpenUI fills the title, description, button labels, main field and an
 * optional second check field from a positional parameter array, stores the callback, then calls
 * the base open. Each click handler reports its result through that stored callback. Ten or more
 * parameters reveal the check field.
 */
using UnityEngine;

/// <summary>
/// 输入框
/// </summary>
public class UIInputBox : UIController {
	
    public UILabel label_Title; /// 标题
    public UILabel label_Description; /// 描述
    public UIInput input_Value; /// 输入域
	public UILabel label_Value; /// 提示语
	public UILabel label_Yes; /// 是选项
	public UILabel label_No; /// 否选项
    public UIInput input_Check; /// 输入验证域
    public UISprite sprite_BG; /// 背景图片
    private InputBoxCallback callback; /// 回调
    protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
        // Parameters are read by position. Any index past the array's end falls back to an empty
        // string, Standard input, the Default keyboard or a null callback, so a caller can pass
        // only the first few.
        this.label_Title.text = paramList.Length >= 1 ? (string)paramList[0] : string.Empty;
        this.label_Description.text = paramList.Length >= 2 ? (string)paramList[1] : string.Empty;
        this.input_Value.value = string.Empty;
        this.input_Value.defaultText = paramList.Length >= 3 ? (string)paramList[2] : string.Empty;
        this.label_Yes.text = paramList.Length >= 4 ? (string)paramList[3] : string.Empty;
        this.label_No.text = paramList.Length >= 5 ? (string)paramList[4] : string.Empty;
        this.callback = paramList.Length >= 6 ? (InputBoxCallback)paramList[5] : null;
        // Index 6 is a bool; true masks the main field as a password.
        this.input_Value.inputType = paramList.Length >= 7 && (bool)paramList[6] ? UIInput.InputType.Password : UIInput.InputType.Standard;
        this.input_Value.keyboardType = paramList.Length >= 8 ? (UIInput.KeyboardType)paramList[7] : UIInput.KeyboardType.Default;
        // Index 8 pre-fills the main field; with fewer than nine parameters it stays empty.
        this.input_Value.value = paramList.Length >= 9 ? (string)paramList[8] : string.Empty;
        this.input_Check.value = string.Empty;
        this.input_Check.defaultText = paramList.Length >= 10 ? (string)paramList[9] : string.Empty;
        this.input_Check.inputType = paramList.Length >= 11 && (bool)paramList[10] ? UIInput.InputType.Password : UIInput.InputType.Standard;
        this.input_Check.keyboardType = paramList.Length >= 12 ? (UIInput.KeyboardType)paramList[11] : UIInput.KeyboardType.Default;
        // The check field shows only when its placeholder at index 9 is given; nine parameters
        // keep it hidden.
        this.input_Check.gameObject.SetActive(paramList.Length >= 10);
        base.OnOpenUI(callByPrevius, paramList);
        // The background grows from 250 to 300 to cover the extra check field.
        if (paramList.Length >= 10) {
            this.sprite_BG.height = 300;
        } else {
            this.sprite_BG.height = 250;
        }
    }

    /// <summary>
    /// 是选项UI事件
    /// </summary>
    public void Yes_OnClick() {
        if (this.callback != null) {
            // Only Yes passes typed text. A hidden check field was cleared on open, so it sends an
            // empty string.
            this.callback(EInputResult.True, input_Value.value, input_Check.value);
        }
    }

    /// <summary>
    /// 否选项UI事件
    /// </summary>
    public void No_OnClick() {
        if (this.callback != null) {
            // No and Cancel differ only in the result code.
            this.callback(EInputResult.False,string.Empty,string.Empty);
        }
    }

    /// <summary>
    /// 取消选项UI事件
    /// </summary>
    public void Cancel_OnClick() {
        if (this.callback != null) {
			this.callback(EInputResult.Cancel, string.Empty, string.Empty);
		}
    }

}
