/*
 * Builds the reward list of charge items into a grid and wires the charge, view-hero and close
 * buttons. Start fills the list through UpdateFirstCharge before adding the click handlers.
 * UpdateFirstCharge also sets m_heroId, which OnClickViewHero later uses. Each handler deletes the
 * EWD_libaoshouchong window; two of them then open another window.
 */
using UnityEngine;
using System.Collections.Generic;

//首充item信息
public class IcFirstChargeManager : MonoBehaviour
{
    [SerializeField]
    GameObject m_chargeItemParent;

    [SerializeField]
    GameObject m_chargeItemPrefab;

    [SerializeField]
    GameObject m_chargeBtn;

    [SerializeField]
    GameObject m_viewHeroBtn;

    [SerializeField]
    GameObject m_closeBtn;

    UIGrid m_chargeGrid;

    /// <summary>
    /// Default creature id for the view-hero button. UpdateFirstCharge replaces it with any listed
    /// item's m_iVNum0 that resolves to a creature template, and the last such item wins.
    /// </summary>
    int m_heroId = 6013;

	// Use this for initialization
	void Start () 
    {
        // The list is built before the handlers are added, so m_heroId is already resolved by the
        // time any click can arrive.
        UpdateFirstCharge();

        UIEventListener.Get(m_chargeBtn).onClick += OnClickCharge;
        UIEventListener.Get(m_closeBtn).onClick += OnClickClose;

        UIEventListener.Get(m_viewHeroBtn).onClick += OnClickViewHero;
	}
	
	void Update () 
	{

	}

    void OnClickCharge(GameObject go)
    {
        // This window is removed first, and gotoTarget is assigned before ShowWindow, so it is
        // already set when the shop window opens.
        IcCommonUIManager.Instance.DeleteWindow(EWindowDefine.EWD_libaoshouchong);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
        IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
    }

    void OnClickViewHero(GameObject go)
    {

        // If no creature template exists for m_heroId, the click does nothing and this window
        // stays open.
        IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_heroId);

        if (roleInfo == null)
        {
            return;
        }

        // A fresh creature initialised from the template is stored as SelectCreature before the
        // attribute panel is shown.
        CBaseCreature hero = new CBaseCreature();

        hero.Init(roleInfo);



        CGameWorld.GetUIDataManager().SelectCreature = hero;

        // The material struct names EWD_libaopanel as the panel to close and the attribute panel
        // as the destination. It is stored before that panel opens.
        stMaterialStruct mate = stMaterialStruct.Default;
        mate.strClosePanel = EWindowDefine.EWD_libaopanel;
        mate.strDesPanel = EWindowDefine.EWD_attributepanel;
        CGameWorld.GetUIDataManager().MatStruct = mate;

        IcCommonUIManager.Instance.ShowWindow(EWindowDefine.EWD_attributepanel);
        // This window is deleted only after the attribute panel has been shown.
        IcCommonUIManager.Instance.DeleteWindow(EWindowDefine.EWD_libaoshouchong);
    }

    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(EWindowDefine.EWD_libaoshouchong);

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }


    void UpdateFirstCharge()
   {
        // Without a parent or a prefab nothing is rebuilt, and any existing children are kept.
        if (m_chargeItemParent == null || m_chargeItemPrefab == null)
        {
            return;
        }
        // Old slots are cleared so that a rebuild does not duplicate entries.
        CUtil.DeleteAllChildren(m_chargeItemParent);

        List<int> itemsList = CGameWorld.GetItemManager().GetChargeItems();

        for (int i = 0, c = itemsList.Count; i < c; ++i)
        {
            // List ids can be negative: the absolute value is the item id and the sign only
            // affects the slot below. For example, -1234 searches for item 1234 and turns IsOnInfo
            // off.
            CIsItem tmpItem = CGameWorld.GetItemManager().Search(Mathf.Abs(itemsList[i]));

            if (tmpItem == null)
            {
                continue;
            }

            IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(tmpItem.m_iVNum0);

            // Only items whose m_iVNum0 is a known creature template update m_heroId.
            if (roleInfo != null)
            {
                m_heroId = tmpItem.m_iVNum0;
            }

            IcSlot slot = CUtil.AddChild(m_chargeItemParent, m_chargeItemPrefab).GetComponent<IcSlot>();

            if (slot != null)
            {
                slot.ServedObj = tmpItem;
                slot.Name = tmpItem.TrimQualityName;
                slot.ShowEffect = true;
                slot.IsSuiPian = false;
                slot.IsEnable = true;

                // Goes by list position, not item id: the entry at index 1 gets Num 50000. Skipped
                // entries still advance i.
                if (i == 1)
                {
                    slot.Num = 50000;
                }

                slot.ShowNum(true);

                // A negative list id switches IsOnInfo off for its slot.
                if (itemsList[i] < 0)
                {
                    slot.IsOnInfo = false;
                }
            }
        }

        // The grid is looked up once and cached, then repositioned so the newly added children are
        // laid out.
        if (m_chargeGrid == null)
        {
            m_chargeGrid = m_chargeItemParent.GetComponent<UIGrid>();
        }

        if (m_chargeGrid != null)
        {
            m_chargeGrid.Reposition();
        }
  }
}
