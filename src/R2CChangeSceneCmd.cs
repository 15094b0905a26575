/// <summary>
/// Sub-commands of r2c_change_scene, the signed byte after its command id; 4 (the team dungeon is
/// full) is a bare number there. The numbers are what the map server sends.
/// </summary>
public enum R2CChangeSceneCmd
{
    eEnterScene = 1,    // short map id, short x, short z: the main role enters that map there
}
