/// <summary>
/// How the fight is played, kept on CGameWorld.fightMode.
/// </summary>
public enum eFightMode
{
}
