/// <summary>
/// State of an invitation award A as the server reports it: 0 not reached yet, 1 reached and not
/// taken (PTS_NO_TAKE, the award can be taken); a taken award is kept apart
/// (IcPromotionDataManage.IsInviteAwardATaken).
/// </summary>
public enum PromotionTakeState
{
    PTS_NO_TAKE = 1,
}
