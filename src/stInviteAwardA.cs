/// <summary>
/// An invitation award A: given for inviting friends into the game. iId is its index among the A
/// rows of the promotion table (-1 for no award); it awards one item.
/// </summary>
public class stInviteAwardA
{
    public int iId = -1;
    public int iItemId;
    public int iItemNum;
    /// <summary>
    /// Friends the player must have invited.
    /// </summary>
    public int iNeedCount;
    public PromotionTakeState eFinishState;

    /// <summary>
    /// What the award asks, e.g. "Invite 3 friends".
    /// </summary>
    public string GetContent()
    {
        return string.Format(Language.Get("FormatInviteFriends"), iNeedCount);
    }
}
