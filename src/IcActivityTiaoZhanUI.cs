using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The challenge (tiao zhan) screen, where rune debris (fu wen) are plundered: one page of the
/// lueduo table at a time, each debris in a slot with the number the role has (a click opens the
/// debris popup, whose button compounds the rune or asks for players to plunder), and the players
/// that can be plundered for the debris asked last (IcActivityLueDuoItem rows).
/// </summary>
public class IcActivityTiaoZhanUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_pageLabel;
    [SerializeField]
    private GameObject m_prevButton;
    [SerializeField]
    private GameObject m_nextButton;
    [SerializeField]
    private GameObject m_debrisParent;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private GameObject m_lueDuoParent;
    [SerializeField]
    private GameObject m_lueDuoTemplate;
    [SerializeField]
    private GameObject m_closeButton;
    /// <summary>
    /// The debris popup (prefab/equipiteminfo), opened in its plunder mode on a click on a debris.
    /// </summary>
    [SerializeField]
    private GameObject m_infoPrefab;

    /// <summary>
    /// The page shown, a lueduo page number (stLueDuoInfo.m_iPage), between 0 and m_iMaxPage.
    /// </summary>
    private int m_iPage = 0;
    private int m_iMaxPage = 0;

    private void Awake()
    {
        if (m_prevButton != null)
        {
            UIEventListener.Get(m_prevButton).onClick = OnClickPrev;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton).onClick = OnClickNext;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void OnDestroy()
    {
        IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
    }

    private void Start()
    {
        // Removed in OnDestroy: the manager outlives this screen.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;
        m_iMaxPage = 0;
        foreach (stLueDuoInfo pInfo in CGameWorld.GetItemManager().GetLueDuoList())
        {
            m_iMaxPage = Mathf.Max(m_iMaxPage, pInfo.m_iPage);
        }
        UpdateFuWenInfo();
        UpdateLueDuoList();
    }

    /// <summary>
    /// Shows the current page's debris with the number of each the role has, "have/need".
    /// </summary>
    public void UpdateFuWenInfo()
    {
        if (m_pageLabel != null)
        {
            m_pageLabel.text = string.Format("{0}/{1}", m_iPage + 1, m_iMaxPage + 1);
        }

        CUtil.DeleteAllChildren(m_debrisParent);
        if (m_debrisParent == null || m_templateSlot == null)
        {
            return;
        }
        foreach (stLueDuoInfo pInfo in CGameWorld.GetItemManager().GetLueDuoList())
        {
            if (pInfo.m_iPage != m_iPage)
            {
                continue;
            }
            CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
            if (pItem == null)
            {
                continue;
            }
            IcSlot slot = CUtil.AddChild(m_debrisParent, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
                slot.NumStr = string.Format("{0}/{1}", CGameWorld.GetDebrisManage().GetDebrisCount(pInfo.m_iItemId), pItem.m_iVNum1);
                // The screen opens the popup itself, in its plunder mode (OnSelectedSlot).
                slot.IsOnInfo = false;
            }
        }
        UIGrid grid = m_debrisParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// Shows the players the server sent for the last plunder request.
    /// </summary>
    public void UpdateLueDuoList()
    {
        CUtil.DeleteAllChildren(m_lueDuoParent);
        if (m_lueDuoParent == null || m_lueDuoTemplate == null)
        {
            return;
        }
        List<stPlunderInfo> list = CGameWorld.GetArenaDataManage().GetPlunderList();
        for (int i = 0; i < list.Count; ++i)
        {
            IcActivityLueDuoItem item = CUtil.AddChild(m_lueDuoParent, m_lueDuoTemplate).GetComponent<IcActivityLueDuoItem>();
            if (item != null)
            {
                item.UpdateInfo(list[i], m_iPage);
            }
        }
        UIGrid grid = m_lueDuoParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// A debris of this screen was clicked: its popup opens with the compound or plunder button
    /// (IcEquipItemInfoUi.InitDebrisData in lueduo mode), on the UI root as IcSlot places popups.
    /// </summary>
    private void OnSelectedSlot(GameObject go, object pObj)
    {
        CIsItem pItem = pObj as CIsItem;
        if (pItem == null || m_infoPrefab == null || m_debrisParent == null || !go.transform.IsChildOf(m_debrisParent.transform)
            || CGameWorld.GetItemManager().GetLueDuoByItemId(pItem.m_iItemID) == null)
        {
            return;
        }
        GameObject infoObj = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_infoPrefab);
        infoObj.transform.localPosition = new Vector3(0, 0, -500.0f);
        IcEquipItemInfoUi pInfo = infoObj.GetComponent<IcEquipItemInfoUi>();
        if (pInfo != null)
        {
            pInfo.InitDebrisData(pItem, true, true);
        }
    }

    private void OnClickPrev(GameObject go)
    {
        if (m_iPage > 0)
        {
            --m_iPage;
            UpdateFuWenInfo();
        }
    }

    private void OnClickNext(GameObject go)
    {
        if (m_iPage < m_iMaxPage)
        {
            ++m_iPage;
            UpdateFuWenInfo();
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
