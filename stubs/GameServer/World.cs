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

		/// <summary>
		/// Runs action after the given seconds, one at a time with the requests (under the server's lock), while the
		/// server runs; an area uses it to play what the server does over time (a fight's rounds). Set by the server.
		/// </summary>
		public void Later(double seconds, Action action)
		{
			if (Scheduler != null) Scheduler(seconds, action);
		}

		internal Action<double, Action> Scheduler { get; set; }

		/// <summary>Writes one line of what the server does to the server's output.</summary>
		public void Log(string format, params object[] args)
		{
			m_log(string.Format(format, args));
		}

		public Tables Tables { get; }

		/// <summary>
		/// The level a new role starts at when it is above its role table's level; 0 keeps the table's. Set from
		/// the environment variable GAME_SERVER_NEW_ROLE_LEVEL when the server starts (so that a panel locked by
		/// level can be played with a fresh role), or by a test.
		/// </summary>
		public int NewRoleLevel { get; set; }

		/// <summary>
		/// What a new role is given on top of its starting gold and items: more gold, and items (item id, count). Set
		/// from the environment variables GAME_SERVER_NEW_ROLE_GOLD (a number) and GAME_SERVER_NEW_ROLE_ITEMS
		/// ("id:count,id:count") when the server starts, so that a job that spends gold or materials (the forge) can
		/// be played with a fresh role, or by a test; the items area gives them (Areas/Item.cs).
		/// </summary>
		public int NewRoleGold { get; set; }
		public List<(int ItemId, int Count)> NewRoleItems { get; } = new List<(int, int)>();

		/// <summary>
		/// Heroes a new role is given besides its first one (role type id and star, 0 to 4; not in the formation), from the
		/// environment variable GAME_SERVER_NEW_ROLE_HEROES ("2002,2003:3": type, or type:star) when the server starts,
		/// or by a test: for the jobs that need free heroes (breaking heroes down). The items area gives them
		/// (Areas/Item.cs).
		/// </summary>
		public List<(int TypeId, int Star)> NewRoleHeroes { get; } = new List<(int, int)>();

		/// <summary>
		/// The operating-activity tabs running on this server, in the order the client lists them (eOperatingActivity
		/// names, IcOpActivityData), and the activity screens it opens (EActivityUIType number, a non-zero number
		/// opens the screen): the login answer carries both; each area adds its own when it registers.
		/// </summary>
		public List<string> OpActivityTabs { get; } = new List<string>();
		public SortedDictionary<int, int> ActivityScreens { get; } = new SortedDictionary<int, int>();
		public Random Random { get; } = new Random();

		/// <summary>The address the links listen on, and their ports (WebPort 0 when no web answers are served).</summary>
		public string Host { get; internal set; } = "127.0.0.1";
		public int LoginPort { get; internal set; }
		public int MapPort { get; internal set; }
		public int WebPort { get; internal set; }

		/// <summary>
		/// Raised when the role on a map link has loaded a map (1112 code 3; Enter answers it first): the link,
		/// the role and the map id. An area that sends a role to a map starts there what happens on that map.
		/// </summary>
		public event Action<Link, Role, int> MapLoaded;

		internal void OnMapLoaded(Link link, Role role, int mapId)
		{
			MapLoaded?.Invoke(link, role, mapId);
		}

		/// <summary>
		/// The players of the role's team, the role among them; none when it is in no team. Set by the area that keeps the
		/// teams (City); the team chat reads it.
		/// </summary>
		public Func<Role, IEnumerable<Role>> TeamOf { get; set; }

		/// <summary>
		/// Raised when the role on a map link has won a level of the world map (Fight): the link, the role, the map id and
		/// the monsters killed there. The tasks count their kills with it.
		/// </summary>
		public event Action<Link, Role, int, int> LevelWon;

		internal void OnLevelWon(Link link, Role role, int mapId, int kills)
		{
			LevelWon?.Invoke(link, role, mapId, kills);
		}

		/// <summary>
		/// Raised after each request has been answered and each later action has run (under the server's lock): an area
		/// that tells a role's state when it changes, whichever area changed it, compares it here with what it last sent.
		/// </summary>
		public event Action Handled;

		internal void OnHandled()
		{
			Handled?.Invoke();
		}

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

		/// <summary>Every role of every account, in no particular order (the rankings sort them).</summary>
		public IEnumerable<Role> Roles { get { return m_roles.Values; } }

		/// <summary>The role of this name, letter case ignored (names are unique that way).</summary>
		public Role FindRoleByName(string name)
		{
			foreach (Role role in m_roles.Values)
				if (string.Equals(role.Name, name, StringComparison.OrdinalIgnoreCase)) return role;
			return null;
		}

		/// <summary>
		/// A new role is made, before it is kept: an area gives it what it starts with in its own part (a daily
		/// count the client reads from the login answer's values, ...).
		/// </summary>
		public event Action<Role> RoleCreated;

		/// <summary>
		/// Raised when an area has taken diamonds from a role (SpentDiamonds): the link the role is on (null when none),
		/// the role and the diamonds taken. The activities count them for their consume awards.
		/// </summary>
		public event Action<Link, Role, int> DiamondsSpent;

		/// <summary>An area took diamonds from a role: the areas that count spending hear of it.</summary>
		public void SpentDiamonds(Role role, int diamonds)
		{
			if (diamonds > 0) DiamondsSpent?.Invoke(role.MapLink, role, diamonds);
		}

		/// <summary>Keeps a new role under its data id and puts it first in its account's list.</summary>
		public void AddRole(Role role)
		{
			RoleCreated?.Invoke(role);
			m_roles.Add(role.DataId, role);
			role.Account.Roles.Insert(0, role);
		}

		/// <summary>A new data id for a role or a hero (they share one range, as the client keeps both by it).</summary>
		public int NewDataId() { return m_nextDataId++; }

		/// <summary>A new object id for an owned item.</summary>
		public int NewObjectId() { return m_nextObjectId++; }
	}
}
