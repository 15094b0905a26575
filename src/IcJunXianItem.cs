/*
 * Shows one JunXian entry's name and its iNeedShengWang value in two labels; a null entry leaves
 * both labels as they were.
 */
using UnityEngine;

public class IcJunXianItem : MonoBehaviour
{
    [SerializeField]
    private UILabel m_junxian;

    [SerializeField]
    private UILabel m_shengWang;

    public void UpdateInfo(stJunXianInfo pInfo)
    {
        if (pInfo != null)
        {
            m_junxian.text = pInfo.GetName();
            m_shengWang.text = pInfo.iNeedShengWang.ToString();
        }
    }
}
