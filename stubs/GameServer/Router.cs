// Stand-in game server: the answers of each area, registered by command id.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>Answers one request; the reader stands after the command id (and after the code, for a code's handler).</summary>
	public delegate void Handler(Link link, PacketReader request);

	/// <summary>Answers one web request (the path without its leading '/', the query without '?'); null answers "not found".</summary>
	public delegate string WebHandler(string query);

	/// <summary>
	/// One area of the game's answers, in a file of its own under Areas/ (e.g. Areas/Items.cs). The server
	/// finds every area in this assembly when it starts and lets each register the commands it answers.
	/// </summary>
	public interface IArea
	{
		void Register(Router router, World world);
	}

	/// <summary>
	/// Which handler answers which request. A command is answered by one handler, or, where the first byte of
	/// the request is a code (the event command 1030, the dungeon command 1112, ...), by one handler per code;
	/// a code without a handler of its own falls to the command's handler. Registering a command or code twice
	/// is an error, so two areas never answer the same request.
	/// </summary>
	public sealed class Router
	{
		readonly Dictionary<short, Handler> m_commands = new Dictionary<short, Handler>();
		readonly Dictionary<(short, sbyte), Handler> m_codes = new Dictionary<(short, sbyte), Handler>();
		readonly Dictionary<string, WebHandler> m_web = new Dictionary<string, WebHandler>(StringComparer.Ordinal);
		readonly Dictionary<short, int> m_codeOffsets = new Dictionary<short, int>();

		public void On(short id, Handler handler)
		{
			if (m_commands.ContainsKey(id)) throw new InvalidOperationException("command " + id + " is answered twice");
			m_commands.Add(id, handler);
		}

		public void On(short id, sbyte code, Handler handler)
		{
			if (m_codes.ContainsKey((id, code))) throw new InvalidOperationException("command " + id + " code " + code + " is answered twice");
			m_codes.Add((id, code), handler);
		}

		/// <summary>
		/// A code's handler of a command whose code stands after skip bytes of its own (1016, the item operation:
		/// int 0, then the operation's sbyte); the handler's reader stands after the code. All codes of a command
		/// stand at one place.
		/// </summary>
		public void On(short id, int skip, sbyte code, Handler handler)
		{
			if (m_codeOffsets.TryGetValue(id, out int at) && at != skip) throw new InvalidOperationException("command " + id + " has its code after " + at + " bytes");
			m_codeOffsets[id] = skip;
			On(id, code, handler);
		}

		public void OnWeb(string path, WebHandler handler)
		{
			if (m_web.ContainsKey(path)) throw new InvalidOperationException("web path " + path + " is answered twice");
			m_web.Add(path, handler);
		}

		/// <summary>The ids and codes answered, e.g. "1001, 1112:3", in order.</summary>
		public IEnumerable<string> Answered()
		{
			var all = new SortedSet<(int, int)>();
			foreach (short id in m_commands.Keys) all.Add((id, int.MinValue));
			foreach ((short id, sbyte code) in m_codes.Keys) all.Add((id, code));
			foreach ((int id, int code) in all) yield return code == int.MinValue ? id.ToString() : id + ":" + code;
		}

		/// <summary>The handler of the request, with the code read when it is a code's; null when none answers it.</summary>
		internal Handler Find(PacketReader request)
		{
			m_codeOffsets.TryGetValue(request.Id, out int skip);
			if (request.PeekSByte(skip, out sbyte code) && m_codes.TryGetValue((request.Id, code), out Handler byCode))
			{
				for (int i = 0; i <= skip; ++i) request.ReadSByte();
				return byCode;
			}
			return m_commands.TryGetValue(request.Id, out Handler handler) ? handler : null;
		}

		internal WebHandler FindWeb(string path)
		{
			return m_web.TryGetValue(path, out WebHandler handler) ? handler : null;
		}
	}
}
