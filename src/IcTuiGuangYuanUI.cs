using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The promoter (tui guang yuan) panel of the system window: the invitation code input (an invited
/// player binds to the inviter with it), the awards for friends invited (A) and the awards an
/// invited player takes at role levels (B), each an IcPromotionItemUI row. The server's answers
/// show the binding (UpdateInvitedInfo) and the award just taken (SetInviteAwardA / B).
/// </summary>
public class IcTuiGuangYuanUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_awardAParent;
    [SerializeField]
    private GameObject m_awardBParent;
    [SerializeField]
    private GameObject m_itemTemplate;
    [SerializeField]
    private UIInput m_codeInput;
    [SerializeField]
    private GameObject m_codeButton;
    /// <summary>
    /// Shown once the role is bound to an inviter, in place of the code input.
    /// </summary>
    [SerializeField]
    private GameObject m_invited;
    [SerializeField]
    private GameObject m_closeButton;

    private List<IcPromotionItemUI> m_awardAItems = new List<IcPromotionItemUI>();
    private List<IcPromotionItemUI> m_awardBItems = new List<IcPromotionItemUI>();

    private void Awake()
    {
        if (m_codeButton != null)
        {
            UIEventListener.Get(m_codeButton).onClick = OnClickCode;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
    }

    private void Start()
    {
        InitPromotionInfo();
    }

    /// <summary>
    /// Builds both award lists and shows the binding.
    /// </summary>
    public void InitPromotionInfo()
    {
        IcPromotionDataManage data = CGameWorld.GetPromotionManage();
        m_awardAItems.Clear();
        CUtil.DeleteAllChildren(m_awardAParent);
        if (m_awardAParent != null && m_itemTemplate != null)
        {
            foreach (stInviteAwardA award in data.GetInviteAwardAList())
            {
                IcPromotionItemUI item = CUtil.AddChild(m_awardAParent, m_itemTemplate).GetComponent<IcPromotionItemUI>();
                if (item != null)
                {
                    item.SetPromotionInfo(award);
                    m_awardAItems.Add(item);
                }
            }
            Reposition(m_awardAParent);
        }
        UpdateInvitedInfo();
    }

    /// <summary>
    /// Shows whether the role is bound to an inviter, and the level awards (B) it opens.
    /// </summary>
    public void UpdateInvitedInfo()
    {
        bool bInvited = CGameWorld.MainRole().m_bInvitedByPromotion;
        if (m_invited != null)
        {
            m_invited.SetActive(bInvited);
        }
        if (m_codeInput != null)
        {
            m_codeInput.gameObject.SetActive(!bInvited);
        }
        if (m_codeButton != null)
        {
            m_codeButton.SetActive(!bInvited);
        }

        m_awardBItems.Clear();
        CUtil.DeleteAllChildren(m_awardBParent);
        if (m_awardBParent != null && m_itemTemplate != null)
        {
            foreach (stInviteAwardB award in CGameWorld.GetPromotionManage().GetInviteAwardBList())
            {
                IcPromotionItemUI item = CUtil.AddChild(m_awardBParent, m_itemTemplate).GetComponent<IcPromotionItemUI>();
                if (item != null)
                {
                    item.SetInfo(award);
                    m_awardBItems.Add(item);
                }
            }
            Reposition(m_awardBParent);
        }
    }

    /// <summary>
    /// Award A iIndex (its id) was taken: its row shows as finished.
    /// </summary>
    public void SetInviteAwardA(int iIndex)
    {
        SetTaken(m_awardAItems, iIndex);
    }

    /// <summary>
    /// Award B iIndex was taken: its row shows as finished.
    /// </summary>
    public void SetInviteAwardB(int iIndex)
    {
        SetTaken(m_awardBItems, iIndex);
    }

    private static void SetTaken(List<IcPromotionItemUI> items, int iIndex)
    {
        foreach (IcPromotionItemUI item in items)
        {
            if (item != null && item.mID == iIndex)
            {
                item.SetAwardBButton();
            }
        }
    }

    private static void Reposition(GameObject parent)
    {
        UIGrid grid = parent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    private void OnClickCode(GameObject go)
    {
        if (m_codeInput == null || string.IsNullOrEmpty(m_codeInput.text))
        {
            IcMessageQueue.PushMessage(Language.Get("TextTuiguangError"));
            return;
        }
        CGameWorld.GetPromotionManage().SendInviteCode(m_codeInput.text);
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
