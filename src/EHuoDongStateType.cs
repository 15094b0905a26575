/// <summary>
/// Activity (huodong) state flags of the role, each a bit number of the state mask the server
/// keeps (IcPlayer.IsHuoDongState tests bit (int)value): the seven-day hero gift is switched on
/// (JiHuo), its gift of day 0 is taken (LiBao_0), and it can be taken now (LiBao_0_Can).
/// </summary>
public enum EHuoDongStateType
{
    EHuoDongState_7_LiBao_JiHuo = 0,
    EHuoDongState_7_LiBao_0 = 1,
    EHuoDongState_7_LiBao_0_Can = 2,
}
