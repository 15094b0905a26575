/// <summary>
/// The player's currencies by save attribute index (IcPlayer.GetSaveAttr): gold 0, stamina 1,
/// exploit (zhanxun) 4, honour (rongyu) 15.
/// </summary>
public enum EPlayerRoleAttr
{
    Gold = 0,
    PhysicalForce = 1,
    Exploit = 4,
    Glory = 15,
}
