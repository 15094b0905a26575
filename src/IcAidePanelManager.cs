/*
 * Drives a panel of up to six selectable buttons. Each click's slot index is cast to EAideType,
 * and that value picks which of three content areas is shown: the category list, the VIP panel or
 * the custom panel. The highlight sprite also moves onto the clicked button. Category entries are
 * rebuilt from the item manager each time a category is chosen. Click listeners are attached in
 * Start through InitButtons and detached in OnDestroy, and the close button removes the window and
 * restores the map window.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 辅助系统manager
/// </summary>
public class IcAidePanelManager : MonoBehaviour
{
    /// <summary>
    /// Fixed size of m_allAides, shared by the attach and detach loops and by the range check in
    /// SetCategoryInfo.
    /// </summary>
    private const int MAX_AIDE_NUM = 6;

    [SerializeField]
    private GameObject m_closeButton = null;

    //整个vip特权面板
    [SerializeField]
    private GameObject m_vippanel;

    [SerializeField]
    private GameObject m_custompanel;

    //辅助系统按钮的特效
    [SerializeField]
    private UISprite m_buttonEffect = null;

    //所有辅助的按钮
    [SerializeField]
    private GameObject[] m_allAides = new GameObject[MAX_AIDE_NUM];

    //辅助信息的父对象
    [SerializeField]
    private GameObject m_categoryParent = null;

    //每个辅助项的prefab
    [SerializeField]
    private GameObject m_aidePrefab = null;

    [SerializeField]
    private UIGrid m_grid = null;

    // Use this for initialization
    void Start()
    {
        // Listeners are attached first; the call below then applies an initial selection directly,
        // without a click.
        InitButtons();

        GameObject goFirstAide = m_allAides[0];
        if (goFirstAide != null)
        {
            // TriggerButtons ignores its go argument, so the content shown here is chosen by index
            // 4 alone.
            TriggerButtons(goFirstAide, 4);
        }
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        for (int i = 0; i < MAX_AIDE_NUM; i++)
        {
            if (m_allAides[i] != null)
            {
                // Passing i makes each listener report its button's slot, so slot position maps
                // straight to an EAideType value; += must be matched by the -= in OnDestroy.
                UIEventListener.Get(m_allAides[i], i).onClickIndex += TriggerButtons;
            }
        }

        if (m_closeButton != null)
        {
            // Plain assignment replaces any earlier onClick handler on the close button.
            UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
        }
    }
    void OnDestroy()
    {
        for (int i = 0; i < MAX_AIDE_NUM; i++)
        {
            if (m_allAides[i] != null)
            {
                // Detaches exactly the delegates attached in InitButtons.
                UIEventListener.Get(m_allAides[i], i).onClickIndex -= TriggerButtons;
            }
        }
    }
    /// <summary>
    /// 按钮的回调
    /// </summary>
    /// <param name="go"></param>
    /// <param name="iIndex"></param>
    void TriggerButtons(GameObject go, int iIndex)
    {
        // Indices that match no case fall to default and leave the panel unchanged.
        EAideType iType = (EAideType)iIndex;
        switch (iType)
        {
            case EAideType.EAT_ViaExp:
            case EAideType.EAT_ViaFight:
            case EAideType.EAT_ViaGold:
            case EAideType.EAT_ViaEquip:
                // All four category types share one list view, whose content is rebuilt from the
                // index.
                m_categoryParent.SetActive(true);
                SetEffect(iIndex);
                SetCategoryInfo(iIndex);
                m_vippanel.SetActive(false);
                m_custompanel.SetActive(false);
                break;

            case EAideType.EAT_VipRights:
                SetEffect(iIndex);
                m_vippanel.SetActive(true);
                m_categoryParent.SetActive(false);
                m_custompanel.SetActive(false);
                break;

            case EAideType.EAT_Custom:
                SetEffect(iIndex);
                m_vippanel.SetActive(false);
                m_categoryParent.SetActive(false);
                m_custompanel.SetActive(true);
                break;

            default:
                break;
        }
    }

    void SetEffect(int iIndex)
    {
        GameObject goButton = m_allAides[iIndex];
        if (goButton!=null&&m_buttonEffect!=null)
        {
            // The one shared effect sprite is reparented and centred on the chosen button, so only
            // one button carries it at a time.
            m_buttonEffect.cachedTransform.parent = goButton.transform;
            m_buttonEffect.cachedTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// 设置种类信息
    /// </summary>
    void SetCategoryInfo(int iIndex)
    {
        if (m_categoryParent == null || m_aidePrefab == null)
        {
            return;
        }
        // Out-of-range indices return before old entries are deleted, so the previous list stays
        // shown.
        if (iIndex<0||iIndex>=MAX_AIDE_NUM)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_categoryParent);
        UIDraggablePanel panel = m_categoryParent.GetComponent<UIDraggablePanel>();
        if (panel!=null)
        {
            panel.ResetRelative();
        }
        // One prefab instance is added per entry; an instance without IcAideItemUI is still added
        // but left unfilled.
        List<stAideInfo> aidesList = CGameWorld.GetItemManager().GetCategoryAides(iIndex);
        for (int i = 0, len = aidesList.Count; i < len; i++)
        {
            GameObject newAide = CUtil.AddChild(m_categoryParent, m_aidePrefab);
            IcAideItemUI item = newAide.GetComponent<IcAideItemUI>();
            if (item!=null)
            {
                item.SetInfo(aidesList[i]);
            }
        }

        if (m_grid!=null)
        {
            // Lays out the new children; without it they keep the positions AddChild gave them.
            m_grid.Reposition();
        }
    }

    //关闭按钮回调
    void TriggerCloseButton(GameObject go)
    {
        // Removes this panel, then reshows the window for the current map type; the guide handler
        // runs after that.
        IcCommonUIManager.Instance.DeleteWindow("aidepanel");
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);

        // 新手引导
        if (null != IcNewGuideManagerUI.Instance)
        {
            IcNewGuideManagerUI.Instance.HandleGuild();
        }
    }
}
