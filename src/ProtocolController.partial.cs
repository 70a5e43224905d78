public partial class ProtocolController
{
#region Protocol of [011 - Mission]
	#region Event of [022 - RemoveMission]
	/// <summary>
	/// 移除任務
	/// </summary>
	public void Protocol_011_022 (Packet packet)
	{
        // Arguments are evaluated left to right, so the packet must carry the mission kind first,
        // read with EMission.None handed to Get, and then one byte; both go straight to
        // RemoveMission.
        Singleton<Mission>.Inst.RemoveMission(
			packet.Get<EMission>(EMission.None),
			packet.Get<byte> ());
	}
	#endregion
	#region Event of [023 - SetMissionCount]
	/// <summary>
	/// 設置任務次數
	/// </summary>
	public void Protocol_011_023 (Packet packet)
	{
        // Same wire layout as Protocol_011_022: the mission kind is read first, then one byte, and
        // both are passed unchanged to SetMissionCount.
        Singleton<Mission>.Inst.SetMissionCount(
			packet.Get<EMission>(EMission.None),
			packet.Get<byte> ());
	}
	#endregion
	#region Event of [024 - SetLastMainMissionId]
	/// <summary>
	/// 設定最後完成的主線任務ID
	/// </summary>
	public void Protocol_011_024 (Packet packet)
	{
		// 最後一個主線任務ID
		Singleton<Mission>.Inst.lastMainMissionId = packet.Get<ushort> ();
		// 功能開放
		Singleton<Role>.Inst.UpdateRestrictedFunctionUI (EFunctionUICondition.MainMissionId);
	}
	#endregion
	#region Event of [025 - UpdateEventFlag]
	/// <summary>
	/// 更新EventFlag
	/// </summary>
	public void Protocol_011_025 (Packet packet)
	{
		// 是否為日常任務
		if (packet.Get<bool> ()) {
			// 更新日常EventFlag
			Singleton<Mission>.Inst.eventDailyFlag = packet.GetBytes (26);
		} else {
			// 更新永久EventFlag
			Singleton<Mission>.Inst.eventForeverFlag = packet.GetBytes (73);
		}
		
		// 刷新 UI
		var ui = UIs.GetUI<UIMission> ();
		// The bool read first picks which flag array is overwritten: true replaces the daily flags
		// with the next 26 bytes, false replaces the permanent flags with the next 73, so the
		// whole array is swapped rather than merged. The panel redraws only when it exists and is
		// visible, but the achievement check below runs in every case.
		if (ui && ui.isVisible)
			ui.UpdateUI (false, false);
		
		// 達成成就
		Singleton<Achievement>.Inst.CheckDone (EAchievement.EventFlag, null);
	}
	#endregion
	#region Event of [026 - UpdatedTownId]
	/// <summary>
	/// 已更新城鎮編號
	/// </summary>
	public void Protocol_011_026 (Packet packet)
	{
		// The town byte simply overwrites lastTownId; nothing is refreshed here.
		Singleton<Mission>.Inst.lastTownId = packet.Get<byte> ();
	}
	#endregion
#endregion
#region Protocol of [012 - Social]
	#region Event of [001 - GetMailResult]
	/// <summary>
	/// 取得背包郵件結果
	/// </summary>
	public void Protocol_012_001 (Packet packet)
	{
		// 重置背包郵件
        Singleton<Social>.Inst.ResetMail (EMail.Package);
		
		// Package mail was reset just above, so this count describes the whole new list rather
		// than a change; a count of 0 leaves the list empty and only the panel refresh runs.
		byte count = packet.Get<byte> ();
		// Each entry is parsed field by field in wire order (key, mail id, state flag, sender
		// kind, title, six time bytes), so reordering any read misaligns every later field and
		// every later mail.
		for (int i = 0; i < count; i ++) {
			// mailKey is the slot the mail is stored under; the last argument given to SetMail
			// below is true only for the final entry, e.g. a count of 3 gives false, false, true.
			byte mailKey = packet.Get<byte> ();
			MailSaveData mailSaveData = new MailSaveData ();
			mailSaveData.mailId = packet.Get<uint> ();
			mailSaveData.stateFlag = packet.Get<byte> ();
			// 寄件人種類
			mailSaveData.senderKind = packet.Get<EMailSender> ();
			
			// 標題 - 用 mailId 判斷是字典 Key 或是字串 - 字串已經簡體中文轉換完畢
			uint mailTextId = packet.Get<uint> ();
			// A nonzero text id means the title is a text-table entry filled with the parameters
			// that follow: an id followed by parameterCount 2 reads two uints and passes both to
			// ParseMailContent. An id of 0 means the next field is the finished title string, and
			// no parameter count is sent.
			if (mailTextId > 0) {
				byte parameterCount = packet.Get<byte> ();
				uint[] parameters = new uint[parameterCount];
				for (int j = 0; j < parameters.Length; j ++)
					parameters[j] = packet.Get<uint> ();
				mailSaveData.title = Function.ParseMailContent (Text.Get (mailTextId), parameters);
			} else {
				mailSaveData.title = packet.Get<string> ();
			}
			
			// 發信時間
			mailSaveData.year = packet.Get<byte> ();
			// The send time arrives as six separate bytes starting with year just above; each is a
			// single byte, so year only holds 0 to 255.
			mailSaveData.month = packet.Get<byte> ();
			mailSaveData.day = packet.Get<byte> ();
			mailSaveData.hour = packet.Get<byte> ();
			mailSaveData.minute = packet.Get<byte> ();
			mailSaveData.second = packet.Get<byte> ();
			
			// 建立郵件標題
            Singleton<Social>.Inst.SetMail(EMail.Package, mailKey, mailSaveData, i + 1 == count);
		}
		
		// 更新社交面板
		UISocial social = UIs.GetUI<UISocial>();
		// The panel is redrawn only when it exists and is visible; otherwise the mail data is
		// stored with no redraw.
		if (social != null && social.isVisible)
			social.UpdateUI();
	}
	#endregion
	#region Event of [002 - ReadMailResult]
	/// <summary>
	/// 讀取郵件結果
	/// </summary>
	public void Protocol_012_002 (Packet packet)
	{
		// Only result 1 carries a mail body; result 0 and any other value read nothing further and
		// change nothing.
		byte result = packet.Get<byte> ();
		switch (result) {
		case 0:
			break;
		// 成功
		case 1:
		{
			byte mailKey = packet.Get<byte> ();
				
			// 郵件正文 - 用 mailId 判斷是字典 Key 或是字串 - 字串已經簡體中文轉換完畢
			string content = packet.Get<string> ();
			// The body comes in two parts: a plain string read just above, then a text-id encoded
			// body that follows the same id-or-string rule used for titles in Protocol_012_001.
			string mailContent = "";
			uint mailTextId = packet.Get<uint> ();
			// A nonzero id formats a text-table entry with the parameters that follow, and 0 means
			// a literal string follows. After the body a RewardData is always read, and an
			// ItemSaveData is read only when its bool flag is true; otherwise an empty
			// ItemSaveData is passed on.
			if (mailTextId > 0) {
				byte parameterCount = packet.Get<byte> ();
				uint[] parameters = new uint[parameterCount];
				for (int i = 0; i < parameters.Length; i ++)
					parameters[i] = packet.Get<uint> ();
				mailContent = Function.ParseMailContent (Text.Get (mailTextId), parameters);
			} else {
				mailContent = packet.Get<string> ();
			}
			
			// 獎勵資料
			RewardData reward = packet.Get<RewardData> ();
			
			// 物品資料
			ItemSaveData item = packet.Get<bool> () ? packet.Get<ItemSaveData> () : new ItemSaveData ();
			
			// 郵件內容
            Singleton<Social>.Inst.SetMailContent(EMail.Package, mailKey, content, mailContent, reward, item);
		}
			break;
		}
	}
	#endregion
	#region Event of [003 - AcceptMailResult]
	/// <summary>
	/// 收取郵件結果
	/// </summary>
	public void Protocol_012_003 (Packet packet)
	{
		// Unlike the read result, 0 means success here. Success reads a ushort reward count: a
		// nonzero count shows one center message, zero shows another, and the reward box opens in
		// both cases, with an empty array when the count is 0.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
		{
			ushort count = packet.Get<ushort> ();
				
			// 公告文字
			if (count > 0)
				UIs.AddCenterMessage (Text.Get (50326));
			else
				UIs.AddCenterMessage (Text.Get (50327));
				
			// 道具獎勵
			RewardData[] rewards = new RewardData[count];
			for (int i = 0; i < count; i ++) {
				// Each slot's still-unset element is handed to Get, and the returned reward
				// overwrites it.
				rewards[i] = packet.Get<RewardData> (rewards[i]);
			}
				
			// 開啟獎品介面
			UIs.OpenUI<UIGetItemBox> (Text.Get (623), string.Empty, rewards, true);
		}
			break;
				
		// 失敗
		case 1:
				
			// Failure shows nothing and reads no further.
			break;
				
		// 缺少位置收取郵件
		case 2:
			
			// When there is no room to take the mail, the bag check is opened instead of a
			// message.
			Singleton<Bag>.Inst.OpenCheckBag ();
			
			break;
				
		// 目前只有 10 的俸獎信這個情況
		// 給定時間內，角色領多次
		case 3:

					// Result 3 shows a single center message and reads nothing more.
					UIs.AddCenterMessage(Text.Get(52241));

			break;
		}
	}
	#endregion
	#region Event of [004 - AcceptAllMailResult]
	/// <summary>
	/// 全部收取郵件結果
	/// </summary>
	public void Protocol_012_004 (Packet packet)
	{
		// The result and the count are both read up front whatever the result is. A message
		// appears only when the count is above 0 and the result is 1 or 2, so a count of 0 shows
		// nothing.
		byte result = packet.Get<byte> ();
		
		byte count = packet.Get<byte> ();
		// 公告文字
		if (count > 0) {
			switch (result) {
			// 成功
			case 1:
				UIs.AddCenterMessage (Text.Get (50326));
				break;
				
				// 郵件已清空
			case 2:
				UIs.AddCenterMessage (Text.Get (50327));
				break;
			}
		}

		// Each returned key has SetMail called with null data; the final-entry flag is true only
		// on the last key.
		for (int i = 0; i < count; i ++) {
			byte mailKey = packet.Get<byte> ();
			
			// 建立郵件標題
            Singleton<Social>.Inst.SetMail(EMail.Package, mailKey, null, i + 1 == count);
		}
		
		// 更新社交面板
		UISocial social = UIs.GetUI<UISocial>();
		if (social != null && social.isVisible)
			social.UpdateUI();
	}
	#endregion
	#region Event of [005 - DelMailResult]
	/// <summary>
	/// 刪除個人信件結果
	/// </summary>
	public void Protocol_012_005 (Packet packet)
	{
		// The packet carries a full mail record in the same layout as one entry of
		// Protocol_012_001, and it is stored under this key with the final-entry flag set to true.
		byte key = packet.Get<byte> ();
		
		MailSaveData mailSaveData = new MailSaveData ();
		mailSaveData.mailId = packet.Get<uint> ();
		mailSaveData.stateFlag = packet.Get<byte> ();
		// 寄件人種類
		mailSaveData.senderKind = packet.Get<EMailSender> ();
		
		// 標題 - 用 mailId 判斷是字典 Key 或是字串 - 字串已經簡體中文轉換完畢
		uint mailTextId = packet.Get<uint> ();
		// Same id-or-string rule as the package mail title: a nonzero id reads a parameter count
		// and that many uints, and 0 reads the title string.
		if (mailTextId > 0) {
			byte parameterCount = packet.Get<byte> ();
			uint[] parameters = new uint[parameterCount];
			for (int i = 0; i < parameters.Length; i ++)
				parameters[i] = packet.Get<uint> ();
			mailSaveData.title = Function.ParseMailContent (Text.Get (mailTextId), parameters);
		} else {
			mailSaveData.title = packet.Get<string> ();
		}
		
		// 發信時間
		mailSaveData.year = packet.Get<byte> ();
		// The remaining send-time bytes follow year in fixed order: month, day, hour, minute,
		// second.
		mailSaveData.month = packet.Get<byte> ();
		mailSaveData.day = packet.Get<byte> ();
		mailSaveData.hour = packet.Get<byte> ();
		mailSaveData.minute = packet.Get<byte> ();
		mailSaveData.second = packet.Get<byte> ();
		
		// 建立郵件標題
        Singleton<Social>.Inst.SetMail(EMail.Package, key, mailSaveData, true);
		
		// 更新社交面板
		UISocial social = UIs.GetUI<UISocial>();
		if (social != null && social.isVisible)
			social.UpdateUI();
	}
	#endregion
	#region Event of [006 - DelAllMailTypeMailResult]
	/// <summary>
	/// 刪除所有個人信件結果
	/// </summary>
	public void Protocol_012_006 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		D.Log (result);
		// Result 1 shows one message and refreshes a visible panel; every other value shows a
		// different message with no refresh.
		switch (result) {
		// 成功
		// 清空此分類所有郵件
		case 1:
			// 公告文字
			UIs.AddCenterMessage (Text.Get (50328));
			
			// 更新社交面板
			UISocial social = UIs.GetUI<UISocial>();
			if (social != null && social.isVisible)
				social.UpdateUI();
			break;
			
		// 郵件已清空
		default:
			UIs.AddCenterMessage (Text.Get (50323));
			break;
		}
	}
	#endregion
	#region Event of [011 - GetServerMailResult]
	/// <summary>
	/// 取得系統郵件結果
	/// </summary>
	public void Protocol_012_011 (Packet packet)
	{
		// 重置系統郵件
        Singleton<Social>.Inst.ResetMail(EMail.ServerMail);
		
		// System mail is reset first. Each entry is then a byte key followed by a whole
		// MailSaveData read in one Get call, unlike package mail, which Protocol_012_001 parses
		// field by field.
		byte count = packet.Get<byte> ();
		for (int i = 0; i < count; i ++) {
			byte mailKey = packet.Get<byte> ();
			MailSaveData data = packet.Get<MailSaveData> (new MailSaveData ());
			// 建立郵件標題
            Singleton<Social>.Inst.SetMail(EMail.ServerMail, mailKey, data, i + 1 == count);
		}
		
		// 更新社交面板
		UISocial social = UIs.GetUI<UISocial>();
		if (social != null && social.isVisible)
			social.UpdateUI();
	}
	#endregion
	#region Event of [012 - ReadServerMailResult]
	/// <summary>
	/// 讀取系統郵件結果
	/// </summary>
	public void Protocol_012_012 (Packet packet)
	{
		// On result 1 the key and two strings are read directly as arguments; C# evaluates them
		// left to right, so the wire order is key, then plain content, then mail content. Reward
		// and item are always empty for system mail, and result 0 or any other value reads nothing
		// more.
		byte result = packet.Get<byte> ();
		switch (result) {
		case 0:
			break;
			
		// 成功
		case 1:
			// 郵件內文
			Singleton<Social>.Inst.SetMailContent (EMail.ServerMail, packet.Get<byte> (), packet.Get<string> (), packet.Get<string> (), new RewardData (), new ItemSaveData ());
			break;
		}
	}
	#endregion
	#region Event of [013 - AcceptServerMailResult]
    /// <summary>
    /// 收取系統郵件結果
    /// </summary>
    public void Protocol_012_013(Packet packet)
    {
        // No result byte is sent: the count of keys comes first, each key's system mail gets null
        // data, and the final-entry flag is true only for the last key. The panel refresh runs
        // even when the count is 0.
        byte count = packet.Get<byte>();
        {
            for (int i = 0; i < count; i++)
            {
                Singleton<Social>.Inst.SetMail(EMail.ServerMail, packet.Get<byte>(), null, i + 1 == count);
            }
            
            // 更新社交面板
            UISocial social = UIs.GetUI<UISocial>();
            if (social != null && social.isVisible)
                social.UpdateUI();
        }
    }
	#endregion
	#region Event of [014 - AcceptAllServerMailResult]
	/// <summary>
	/// 收取全部系統郵件結果
	/// </summary>
	public void Protocol_012_014 (Packet packet)
	{
		// Here 0 is success, 3 means the bag is full, and every other value gets the empty-mail
		// message; only success refreshes the panel.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			// 公告文字
			UIs.AddCenterMessage (Text.Get (50328));
			
			// 更新社交面板
			UISocial social = UIs.GetUI<UISocial>();
			if (social != null && social.isVisible)
				social.UpdateUI();
			break;
			
		// 背包已滿
		case 3:
			UIs.AddCenterMessage (Text.Get (38990));
			break;
			
		// 郵件已清空 / 目前無郵件
		default:
			UIs.AddCenterMessage (Text.Get (50323));
			break;
		}
	}
	#endregion
	#region Event of [015 - UpdateServerMail]
	/// <summary>
	/// 更新系統郵件
	/// </summary>
	public void Protocol_012_015 (Packet packet)
	{
        // The key is read before the mail record because arguments are evaluated left to right;
        // the final-entry flag is always true since exactly one mail is sent.
        Singleton<Social>.Inst.SetMail(EMail.ServerMail, packet.Get<byte>(), packet.Get<MailSaveData>(new MailSaveData()), true);
		
		// 更新社交面板
		UISocial social = UIs.GetUI<UISocial>();
		if (social != null && social.isVisible)
			social.UpdateUI();
	}
	#endregion
#endregion
#region Protocol of [015 - Social]
	#region Event of [001 - CheckOtherPlayerPlayerResult]
	/// <summary>
	/// 查看其它玩家的玩家資料
	/// </summary>
	public void Protocol_015_001 (Packet packet)
	{
		// The packet is handed unread to the other-player view; if that UI does not exist, the
		// packet is dropped without being read.
		UICheckOtherPlayer ui = UIs.GetUI<UICheckOtherPlayer> ();
		if (ui != null)
			ui.SetRole (packet);
	}
	#endregion
	#region Event of [002 - AddFriendResult]
	/// <summary>
	/// 申請好友結果
	/// </summary>
	public void Protocol_015_002 (Packet packet)
	{
		// Only result 1 shows a message; result 0 and any other value are silent.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
			
		// 自已的id
		case 1:
			UIs.AddCenterMessage (Text.Get (675));
			break;
		}
	}
	#endregion
	#region Event of [003 - AcceptAddFriendResult]
	/// <summary>
	/// 接受申請好友結果
	/// </summary>
	public void Protocol_015_003 (Packet packet)
	{
		// Results 0 and 1 are silent, 2 and 3 each show their own center message, and other values
		// do nothing.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
				
		// 數量上限
		case 1:
			break;
			
		// 對方數量上限
		case 2:
			UIs.AddCenterMessage (Text.Get (50350));
			break;
			
		// 對方拒絕申請
		case 3:
			UIs.AddCenterMessage (Text.Get (50322));
			break;
		}
	}
	#endregion
	#region Event of [004 - RejectAddFriendResult]
	/// <summary>
	/// 拒絕申請好友結果
	/// </summary>
	public void Protocol_015_004 (Packet packet)
	{
		// Only result 2 shows a message; other values do nothing.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
			
		// 好友數量上限
		case 1:
			break;
			
		// 無此玩家申請
		case 2:
			UIs.AddCenterMessage (Text.Get (50338));
			break;
		}
	}
	#endregion
	#region Event of [005 - SetFriendListResult]
	/// <summary>
	/// 取得好友名單結果
	/// </summary>
	public void Protocol_015_005 (Packet packet)
	{
		// Each friend entry is a byte key, a FriendSaveData, then a ushort assist cooldown. The
		// key is used exactly as sent, with no one-based adjustment unlike blacklist and invite
		// keys, and the list is not cleared first, so each entry is set by its key.
		byte count = packet.Get<byte> ();
		for (int i = 0; i < count; i ++) {
			byte key = packet.Get<byte> ();
			FriendSaveData data = packet.Get<FriendSaveData> (new FriendSaveData ());
			ushort assistCD = packet.Get<ushort>();
			Singleton<Social>.Inst.SetFriend (key, data, assistCD);
		}
	}
	#endregion
	#region Event of [006 - SetBlackListResult]
	/// <summary>
	/// 取得黑名單名單結果
	/// </summary>
	public void Protocol_015_006 (Packet packet)
	{
		byte count = packet.Get<byte> ();
		for (int i = 0; i < count; i ++) {
			// Blacklist keys arrive one-based and are turned into zero-based slots: 3 becomes 2,
			// and a 0 would wrap to 255 through the byte cast.
			byte key = (byte)(packet.Get<byte> () - 1);
			FriendSaveData data = packet.Get<FriendSaveData> (new FriendSaveData ());
			Singleton<Social>.Inst.SetBlack (key, data);
		}
	}
	#endregion
	#region Event of [007 - SearchResult]
	/// <summary>
	/// 使用暱稱 / id 搜尋好友結果
	/// </summary>
	public void Protocol_015_007 (Packet packet)
	{
		// On success the found player is read and passed to the panel only if the panel is
		// visible; when it is hidden the player data is left unread. Any other result reads a name
		// string and formats it into text 610.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 1:
			UISocial social = UIs.GetUI<UISocial>();
			if (social != null && social.isVisible)
				social.SearchCallback (packet.Get<FriendSaveData> (new FriendSaveData ()));
			break;
			
		// 無法找到玩家 - 對應字串 610
		default:
			UIs.AddCenterMessage (string.Format (Text.Get (610), packet.Get<string> ()));
			break;
		}
	}
	#endregion
	#region Event of [008 - SetInviteListResult]
	/// <summary>
	/// 取得申請名單結果
	/// </summary>
	public void Protocol_015_008 (Packet packet)
	{
		byte count = packet.Get<byte> ();
		for (int i = 0; i < count; i ++) {
			// Invite keys also arrive one-based and are decremented. The key is read before the
			// FriendSaveData because of argument order, and true is passed for every entry.
			Singleton<Social>.Inst.SetInvite ((byte)(packet.Get<byte> () - 1), packet.Get<FriendSaveData> (new FriendSaveData ()), true);
		}
	}
	#endregion
	#region Event of [009 - GetFriendSupportListResult]
	public void Protocol_015_009 (Packet packet)
	{
		// The assistant list is cleared and then refilled, so it holds only this packet's entries;
		// a count of 0 leaves it empty.
		Singleton<Social>.Inst.assistants.Clear ();
		
		byte count = packet.Get<byte> ();
		for (int i = 0; i < count; i++)
		{
			Singleton<Social>.Inst.assistants.Add(packet.Get<FriendSaveData>(new FriendSaveData()));
		}
	}
	#endregion

	#region Event of [010 - GetFriendSupportCDResult]
	public void Protocol_015_010 (Packet packet)
	{
		// Argument order reads the byte first and the ushort cooldown second.
		Singleton<Social>.Inst.SetFriendAssistCD(packet.Get<byte>(), packet.Get<ushort>());
	}
	#endregion
	
	#region Event of [012 - SelectAssistantResult]
	/// <summary>
	/// 選擇助戰結果
	/// </summary>
	public void Protocol_015_012 (Packet packet)
	{
		// The result is read but no case acts on it, so every value is handled the same way.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
			
		// 無此位置
		case 1:
			break;
		}
	}
	#endregion
	#region Event of [016 - ClaimFriendAssistsRewardResult]
	/// <summary>
	/// 領取助戰獎勵結果
	/// </summary>
	public void Protocol_015_016 (Packet packet)
	{
		// The result is read but neither case does anything.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
			
		// 失敗
		case 1:
			break;
		}
	}
	#endregion
	#region Event of [017 - ReplaceAssistantResult]
	/// <summary>
	/// 更換成員結果
	/// </summary>
	public void Protocol_015_017 (Packet packet)
	{
		// The result is read but neither case does anything.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
			
		// 失敗
		case 1:
			break;
		}
	}
	#endregion
	#region Event of [021 - UpdateFriend]
	/// <summary>
	/// 更新好友資料
	/// </summary>
	public void Protocol_015_021 (Packet packet)
	{
		// The type is read before the key, and friend keys are used as sent. Type 0 deletes by
		// passing null, and type 1 reads a FriendSaveData; both pass a cooldown of 0 instead of
		// reading one. Other types read nothing more.
		byte type = packet.Get<byte> ();
		byte key = packet.Get<byte> ();
		switch (type) {
		// 刪除
		case 0:
            Singleton<Social>.Inst.SetFriend(key, null, 0);
			break;
			
		// 修改
		case 1:
            Singleton<Social>.Inst.SetFriend(key, packet.Get<FriendSaveData>(new FriendSaveData()), 0);
			break;
		}
	}
	#endregion
	#region Event of [022 - UpdateInvites]
	/// <summary>
	/// 更新申請資料
	/// </summary>
	public void Protocol_015_022 (Packet packet)
	{
		byte type = packet.Get<byte> ();
		// The invite key is decremented from one-based to zero-based before the type is checked,
		// so the decrement happens even for types that match no case.
		byte key = (byte)(packet.Get<byte> () - 1);
		switch (type) {
		// 刪除
		case 0:
            Singleton<Social>.Inst.SetInvite(key, null, true);
			break;
			
		// 修改
		case 1:
            Singleton<Social>.Inst.SetInvite(key, packet.Get<FriendSaveData>(new FriendSaveData()), true);
			break;
		}
	}
	#endregion
	#region Event of [023 - UpdateBlack]
	/// <summary>
	/// 更新黑名單資料
	/// </summary>
	public void Protocol_015_023 (Packet packet)
	{
		byte type = packet.Get<byte> ();
		// Same one-based key handling as the blacklist list: a key of 1 becomes slot 0.
		byte key = (byte)(packet.Get<byte> () - 1);
		switch (type) {
		// 刪除
		case 0:
			Singleton<Social>.Inst.SetBlack (key, null);
			break;
			
		// 修改
		case 1:
			Singleton<Social>.Inst.SetBlack (key, packet.Get<FriendSaveData> (new FriendSaveData ()));
			break;
		}
	}
	#endregion

    #region Event of [031 - GetFBFriendInviteInfoResult]
    public void Protocol_015_031(Packet packet)
    {
        UISocial ui = UIs.GetUI<UISocial>();
        // If the social UI does not exist, the method returns before reading, so neither count is
        // stored anywhere. Otherwise a byte reward count and then a ushort invited count are read
        // in that order, and the tab is switched only when the panel is visible.
        if (!ui) return;

        ui.fbGetRewardCount = packet.Get<byte>();
        ui.fbInvitedCount = packet.Get<ushort>();

        if (ui.isVisible)
            ui.SwitchTag(UISocial.EFunction.FBInvite);
    }
    #endregion
    #region Event of [032 - InviteFBFriendsResult]
    public void Protocol_015_032(Packet packet)
    {
        // Only result 1 reads the updated invited count, and it is left unread when the social UI
        // does not exist.
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 1:
                UISocial ui = UIs.GetUI<UISocial>();
                if (!ui) return;

                ui.fbInvitedCount = packet.Get<ushort>();

                if (ui.isVisible)
                    ui.UpdateFBInvite(true);
                break;
        }
    }
    #endregion
    #region Event of [033 - ClaimFBInviteFriendsRewardResult]
    public void Protocol_015_033(Packet packet)
    {
        // Only result 1 reads the new reward count byte; a missing social UI returns before
        // reading it.
        byte result = packet.Get<byte>();
        switch (result)
        {
            case 1:
                UISocial ui = UIs.GetUI<UISocial>();
                if (!ui) return;

                ui.fbGetRewardCount = packet.Get<byte>();

                if (ui.isVisible)
                    ui.UpdateFBInvite(true);
                break;
        }
    }
    #endregion
#endregion
#region Protocol of [016 - Market]
	#region Event of [001 - GetMarketGoodsResult]
	public void Protocol_016_001(Packet packet)
	{
		// Market packets are passed whole to Market, which does its own reading; this method and
		// the market handlers below read nothing themselves.
		Singleton<Market>.Inst.Protocol_RecGetMarketGoods(packet);
	}
	#endregion
	#region Event of [002 - UpdateMarketGoodsResult]
	public void Protocol_016_002(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecUpdateMarketGoods(packet);
	}
	#endregion
	#region Event of [003 - GetMyMarketGoodsResult]
	public void Protocol_016_003(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecMyGoods(packet);
	}
	#endregion
	#region Event of [004 - UpdateMyMarketGoodsResult]
	public void Protocol_016_004(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecUpdateMyGoods(packet);
	}
	#endregion
	#region Event of [005 - AddMyMarketGoodsResult]
	public void Protocol_016_005(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecAddMyGoods(packet);
	}
	#endregion
	#region Event of [006 - RemoveMyMarketGoodsResult]
	public void Protocol_016_006(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecRemoveMyGoods(packet);
	}
	#endregion
	#region Event of [007 - BuyMarketGoodsResult]
	public void Protocol_016_007(Packet packet)
	{
		Singleton<Market>.Inst.Protocol_RecBuyMarketGoods(packet);
	}
	#endregion
#endregion
#region Protocol of [017 - Achievement]
	#region Event of [001 - GetAchievementResult]
	/// <summary>
	/// 取得達成項目列表結果
	/// </summary>
	public void Protocol_017_001 (Packet packet)
	{
		// Only the count is read and logged; anything after it stays unread and no state changes.
		byte count = packet.Get<byte> ();
		D.Log (count);
	}
	#endregion
	#region Event of [002 - ClaimAchievementRewardResult]
	/// <summary>
	/// 領取成就獎勵結果
	/// </summary>
	public void Protocol_017_002 (Packet packet)
	{
		// Only result 1 acts, opening two reward boxes in order, each with its own title text and
		// both given the same packet by reference. All other results, default included, do
		// nothing.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 0:
			break;
		
		// 背包滿了
		case 1:
				UIGetItemBox.RecieveAndShowReward(EOpenUI.TownUI, Text.Get(52247), ref packet);
				UIGetItemBox.RecieveAndShowReward(EOpenUI.TownUI, Text.Get(807), ref packet);
			break;
		
		// 無此成就獎勵
		case 2:
			break;
		
		// 角色沒有替身
		default:
			break;
		}
	}
	#endregion
	#region Event of [003 - CheckAchievementResult]
	/// <summary>
	/// 判斷未達成項目結果
	/// </summary>
	public void Protocol_017_003 (Packet packet)
	{
		byte count = packet.Get<byte> ();
		// As in Protocol_017_001, only the count is read and logged.
		D.Log (count);
	}
	#endregion
	#region Event of [004 - SetDoneFlag]
	// 設定達成旗標
	public void Protocol_017_004 (Packet packet)
	{
		// The ushort is passed straight to SetDoneFlag with no UI refresh.
		Singleton<Achievement>.Inst.SetDoneFlag (packet.Get<ushort> ());
	}
	#endregion
	
	#region Event of [005 - SetRewardFlag]
	// 設定領獎旗標
	public void Protocol_017_005 (Packet packet)
	{
		// The reward flag is set first. Only when the login award UI is visible is it refreshed
		// and a center message shown; otherwise the flag is just stored.
		Singleton<Achievement>.Inst.SetRewardFlag (packet.Get<ushort> ());
		
		UILoginAward ui = UIs.GetUI<UILoginAward>();
		if (ui != null && ui.isVisible) {
			ui.Refresh();
			UIs.AddCenterMessage(Text.Get(50326));
		}
	}
	#endregion
	
	#region Event of [006 - SetAchievementProgress]
	// 設定成就進度
	public void Protocol_017_006 (Packet packet)
	{
		// Argument order reads the achievement kind first and the uint progress second.
		Singleton<Achievement>.Inst.SetProgress (
			packet.Get<EAchievement> (),
			packet.Get<uint> ());
	}
	#endregion
	
	#region Event of [007 - AchievementNotice]
	// 成就達成通知
	public void Protocol_017_007 (Packet packet)
	{
		// The player name is read before the achievement id; an id missing from the achievement
		// data returns silently with no message.
		string name = packet.Get<string> ();
		ushort id = packet.Get<ushort> ();
		if (!Singleton<Data>.Inst.achievementData.ContainsKey (id))
			return;
		// The description text is formatted with the achievement's first parameter, so parameter
		// must have at least one element. Text 545 is then filled with the player name, that
		// description and the achievement name, in that order.
		UIs.AddMarqueeMessage (string.Format (Text.Get (545),
		                                      name,
		                                      (string.Format (Text.Get (Singleton<Data>.Inst.achievementData [id].description), Singleton<Data>.Inst.achievementData[id].parameter[0])),
		                                      Text.Get (Singleton<Data>.Inst.achievementData [id].name)));
	}
	#endregion
	
	#region Event of [008 - UpdateAchievementRank]
	// 更新角色成就評價
	public void Protocol_017_008 (Packet packet)
	{
		// The rank is stored before the red dot and panel updates so both see the new value; the
		// panel redraws only when it is visible.
		Singleton<Achievement>.Inst.rank = packet.Get<byte> ();
		Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Achievement);
		UIAchievement ui = UIs.GetUI<UIAchievement>();
		if (ui && ui.isVisible)
			ui.UpdateUI(false, 0);
	}
	#endregion
	#region Event of [009 - SetOcean]
	/// <summary>
	/// 出海選這個
	/// </summary>
	public void Protocol_017_009 (Packet packet)
	{
		// The result is read but no case does anything.
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			break;
		}
	}
	#endregion

	#region Event of [010 - TeachProgress]
	/// <summary>
	/// 教學
	/// </summary>
	public void Protocol_017_010 (Packet packet)
	{
        // The whole packet is handed to Teach, which does its own reading.
        Singleton<Teach>.Inst.ProtocolResult(packet);
	}
	#endregion
#endregion
#region Protocol of [018 - Inn]
	#region Event of [001 - TrainingResult]
	/// <summary>
	/// 訓導所
	/// </summary>
	public void Protocol_018_001 (Packet packet)
	{
		// Result 1 is silent, and every other value is logged.
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			break;
		default:
			D.Log (result);
			break;
		}
	}
	#endregion
	#region Event of [002 - BeautyFeelUpResult]
	/// <summary>
	/// 美人連絡感情增加
	/// </summary>
	public void Protocol_018_002 (Packet packet)
	{
		// The packet goes to the inn UI only if that UI exists; otherwise it is dropped unread.
		UIInn ui = UIs.GetUI<UIInn>();
		if (ui)
			ui.BeautyFeelUp(packet);
	}
	#endregion
	#region Event of [003 - BeautyCharmUpResult]
	/// <summary>
	/// 美人連絡傾心增加
	/// </summary>
	public void Protocol_018_003 (Packet packet)
	{
		// Same as Protocol_018_002: if no inn UI exists, the packet is not read.
		UIInn ui = UIs.GetUI<UIInn>();
		if (ui)
			ui.BeautyCharmUp(packet);
	}
	#endregion
	#region Event of [004 - UpBeautyFeelResult]
	/// <summary>
	/// 美人感情資料更新
	/// </summary>
	public void Protocol_018_004 (Packet packet)
	{
		// The packet carries only the feel half (id, star byte, feel uint). The charm half is
		// copied from the stored record so it is not lost, and an id seen for the first time gets
		// its charm fields zeroed.
		ushort id = packet.Get<ushort> ();
		BeautySaveData BeautyData;
		BeautyData = new BeautySaveData ();
		BeautyData.NpcId = id;
		BeautyData.Star = packet.Get<byte> ();
		BeautyData.Feel = packet.Get<uint> ();
		if (Singleton<Inn>.Inst.beautyData.ContainsKey (id)) {
			byte oldStar = Singleton<Inn>.Inst.beautyData [id].Star;
			byte newStar = BeautyData.Star;
			// Reaching the first star, e.g. a stored 0 becoming 1, opens the inn beauty feature
			// and updates the inn red dot.
			if (oldStar <= 0 && newStar > 0) {
				Singleton<Inn>.Inst.innBeautyOpen = true;
				Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Inn);
			}
			BeautyData.CharmStar = Singleton<Inn>.Inst.beautyData [id].CharmStar;
			BeautyData.Charm = Singleton<Inn>.Inst.beautyData [id].Charm;
			Singleton<Inn>.Inst.beautyData [id] = BeautyData;
			// Only a star rise shows the name and new star through text 50429, then updates
			// attributes before recalculating all fight points; an equal or lower star is just
			// stored.
			if (oldStar < newStar) {
				string NpcName = string.Format (Text.Get (50429), Function.GetNpcName (id), newStar);
				UIs.AddCenterMessage (NpcName);
				// 增加角色天生所增加的屬性值
				Singleton<Inn>.Inst.UpdateAddAttribute ();
				FightFormula.UpdateAllFightPoint ();
			}
		} else {
			BeautyData.CharmStar = 0;
			BeautyData.Charm = 0;
			// A new id is added with charm zeroed and innBeautyOpen set to true, but no red dot
			// update happens on this path.
			Singleton<Inn>.Inst.beautyData.Add (id, BeautyData);
			Singleton<Inn>.Inst.innBeautyOpen = true;
		}
	}
	#endregion
	#region Event of [005 - UpBeautyCharmResult]
	/// <summary>
	/// 美人傾心資料更新
	/// </summary>
	public void Protocol_018_005 (Packet packet)
	{
		// Mirror of Protocol_018_004 for the charm half: charm star and charm are read, and star
		// and feel are copied from the stored record or zeroed for a new id. A new id here does
		// not set innBeautyOpen.
		ushort id = packet.Get<ushort> ();
		BeautySaveData BeautyData;
		BeautyData = new BeautySaveData ();
		BeautyData.NpcId = id;
		BeautyData.CharmStar = packet.Get<byte> ();
		BeautyData.Charm = packet.Get<uint> ();
		if (Singleton<Inn>.Inst.beautyData.ContainsKey (id)) {
			byte oldStar = Singleton<Inn>.Inst.beautyData [id].CharmStar;
			byte newStar = BeautyData.CharmStar;
			BeautyData.Star = Singleton<Inn>.Inst.beautyData [id].Star;
			BeautyData.Feel = Singleton<Inn>.Inst.beautyData [id].Feel;
			Singleton<Inn>.Inst.beautyData [id] = BeautyData;
			// A charm star rise shows text 50430 with the name and new star, then updates
			// attributes and fight points in the same order as the feel path.
			if (oldStar < newStar) {
				string NpcName = string.Format (Text.Get (50430), Function.GetNpcName (id), newStar);
				UIs.AddCenterMessage (NpcName);
				// 增加角色天生所增加的屬性值
				Singleton<Inn>.Inst.UpdateAddAttribute ();
				FightFormula.UpdateAllFightPoint ();
			}
		} else {
			BeautyData.Star = 0;
			BeautyData.Feel = 0;
			Singleton<Inn>.Inst.beautyData.Add (id, BeautyData);
		}
	}
	#endregion
	#region Event of [006 - CustomAddResult]
	/// <summary>
	/// 客棧連絡新增訂單
	/// </summary>
	public void Protocol_018_006 (Packet packet)
	{
		// On result 1 a byte count is read, the customer list is cleared, and GetInnCustomList
		// reads the rest of the packet. The three updates after the switch run for every result.
		byte result = packet.Get<byte> ();
		switch (result) {
		// 成功
		case 1:
			Singleton<Inn>.Inst.playerInn.GetCustomCount = packet.Get<byte> ();
			Singleton<Inn>.Inst.innCostomList.Clear ();
			Singleton<Inn>.Inst.GetInnCustomList (packet);
			UIs.AddCenterMessage (Text.Get (51320));
			break;
		}
		Singleton<Inn>.Inst.SetAllInnInfo ();
		Singleton<Inn>.Inst.UpdateCustom ();
		Singleton<Role>.Inst.UpdateRedDot (EUIFunction.Inn);
	}
	#endregion
	#region Event of [007 - CustomRemoveResult]
	/// <summary>
	/// 客棧連絡移除訂單
	/// </summary>
	public void Protocol_018_007 (Packet packet)
	{
		// DeleteCustom reads the packet before CustomGoAway runs.
		Singleton<Inn>.Inst.DeleteCustom (packet);
		Singleton<Inn>.Inst.CustomGoAway ();
	}
	#endregion
	#region Event of [008 - CustomHotSpringReqResult]
	/// <summary>
	/// 客棧連絡洗澡
	/// </summary>
	public void Protocol_018_008 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		byte id;
		switch (result) {
		case 1:
			id = packet.Get<byte> ();
			// The end time is serverDateTime plus the sent seconds, e.g. 600 gives ten minutes
			// later. The uint is read inside whichever branch runs, so exactly one read happens
			// either way.
			if (Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey (id))
				Singleton<Inn>.Inst.playerInn.HotSpring [id] = Singleton<Role>.Inst.serverDateTime.AddSeconds (packet.Get<uint> ());
			else
				Singleton<Inn>.Inst.playerInn.HotSpring.Add (id, Singleton<Role>.Inst.serverDateTime.AddSeconds (packet.Get<uint> ()));
			break;
		}
		// GetCustomReward runs for every result; on success it reads after the hot spring fields.
		Singleton<Inn>.Inst.GetCustomReward (packet);
	}
	#endregion
	#region Event of [009 - CustomHotSpringFinishResult]
	/// <summary>
	/// 客棧洗澡結束
	/// </summary>
	public void Protocol_018_009 (Packet packet)
	{
		byte result = packet.Get<byte> ();
        switch (result)
        {
        case 1:
            // The slot is removed only if present, and the dialog opens only when the delegate
            // flag is off. SetAllInnInfo after the switch runs for every result.
            byte id = packet.Get<byte>();
            if (Singleton<Inn>.Inst.playerInn.HotSpring.ContainsKey(id))
                Singleton<Inn>.Inst.playerInn.HotSpring.Remove(id);

            if (!Singleton<Inn>.Inst.isDelegateOpen)
            {
                UIs.OpenWaitUI<UICheckBox>(
                    new object[]{Text.Get(51345), Text.Get(51344), Text.Get(801)});
            }
            break;
        }
		Singleton<Inn>.Inst.SetAllInnInfo ();
	}
	#endregion
	#region Event of [010 - CustomWineReqResult]
	/// <summary>
	/// 客棧請喝酒
	/// </summary>
	public void Protocol_018_010 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			// Exactly three ushort wine counts are read in index order, and GetCustomReward runs
			// only on success.
			for(int i=0;i<3;i++) {
				Singleton<Inn>.Inst.playerInn.WineCount[i] = packet.Get<ushort>();
			}
			Singleton<Inn>.Inst.GetCustomReward (packet);
				
		break;
		}
	}
	#endregion
	#region Event of [011 - InnFamousDishReqResult]
	/// <summary>
	/// 客棧請吃名品
	/// </summary>
	public void Protocol_018_011 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		ushort NpcId;
		byte GodComment;
		string strName;
		string str;
		switch (result) {
		case 1:
			// The NPC id is followed by a one-based comment number. The loop stops at the first
			// spaOperateData entry with that NpcId; a comment of 2 selects famousData[1], and a
			// number past the array end skips the dialog. The search is skipped when the delegate
			// flag is on, but the reward is still read.
			NpcId = packet.Get<ushort> ();
			GodComment = packet.Get<byte> ();
			if(!Singleton<Inn>.Inst.isDelegateOpen) {
				foreach (var item in Singleton<Data>.Inst.spaOperateData.Values) {
					if (NpcId == item.NpcId) {
						strName = Function.GetNpcName (NpcId);
						if (GodComment - 1 < item.famousData.Length) {
							str = Text.Get (item.famousData [GodComment - 1].StutasStr);
							UIs.OpenWaitUI<UICheckBox> (new object[]{strName + Text.Get (51303), str, Text.Get (801)});
						}
						break;
					}
				}
			}
			
			Singleton<Inn>.Inst.GetCustomReward (packet);
				
			break;
		}
	}
	#endregion
	#region Event of [012 - InnFinanceGetResult]
	/// <summary>
	/// 客棧租金收獲
	/// </summary>
	public void Protocol_018_012 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			// The coinFront byte is stored only on success, but DrawMoneyFinish runs for any
			// result when the inn UI exists and the delegate flag is off.
			Singleton<Inn>.Inst.coinFront = packet.Get<byte> ();
			break;
		}
		UIInn ui = UIs.GetUI<UIInn>();
		if (ui && !Singleton<Inn>.Inst.isDelegateOpen)
			ui.DrawMoneyFinish();
	}
	#endregion
	#region Event of [014 - CustomDropResult]
	/// <summary>
	/// 客棧洗澡門檻不夠
	/// </summary>
	public void Protocol_018_014 (Packet packet)
	{
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			// The reward is read only on result 1.
			Singleton<Inn>.Inst.GetCustomReward (packet);
			break;
		}
	}
	#endregion
	#region Event of [015 - CustomEatResult]
	/// <summary>
	/// 客棧吃飯
	/// </summary>
	public void Protocol_018_015 (Packet packet)
	{
		byte result = packet.Get<byte> ();
        // isDelayOpenReward is cleared for every result, before the result is checked.
        Singleton<Inn>.Inst.isDelayOpenReward = false;
		switch (result) {
		case 1:
			for(int i=0;i<3;i++) {
				Singleton<Inn>.Inst.playerInn.EatCount[i] = packet.Get<ushort>();
			}
			Singleton<Inn>.Inst.GetCustomReward (packet);
			// After the three eat counts and the reward, a count of food indices follows, and
			// useFoodIndex is replaced with exactly those indices.
			byte count = packet.Get<byte> ();
			Singleton<Inn>.Inst.useFoodIndex.Clear ();
			for (int i = 0; i < count; i++) {
				byte index = packet.Get<byte> ();
				Singleton<Inn>.Inst.useFoodIndex.Add (index);
			}
			UIInn ui = UIs.GetUI<UIInn>();
			if (ui && !Singleton<Inn>.Inst.isDelegateOpen)
				ui.GiveFood();
			break;
		}
	}
	#endregion
	#region Event of [017 - GetFriendInnInfoResult]
	/// <summary>
	/// 取得朋友訓導所資料結果
	/// </summary>
	public void Protocol_018_017 (Packet packet)
	{
		// friendInn is replaced by a new object, so no earlier friend's data is carried over.
		Singleton<Inn>.Inst.friendInn = new InnInfoData();
		Singleton<Inn>.Inst.friendInn.Level = packet.Get<byte>() ;
		Singleton<Inn>.Inst.friendInn.TitleLevel = packet.Get<byte>() ;
		Singleton<Inn>.Inst.friendInn.HotSpringCount = packet.Get<byte>() ;
		// Each of the count entries is an index byte followed by a uint number of seconds added to
		// serverDateTime; a repeated index overwrites the earlier end time.
		byte count = packet.Get<byte>() ;
		for (int i = 0; i < count; i++) {
			byte index = packet.Get<byte>() ;
			if (Singleton<Inn>.Inst.friendInn.HotSpring.ContainsKey(index))
				Singleton<Inn>.Inst.friendInn.HotSpring[index] = Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>()) ;
			else
				Singleton<Inn>.Inst.friendInn.HotSpring.Add(index, Singleton<Role>.Inst.serverDateTime.AddSeconds(packet.Get<uint>())) ;
		}
		Singleton<Inn>.Inst.GetCustomReward(packet);
		Singleton<Inn>.Inst.SetAllInnInfo ();
	}
	#endregion
	#region Event of [018 - FriendCustomHotSpringFinishResult]
	/// <summary>
	/// 取得朋友洗澡結束結果
	/// </summary>
	public void Protocol_018_018 (Packet packet)
	{
		// On success the slot is removed from the friend's hot springs if present and the reward
		// is read; SetAllInnInfo runs for every result.
		byte result = packet.Get<byte> ();
		D.Log (result);
		switch (result) {
		case 1:
			byte id = packet.Get<byte> ();
			
			if (Singleton<Inn>.Inst.friendInn.HotSpring.ContainsKey (id))
				Singleton<Inn>.Inst.friendInn.HotSpring.Remove (id);
			
			Singleton<Inn>.Inst.GetCustomReward (packet);
			
			break;
		}
		Singleton<Inn>.Inst.SetAllInnInfo ();
	}
	#endregion
	#region Event of [020 - InnAllResult]
	/// <summary>
	/// 取得訓導所所有資料結果
	/// </summary>
	public void Protocol_018_020 (Packet packet)
	{
		// Success reloads the player's inn state: level, develope, three wine counts and three eat
		// counts. It then clears hot springs and customers, turns the delegate flag off and calls
		// OpenInnDelegeRewardData. The close, refresh and info calls after the switch run for
		// every result.
		byte result = packet.Get<byte> ();
		switch (result) {
		case 1:
			Singleton<Inn>.Inst.playerInn.Level = packet.Get<byte>() ;
			Singleton<Inn>.Inst.playerInn.Develope = packet.Get<uint>();
			for(int i=0;i<3;i++) {
				Singleton<Inn>.Inst.playerInn.WineCount[i] = packet.Get<ushort>();
			}
			for(int i=0;i<3;i++) {
				Singleton<Inn>.Inst.playerInn.EatCount[i] = packet.Get<ushort>();
			}
			Singleton<Inn>.Inst.playerInn.HotSpring.Clear ();
			Singleton<Inn>.Inst.innCostomList.Clear ();
			Singleton<Inn>.Inst.isDelegateOpen = false;
			Singleton<Inn>.Inst.OpenInnDelegeRewardData();
			break;
		}
		Singleton<Inn>.Inst.CloseAllInnWindow();
		Singleton<Inn>.Inst.RefreshCustom();
		Singleton<Inn>.Inst.SetAllInnInfo ();
	}
	#endregion
#endregion
}
