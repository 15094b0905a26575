/// <summary>
/// Role attribute ids by the names the attribute packets (r2c_update_attr) use; the numbers are
/// the CRoleDefine ids: current hp 14, vigour 15, bloodline 16, charm 17, (magic) attack 20, physical
/// defence 4, experience 23.
/// </summary>
public enum eCreatureAttribute
{
    eCA_GeneralDefence = CRoleDefine.ATTR_DEF,
    eCA_HpCurrent = CRoleDefine.ATTR_HP,
    eCA_Vigour = CRoleDefine.ATTR_VIGOUR,
    eCA_Blood = CRoleDefine.ATTR_BLOOD,
    eCA_Sexy = CRoleDefine.ATTR_SEXY,
    eCA_GeneralAttack = CRoleDefine.ATTR_MATTACK,
    eCA_Experience = CRoleDefine.ATTR_EXP,
}
