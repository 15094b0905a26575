/// <summary>
/// One achievement of the chengjiu table: its id, the kind of goal (1 role level, 2 maps cleared,
/// 3 heroes owned), the number the goal needs, and the item and number it awards.
/// </summary>
public class stChengJiuInfo
{
    public int m_iId;
    public int m_iType;
    public int m_iNeedNum;
    public int m_iAwardItemId;
    public int m_iAwardNum;
}
