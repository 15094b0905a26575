/// <summary>
/// The link to the map (scene) server that the login server names once a role is chosen.
/// </summary>
public class CMapNet : CNet
{
}
