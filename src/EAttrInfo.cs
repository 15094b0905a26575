/// <summary>
/// How an item attribute's value applies.
/// </summary>
public enum EAttrInfo
{
}
