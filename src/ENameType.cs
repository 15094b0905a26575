/// <summary>
/// What the names in a chat label stand for, so that a click on one opens the right thing:
/// nothing, a player (Role) or a linked item (Item).
/// </summary>
public enum ENameType
{
    ENT_None = 0,
    ENT_Role = 1,
    ENT_Item = 2,
}
