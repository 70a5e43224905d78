/*
 * Shows a generic box whose parameters are read by position: title, content, picture name,
 * background sprite, icon sprite and a button callback. Any missing parameter becomes empty or
 * null. The picture loads asynchronously and is applied by BaseCallBack.
 */
using UnityEngine;

internal class UIImageBox : UIController
{
	public delegate void ImageButtonCallBack();

	public UILabel label_Title;

	public UITexture texture_Image;

	public UILabel label_Content;

	public GameObject ImageButton;

	public UISprite sprite_Back;

	public UISprite sprite_Icon;

	private string sprite_Name = string.Empty;

	private UIImageBox.ImageButtonCallBack callBack;

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		this.label_Content.emojiAtlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
		this.label_Title.text = ((paramList.Length < 1) ? string.Empty : ((string)paramList[0]));
		// The title object is hidden when no title text was passed.
		this.label_Title.gameObject.SetActive(this.label_Title.text != string.Empty);
		this.label_Content.text = ((paramList.Length < 2) ? string.Empty : ((string)paramList[1]));
		string pictureName = (paramList.Length < 3) ? string.Empty : ((string)paramList[2]);
		TextureManager.Load(pictureName, new TextureManager.LoadEndCallback(this.BaseCallBack), null);
		this.sprite_Name = ((paramList.Length < 4) ? string.Empty : ((string)paramList[3]));
		this.ImageButton.gameObject.SetActive(string.IsNullOrEmpty(this.sprite_Name));
		this.sprite_Back.atlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
		this.sprite_Back.spriteName = this.sprite_Name;
		this.sprite_Back.gameObject.SetActive(this.sprite_Name != string.Empty);
		// This later call decides the image button's visibility: the button shows only when an
		// icon parameter exists.
		this.ImageButton.SetActive(paramList.Length >= 5);
		// sprite_Name is reused here, now holding the icon sprite instead of the background
		// sprite.
		this.sprite_Name = ((paramList.Length < 5) ? string.Empty : ((string)paramList[4]));
		this.sprite_Icon.atlas = UIs.GetAtlas(UIs.EAtlas.Emoji);
		this.sprite_Icon.spriteName = this.sprite_Name;
		this.callBack = ((paramList.Length < 6) ? null : ((UIImageBox.ImageButtonCallBack)paramList[5]));
		base.OnOpenUI(callByPrevius, paramList);
	}

	private void BaseCallBack(Texture texture, object parameter)
	{
		// A failed load keeps the previous texture instead of clearing it.
		if (texture == null)
		{
			return;
		}
		this.texture_Image.mainTexture = texture;
	}

	public void ImageButton_OnClick()
	{
		if (this.callBack != null)
		{
			this.callBack();
		}
	}

	public void Close_OnClick()
	{
		UIs.CloseUI<UIImageBox>(new object[0]);
	}
}
