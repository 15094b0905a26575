/// <summary>
/// One attribute bonus: the role attribute id it raises and by how much.
/// </summary>
public class CIsAttrData
{
    public int m_iIndex;
    public int m_iValid;
}
