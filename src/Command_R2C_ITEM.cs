/// <summary>
/// Sub-commands of r2c_do_item, its first signed byte. COLLECTION_EXCHANGE 90 answers the collection
/// exchange request (IcOpActivityCollectingItem: short 0x3ee, byte 90, int entry index) under the
/// same number: byte EToClientMsg, then on success int object id of the item got.
/// </summary>
public enum Command_R2C_ITEM
{
    COLLECTION_EXCHANGE = 90,
}
