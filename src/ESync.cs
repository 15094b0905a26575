/// <summary>
/// Requests on the sync command (NetCmd.CMD_SYNC), the signed byte after the command; the answer
/// carries the same number. 8 buys hero fragments with hero souls (then short hero type id, short
/// souls spent), answered by r2c_even ERE_JIFENSHOP_EXCHANGE_UPDATE (8).
/// </summary>
public enum ESync
{
    ESync_StoneRand = 8,
}
