/// <summary>
/// Map events the client reports on ECGCmdType.eCmd_CG_MapEvent, the signed byte after the
/// command id. The numbers are what the map server reads.
/// </summary>
public enum EMapEventType
{
    EMET_MiJingResult = 1,  // a secret realm fight: sbyte EReplyCode, short realm id, sbyte fight index
}
