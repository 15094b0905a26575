/// <summary>
/// Values by the numbers the enhancement screen passes, from three tables. CharAttr_Money and
/// CharAttr_Gold (0, gold) are save attribute indexes of the player (IcPlayer.GetSaveAttr, see
/// eCreatureSaveAttribute). CharAttr_ItemLvl (1, enhancement level), CharAttr_ItemLvlAdd (4,
/// growth of the first value a level) and CharAttr_ItemLvlMagicAdd (5, growth of the second value a
/// level), both in hundredths, are item data indexes (CIsData.GetAttr). CharAttr_PhysicalPA (21,
/// physical attack) and CharAttr_MagicPA (20, magic attack) are role attribute ids (see CRoleDefine), as an
/// item's m_iRoleAttr1 and m_iRoleAttr2 name them.
/// </summary>
public enum enumCharAttr
{
    CharAttr_Money = 0,
    CharAttr_Gold = 0,
    CharAttr_ItemLvl = 1,
    CharAttr_ItemLvlAdd = 4,
    CharAttr_ItemLvlMagicAdd = 5,
    CharAttr_PhysicalPA = CRoleDefine.ATTR_PATTACK,
    CharAttr_MagicPA = CRoleDefine.ATTR_MATTACK,
}
