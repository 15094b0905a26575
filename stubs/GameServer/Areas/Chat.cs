// Stand-in game server, chat area: the chat channels' lines relayed to their players, the server commands typed in
// the chat (/additem, /changescene) and the customer-service (GM) chat of the system window.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;

namespace GameServer
{
	/// <summary>
	/// The chat's answers. A chat line comes on the map link under the command id channel * 256 + 16 (the client writes
	/// the byte 16, SendChat.id, then the channel's byte; IcGameHandler.SendChat): string sender name, string text,
	/// string target name (the receiver of a private line). The line goes to the channel's players as l2c_chat on their
	/// login link (IcChatUIData.SetChatInfo: sbyte channel, int sender data id, string sender name, sbyte sender VIP
	/// level, string target name, string text): the world channel (0) to every player in play, the guild channel (1) to
	/// the guild's, the team channel (2) to the team's (World.TeamOf), a private line (3) to its target and back to its
	/// sender. Channel 4 (eChatChannel.local, CGameWorld.HandleSendChatMsg) carries a server command: string sender
	/// name, string text ("/additem ITEM [COUNT]" puts the item in the bag, "/changescene MAP" sends the role to the
	/// map's born point). What is refused is a server message (r2c_even 111, ServerMsg_N) in the message queue.
	/// The GM chat is a web service (IcGmChatPanelUI): Chat_API/chat_api_korea.aspx?type=addMsg keeps a player's
	/// question (and the service's answer), Chat_API/chat_api.aspx?type=getMsg lists the last lines of the player.
	/// </summary>
	sealed class Chat : IArea
	{
		/// <summary>SendChat.id, the low byte of every chat command; the channel is its high byte.</summary>
		const int CHAT_ID = 16;
		const int CHANNEL_WORLD = 0, CHANNEL_GUILD = 1, CHANNEL_TEAM = 2, CHANNEL_PRIVATE = 3, CHANNEL_COMMAND = 4;
		/// <summary>The longest line the client lets go (IcGameHandler.CHAT_MAX_LENGTH).</summary>
		const int MAX_LENGTH = 100;

		const short R2C_EVEN = 2009, R2C_UPDATE_ITEM = 2006, R2C_ADD_ITEM = 2012, R2C_CHANGE_SCENE = 2021, L2C_CHAT = 2026;
		/// <summary>r2c_even 111: a server message (string, sbyte style 1 the message queue).</summary>
		const sbyte EVEN_MESSAGE = 111, MESSAGE_QUEUE = 1;
		/// <summary>The bag (EItemContainer 0); r2c_update_item code 22, one item's new count (int object id, short count).</summary>
		const sbyte BAG = 0, ITEM_COUNT = 22;
		/// <summary>r2c_change_scene eEnterScene: short map id, short x, short z.</summary>
		const sbyte SCENE_ENTER = 1;

		/// <summary>
		/// Server messages (language keys ServerMsg_N): 1601 not in a guild, 1602 not in a team, 1603 no player of that
		/// name ({0}), 1604 that player is not in play ({0}), 1605 not a server command, 1606 no such item ({0}), 1607 the
		/// bag is full, 1608 the item is given ({0} the item, {1} the count), 1609 no such map ({0}).
		/// </summary>
		const int MSG_NO_GUILD = 1601, MSG_NO_TEAM = 1602, MSG_NO_PLAYER = 1603, MSG_NOT_ONLINE = 1604, MSG_NO_COMMAND = 1605,
			MSG_NO_ITEM = 1606, MSG_BAG_FULL = 1607, MSG_ITEM_GIVEN = 1608, MSG_NO_MAP = 1609;

		/// <summary>The GM chat's web paths (IcGmChatPanelUI, reached through webhosts.json) and the lines a list gives at most.</summary>
		const string GM_ADD_PATH = "Chat_API/chat_api_korea.aspx", GM_GET_PATH = "Chat_API/chat_api.aspx";
		const int GM_MAX_LINES = 15;
		/// <summary>
		/// A GM chat list: a first line (the count), then one line a message, "FROM,TIME,TEXT", FROM " service" for the
		/// service (as the client compares it) or " player"; a comma in a text is written as a full-width comma.
		/// </summary>
		const string GM_FROM_SERVICE = " service", GM_FROM_PLAYER = " player";
		/// <summary>The service's answer to each question (the stand-in has nobody at the desk).</summary>
		const string GM_ANSWER = "Thank you. We have received your question and will answer it within a day.";

		World m_world;
		/// <summary>The GM chat lines of each account name, oldest first: (from, time, text).</summary>
		readonly Dictionary<string, List<(string From, string Time, string Text)>> m_gmLines = new Dictionary<string, List<(string, string, string)>>(StringComparer.Ordinal);

		public void Register(Router router, World world)
		{
			m_world = world;
			router.On(ChatCommand(CHANNEL_WORLD), (link, request) => OnLine(link, request, CHANNEL_WORLD));
			router.On(ChatCommand(CHANNEL_GUILD), (link, request) => OnLine(link, request, CHANNEL_GUILD));
			router.On(ChatCommand(CHANNEL_TEAM), (link, request) => OnLine(link, request, CHANNEL_TEAM));
			router.On(ChatCommand(CHANNEL_PRIVATE), (link, request) => OnLine(link, request, CHANNEL_PRIVATE));
			router.On(ChatCommand(CHANNEL_COMMAND), OnCommand);
			router.OnWeb(GM_ADD_PATH, OnGmAdd);
			router.OnWeb(GM_GET_PATH, OnGmGet);
		}

		/// <summary>The command id of a channel's lines, as the server reads the client's two bytes.</summary>
		static short ChatCommand(int channel) { return (short)(channel * 256 + CHAT_ID); }

		static bool Online(Role role)
		{
			return role.Account != null && role.Account.LoginLink != null && role.Account.LoginLink.IsOpen && role.Account.ChosenRoleId == role.DataId;
		}

		/// <summary>
		/// A chat line: an empty or too long line and a line of a role that is not on its map link are dropped; otherwise
		/// it goes to the channel's players (the sender among them), or the sender hears why it cannot.
		/// </summary>
		void OnLine(Link link, PacketReader request, int channel)
		{
			Role role = link.Role;
			request.ReadString();
			string text = request.ReadString();
			string target = request.Remaining > 0 ? request.ReadString() : "";
			if (role == null || string.IsNullOrWhiteSpace(text) || text.Length > MAX_LENGTH) return;

			IEnumerable<Role> to;
			switch (channel)
			{
				case CHANNEL_GUILD:
					if (role.GuildId <= 0)
					{
						Message(link, MSG_NO_GUILD);
						return;
					}
					to = m_world.Roles.Where(r => r.GuildId == role.GuildId);
					target = "";
					break;
				case CHANNEL_TEAM:
					to = m_world.TeamOf != null ? m_world.TeamOf(role).ToList() : new List<Role>();
					if (!to.Contains(role))
					{
						Message(link, MSG_NO_TEAM);
						return;
					}
					target = "";
					break;
				case CHANNEL_PRIVATE:
					Role receiver = m_world.FindRoleByName(target);
					if (receiver == null)
					{
						Message(link, MSG_NO_PLAYER, target);
						return;
					}
					if (!Online(receiver))
					{
						Message(link, MSG_NOT_ONLINE, receiver.Name);
						return;
					}
					to = new[] { role, receiver }.Distinct();
					target = receiver.Name;
					break;
				default:
					to = m_world.Roles;
					target = "";
					break;
			}

			var line = new PacketWriter(L2C_CHAT).Byte(channel).Int(role.DataId).String(role.Name).Byte(role.VipLevel).String(target).String(text);
			int heard = 0;
			foreach (Role r in to.Where(Online))
			{
				r.Account.LoginLink.Send(line);
				++heard;
			}
			m_world.Log("role {0} says on channel {1}{2}: '{3}' ({4} players hear it)", role.DataId, channel, target.Length > 0 ? " to " + target : "", text, heard);
		}

		/// <summary>A server command typed in the chat: "/additem ITEM [COUNT]" or "/changescene MAP"; anything else is refused.</summary>
		void OnCommand(Link link, PacketReader request)
		{
			Role role = link.Role;
			request.ReadString();
			string text = request.ReadString();
			if (role == null) return;
			string[] words = text.TrimStart('/').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			string name = words.Length > 0 ? words[0].ToLowerInvariant() : "";
			m_world.Log("role {0} runs the server command '{1}'", role.DataId, text);
			if (name == "additem") AddItem(link, role, words);
			else if (name == "changescene") ChangeScene(link, role, words);
			else Message(link, MSG_NO_COMMAND);
		}

		/// <summary>
		/// /additem ITEM [COUNT] (count 1 when left out): the item goes in the bag (Role.AddItem), the stacks that grew out
		/// with their new count (r2c_update_item 22), the new items whole (r2c_add_item), then a message saying so.
		/// </summary>
		void AddItem(Link link, Role role, string[] words)
		{
			int itemId = 0, count = 1;
			if (words.Length < 2 || !int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out itemId)
				|| (words.Length > 2 && !int.TryParse(words[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out count))
				|| count < 1 || count > short.MaxValue || m_world.Tables.FindItem(itemId) == null)
			{
				Message(link, MSG_NO_ITEM, words.Length > 1 ? words[1] : "");
				return;
			}
			var before = role.Bag.ToDictionary(i => i.ObjectId, i => i.Count);
			if (!role.AddItem(m_world, itemId, count))
			{
				Message(link, MSG_BAG_FULL);
				return;
			}
			foreach (Item item in role.Bag)
			{
				if (before.TryGetValue(item.ObjectId, out int old))
				{
					if (old != item.Count) link.Send(new PacketWriter(R2C_UPDATE_ITEM).Byte(BAG).Byte(ITEM_COUNT).Int(item.ObjectId).Short(item.Count));
					continue;
				}
				var p = new PacketWriter(R2C_ADD_ITEM).Byte(BAG).Int(item.ObjectId);
				item.Write(p);
				link.Send(p);
			}
			Message(link, MSG_ITEM_GIVEN, "&" + itemId.ToString(CultureInfo.InvariantCulture), count.ToString(CultureInfo.InvariantCulture));
			m_world.Log("role {0} is given item {1} x{2}", role.DataId, itemId, count);
		}

		/// <summary>/changescene MAP: the role goes to the map's born point (map.csv columns 7 and 8; r2c_change_scene eEnterScene).</summary>
		void ChangeScene(Link link, Role role, string[] words)
		{
			string[] row = null;
			if (words.Length > 1 && int.TryParse(words[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int mapId))
				row = m_world.Tables.Rows("map").FirstOrDefault(r => int.TryParse(r[0].Trim(), out int id) && id == mapId);
			if (row == null)
			{
				Message(link, MSG_NO_MAP, words.Length > 1 ? words[1] : "");
				return;
			}
			int map = int.Parse(row[0].Trim(), CultureInfo.InvariantCulture);
			int x = int.Parse(row[7].Trim(), CultureInfo.InvariantCulture), z = int.Parse(row[8].Trim(), CultureInfo.InvariantCulture);
			link.Send(new PacketWriter(R2C_CHANGE_SCENE).Byte(SCENE_ENTER).Short(map).Short(x).Short(z));
			m_world.Log("role {0} is sent to map {1} ({2}, {3})", role.DataId, map, x, z);
		}

		/// <summary>A server message (ServerMsg_N with its fields, "$|N|field|...") in the message queue.</summary>
		static void Message(Link link, int id, params string[] fields)
		{
			string text = "$|" + id.ToString(CultureInfo.InvariantCulture) + string.Concat(fields.Select(f => "|" + f.Replace("|", "")));
			link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_MESSAGE).String(text).Byte(MESSAGE_QUEUE));
		}

		/// <summary>
		/// The GM chat's question: type=addMsg, username, msg (and machinekey, fgame, serId, which the stand-in does not
		/// need). The question and the service's answer are kept; the answer is "1", or "0" for a request without a user
		/// or an empty question.
		/// </summary>
		string OnGmAdd(string query)
		{
			var args = HttpUtility.ParseQueryString(query);
			string user = args["username"], text = (args["msg"] ?? "").Trim();
			if (args["type"] != "addMsg" || string.IsNullOrEmpty(user) || text.Length == 0) return "0";
			if (!m_gmLines.TryGetValue(user, out var lines)) m_gmLines[user] = lines = new List<(string, string, string)>();
			string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
			lines.Add((GM_FROM_PLAYER, now, text));
			lines.Add((GM_FROM_SERVICE, now, GM_ANSWER));
			m_world.Log("GM chat: '{0}' asks '{1}'", user, text);
			return "1";
		}

		/// <summary>
		/// The GM chat's list: type=getMsg, username, getNumber (at most GM_MAX_LINES): the count, then the last lines of
		/// the user, oldest first.
		/// </summary>
		string OnGmGet(string query)
		{
			var args = HttpUtility.ParseQueryString(query);
			string user = args["username"];
			if (args["type"] != "getMsg" || string.IsNullOrEmpty(user)) return "0";
			if (!int.TryParse(args["getNumber"], out int number) || number < 1 || number > GM_MAX_LINES) number = GM_MAX_LINES;
			m_gmLines.TryGetValue(user, out var lines);
			var last = (lines ?? new List<(string, string, string)>()).Skip(Math.Max(0, (lines?.Count ?? 0) - number)).ToList();
			var body = new List<string> { last.Count.ToString(CultureInfo.InvariantCulture) };
			body.AddRange(last.Select(l => l.From + "," + l.Time + "," + l.Text.Replace(",", "，").Replace("\n", " ")));
			return string.Join("\n", body);
		}
	}
}
