// Stand-in game server: the state of one run, kept in memory.
using System;
using System.Collections.Generic;

namespace GameServer
{
	/// <summary>
	/// Everything the server knows during one run: the tables, the accounts and their roles, the ids it hands
	/// out, and where its links listen. The handlers run one at a time (the server holds a lock around each),
	/// so the areas read and change it freely.
	/// </summary>
	public sealed class World
	{
		readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>(StringComparer.Ordinal);
		readonly Dictionary<int, Role> m_roles = new Dictionary<int, Role>();
		int m_nextDataId = 10001;
		int m_nextObjectId = 1;

		readonly Action<string> m_log;

		public World(Tables tables, Action<string> log)
		{
			Tables = tables;
			m_log = log;
		}

		/// <summary>Writes one line of what the server does to the server's output.</summary>
		public void Log(string format, params object[] args)
		{
			m_log(string.Format(format, args));
		}

		public Tables Tables { get; }
		public Random Random { get; } = new Random();

		/// <summary>The address the links listen on, and their ports (WebPort 0 when no web answers are served).</summary>
		public string Host { get; internal set; } = "127.0.0.1";
		public int LoginPort { get; internal set; }
		public int MapPort { get; internal set; }
		public int WebPort { get; internal set; }

		/// <summary>Seconds since 1970, the clock the client reads (server time, role creation time).</summary>
		public static int Now { get { return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }

		public Account FindAccount(string name)
		{
			return name != null && m_accounts.TryGetValue(name, out Account account) ? account : null;
		}

		public Account AddAccount(string name, string password)
		{
			var account = new Account(name, password);
			m_accounts.Add(name, account);
			return account;
		}

		public Role FindRole(int dataId)
		{
			return m_roles.TryGetValue(dataId, out Role role) ? role : null;
		}

		/// <summary>The role of this name, letter case ignored (names are unique that way).</summary>
		public Role FindRoleByName(string name)
		{
			foreach (Role role in m_roles.Values)
				if (string.Equals(role.Name, name, StringComparison.OrdinalIgnoreCase)) return role;
			return null;
		}

		/// <summary>Keeps a new role under its data id and puts it first in its account's list.</summary>
		public void AddRole(Role role)
		{
			m_roles.Add(role.DataId, role);
			role.Account.Roles.Insert(0, role);
		}

		/// <summary>A new data id for a role or a hero (they share one range, as the client keeps both by it).</summary>
		public int NewDataId() { return m_nextDataId++; }

		/// <summary>A new object id for an owned item.</summary>
		public int NewObjectId() { return m_nextObjectId++; }
	}
}
