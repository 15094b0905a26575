/// <summary>
/// Activity screens whose opening the server decides (IcOpActivityManager.AddActivityUIState keeps a
/// number for each): a non-zero number opens the screen; for ERedEnvelope_Probability the number is
/// how many red envelopes one active envelope is worth. The numbers are those the login answer
/// carries (IcPlayer.ReadMainRoleInitInfo).
/// </summary>
public enum EActivityUIType
{
    EChallenge = 0,
    EGuildMecenary = 1,
    EOpenChongZhi = 2,
    EQiRiActivity = 3,
    ERedEnvelope = 4,
    ERedEnvelope_Probability = 5,
}
