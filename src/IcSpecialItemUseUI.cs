using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel for an experience item (EIS_USE_EXP) opened from the bag: the item with the number left,
/// and one line per hero of the role with its level and experience; clicking a hero uses one item
/// on it. The server's use answer refreshes the lines (UpdateServantExp).
/// </summary>
public class IcSpecialItemUseUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_itemSlot;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_itemName;
    [SerializeField]
    private GameObject m_servants;
    /// <summary>
    /// A hero line: a clickable label with the hero's slot (IcSlot) below it.
    /// </summary>
    [SerializeField]
    private GameObject m_servantTemplate;
    [SerializeField]
    private GameObject m_closeButton;

    private CIsObject m_pObj;
    private IcSlot m_pItemSlot;
    private List<IcRole> m_servantList = new List<IcRole>();
    private List<UILabel> m_servantLabels = new List<UILabel>();

    private void Awake()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    /// <summary>
    /// Shows the experience item pObj and the role's heroes.
    /// </summary>
    public void UpdateServantData(CIsObject pObj)
    {
        m_pObj = pObj;

        CUtil.DeleteAllChildren(m_itemSlot);
        m_pItemSlot = null;
        if (pObj != null && m_itemSlot != null && m_templateSlot != null)
        {
            m_pItemSlot = CUtil.AddChild(m_itemSlot, m_templateSlot).GetComponent<IcSlot>();
            if (m_pItemSlot != null)
            {
                m_pItemSlot.IsEnable = false;
            }
        }
        if (m_itemName != null)
        {
            m_itemName.text = (pObj != null) ? pObj.QualityName : string.Empty;
        }

        CUtil.DeleteAllChildren(m_servants);
        m_servantList.Clear();
        m_servantLabels.Clear();
        if (m_servants != null && m_servantTemplate != null)
        {
            List<IcRole> servants = CGameWorld.MainRole().GetServantRoleList(true);
            for (int i = 0; i < servants.Count; ++i)
            {
                GameObject go = CUtil.AddChild(m_servants, m_servantTemplate);
                IcSlot slot = go.GetComponentInChildren<IcSlot>();
                if (slot != null)
                {
                    slot.ServedObj = servants[i];
                    slot.IsEnable = false;
                }
                m_servantList.Add(servants[i]);
                m_servantLabels.Add(go.GetComponent<UILabel>());
                UIEventListener.Get(go, i).onClickIndex = OnClickServant;
            }
            UIGrid grid = m_servants.GetComponent<UIGrid>();
            if (grid != null)
            {
                grid.Reposition();
            }
        }

        UpdateServantExp();
    }

    /// <summary>
    /// Shows the number of items left and each hero's level and experience, "Lv 12  340/800"
    /// (experience of the level and the experience the level needs).
    /// </summary>
    public void UpdateServantExp()
    {
        if (m_pItemSlot != null)
        {
            // The slot shows the object's count from its data.
            m_pItemSlot.ServedObj = m_pObj;
        }

        for (int i = 0; i < m_servantList.Count; ++i)
        {
            IcRole role = m_servantList[i];
            UILabel label = m_servantLabels[i];
            if (role == null || label == null)
            {
                continue;
            }
            int iLevel = role.GetAttr(CRoleDefine.ATTR_LEVEL);
            label.text = string.Format("Lv{0}  {1}/{2}", iLevel, role.GetAttr(CRoleDefine.ATTR_EXP), CGameWorld.GetRoleManager().GetLevelExe(iLevel));
        }
    }

    /// <summary>
    /// The count of the item's stack in the bag; 0 once the stack is used up (it has left the bag).
    /// </summary>
    private int GetItemNum()
    {
        CIsObject pBagObj = (m_pObj != null) ? CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_pObj.m_oId) : null;
        return (pBagObj != null) ? pBagObj.QueryData().GetAttr(0) : 0;
    }

    private void OnClickServant(GameObject go, int iIndex)
    {
        if (iIndex < 0 || iIndex >= m_servantList.Count || m_servantList[iIndex] == null)
        {
            return;
        }
        if (GetItemNum() < 1)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatNoEnough"), (m_pObj != null) ? m_pObj.Name : string.Empty));
            return;
        }
        CGameWorld.GetItemManager().UseItem(m_pObj, 1, m_servantList[iIndex].m_iDataId);
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
