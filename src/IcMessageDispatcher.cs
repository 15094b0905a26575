/// <summary>
/// Passes messages between entities, made by CGameWorld.Init and reached through
/// CGameWorld.GetMessageDispatcher.
/// </summary>
public class IcMessageDispatcher
{
}
