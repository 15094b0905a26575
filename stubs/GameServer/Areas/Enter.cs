// Stand-in game server, entering area: the map login, the role's data, the city loaded, the role leaving.
using System.Linq;

namespace GameServer
{
	/// <summary>
	/// The map link's answers of the way in: 1003 map login, answered by r2c_login_ret with the role's data
	/// (IcPlayer.ReadMainRoleInitInfo), then its bag, debris and tasks; 1112 code 3, the map loaded, answered by
	/// the server time and the end of the init (r2c_even 49, then ERE_INIT_END); 1002, the role leaving the map.
	/// </summary>
	sealed class Enter : IArea
	{
		/// <summary>Map login: int role data id, int the key of the account's login.</summary>
		const short CMD_MAP_LOGIN = 1003;
		/// <summary>The role leaves the map: sbyte 0 the game, 1 for the account input, 2 for the role selection.</summary>
		const short CMD_ROLE_QUIT = 1002;
		/// <summary>The dungeon command; code 3, the map loaded: short map id.</summary>
		const short CMD_DUNGEON = 1112;
		const sbyte DUNGEON_MAP_LOADED = 3;

		const short R2C_LOGIN_RET = 2003;
		const short R2C_UPDATE_ITEM = 2006;
		const short R2C_UPDATE_TASK = 2007;
		const short R2C_EVEN = 2009;

		/// <summary>EMRLoginRet.eLogin_InOk; the flag after it: 0 an official server, whose role enters its own map.</summary>
		const sbyte LOGIN_IN_OK = 0;
		const short OFFICIAL_SERVER = 0;
		/// <summary>EItemContainer: the bag and the debris store; Command.EIU_SendClear (the whole container anew), Command.EUT_OK (all tasks).</summary>
		const sbyte CONTAINER_BAG = 0, CONTAINER_DEBRIS = 1, ITEMS_ALL = 1, TASKS_ALL = 1;
		/// <summary>r2c_even codes: Command.ERE_INIT_END, and 49 the server time.</summary>
		const sbyte EVEN_INIT_END = 1, EVEN_SERVER_TIME = 49;

		World m_world;

		public void Register(Router router, World world)
		{
			m_world = world;
			router.On(CMD_MAP_LOGIN, OnMapLogin);
			router.On(CMD_DUNGEON, DUNGEON_MAP_LOADED, OnMapLoaded);
			router.On(CMD_ROLE_QUIT, OnRoleQuit);
		}

		/// <summary>
		/// Takes the role onto this map link when the role is the one its account chose and the key is that
		/// login's; otherwise the link is closed. A link the role was on before is closed.
		/// </summary>
		void OnMapLogin(Link link, PacketReader request)
		{
			int dataId = request.ReadInt();
			int key = request.ReadInt();
			Role role = m_world.FindRole(dataId);
			if (role == null || role.Account.ChosenRoleId != dataId || role.Account.Key != key)
			{
				m_world.Log("map login of role {0} refused", dataId);
				link.Close();
				return;
			}
			if (role.MapLink != null && role.MapLink != link)
			{
				role.MapLink.Role = null;
				role.MapLink.Close();
			}
			role.MapLink = link;
			link.Role = role;
			link.InitEnded = false;

			link.Send(WriteRole(new PacketWriter(R2C_LOGIN_RET).Byte(LOGIN_IN_OK).Short(OFFICIAL_SERVER), role, m_world).Int(role.CreateTime));
			link.Send(WriteBag(role));
			link.Send(WriteDebris(role));
			link.Send(WriteTasks(role));
			m_world.Log("role {0} '{1}' enters map {2}: level {3}, gold {4}, diamonds {5}, {6} items, {7} heroes",
				role.DataId, role.Name, role.MapId, role.Level, role.SaveAttrs[Role.SAVE_GOLD], role.VipMoney, role.Bag.Count, role.Heroes.Count);
		}

		/// <summary>
		/// The map the client has loaded becomes the role's map when it is a city (the map it enters after the
		/// next login). The first map loaded after the map login ends the init: the server time (seconds since
		/// 1970), then ERE_INIT_END. Then the areas hear of it (World.MapLoaded).
		/// </summary>
		void OnMapLoaded(Link link, PacketReader request)
		{
			int mapId = request.ReadShort();
			Role role = link.Role;
			if (role == null) return;
			if (m_world.Tables.Maps.Any(m => m.Id == mapId && m.Type == MapRow.TYPE_CITY)) role.MapId = mapId;
			if (!link.InitEnded)
			{
				link.InitEnded = true;
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_SERVER_TIME).Int(World.Now));
				link.Send(new PacketWriter(R2C_EVEN).Byte(EVEN_INIT_END));
				m_world.Log("role {0} '{1}' has loaded map {2}: init end", role.DataId, role.Name, mapId);
			}
			m_world.OnMapLoaded(link, role, mapId);
		}

		void OnRoleQuit(Link link, PacketReader request)
		{
			int how = request.ReadSByte();
			Role role = link.Role;
			if (role == null) return;
			if (role.MapLink == link) role.MapLink = null;
			link.Role = null;
			link.InitEnded = false;
			m_world.Log("role {0} '{1}' leaves the map ({2})", role.DataId, role.Name, how);
		}

		/// <summary>
		/// The role as IcPlayer.ReadMainRoleInitInfo reads it: int data id, short role type id, string name, short map id,
		/// sbyte VIP level, int VIP currency (diamonds), int guild id, string guild name, sbyte guild position, sbyte guild
		/// flag, sbyte rank; sbyte count x (sbyte attribute id, int value); sbyte count x (short skill id, sbyte level) of
		/// its own skills; the save attributes (38 ints); short count x (sbyte type, sbyte sub type, int value); the
		/// operating activities the role takes part in: sbyte count x (sbyte EOpActivityType, sbyte next day); the
		/// operating-activity tabs running: sbyte count x string eOperatingActivity name; the activity screens open: sbyte
		/// count x (sbyte EActivityUIType, int number); the heroes: sbyte count, each int data id, short type id, sbyte
		/// formation place, sbyte help place, sbyte count x (sbyte attribute id, int value), sbyte count x (short skill id,
		/// sbyte level), sbyte count x (int object id, item data); int the first hero's data id.
		/// </summary>
		static PacketWriter WriteRole(PacketWriter p, Role role, World world)
		{
			p.Int(role.DataId).Short(role.TypeId).String(role.Name).Short(role.MapId).Byte(role.VipLevel).Int(role.VipMoney);
			p.Int(role.GuildId).String(role.GuildName).Byte(role.GuildPost).Byte(role.GuildFlag).Byte(role.JunXian);
			p.Byte(role.Attrs.Count);
			foreach (var attr in role.Attrs) p.Byte(attr.Key).Int(attr.Value);
			p.Byte(role.Skills.Count);
			foreach (var skill in role.Skills) p.Short(skill.Key).Byte(skill.Value);
			foreach (int value in role.SaveAttrs) p.Int(value);
			p.Short(role.Values.Count);
			foreach (var value in role.Values) p.Byte(value.Key.Type).Byte(value.Key.Sub).Int(value.Value);
			p.Byte(role.OpActivities.Count);
			foreach ((int type, int nextDay) in role.OpActivities) p.Byte(type).Byte(nextDay);
			p.Byte(world.OpActivityTabs.Count);
			foreach (string tab in world.OpActivityTabs) p.String(tab);
			p.Byte(world.ActivityScreens.Count);
			foreach (var screen in world.ActivityScreens) p.Byte(screen.Key).Int(screen.Value);
			p.Byte(role.Heroes.Count);
			foreach (Hero hero in role.Heroes)
			{
				p.Int(hero.DataId).Short(hero.TypeId).Byte(hero.Zhen).Byte(hero.Help);
				p.Byte(hero.Attrs.Count);
				foreach (var attr in hero.Attrs) p.Byte(attr.Key).Int(attr.Value);
				p.Byte(hero.Skills.Count);
				foreach (var skill in hero.Skills) p.Short(skill.Key).Byte(skill.Value);
				p.Byte(hero.Worn.Count);
				foreach (Item item in hero.Worn)
				{
					p.Int(item.ObjectId);
					item.Write(p);
				}
			}
			return p.Int(role.BornHeroDataId);
		}

		/// <summary>r2c_update_item of the bag, EIU_SendClear (CIsContainer.ReadUpdate): short cells, short count, count x (int object id, item data).</summary>
		internal static PacketWriter WriteBag(Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_ITEM).Byte(CONTAINER_BAG).Byte(ITEMS_ALL).Short(role.BagCapacity).Short(role.Bag.Count);
			foreach (Item item in role.Bag)
			{
				p.Int(item.ObjectId);
				item.Write(p);
			}
			return p;
		}

		/// <summary>r2c_update_item of the debris store (CDebrisManage.ReceAllDebris): short count, count x (short item id, int count).</summary>
		static PacketWriter WriteDebris(Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_ITEM).Byte(CONTAINER_DEBRIS).Short(role.Debris.Count);
			foreach (var debris in role.Debris) p.Short(debris.Key).Int(debris.Value);
			return p;
		}

		/// <summary>
		/// r2c_update_task EUT_OK (IcTaskManager.ReadTaskMask, UpdateTaskFromServer, ReadDailyTask): 128 bytes of
		/// the tasks handed in (bit b of byte i is task i * 8 + b + 1), sbyte count x (short task id, short
		/// progress) under way, 3 x (short task id, sbyte star) offered today.
		/// </summary>
		static PacketWriter WriteTasks(Role role)
		{
			var p = new PacketWriter(R2C_UPDATE_TASK).Byte(TASKS_ALL);
			byte[] mask = new byte[RoleTasks.MAX_TASK_ID / 8];
			foreach (int id in role.Tasks.Done) mask[(id - 1) / 8] |= (byte)(1 << ((id - 1) % 8));
			foreach (byte b in mask) p.Byte(b);
			p.Byte(role.Tasks.Doing.Count);
			foreach ((int id, int progress) in role.Tasks.Doing) p.Short(id).Short(progress);
			for (int i = 0; i < RoleTasks.DAILY_COUNT; ++i) p.Short(role.Tasks.DailyIds[i]).Byte(role.Tasks.DailyStars[i]);
			return p;
		}
	}
}
