/*
 * Server broadcast packets are turned into scrolling marquee text in this file. Each handler reads
 * its fields in the order of its Get calls, checks ids against the loaded Data tables, and formats
 * a Text.Get template with what it read. The one exception is the little-mary handler, which
 * passes the whole packet to its UI. The handlers keep no state of their own.
 */
using UnityEngine;

public partial class ProtocolController
{
	/// <summary>
	/// 广播消息
	/// </summary>
	public void Protocol_009_003(Packet packet)
	{
		string name = packet.Get<string>(string.Empty);

		// An empty or missing name ends the handler before the NPC id is read, so nothing is
		// shown.
		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		ushort id = packet.Get<ushort>(0);

		// An NPC id that is not in npcData drops the message, so the template is never filled with
		// an unknown NPC.
		if (!Singleton<Data>.Inst.npcData.ContainsKey(id))
		{
			return;
		}

		UIs.AddMarqueeMessage(string.Format(Text.Get(328), name, Function.GetNpcName(id)));
	}

	/// <summary>
	/// 转盘开奖广播
	/// </summary>
	public void Protocol_009_004(Packet packet)
	{
		string name = packet.Get<string>(string.Empty);

		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		byte career = packet.Get<byte>(0);
		// A career byte of 1 picks one label. Every other value, including the default 0, picks
		// the other label.
		string craeerName = (career == 1) ? (Text.Get(1015)) : (Text.Get(1014));
		byte rewardKind = packet.Get<byte>(0);
		uint parameter = packet.Get<uint>(0);

		// Kinds 1 to 3 each use their own template with name, parameter and career label. Any
		// other kind has already read all fields but shows nothing.
		switch (rewardKind)
		{
			case 1:
				UIs.AddMarqueeMessage(string.Format(Text.Get(38556), name, parameter, craeerName));
				// Only kind 1 also writes the player's name into the draw-lots screen's
				// last-player label.
				UIs.GetUI<UIActivity_DrawLots>().mLastPlayer.text = string.Format(Text.Get(38549), name);
				break;
			case 2:
				UIs.AddMarqueeMessage(string.Format(Text.Get(38647), name, parameter, craeerName));
				break;
			case 3:
				UIs.AddMarqueeMessage(string.Format(Text.Get(38648), name, parameter, craeerName));
				break;
		}
	}

	/// <summary>
	/// 小玛丽开奖广播
	/// </summary>
	public void Protocol_009_005(Packet packet)
	{
		// No field is read here; the little-mary UI reads the packet itself.
		UIs.GetUI<UILittleMary>().UpdateLastBillboard(packet);
	}

	/// <summary>
	/// 获得物品HookItem
	/// </summary>
	public void Protocol_009_006(Packet packet)
	{
		byte type = packet.Get<byte>(0);

		switch (type)
		{
			case 1:
			{
				string name = packet.Get<string>(string.Empty);
				uint from = packet.Get<uint>(0);
				uint to = packet.Get<uint>(0);

				// The ids arrive as uint, but the (ushort) cast keeps only the low 16 bits for the
				// item name lookup.
				UIs.AddMarqueeMessage(string.Format(Text.Get(59264), name, Function.GetItemName((ushort)from), Function.GetItemName((ushort)to)));
			}
			break;
			case 2:
			{
				string name = packet.Get<string>(string.Empty);
				uint itemId = packet.Get<uint>(0);
				uint count = packet.Get<uint>(0);

				UIs.AddMarqueeMessage(string.Format(Text.Get(52632), name, Function.GetItemName((ushort)itemId), count));
			}
			break;
			case 3:
			{
				string name = packet.Get<string>(string.Empty);
				uint itemId = packet.Get<uint>(0);
				uint serverId = packet.Get<uint>(0);

				// A server id missing from serverData leaves the server name empty, but the
				// message is still shown.
				string serverName = string.Empty;
				if (Singleton<Data>.Inst.serverData.ContainsKey((int)serverId))
				{
					serverName = Singleton<Data>.Inst.serverData[(int)serverId].name;
				}

				UIs.AddMarqueeMessage(string.Format(Text.Get(52841), serverName, name, itemId));
			}
			break;
		}
	}

	/// <summary>
	/// 充值增加会员等级
	/// </summary>
	public void Protocol_009_010(Packet packet)
	{
		string name = packet.Get<string>(string.Empty);

		if (string.IsNullOrEmpty(name))
		{
			return;
		}

		byte level = packet.Get<byte>(0);

		// Level 0 means no level was sent, so no message is shown.
		if (level == 0)
		{
			return;
		}

		// Tiers are checked from the top. For example, 32 uses the highest template with name and
		// level, 27 the next, 22 and 17 the lower ones, and 10 keeps this default. Only the top
		// tier passes the level.
		string msg = Text.Get(38302);

		if (level >= 30)
		{
			msg = Text.Get(38331);
			UIs.AddMarqueeMessage(string.Format(msg, name, level));
			return;
		}

		if (level >= 25)
		{
			msg = Text.Get(38330);
		}
		else if (level >= 20)
		{
			msg = Text.Get(38304);
		}
		else if (level >= 15)
		{
			msg = Text.Get(38303);
		}

		UIs.AddMarqueeMessage(string.Format(msg, name));
	}
}
