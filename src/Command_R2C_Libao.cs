/// <summary>
/// Sub-commands of r2c_libao (gift packs), the signed byte after its command id. The numbers are
/// what the map server sends; each is followed by an EToClientMsg byte.
/// </summary>
public enum Command_R2C_Libao
{
    ReceGiftCmd = 1,        // then sbyte status of the seven-day gift
    ReceActiveCmd = 2,      // nothing more
    ReceLoginGiftCmd = 3,   // then sbyte day index
    ReceQianDaoCmd = 4,     // then sbyte day index
    ReceConBuyCmd = 5,      // then sbyte step of the consecutive-buy gift
}
