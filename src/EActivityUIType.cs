/// <summary>
/// Activity screens whose opening the server decides (IcOpActivityManager.AddActivityUIState keeps a
/// number for each): a non-zero number opens the screen; for ERedEnvelope_Probability the number is
/// how many red envelopes one active envelope is worth.
/// </summary>
public enum EActivityUIType
{
    EChallenge,
    EGuildMecenary,
    EOpenChongZhi,
    EQiRiActivity,
    ERedEnvelope,
    ERedEnvelope_Probability,
}
