/*
 * Defines CMhRange, an ordered integer pair with a random pick, and CIsObjectAttr, a table row for
 * an object attribute whose name and description are localized by id.
 */
using System;

/// <summary>
/// 数据，数值表项
/// </summary>
public struct CMhRange
{
    public int Min { get; set; }
    public int Max { get; set; }

    public int Random()
    {
        // The int overload of UnityEngine.Random.Range excludes Max, and returns Min when both are
        // equal.
        return UnityEngine.Random.Range(Min, Max);
    }

    public void Range(int min, int max)
    {
        //限制取值一定要从小到大。
        if (min <= max)
        {
            Min = min;
            Max = max;
        }
        else
        {
            Min = max;
            Max = min;
        }
    }
}

public class CIsObjectAttr
{
    /// <summary>
    /// 编号
    /// </summary>
    public short m_iId;
    /// <summary>
    /// 等级
    /// </summary>
    public short m_iLvl;
    /// <summary>
    /// 最大等级
    /// </summary>
    public short m_iMaxLvl;
    /// <summary>
    /// 组号
    /// </summary>
    public short m_iGroup;
    /// <summary>
    /// 属性偏移
    /// </summary>
    public int m_iIndex;
    /// <summary>
    /// 数值范围
    /// </summary>
    public CMhRange m_iAttrNum = new CMhRange();
    /// <summary>
    /// 数值类型
    /// </summary>
    public EAttrInfo m_eAttrInfo;

    private string m_szName = string.Empty;
    private string m_szDescription = string.Empty;
    
    public CIsObjectAttr()
    {

    }
    ~CIsObjectAttr()
    {

    }

    public string GetName()
    {
        // Looked up again on every call, overwriting the stored copy.
        m_szName = Language.Get(m_iId.ToString(), "isObjectAttrName");
        return m_szName;
    }

    public string GetDescription()
    {
        m_szDescription = Language.Get(m_iId.ToString(), "isObjectAttrDesc");
        return m_szDescription;
    }
}
