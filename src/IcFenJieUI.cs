/*
 * Shows the player's free servants six to a page, lets the player toggle servants into a decompose
 * selection, previews what that selection yields, and sends the decompose request.
 * IcFenJieServantUI is one page slot: on click it flips its own highlight and reports the toggle
 * through IcCommonUIManager.Instance.OnObjSel. IcFenJieUI subscribes to that event in Start and
 * removes it in OnDestroy. It keeps the selected servants in m_selServant and rebuilds the reward
 * preview and m_iAddItem on every change. Its page list m_freeServant holds servants that are
 * neither in formation nor helping, ordered by star and then level. The sure button sends at once
 * unless a selected servant has four stars or more; in that case it opens a warning tip instead.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One page slot showing a single servant and acting as its selection toggle.
/// </summary>
public class IcFenJieServantUI : MonoBehaviour
{
    [SerializeField] private UILabel m_servantName;
    [SerializeField] private UILabel m_servantFight;

    [SerializeField] private GameObject m_servantSlotParent;
    [SerializeField] private GameObject m_servantSlot;

    private IcRole m_role;
   private    IcFenJieUI m_fenjieUI;
   [SerializeField] private UISprite m_effect;
   /// <summary>
   /// True when the next click will select this servant and false when it will deselect it.
   /// </summary>
   private    bool m_isClick = true;
   /// <summary>
   /// Consulted only when the slot has no owning panel (m_fenjieUI is null); set through SetCanAdd.
   /// </summary>
   private    bool m_bCanAdd = true;
    string ServantName
    { 
        set
        {
            if (m_servantName != null)
            {
                m_servantName.text = value;
            }
        }
    }

    string ServantFight
    {
        set
        {
            if (m_servantFight != null)
            {
                m_servantFight.text = value;
            }
        }
    }

    /// <summary>
    /// UpdateFreeServants calls this on every page refresh. Passing selected puts the slot into
    /// deselect mode with the highlight on, so a servant still in m_selServant stays highlighted
    /// when the player pages back to it. The slot widget is destroyed and rebuilt on each call.
    /// </summary>
    public void UpdatServantInfo(IcRole servant , bool selected = false,IcFenJieUI pfenjie=null)
    {
        m_isClick = !selected;
        Effect = selected;
        m_fenjieUI=pfenjie;

        m_role = servant;
        ServantName  = servant.GetName();

        if (m_servantSlotParent != null && m_servantSlot != null)
        {
            CUtil.DeleteAllChildren(m_servantSlotParent);

            GameObject servantSlot  = CUtil.AddChild(m_servantSlotParent, m_servantSlot);
            // Fixed local offset for the rebuilt slot widget inside its parent.
            servantSlot.transform.localPosition = new Vector3(-58, 0, -1);

            IcServantSlot servantSlotUI = servantSlot.GetComponent<IcServantSlot>();
            if (servantSlotUI != null)
            {
                servantSlotUI.InitData(m_role);
            }
        }
        // With no owning panel the label shows the level through the "Lvl" format; with a panel it
        // shows the GetZhanLi value.
        if(null==pfenjie)
            ServantFight = string.Format("Lvl {0}",servant.GetAttr((int)ATTR.ROLE_ATT_LEVEL));
        else
            ServantFight = servant.GetZhanLi().ToString();
    }

    bool Effect
    {
        set
        {
            if (m_effect != null)
            {
                m_effect.enabled = value;
            }
        }
    }

  
    /// <summary>
    /// Only a select is gated: either by the panel's CanAddServant or, when standalone, by
    /// m_bCanAdd with a message. A deselect is never blocked. The highlight and the event both
    /// receive the current m_isClick, and then the flag flips. So the first click highlights and
    /// reports true, and the second click clears the highlight and reports false.
    /// </summary>
    void OnClick()
    {
        if (m_isClick)
        {
           if (null != m_fenjieUI)
           {
                   if (!m_fenjieUI.CanAddServant())
                   {
                       return;
                   }
           }
           else
           {
               if (!m_bCanAdd)
               {
                   IcMessageQueue.PushMessage(Language.Get("TextCanAdvance"));
                   return;
               }
           }
        }

        Effect = m_isClick;

        if (IcCommonUIManager.Instance.OnObjSel != null)
        {
            IcCommonUIManager.Instance.OnObjSel(m_role , m_isClick);
        }

        m_isClick = !m_isClick;
    }

    public void SetCanAdd(bool bCanAdd)
    {
        m_bCanAdd =  bCanAdd;
    }
}

public class IcFenJieUI : MonoBehaviour
{
    private const int SERVANT_SECOND = 1;
    private const int SERVANT_THRID = 2;
    /// <summary>
    /// Attribute index read as the servant's star value; it keys the decompose lookup, the sort
    /// buckets and the four-star check.
    /// </summary>
    private const int ATTR_STAR_INDEX = 43;

    /// <summary>
    /// Number of distinct item kinds the current selection would add; it is compared with the empty
    /// bag slots before selecting and before sending.
    /// </summary>
    private int m_iAddItem;

    [SerializeField] private GameObject m_seledObj;
    [SerializeField] private GameObject m_noneSeledObj;
    [SerializeField] private GameObject m_moneys;
    [SerializeField] private GameObject m_items;
    [SerializeField] private GameObject m_templateSlot;
    [SerializeField] private UIGrid m_grid;

    [SerializeField] private GameObject m_previousButton;
    [SerializeField] private GameObject m_nextButton;
    [SerializeField] private GameObject m_sureButton;

    [SerializeField] private GameObject m_tipParent;
    [SerializeField] private GameObject m_tipChild;

    private int m_currentPage;
    [SerializeField] private UILabel m_pageLab;

    private int m_selectIndex = -1;
    private Dictionary<long, IcRole> m_allServant = new Dictionary<long, IcRole>();
    private List<IcRole> m_selServant = new List<IcRole>();
    /// <summary>
    /// Six slots, matching the page size of 6 used by UpdateFreeServants and Sort.
    /// </summary>
    [SerializeField] private IcFenJieServantUI[] m_freeServantUIs = new IcFenJieServantUI[6];
    private List<IcRole> m_freeServant = new List<IcRole>();
    private int m_iMaxPage = 1;

    /// <summary>
    /// The same two handlers are removed in OnDestroy, so the shared manager stops calling into
    /// this panel once it is destroyed.
    /// </summary>
    void Start()
    {
        IcCommonUIManager.Instance.OnObjSel += OnObjSelected;
        IcCommonUIManager.Instance.OnObj += OnObj;
        InitFreeServantButtons();
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OnObjSel -= OnObjSelected;
        IcCommonUIManager.Instance.OnObj -= OnObj;
    }

    /// <summary>
    /// Runs on every show, so each opening starts with an empty selection and a fresh servant list.
    /// </summary>
    void OnEnable()
    {
        UpdateAllServant();
    }

    /// <summary>
    /// Clears the selection first so that the preview and the slot highlights built afterwards both
    /// start empty.
    /// </summary>
    public void UpdateAllServant()
    {
        m_selServant.Clear();
        UpdateSeledRoleInfo();
        InitFreeServant();
        CloseWait();
    }

    private void BeginWait()
    {
        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeServant, EndWait);
    }

    public void CloseWait()
    {
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
    }

    public void EndWait()
    {
    }

    /// <summary>
    /// Receives slot toggles. The list stays free of duplicates, and each change recomputes the
    /// preview and m_iAddItem.
    /// </summary>
    void OnObjSelected(object obj, bool selected)
    {
        IcRole role = obj as IcRole;
        if (selected)
        {
            if (!m_selServant.Contains(role))
            {
                m_selServant.Add(role);
            }
        }
        else if (m_selServant.Contains(role))
        {
            m_selServant.Remove(role);
        }
        UpdateSeledRoleInfo();
    }

    /// <summary>
    /// Called by a slot before it selects. It refuses once 6 are already selected. It also refuses
    /// when the item kinds of the current selection, not yet including the new servant, exceed the
    /// empty bag slots.
    /// </summary>
    public bool CanAddServant()
    {
        if (m_selServant.Count >= 6)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatMuchFenJie"), 6));
            return false;
        }
        if (m_iAddItem > CGameWorld.MainRole().GetEmptyItemCount())
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Sums money and FengMoShi for each selected servant from the decompose table keyed by star.
    /// It merges up to three item rewards per servant by id and skips ids the item manager cannot
    /// find. Example: two servants that each yield item 5 ×2 produce one entry 5→4, so m_iAddItem
    /// is 1.
    /// </summary>
    private void UpdateSeledRoleInfo()
    {
        if (m_selServant.Count == 0)
        {
            m_iAddItem = 0;
            m_seledObj.SetActive(false);
            m_noneSeledObj.SetActive(true);
            return;
        }

        m_seledObj.SetActive(true);
        m_noneSeledObj.SetActive(false);

        int money = 0;
        int fengMoShi = 0;
        Dictionary<int, int> items = new Dictionary<int, int>();
        foreach (IcRole servant in m_selServant)
        {
            stDecomposeInfo info = CGameWorld.GetRoleManager().GetRoleDecompose(servant.GetAttr(ATTR_STAR_INDEX));
            money += info.m_iMoney;
            fengMoShi += info.m_iFengMoShi;
            for (int i = 0; i < 3; i++)
            {
                int itemId = info.m_iItemId[i];
                if (CGameWorld.GetItemManager().Search(itemId) == null)
                {
                    continue;
                }
                if (items.ContainsKey(itemId))
                {
                    items[itemId] += info.m_iItemNum[i];
                }
                else
                {
                    items.Add(itemId, info.m_iItemNum[i]);
                }
            }
        }
        // Set before the template check, so the bag-space checks stay correct even when no preview
        // can be drawn.
        m_iAddItem = items.Count;

        if (null == m_templateSlot)
        {
            return;
        }

        IcSlot slot = null;
        if (null != m_moneys)
        {
            CUtil.DeleteAllChildren(m_moneys);
            // A single currency sits at x 30. When both are shown, money goes at -50 and FengMoShi
            // at 110 (-50 + 160).
            int posX = (money < 1 || fengMoShi < 1) ? 30 : -50;
            int posY = 125;

            if (money > 0)
            {
                GameObject obj = CUtil.AddChild(m_moneys, m_templateSlot);
                if (null != obj)
                {
                    obj.transform.localPosition = new Vector3(posX, posY, 0);
                    slot = obj.GetComponent<IcSlot>();
                    slot.SetAwardSlot(EAwardType.eAward_Money, money, false);
                    posX += 160;
                }
            }
            if (fengMoShi > 0)
            {
                GameObject obj = CUtil.AddChild(m_moneys, m_templateSlot);
                if (null != obj)
                {
                    obj.transform.localPosition = new Vector3(posX, posY, 0);
                    slot = obj.GetComponent<IcSlot>();
                    slot.SetAwardSlot(EAwardType.eAward_Feng_Stone, fengMoShi, false);
                    posX += 160;
                }
            }
        }

        if (null != m_items)
        {
            CUtil.DeleteAllChildren(m_items);
            foreach (KeyValuePair<int, int> pair in items)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(pair.Key);
                if (item != null)
                {
                    slot = CUtil.AddChild(m_items, m_templateSlot).GetComponent<IcSlot>();
                    slot.ServedObj = item;
                    slot.Name = item.QualityName;
                    slot.Num = pair.Value;
                }
            }
            // Lays out the freshly added item slots in the grid.
            if (m_grid != null)
            {
                m_grid.Reposition();
            }
        }
    }

    private void InitFreeServantButtons()
    {
        if (m_previousButton != null)
        {
            UIEventListener.Get(m_previousButton).onClick = OnTriggerPreviousButton;
        }
        if (m_nextButton != null)
        {
            UIEventListener.Get(m_nextButton).onClick = OnTriggerNextButton;
        }
        if (m_sureButton != null)
        {
            UIEventListener.Get(m_sureButton).onClick = TriggerSureButton;
        }
    }

    /// <summary>
    /// Keeps m_currentPage within 0..m_iMaxPage-1 and shows a message at either edge instead of
    /// moving.
    /// </summary>
    void OnTriggerPreviousButton(GameObject go)
    {
        if (m_currentPage > 0)
        {
            m_currentPage--;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsFirstPage"));
        }
    }

    void OnTriggerNextButton(GameObject go)
    {
        if (m_currentPage + 1 < m_iMaxPage)
        {
            m_currentPage++;
            UpdateFreeServants();
        }
        else
        {
            IcMessageQueue.PushMessage(Language.Get("TextIsEndPage"));
        }
    }

    /// <summary>
    /// Runs from the shared OnObj event and directly from TriggerSureButton. It rejects an empty
    /// selection, more than 6 servants, or a bag with fewer empty slots than m_iAddItem, and only
    /// then sends.
    /// </summary>
    void OnObj(object go)
    {
        if (m_selServant.Count < 1)
        {
            IcMessageQueue.PushMessage(Language.Get("TextClickFJHero"));
            return;
        }
        if (m_selServant.Count > 6)
        {
            IcMessageQueue.PushMessage(Language.Get("TextTooMuchFenJie"));
            return;
        }
        if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < m_iAddItem)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }
        SendDecomposeServant(m_selServant);
    }

    /// <summary>
    /// Without a four-star servant in the selection it sends straight away; otherwise it only opens
    /// the warning tip with its text.
    /// </summary>
    void TriggerSureButton(GameObject go)
    {
        if (!IsContainFourStar())
        {
            OnObj(null);
            return;
        }
        if (m_tipParent != null && m_tipChild != null)
        {
            GameObject tip = CUtil.AddChild(m_tipParent, m_tipChild);
            IcOperateTipUI tipUI = tip.GetComponent<IcOperateTipUI>();
            if (tipUI != null)
            {
                tipUI.SetInfo(Language.Get("TipFenJieMoreFourStar"));
            }
        }
    }

    private bool IsContainFourStar()
    {
        foreach (IcRole servant in m_selServant)
        {
            // A star attribute above 2 is four stars or more as shown (stars show the attribute + 1).
            if (servant.GetAttr(ATTR_STAR_INDEX) > 2)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Packet layout: short 1013, byte 39, the servant count as a signed byte, then each servant's
    /// m_iDataId as an int. Returns false when there is no connection or packet; otherwise it
    /// returns Send's result.
    /// </summary>
    public bool SendDecomposeServant(List<IcRole> pList)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net == null)
        {
            return false;
        }
        CG_CmdPacket packet = net.BeginWrite();
        if (packet == null)
        {
            return false;
        }
        packet.WriteShort(1013);
        packet.WriteByte((sbyte)39);
        packet.WriteByte((sbyte)pList.Count);
        foreach (IcRole servant in pList)
        {
            packet.WriteInt(servant.m_iDataId);
        }
        return net.Send(packet);
    }

    /// <summary>
    /// A servant counts as free only when it is neither in formation nor registered as a help
    /// servant.
    /// </summary>
    private void InitFreeServant()
    {
        m_freeServant.Clear();
        m_allServant = CGameWorld.MainRole().GetAllServant();
        foreach (KeyValuePair<long, IcRole> pair in m_allServant)
        {
            if (!CGameWorld.MainRole().IsZhenServant(pair.Value) && !CGameWorld.MainRole().IsHasHelpServant(pair.Value.m_iDataId))
            {
                m_freeServant.Add(pair.Value);
            }
        }
        Sort();
        UpdateFreeServants();
    }

    /// <summary>
    /// Buckets servants by star and emits only stars 0 to 4, each bucket in ascending level. It
    /// then recomputes the page count for 6 per page and pulls the current page back when the list
    /// has shrunk, never below 0.
    /// </summary>
    private void Sort()
    {
        Dictionary<int, List<IcRole>> groups = new Dictionary<int, List<IcRole>>();
        foreach (IcRole servant in m_freeServant)
        {
            int star = servant.GetAttr(ATTR_STAR_INDEX);
            if (!groups.ContainsKey(star))
            {
                groups.Add(star, new List<IcRole>());
            }
            groups[star].Add(servant);
        }

        m_freeServant.Clear();
        for (int star = 0; star <= 4; star++)
        {
            if (!groups.ContainsKey(star))
            {
                continue;
            }
            m_freeServant.AddRange(groups[star].OrderBy(role => role.GetAttr((int)ATTR.ROLE_ATT_LEVEL)).ToList());
        }
        m_iMaxPage = CUtil.GetMaxPage(m_freeServant.Count, 6);
        if (m_currentPage >= m_iMaxPage)
        {
            m_currentPage = Mathf.Max(0, m_iMaxPage - 1);
        }
    }

    string PageLab
    {
        set
        {
            if (m_pageLab != null)
            {
                m_pageLab.text = value;
            }
        }
    }

    /// <summary>
    /// The label shows the page 1-based. Slot i shows index page*6+i, so page 1 (0-based), slot 3
    /// shows servant 9. The loop stops at the first unassigned slot, and slots past the end of the
    /// list are hidden.
    /// </summary>
    private void UpdateFreeServants()
    {
        PageLab = string.Format(Language.Get("FormatPage"), m_currentPage + 1, m_iMaxPage);
        for (int i = 0; i < 6; i++)
        {
            IcFenJieServantUI servantUI = m_freeServantUIs[i];
            if (servantUI == null)
            {
                break;
            }
            int index = m_currentPage * 6 + i;
            if (index < m_freeServant.Count)
            {
                servantUI.gameObject.SetActive(true);
                servantUI.UpdatServantInfo(m_freeServant[index], m_selServant.Contains(m_freeServant[index]), this);
            }
            else
            {
                servantUI.gameObject.SetActive(false);
            }
        }
    }
}
