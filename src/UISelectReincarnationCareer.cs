/*
 * Lets the player pick a new career for reincarnation and asks for confirmation before sending the
 * choice to the server. The role's current career is shown with a gray button, and clicks on it
 * are ignored, so the pending choice can only be a different career. Each click stores the choice
 * in currentSelectCareer and calls UpdateUI. UpdateUI redraws the highlight lights and the OK
 * button tint from that field and from the role's career. OK opens a check box whose callback
 * looks up an item in the bag and sends a use-item request that carries the chosen career.
 */
using System.Collections.Generic;

public class UISelectReincarnationCareer : UIController {
	public UISprite sprite_ButtonBuddhism;
	public UISprite sprite_ButtonTaoism;
	public UISprite sprite_ButtonCult;
	public UISprite sprite_LightBuddhism;
	public UISprite sprite_LightTaoism;
	public UISprite sprite_LightCult;
	public UISprite sprite_OKbutton;
	public UILabel label_OKbutton;

	/// <summary>
	/// ECareer.None means nothing is picked yet. OnOpenUI resets the field on every open, so a
	/// choice made in an earlier opening is not kept.
	/// </summary>
	private ECareer currentSelectCareer;


	protected override void OnOpenUI(bool callByPrevius, object[] paramList) {
		currentSelectCareer = ECareer.None;
		UpdateUI();

		base.OnOpenUI(callByPrevius, paramList);
	}

	/// <summary>
	/// Redraws everything from the current state. For example, with role career Taoism and Cult
	/// picked, the Taoism button is gray and the other two are white, only the Cult light shows,
	/// and the OK button uses the chosen colors. With None picked, no light shows and OK uses the
	/// not-chosen colors.
	/// </summary>
	private void UpdateUI() {
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Buddhism) {
			sprite_ButtonBuddhism.color = Consts.Unity_Color_Gray;
		}
		else {
			sprite_ButtonBuddhism.color = Consts.Unity_Color_White;
		}
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Taoism) {
			sprite_ButtonTaoism.color = Consts.Unity_Color_Gray;
		}
		else {
			sprite_ButtonTaoism.color = Consts.Unity_Color_White;
		}
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Cult) {
			sprite_ButtonCult.color = Consts.Unity_Color_Gray;
		}
		else {
			sprite_ButtonCult.color = Consts.Unity_Color_White;
		}
		sprite_LightBuddhism.gameObject.SetActive(currentSelectCareer == ECareer.Buddhism);
		sprite_LightTaoism.gameObject.SetActive(currentSelectCareer == ECareer.Taoism);
		sprite_LightCult.gameObject.SetActive(currentSelectCareer == ECareer.Cult);

		if (currentSelectCareer == ECareer.None) {
			sprite_OKbutton.color = Consts.Unity_Color_TagNotChoose;
			label_OKbutton.color = Consts.Unity_Color_TextNotChoose;
		}
		else {
			sprite_OKbutton.color = Consts.Unity_Color_TagChoose;
			label_OKbutton.color = Consts.Unity_Color_TextChoose;
		}
	}

	/// <summary>
	/// The same pattern appears in all three career handlers: clicking the role's own career
	/// returns without changing the pick.
	/// </summary>
	public void BuddhismButton_OnClick() {
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Buddhism) {
			return;
		}
		currentSelectCareer = ECareer.Buddhism;
		UpdateUI();
	}

	public void TaoismButton_OnClick() {
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Taoism) {
			return;
		}
		currentSelectCareer = ECareer.Taoism;
		UpdateUI();
	}

	public void CultButton_OnClick() {
		if (Singleton<Role>.Inst.appearanceData.career == ECareer.Cult) {
			return;
		}
		currentSelectCareer = ECareer.Cult;
		UpdateUI();
	}

	public void OKButton_OnClick() {
		// With nothing picked, only a message is shown and no check box opens.
		if (currentSelectCareer == ECareer.None) {
			UIs.AddCenterMessage(Text.Get(75218));
			return;
		}
		UIs.OpenUI<UICheckBox>(Text.Get(75217), string.Format(Text.Get(75219), Function.GetCareerText(currentSelectCareer)), Text.Get(801), string.Empty, Text.Get(802), new UICheckBox.CheckCallback(SendReincarnationCareer));
	}

	/// <summary>
	/// Any answer other than Yes closes the check box but leaves this window open. On Yes, the bag
	/// lookup must succeed first. If it fails, a message is shown and the method returns before
	/// closing the check box. On success, the first returned entry supplies the item number, id,
	/// bag index and item index for the request.
	/// </summary>
	private void SendReincarnationCareer(UICheckBox.ECheckResult result, object param, bool extraCheck) {
		if (result != UICheckBox.ECheckResult.Yes) {
			UIs.CloseUI<UICheckBox>();
			return;
		}
        List<TryItemData> items;
        if (!Singleton<Bag>.Inst.Get_TryBagList(31091, 1, out items)) {
            UIs.AddCenterMessage(Text.Get(50119));
			return;
		}
		Singleton<Item>.Inst.Send_UseItem((int)items[0].itemNum, (int)items[0].itemId, (int)items[0].bagIndex, (int)items[0].itemIndex, currentSelectCareer, (byte)1);
		UIs.CloseUI<UICheckBox>();

	}

	/// <summary>
	/// Closes this career window; a confirmation box opened from it is not closed here.
	/// </summary>
	public void NOButton_OnClick() {
		UIs.CloseUI<UISelectReincarnationCareer>();
	}
}
