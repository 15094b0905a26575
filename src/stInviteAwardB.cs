/// <summary>
/// An invitation award B: given to an invited player (bound by an invitation code) on reaching a
/// role level. iIndex is its index among the B rows of the promotion table; iId the item it
/// awards (0 for no award).
/// </summary>
public struct stInviteAwardB
{
    public int iId;
    public int iItemNum;
    public int iIndex;
    public int iLvl;

    public static stInviteAwardB Default
    {
        get
        {
            stInviteAwardB award;
            award.iId = 0;
            award.iItemNum = 0;
            award.iIndex = -1;
            award.iLvl = 0;
            return award;
        }
    }
}
