/// <summary>
/// Sub-commands of r2c_dungeon, the signed byte after its command id; 8, 9, 50 and 51 are bare
/// numbers there. The numbers are what the map server sends. The client's dungeon requests go on
/// command 1112 (IcSceneManager), and its card request asks with 5, which eResult answers.
/// </summary>
public enum Command_R2C_Dungeon
{
    eEnter = 1,                 // short map id, then the fight base info (IcSceneManager.ReadFightBaseInfo)
    eEnterClientDungeon = 2,    // short map id, sbyte 1 when the fight base info follows
    eEnterDungeonFail = 3,      // sbyte EToClientMsg
    eAddDropItem = 4,           // a dropped item (CIsObject.ReadSeeInfo)
    eResult = 5,                // the card award (IcCombatSettlementUI.RecvDungeonCard)
    eResultIndicator = 6,       // nothing follows
    eQuickPlay = 7,             // the quick fight result (IcWorldMapUI.ReadQuickFight)
    eUpdateArena = 10,          // nothing follows
    eUpdateJunXianSkill = 11,   // sbyte EToClientMsg, sbyte skill index
}
