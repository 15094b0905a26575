/// <summary>
/// Auto-fight: chooses targets and skills for the servants the player lets fight by themselves.
/// CGameWorld creates it at the end of Init and updates it every frame.
/// </summary>
public class IcAutoSystem
{
    /// <summary>
    /// Acts for the servants set to auto-fight. None can be set yet (that comes with the fight
    /// screen), so there is nothing to do.
    /// </summary>
    public void Update()
    {
    }
}
