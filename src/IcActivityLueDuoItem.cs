/*
 * One row of a plunder list. UpdateInfo stores the row data and fills the name and level, rank and
 * icon, and the button sends a plunder fight request for the stored data id.
 */
using UnityEngine;

public class IcActivityLueDuoItem : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(m_button).onClick = ClickLueDuo;
    }

    void ClickLueDuo(GameObject go)
    {
        // Until UpdateInfo has stored data, clicks do nothing.
        if (m_pInfo == null)
            return;
        CGameWorld.GetArenaDataManage().SendPlunderFight(m_pInfo.m_iDataId);
    }

    [SerializeField]
    UILabel m_lableNameLvl;

    [SerializeField]
    UILabel m_lableRankIndex;

    [SerializeField]
    GameObject m_button;

    [SerializeField]
    UISprite m_icon;

    stPlunderInfo m_pInfo;

    public void UpdateInfo(stPlunderInfo pInfo, int iPage)
    {
        if (pInfo == null)
            return;
        m_pInfo = pInfo;

        // Pages above 2 are treated as page 0.
        if (iPage > 2)
            iPage = 0;

        m_lableNameLvl.text = string.Format("Lv.{0}  {1}",pInfo.m_iLvl,pInfo.m_szName);
        if (iPage > 0)
        {
            // On pages 1 and 2 the rank key is index plus page; for example, index 0 on page 1
            // gives LueDuo_1.
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", pInfo.m_iIndex + iPage));
            if (pInfo.m_iIndex + iPage == 0)
                m_lableRankIndex.color = Color.red;
        }
        else
        {
            // On page 0 the index is reversed: index 0 gives LueDuo_2 and index 2 gives LueDuo_0,
            // which is the value that turns the label red.
            m_lableRankIndex.text = Language.Get(string.Format("LueDuo_{0}", 2-m_pInfo.m_iIndex + iPage));
            if (2 - m_pInfo.m_iIndex + iPage == 0)
                m_lableRankIndex.color = Color.red;
        }
        // The icon sprite name is the type id's decimal text.
        m_icon.spriteName = m_pInfo.m_iTypeId.ToString();
    }
}
