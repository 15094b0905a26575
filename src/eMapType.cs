/// <summary>
/// Kind of map, stored as a number in the map table (otherdata/attrres/map).
/// </summary>
public enum eMapType
{
    eMapTypeCity = 0,
    eMapType_dungeon = 1,
    eMapType_dungeon_team = 2,
    eMapType_arena = 3,
    eMapType_guild_luanzhan = 4,
    eMapType_world_boss = 5,
}
