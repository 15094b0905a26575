/*
 * Shows the newest chat line in a rich text label, or the newest guild line when m_isOnlyGuildTip
 * is set. OnEnable fills the label at once. Afterwards, Update reloads the list each time the
 * regulator made in Start is ready. The chat data is looked up lazily through the UI manager, and
 * nothing changes while it is unavailable.
 */
using UnityEngine;
using System.Collections.Generic; 

public class IcChatTipUI : MonoBehaviour
{
    private const int MAX_LABLE_NUM = 1;

    //界面管理器
    LorviVanManager pUiManage;

    //chatList中的数组长度
    int m_listCount;

    /// <summary>
    /// 定时刷新
    /// </summary> 
    private IcRegulator m_regulator; 

    //是否只显示公会信息
    [SerializeField]
    bool m_isOnlyGuildTip;

    //列表数据
    private List<LogData> m_logList = new List<LogData>(); 

    [SerializeField]
    IcRichText[] m_chatLabs = new IcRichText[MAX_LABLE_NUM];

    private IcChatUIData ChatUIData
    {
        get
        {
            if (pUiManage == null)
            {
                // The manager is cached once found, while the chat data is fetched from it again
                // on every access.
                pUiManage = CGameWorld.GetUIManager();
            }

            if (pUiManage != null)
            {
                return pUiManage.GetChatUIData();
            }

            return null;
        }
    }

    /// <summary>
    /// 更新聊天提示
    /// </summary>
    void UpdateChatList()
    {
        if (m_regulator != null && m_regulator.IsReady())
        {
            if (ChatUIData == null)
            {
                return;
            }

            if (!m_isOnlyGuildTip)
            {
                m_logList = ChatUIData.GetChatList(); 
            }
            else
            {
                m_logList = ChatUIData.GetGuildChatList();
            } 
             
            UpdateChatInfo();
        }
    }

    /// <summary>
    /// 更新列表内容
    /// </summary>
    void UpdateChatInfo()
    {
        // Walks the list from its end, so label 0 gets the newest entry and label 1 the one
        // before. With four entries and one label, label 0 shows entry 3. An empty list breaks at
        // once and leaves the labels unchanged.
        m_listCount = m_logList.Count;
        for (int i = 0; i < MAX_LABLE_NUM; i++)
        {
            --m_listCount;

            //逆序展现
            if (m_listCount > -1)
            {
                string sender = string.Empty;
                int iVIPLvl = m_logList[m_listCount].m_vipLvl;
                if (iVIPLvl > 0)
                {
                    sender = IcColorDB.GetColorFormatStr(IcColorDB.blue, m_logList[m_listCount].m_sender);
                    sender = string.Format("[ffff00][VIP{0}][-]{1}", iVIPLvl, sender);
                }
                else
                {
                    sender = IcColorDB.GetColorFormatStr(IcColorDB.blue, m_logList[m_listCount].m_sender);
                }

                // An empty message is replaced by ChatSpecialObjName, written into the list entry
                // itself.
                if (string.IsNullOrEmpty(m_logList[m_listCount].m_msg) && !string.IsNullOrEmpty(CGameWorld.GetUIDataManager().ChatSpecialObjName))
                {
                    m_logList[m_listCount].m_msg = CGameWorld.GetUIDataManager().ChatSpecialObjName;
                }

                // A message with this prefix shows the fixed token #f16 instead of its text.
                if (m_logList[m_listCount].m_msg.StartsWith("$YvIm$"))
                {
                    m_chatLabs[i].text = string.Format("{0}:{1}", sender, "#f16");
                }                
                else
                {
                    m_chatLabs[i].text = string.Format("{0}:{1}", sender, m_logList[m_listCount].m_msg);
                }
            }
            else
            {
                break;
            }
        }
    }

    void Start () 
    {
        m_regulator = new IcRegulator(0.5f);    
  	}
	
	void Update () 
    {
        UpdateChatList();
	}

    void OnEnable()
    {
        if (ChatUIData == null)
        {
            return;
        }

        if (!m_isOnlyGuildTip)
        {
            m_logList = ChatUIData.GetChatList(); 
        }
        else
        {
            m_logList = ChatUIData.GetGuildChatList();
        }
            
        UpdateChatInfo();
    }
}
