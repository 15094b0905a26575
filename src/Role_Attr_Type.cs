namespace pb
{
    /// <summary>
    /// Attribute ids of a role (CBaseCreature.GetAttr), as the arena screens name them; the numbers
    /// are CRoleDefine's attribute ids.
    /// </summary>
    public enum Role_Attr_Type
    {
        EAT_Level = CRoleDefine.ATTR_LEVEL,
    }
}
