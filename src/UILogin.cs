/*
 * Drives a login screen with two panels: one for credentials (account and password, a quick guest
 * login, Facebook and an SDK button) and one for choosing a server. UpdateUI switches between the
 * panels. The credential panel fills the ClientSocket server list with every known server. The
 * server panel picks one server, from the remembered account's history or at random from the
 * recommended ones, and puts only that server in the list. Each login button writes the account
 * kind, credentials and login kind into the shared Role singleton, then calls
 * ClientSocket.Connect. The server panel's login button changes only loginKind to Login and
 * connects again.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UILogin : UIController
{
	/// <summary>
	/// Holds the widget references of one cell in the recycled scroll grid. They are looked up once
	/// by child name, so each refresh only assigns values.
	/// </summary>
	private class ServerItem
	{
		public UIEventTrigger trigger_Server;

		public UILabel label_Name;

		public UISprite sprite_Career;

		public UILabel label_Level;

		public UISprite sprite_Full;

		public UISprite sprite_New;
	}

	public UITexture texture_BG;

	public UITexture texture_Logo;

	public GameObject login;

	public UIPopupList popupList_Account;

	public UISprite sprite_LoginKind;

	public UISprite sprite_ChooseAccount;

	public UISprite sprite_Quick;

	public UISprite sprite_Facebook;

	public UISprite sprite_Login;

	public UILabel Label_Quick;

	public UILabel Label_Facebook;

	public UILabel Label_Login;

	public UIInput input_Account;

	public UIInput input_Password;

	public UISprite sprite_SDKLogin;

	public GameObject sdkTencentLogin;

	public UILabel label_SDKLogin;

	public UILabel label_Warning;

	public UILabel label_WarningForCNTop;

	public UILabel label_WarningForCNDown;

	public UISprite sprite_SwitchAccount;

	public UISprite sprite_UniWebViewBG;

	public UILabel label_WarningForTencent;

	/// <summary>
	/// Static, so every UILogin instance shares it. It is keyed by server address, and a server's
	/// career icon and level are shown only when its address is present here.
	/// </summary>
	public static Dictionary<string, ServerAccountData> serverAccountData = new Dictionary<string, ServerAccountData>();

	public GameObject serverList;

	public UILabel label_Choosed;

	public UILabel label_ChoosedBtn;

	public UILabel label_LoginBtn;

	/// <summary>
	/// These four arrays back the two "last server" slots. UpdateServerList loops over i = 0 and 1,
	/// so each array needs at least two filled entries.
	/// </summary>
	public UIEventTrigger[] trigger_LastServer = new UIEventTrigger[2];

	public UILabel[] label_LastServerName = new UILabel[2];

	public UISprite[] sprite_LastServerCareer = new UISprite[2];

	public UILabel[] label_LastServerLevel = new UILabel[2];

	public UISprite sprite_ServerBG;

	public UIScrollView scrollView_Server;

	public UIScrollController scrollController;

	/// <summary>
	/// Sized and filled in ScrollController_OnInit, then indexed by [lineIndex, itemIndex] in
	/// ScrollController_OnUpdate.
	/// </summary>
	private UILogin.ServerItem[,] serverItems;

	private AccountData currentAccount;

	/// <summary>
	/// Zero means no server is chosen yet. UpdateChoosed replaces any id that is not a key in
	/// serverData.
	/// </summary>
	private ushort currentServer;

	private bool firstClick = true;

	/// <summary>
	/// Builds one ServerItem per pooled GameObject, keeping the grid's two dimensions. If an item
	/// lacks any of the named children, FindChild returns null and the GetComponent call on that
	/// line fails.
	/// </summary>
	private void ScrollController_OnInit(GameObject[,] items)
	{
		this.serverItems = new UILogin.ServerItem[items.GetLength(0), items.GetLength(1)];
		for (int i = 0; i < items.GetLength(0); i++)
		{
			for (int j = 0; j < items.GetLength(1); j++)
			{
				this.serverItems[i, j] = new UILogin.ServerItem();
				this.serverItems[i, j].trigger_Server = items[i, j].transform.FindChild("Sprite_BG").GetComponent<UIEventTrigger>();
				this.serverItems[i, j].label_Name = items[i, j].transform.FindChild("Label_Name").GetComponent<UILabel>();
				this.serverItems[i, j].sprite_Career = items[i, j].transform.FindChild("Sprite_Career").GetComponent<UISprite>();
				this.serverItems[i, j].label_Level = items[i, j].transform.FindChild("Label_Level").GetComponent<UILabel>();
				this.serverItems[i, j].sprite_Full = items[i, j].transform.FindChild("Sprite_Full").GetComponent<UISprite>();
				this.serverItems[i, j].sprite_New = items[i, j].transform.FindChild("Sprite_New").GetComponent<UISprite>();
			}
		}
	}

	private bool ScrollController_OnUpdate(int dataIndex, int lineIndex, int itemIndex, Vector3 itemPosition)
	{
		// Grid indices start at 0 and serverData is read one key higher. Data index 0 shows server
		// key 1, and index 4 shows key 5.
		dataIndex++;
		ServerData serverData;
		// Returns false without touching the cell when there is no server table or no server with
		// that key.
		if (Singleton<Data>.Inst.serverData == null || !Singleton<Data>.Inst.serverData.TryGetValue(dataIndex, out serverData))
		{
			return false;
		}
		// The server Id is stored on the trigger so Server_OnClick can read it back. That handler
		// accepts it only when it is boxed as a ushort.
		this.serverItems[lineIndex, itemIndex].trigger_Server.triggerInfo = serverData.Id;
		this.serverItems[lineIndex, itemIndex].label_Name.text = serverData.name;
		// Career icon and level are shown only for servers whose address is in serverAccountData.
		// Otherwise their sprite name and text are emptied.
		this.serverItems[lineIndex, itemIndex].sprite_Career.gameObject.SetActive(UILogin.serverAccountData.ContainsKey(serverData.address));
		this.serverItems[lineIndex, itemIndex].sprite_Career.atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
		this.serverItems[lineIndex, itemIndex].sprite_Career.spriteName = ((!UILogin.serverAccountData.ContainsKey(serverData.address)) ? string.Empty : global::Function.GetCareerPicture(UILogin.serverAccountData[serverData.address].career));
		this.serverItems[lineIndex, itemIndex].label_Level.gameObject.SetActive(UILogin.serverAccountData.ContainsKey(serverData.address));
		this.serverItems[lineIndex, itemIndex].label_Level.text = ((!UILogin.serverAccountData.ContainsKey(serverData.address)) ? string.Empty : ("LV." + UILogin.serverAccountData[serverData.address].level.ToString()));
		this.serverItems[lineIndex, itemIndex].sprite_Full.gameObject.SetActive(serverData.isHot);
		this.serverItems[lineIndex, itemIndex].sprite_New.gameObject.SetActive(serverData.isNew);
		return true;
	}

	protected override void OnLoadComplete()
	{
		// The handlers are set before Initialize so they are in place for it.
		// ScrollController_OnUpdate indexes serverItems, which only ScrollController_OnInit
		// creates.
		this.scrollController.OnInitializeEnd = new DragItemControllerInitEnd(this.ScrollController_OnInit);
		this.scrollController.OnItemUpdate = new DragItemUpdateProc(this.ScrollController_OnUpdate);
		this.scrollController.Initialize();
		// Deleting an entry in the account popup removes the saved account and rebuilds the list
		// through Account_OnDelete.
		this.popupList_Account.onDelete = new UIPopupList.DeleteCallback(this.Account_OnDelete);
		this.label_WarningForCNTop.gameObject.SetActive(false);
		this.label_WarningForCNDown.gameObject.SetActive(false);
	}

	protected override void OnOpenUI(bool callByPrevius, params object[] paramList)
	{
		UIs.CloseUI<UIContract>(new object[0]);
		Audio.PlayMusic(10001, 0f);
		TextureManager.ResourcesLoad("LoginTexture/HEPLodingBG", this.texture_BG);
		TextureManager.ResourcesLoad("LoginTexture/logo_light", this.texture_Logo);
		this.UpdateWarning();
		// A first parameter, when present, must be a bool, or the cast throws. True opens the
		// credential panel; false or no parameter opens the server panel.
		this.UpdateUI((paramList.Length >= 1 && (bool)paramList[0]) ? true : false);
		this.sprite_UniWebViewBG.gameObject.SetActive(false);
		base.OnOpenUI(callByPrevius, paramList);
	}

	protected override bool OnCloseUI(params object[] paramList)
	{
		// Drops the background and logo textures that OnOpenUI loads each time the screen opens.
		this.texture_BG.mainTexture = null;
		this.texture_Logo.mainTexture = null;
		return base.OnCloseUI(paramList);
	}

	private void UpdateWarning()
	{
		this.label_Warning.text = string.Empty;
		this.label_WarningForCNTop.text = string.Empty;
		this.label_WarningForCNDown.text = string.Empty;
		this.label_WarningForTencent.text = string.Empty;
	}

	/// <summary>
	/// The Unity object check skips both SDK widgets when sprite_SDKLogin is not assigned.
	/// sdkTencentLogin is touched only inside that check.
	/// </summary>
	public void UpdateUI(bool isLogin = false)
	{
		this.login.SetActive(isLogin);
		if (this.sprite_SDKLogin)
		{
			this.sprite_SDKLogin.gameObject.SetActive(isLogin);
			this.sdkTencentLogin.gameObject.SetActive(false);
		}
		this.serverList.SetActive(!isLogin);
		if (isLogin)
		{
			// Clears the socket's server list and adds every known server, so a login from this
			// panel is not tied to one server.
			MonoSingleton<ClientSocket>.Inst.Reset(true);
			if (Singleton<Data>.Inst.serverData != null)
			{
				foreach (ServerData current in Singleton<Data>.Inst.serverData.Values)
				{
					MonoSingleton<ClientSocket>.Inst.serverList.Add(current);
				}
			}
			this.NormalLogin();
			this.sprite_SwitchAccount.gameObject.SetActive(false);
		}
		else
		{
			// Takes the first saved account that matches Role.loginAccount, then the first id in
			// its history that is still in serverData. For history [7, 3] with only server 3
			// present, currentServer becomes 3. If nothing matches, it stays 0 and UpdateChoosed
			// picks a fallback.
			this.currentAccount = null;
			this.currentServer = 0;
			for (int i = 0; i < Singleton<Setting>.Inst.accounts.Count; i++)
			{
				if (Singleton<Setting>.Inst.accounts[i].account == Singleton<Role>.Inst.loginAccount)
				{
					this.currentAccount = Singleton<Setting>.Inst.accounts[i];
					for (int j = 0; j < this.currentAccount.serverList.Count; j++)
					{
						if (Singleton<Data>.Inst.serverData.ContainsKey((int)this.currentAccount.serverList[j]))
						{
							this.currentServer = this.currentAccount.serverList[j];
							break;
						}
					}
					break;
				}
			}
			this.UpdateChoosed();
			this.UpdateServerList();
			this.sprite_ServerBG.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the SDK button, logs out of Facebook and rebuilds the account popup.
	/// </summary>
	private void NormalLogin()
	{
		if (this.sprite_SDKLogin)
		{
			this.sprite_SDKLogin.gameObject.SetActive(false);
		}
		Singleton<FBs>.Inst.Logout();
		this.UpdateAccount();
	}

	private void SDKLogin()
	{
		this.login.SetActive(false);
		this.label_SDKLogin.text = Text.Get(856u);
		Singleton<SDKManger>.Inst.Login();
	}

	public void SDKQQLogin()
	{
		Singleton<SDKManger>.Inst.CN_TENCENTQQLogin();
	}

	public void SDKWXLogin()
	{
		Singleton<SDKManger>.Inst.CN_TENCENTWXLogin();
	}

	private void UpdateAccount()
	{
		this.sprite_ChooseAccount.gameObject.SetActive(Singleton<Setting>.Inst.accounts.Count > 0);
		this.popupList_Account.Clear();
		for (int i = 0; i < Singleton<Setting>.Inst.accounts.Count; i++)
		{
			this.popupList_Account.AddItem(Singleton<Setting>.Inst.accounts[i].account, Singleton<Setting>.Inst.accounts[i]);
			// The value is set on every pass, so the last saved account ends up selected.
			this.popupList_Account.value = Singleton<Setting>.Inst.accounts[i].account;
		}
		// With saved accounts, the quick button is hidden and Login and Facebook sit at x 90 and
		// -90. Without any, the quick button shows and they move to x 0 and -175.
		if (Singleton<Setting>.Inst.accounts.Count > 0)
		{
			this.sprite_Quick.gameObject.SetActive(false);
			this.sprite_Login.transform.localPosition = new Vector3(90f, -190f, 0f);
			this.sprite_Facebook.transform.localPosition = new Vector3(-90f, -190f, 0f);
		}
		else
		{
			this.sprite_Quick.gameObject.SetActive(true);
			this.sprite_Login.transform.localPosition = new Vector3(0f, -190f, 0f);
			this.sprite_Facebook.transform.localPosition = new Vector3(-175f, -190f, 0f);
		}
		// Default text goes in only when the label is empty, so existing text is kept.
		if (string.IsNullOrEmpty(this.input_Account.label.text))
		{
			this.input_Account.label.text = Text.Get(884u);
		}
		if (string.IsNullOrEmpty(this.input_Password.label.text))
		{
			this.input_Password.label.text = Text.Get(885u);
		}
		this.Label_Quick.text = Text.Get(857u);
		this.Label_Quick.fontSize = 24;
		this.Label_Facebook.text = Text.Get(858u);
		this.Label_Login.text = Text.Get(856u);
	}

	/// <summary>
	/// Copies the chosen account's name and password into the inputs and sets its login icon. It
	/// does nothing when no popup is current or its data is not an AccountData.
	/// </summary>
	public void Account_OnChange()
	{
		if (UIPopupList.current == null)
		{
			return;
		}
		if (UIPopupList.current.data == null)
		{
			return;
		}
		if (!(UIPopupList.current.data is AccountData))
		{
			return;
		}
		AccountData accountData = (AccountData)UIPopupList.current.data;
		this.input_Account.value = accountData.account;
		this.input_Password.value = accountData.password;
		this.sprite_LoginKind.spriteName = accountData.GetLoginPicture();
	}

	/// <summary>
	/// The account is removed from Setting first, so the rebuilt popup no longer lists it.
	/// </summary>
	public void Account_OnDelete(string value)
	{
		Singleton<Setting>.Inst.RemoveAccount(value);
		this.UpdateAccount();
	}

	/// <summary>
	/// Editing the account name resets the login icon and clears the password, so a password filled
	/// from a chosen account does not stay paired with a typed name.
	/// </summary>
	public void InputAccount_OnChange()
	{
		this.sprite_LoginKind.spriteName = "login_icon07";
		this.input_Password.value = string.Empty;
	}

	public void Login_OnClick()
	{
		// Checks run in order and stop at the first failure with a message: empty account, account
		// under 4 characters, then a password that fails TextChecker with the word-character
		// pattern and bounds 6 and 20.
		if (string.IsNullOrEmpty(this.input_Account.value))
		{
			UIs.AddCenterMessage(Text.Get(50768u));
			return;
		}
		if (this.input_Account.value.Length < 4)
		{
			UIs.AddCenterMessage(Text.Get(892u));
			return;
		}
		if (!TextChecker.Check(this.input_Password.value, "^\\w*$", 6, 20))
		{
			UIs.AddCenterMessage(Text.Get(876u));
			return;
		}
		Singleton<Role>.Inst.accountKind = EAccount.Normal;
		// The account is lowercased and the password is stored as typed. "Player1" is saved as
		// "player1".
		Singleton<Role>.Inst.loginAccount = this.input_Account.value.ToLower();
		Singleton<Role>.Inst.loginPassword = this.input_Password.value;
		Singleton<Role>.Inst.loginKind = ELogin.ServerList;
		Singleton<Role>.Inst.loginCheckCode = 0u;
		MonoSingleton<ClientSocket>.Inst.Connect(true);
	}

	public void Quick_OnClick()
	{
		// A guest login sends empty account and password, marked with the Temp kind.
		Singleton<Role>.Inst.accountKind = EAccount.Temp;
		Singleton<Role>.Inst.loginAccount = string.Empty;
		Singleton<Role>.Inst.loginPassword = string.Empty;
		Singleton<Role>.Inst.loginKind = ELogin.ServerList;
		Singleton<Role>.Inst.loginCheckCode = 0u;
		MonoSingleton<ClientSocket>.Inst.Connect(true);
	}

	public void Facebook_OnClick()
	{
		Singleton<FBs>.Inst.Login(new FBs.FBCallback(this.FBLoginCallback));
	}

	private void FBLoginCallback(bool result)
	{
		// A failed Facebook login leaves Role unchanged and does not connect. On success, the
		// Facebook user id and access token serve as account and password.
		if (!result)
		{
			return;
		}
		Singleton<Role>.Inst.accountKind = EAccount.Facebook;
		Singleton<Role>.Inst.loginAccount = Singleton<FBs>.Inst.UserId;
		Singleton<Role>.Inst.loginPassword = Singleton<FBs>.Inst.AccessToken;
		Singleton<Role>.Inst.loginKind = ELogin.ServerList;
		Singleton<Role>.Inst.loginCheckCode = 0u;
		MonoSingleton<ClientSocket>.Inst.Connect(true);
	}

	public void SDKLogin_OnClick()
	{
		this.SDKLogin();
	}

	private void UpdateChoosed()
	{
		// When the current id is missing, the loop assigns every key in turn, so currentServer
		// ends on the last one enumerated. Among the recommended servers, one is then drawn with
		// Random.Range(0, Count), whose upper bound is exclusive. With keys 1, 2, 3 and only 2
		// recommended, the result is 2. With none recommended, it is the last key enumerated.
		if (!Singleton<Data>.Inst.serverData.ContainsKey((int)this.currentServer))
		{
			List<ushort> list = new List<ushort>();
			foreach (int key in Singleton<Data>.Inst.serverData.Keys)
			{
				ushort current = (ushort)key;
				this.currentServer = current;
				if (Singleton<Data>.Inst.serverData[(int)current].isRecommend)
				{
					list.Add(current);
				}
			}
			if (list.Count > 0)
			{
				this.currentServer = list[UnityEngine.Random.Range(0, list.Count)];
			}
		}
		// Reached with a missing id only when serverData is empty. The labels and the socket list
		// are then left as they were.
		if (!Singleton<Data>.Inst.serverData.ContainsKey((int)this.currentServer))
		{
			return;
		}
		this.label_Choosed.text = Singleton<Data>.Inst.serverData[(int)this.currentServer].name;
		// The socket list is reset to hold only the chosen server, so ServerListLogin_OnClick
		// connects to it.
		MonoSingleton<ClientSocket>.Inst.Reset(true);
		MonoSingleton<ClientSocket>.Inst.serverList.Add(Singleton<Data>.Inst.serverData[(int)this.currentServer]);
		this.label_ChoosedBtn.text = Text.Get(887u);
		this.label_LoginBtn.text = Text.Get(859u);
	}

	private void UpdateServerList()
	{
		// Fills the two quick slots from the first two entries of the current account's server
		// history. Slots without a known server are blanked.
		for (int i = 0; i < 2; i++)
		{
			ServerData serverData;
			if (this.currentAccount != null && i < this.currentAccount.serverList.Count && Singleton<Data>.Inst.serverData.TryGetValue((int)this.currentAccount.serverList[i], out serverData))
			{
				this.trigger_LastServer[i].triggerInfo = serverData.Id;
				this.label_LastServerName[i].text = serverData.name;
				this.sprite_LastServerCareer[i].gameObject.SetActive(UILogin.serverAccountData.ContainsKey(serverData.address));
				this.sprite_LastServerCareer[i].atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
				this.sprite_LastServerCareer[i].spriteName = ((!UILogin.serverAccountData.ContainsKey(serverData.address)) ? string.Empty : global::Function.GetCareerPicture(UILogin.serverAccountData[serverData.address].career));
				this.label_LastServerLevel[i].gameObject.SetActive(UILogin.serverAccountData.ContainsKey(serverData.address));
				this.label_LastServerLevel[i].text = ((!UILogin.serverAccountData.ContainsKey(serverData.address)) ? string.Empty : ("LV " + UILogin.serverAccountData[serverData.address].level.ToString()));
			}
			else
			{
				// A blank slot carries a boxed ushort 0. That passes the type check in
				// Server_OnClick but is rejected unless serverData has key 0.
				this.trigger_LastServer[i].triggerInfo = (ushort)0;
				this.label_LastServerName[i].text = string.Empty;
				this.sprite_LastServerCareer[i].gameObject.SetActive(false);
				this.sprite_LastServerCareer[i].atlas = UIs.GetAtlas(UIs.EAtlas.Achievement);
				this.sprite_LastServerCareer[i].spriteName = string.Empty;
				this.label_LastServerLevel[i].gameObject.SetActive(false);
				this.label_LastServerLevel[i].text = string.Empty;
			}
		}
		// Refreshes the grid from its first item and scrolls the view back to its start.
		this.scrollController.UpdateTo(0, 0);
		this.scrollView_Server.ResetPosition();
	}

	public void Choose_OnClick()
	{
		this.sprite_ServerBG.gameObject.SetActive(true);
	}

	/// <summary>
	/// Shared by grid cells and the two last-server slots. It checks that the clicked trigger
	/// carries a ushort id found in serverData, makes it the current server and closes the
	/// selection panel.
	/// </summary>
	public void Server_OnClick()
	{
		if (UIEventTrigger.current == null)
		{
			return;
		}
		if (UIEventTrigger.current.triggerInfo == null)
		{
			return;
		}
		if (!(UIEventTrigger.current.triggerInfo is ushort))
		{
			return;
		}
		if (!Singleton<Data>.Inst.serverData.ContainsKey((int)((ushort)UIEventTrigger.current.triggerInfo)))
		{
			return;
		}
		this.currentServer = (ushort)UIEventTrigger.current.triggerInfo;
		this.UpdateChoosed();
		this.sprite_ServerBG.gameObject.SetActive(false);
	}

	public void ServerListLogin_OnClick()
	{
		// Keeps the account kind and credentials set by the earlier login step and changes only
		// the login kind before connecting again.
		Singleton<Role>.Inst.loginKind = ELogin.Login;
		Singleton<Role>.Inst.loginCheckCode = 0u;
		MonoSingleton<ClientSocket>.Inst.Connect(true);
	}

	public void SwitchAccount_OnClick()
	{
	}

	/// <summary>
	/// Opens the address through Application.OpenURL, then shows the web view background, which
	/// OnOpenUI hides again the next time the screen opens.
	/// </summary>
	private void LoadUrl(string url, bool open = true)
	{
		Application.OpenURL(url);
		this.sprite_UniWebViewBG.gameObject.SetActive(true);
	}

	public void Close_OnClick()
	{
	}
}
