// Stand-in game server, achievements area: the role's progress on the achievements of the operating events' achieve
// tab (its level, the maps it has cleared, the heroes it owns) and their awards.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace GameServer
{
	/// <summary>
	/// The achievements of chengjiu.csv (id, type 1 role level / 2 maps cleared / 3 heroes owned, need, award item id,
	/// award count), as IcChengJiuDataManage reads them. When the role loads a map, r2c_chengjiu 2 tells all (short
	/// count, count x (short id, int progress, sbyte award taken 0/1)); after every request and later action
	/// (World.Handled), r2c_chengjiu 1 (short id, int progress, sbyte taken) tells each whose progress differs from what
	/// was last sent, whichever area raised the level, gave a hero or won a map (World.LevelWon, distinct maps counted).
	/// The map link's 1109 code 3 (short id) takes an award once its need is reached: the item is given and sent, then
	/// r2c_chengjiu 3 (byte EToClientMsg, on OK the line as in 1 and the award as stGetAward.ReadCmd reads it); 31 it
	/// was taken, 22 the bag is full, 44 not reached or no such achievement.
	/// </summary>
	sealed class Achievement : IArea
	{
		const short CMD_HUOYUE = 1109, R2C_CHENGJIU = 2025;
		const sbyte CHENGJIU_ONE = 1, CHENGJIU_ALL = 2, CHENGJIU_GET_AWARD = 3;
		const int TYPE_LEVEL = 1, TYPE_MAPS = 2, TYPE_HEROES = 3;
		/// <summary>EToClientMsg: 0 OK, 22 the bag is full, 31 already taken, 44 failed.</summary>
		const sbyte MSG_OK = 0, MSG_FULL_BAG = 22, MSG_TAKEN = 31, MSG_FAIL = 44;

		/// <summary>What the server keeps of a role: the maps it has won, the awards taken, the link and progress last sent.</summary>
		sealed class State
		{
			public SortedSet<int> MapsWon = new SortedSet<int>();
			public SortedSet<int> Taken = new SortedSet<int>();
			public Link SentOn;
			public Dictionary<int, int> Sent = new Dictionary<int, int>();
		}

		readonly ConditionalWeakTable<Role, State> m_states = new ConditionalWeakTable<Role, State>();
		readonly List<(int Id, int Type, int Need, int Item, int Count)> m_rows = new List<(int, int, int, int, int)>();
		World m_world;

		public void Register(Router router, World world)
		{
			m_world = world;
			foreach (string[] row in world.Tables.Rows("chengjiu"))
				m_rows.Add((Int(row, 0), Int(row, 1), Int(row, 2), Int(row, 3), Int(row, 4)));
			world.MapLoaded += OnMapLoaded;
			world.LevelWon += (link, role, mapId, kills) => Of(role).MapsWon.Add(mapId);
			world.Handled += OnHandled;
			router.On(CMD_HUOYUE, CHENGJIU_GET_AWARD, OnTakeAward);
		}

		State Of(Role role)
		{
			return m_states.GetValue(role, r => new State());
		}

		int Progress(Role role, int type)
		{
			switch (type)
			{
				case TYPE_LEVEL: return role.Level;
				case TYPE_MAPS: return Of(role).MapsWon.Count;
				case TYPE_HEROES: return role.Heroes.Count;
				default: return 0;
			}
		}

		/// <summary>Writes one achievement's line (short id, int progress, sbyte taken) and keeps the progress as sent.</summary>
		PacketWriter Line(PacketWriter p, Role role, (int Id, int Type, int Need, int Item, int Count) row)
		{
			State state = Of(role);
			int progress = state.Sent[row.Id] = Progress(role, row.Type);
			return p.Short(row.Id).Int(progress).Byte(state.Taken.Contains(row.Id) ? 1 : 0);
		}

		/// <summary>The role entered a map: every achievement's progress (r2c_chengjiu 2).</summary>
		void OnMapLoaded(Link link, Role role, int mapId)
		{
			var p = new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_ALL).Short(m_rows.Count);
			foreach (var row in m_rows) Line(p, role, row);
			link.Send(p);
			Of(role).SentOn = link;
		}

		/// <summary>After a request or a later action: each achievement whose progress changed since sent (r2c_chengjiu 1).</summary>
		void OnHandled()
		{
			foreach (Role role in m_world.Roles.Where(r => r.MapLink != null && Of(r).SentOn == r.MapLink))
				foreach (var row in m_rows.Where(row => Of(role).Sent[row.Id] != Progress(role, row.Type)))
					role.MapLink.Send(Line(new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_ONE), role, row));
		}

		/// <summary>An achievement's award (short id): given once, when reached and the bag has room.</summary>
		void OnTakeAward(Link link, PacketReader request)
		{
			int id = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			State state = Of(role);
			int at = m_rows.FindIndex(r => r.Id == id);
			var row = at >= 0 ? m_rows[at] : default;
			var award = new[] { (-row.Item, row.Count) };
			sbyte result = at < 0 || Progress(role, row.Type) < row.Need ? MSG_FAIL : state.Taken.Contains(id) ? MSG_TAKEN
				: !Awards.HasRoom(m_world, role, award) ? MSG_FULL_BAG : MSG_OK;
			m_world.Log("role {0} '{1}': achievement {2} award {3}", role.DataId, role.Name, id, result == MSG_OK ? "given" : "refused (" + result + ")");
			if (result != MSG_OK)
			{
				link.Send(new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_GET_AWARD).Byte(result));
				return;
			}
			var changes = new Changes();
			Awards.Give(m_world, role, -row.Item, row.Count, changes);
			state.Taken.Add(id);
			Awards.Send(link, role, changes);
			link.Send(Line(new PacketWriter(R2C_CHENGJIU).Byte(CHENGJIU_GET_AWARD).Byte(MSG_OK), role, row).Byte(1).Short(row.Item).Short(row.Count).Byte(0));
		}

		static int Int(string[] row, int column)
		{
			return int.Parse(row[column].Trim(), CultureInfo.InvariantCulture);
		}
	}
}
