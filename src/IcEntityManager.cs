/// <summary>
/// Registry of the game's entities, made by CGameWorld.Init and reached through
/// CGameWorld.GetEntityManager.
/// </summary>
public class IcEntityManager
{
}
