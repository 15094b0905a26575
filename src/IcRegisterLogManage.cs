/*
 * Handles two toggle callbacks: one shows or hides the log panel, the other passes its flag to the
 * UI manager's ShowUI.
 */
using UnityEngine;

//有关log的管理部分
public class IcRegisterLogManage : MonoBehaviour 
{
    public GameObject m_logPanel;

    /// <summary>
    /// log折叠事件
    /// </summary>
    /// <param name="mCheck"></param>
    void OnActivate(bool mCheck)
    {
        if (m_logPanel == null)
        {
            return;
        }
        // Inverted: an unchecked toggle shows the panel and a checked one hides it.
        if (!mCheck)
        {
            NGUITools.SetActive(m_logPanel, true);
        }
        else
        {
            NGUITools.SetActive(m_logPanel, false);
        }
    }

    /// <summary>
    /// 单机隐藏UI层
    /// </summary>
    /// <param name="mCheck"></param>
    void OnActivateUI(bool mCheck)
    {
        if (CGameWorld.GetUIManager() != null)
        {
            CGameWorld.GetUIManager().ShowUI(mCheck);
        }
    }
}
