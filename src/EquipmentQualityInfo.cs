using UnityEngine;

public class stQualityLvlInfo
{
    public int m_iOpenLvl;
    public int m_iNeedMoney;
    /// <summary>
    /// Item ids and counts pair by index; the item needed at slot i takes m_iItemNum[i] of that id.
    /// </summary>
    public int[] m_iItemId = new int[2];
    public int[] m_iItemNum = new int[2];
}


public class stDecomposeInfo
{
    /// <summary>
    /// The number of material items a decomposition gives, the length of m_iItemId and m_iItemNum.
    /// </summary>
    public const int MATERIAL_NUM = 3;

    public int m_iMoney;
    public int m_iFengMoShi;
    public int[] m_iItemId = new int[MATERIAL_NUM];
    public int[] m_iItemNum = new int[MATERIAL_NUM];
}
