using UnityEngine;

/// <summary>
/// The daily login window (meiriqiandao): its day entries (IcMeiRiDengLuItem) ask it to claim a
/// day's login award (IcCommonUIManager.Qiandaomanager).
/// </summary>
public class IcQianDaoManager : MonoBehaviour
{
    /// <summary>
    /// The gift-pack command and its "take a login day's award" request.
    /// </summary>
    private const short CMD_LIBAO = 1009;
    private const sbyte LIBAO_GET_DAY_AWARD = 57;

    /// <summary>
    /// Claims the award of login day iDay. Packet: short 1009, sbyte 57, sbyte day index; answered by
    /// r2c_libao ReceLoginGiftCmd (sbyte result, sbyte day index), which closes the wait.
    /// </summary>
    public void SendGetDayAward(sbyte iDay)
    {
        CNet pNet = CGameWorld.GetApp().MapNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        pPacket.WriteShort(CMD_LIBAO);
        pPacket.WriteByte(LIBAO_GET_DAY_AWARD);
        pPacket.WriteByte(iDay);
        if (pNet.Send(pPacket))
        {
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeQiRiActivity, null);
        }
    }
}
