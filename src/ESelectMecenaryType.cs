/// <summary>
/// Which activity a hero is picked for (IcActivityPanelManager.AddRoleToFightList): the expedition
/// (yuan zheng) or the trial (shi lian).
/// </summary>
public enum ESelectMecenaryType
{
    Type_YuanZheng,
    Type_ShiLian,
}
