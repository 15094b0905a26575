/*
 * A difficulty-selection panel for a trial activity. SetBaseInfo(index) sets the title, condition
 * and remaining-count labels for one of four activity types and loads that type's trial list. It
 * then selects difficulty 0, which moves the highlight, rebuilds the reward slots and sets the go
 * button's look. Difficulty buttons above the player's level lose their collider. The go button
 * opens a selection sub-panel for the current trial. Slot-selection events from the shared UI
 * manager, subscribed in Start and removed in OnDestroy, open an item info popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class IcActivityHeroUI : MonoBehaviour
{
    [SerializeField]
    UIAtlas m_buttonAtlas = null;

    [SerializeField]
    UILabel m_title = null;
    [SerializeField]
    UILabel m_condition = null;
    [SerializeField]
    UILabel m_leftNum = null;

    /// <summary>
    /// Horizontal spacing, in local units, between reward slots laid out in UpdateInfo.
    /// </summary>
    const int DISTANCE_X = 150;

    /// <summary>
    /// Trials for the current activity type, where list index i is difficulty button i. It is
    /// assigned only in SetBaseInfo, so the click handlers that read Count need SetBaseInfo to have
    /// run first.
    /// </summary>
    List<stHeroShiLianInfo> m_allShiLian = null;

    /// <summary>
    /// The last index SetBaseInfo accepted; TriggerChuZhengButton chooses the recommendation text
    /// from it.
    /// </summary>
    int typeindex = 0;

    void Awake()
    {
        // Done in Awake so the atlas is registered before Start and before any SetSpritesAtlas
        // call on this panel.
        if(m_buttonAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_buttonAtlas);
        }
    }

    // Use this for initialization
    void Start()
    {
        InitButtons();

        // Paired with the unsubscribe in OnDestroy, so a destroyed panel no longer gets slot
        // events from the shared manager.
        IcCommonUIManager.Instance.OnSlotSelected += OnSelectedSlot;

        // The sub-panel stays hidden until the go button passes its level check.
        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        IcCommonUIManager.Instance.OnSlotSelected -= OnSelectedSlot;
    }


    string Title
    {
        set
        {
            if (m_title != null)
            {
                m_title.text = value;
            }
        }
    }

    string Condition
    {
        set
        {
            if (m_condition != null)
            {
                m_condition.text = value;
            }
        }
    }

    string LeftNum
    {
        set
        {
            if (m_leftNum != null)
            {
                m_leftNum.text = value;
            }
        }
    }
            
    public void SetBaseInfo(int index)
    {
        // Only 0 to 3 are accepted; any other index returns with the panel unchanged, so the
        // default branch below handles index 3.
        if(index < 0 || index > 3)
        {
            return;
        }

        typeindex = index;

        switch(index)
        {
            case 0:
                Title = Language.Get("TextTieXueShaChang");
                Condition = Language.Get("Condition_ZhanXi");
                // Every type formats the remaining-count text with the same fixed value 2.
                LeftNum = string.Format(Language.Get("FormatDaySurplus"), 2);
                break;
            case 1:
                Title = Language.Get("TextLieShouZhiYuan");
                Condition = Language.Get("Condition_GongXi");
                LeftNum = string.Format(Language.Get("FormatDaySurplus"), 2);
                break;
            case 2:
                Title = Language.Get("TextMoFaYiJie");
                Condition = Language.Get("Condition_FaXi");
                // Only types 2 and 3 write the recommendation label here; TriggerChuZhengButton
                // overwrites it later.
                m_recommandlbl.text = "("+Language.Get("Condition_FaXi")+")";
                LeftNum = string.Format(Language.Get("FormatDaySurplus"), 2);
                break;
            default:
                Title = Language.Get("TextShiSiLianMeng");
                Condition = Language.Get("Condition_WuXing");
                m_recommandlbl.text = "("+Language.Get("Condition_WuXing")+")";
                LeftNum = string.Format(Language.Get("FormatDaySurplus"), 2);
                break;
				
        }
	
		// The list is reloaded on every call, so switching type replaces all difficulty data.
		m_allShiLian = CGameWorld.GetItemManager().GetShiLianList(index);

        // Acts like a click on the first difficulty, which sets m_pNowShiLian, the slots and the
        // go button.
        if(m_diffButton[0] != null)
        {
            TriggerSelectDiffectButton(m_diffButton[0], 0);
        }

        SetClickEffect();

        SetShowEffect();

    }

    void SetShowEffect()
    {
        // Fewer than three trials leaves all three labels with their previous text.
        if(m_allShiLian.Count < 3)
        {
            return;
        }

        int level = CGameWorld.MainRole().GetLevel();

        if(m_allShiLian[0] != null && m_showLabs[0] != null)
        {
            if(m_allShiLian[0].m_iOpenLvl<= level)
            {
                m_showLabs[0].text = Language.Get("TextShiLianPuTong");
            }
            else
            {
                // A locked difficulty gets its name plus a second line with the open level. For
                // example, open level 30 with the player at 25 gives the name, a newline, then
                // TextOpenLvl formatted with 30.
                m_showLabs[0].text = string.Format("{0}\n{1}",Language.Get("TextShiLianPuTong"), (string.Format(Language.Get("TextOpenLvl"), m_allShiLian[0].m_iOpenLvl)));
            }
        }

        if(m_allShiLian[1] != null && m_showLabs[1] != null)
        {
            if (m_allShiLian[1].m_iOpenLvl <= level)
            {
                m_showLabs[1].text = Language.Get("TextShiLianDiYu");
            }
            else
            {
                m_showLabs[1].text = string.Format("{0}\n{1}", Language.Get("TextShiLianDiYu"), (string.Format(Language.Get("TextOpenLvl"), m_allShiLian[1].m_iOpenLvl)));
            }
        }

        if (m_allShiLian[2] != null && m_showLabs[2] != null)
        {
            if (m_allShiLian[2].m_iOpenLvl <= level)
            {
                m_showLabs[2].text = Language.Get("TextShiLianLianYu");
            }
            else
            {
                m_showLabs[2].text = string.Format("{0}\n{1}", Language.Get("TextShiLianLianYu"), (string.Format(Language.Get("TextOpenLvl"), m_allShiLian[2].m_iOpenLvl)));
            }
        }

    }

    void SetChuZhengButton(int iDiff)
    {
        if(m_chuZhengButton != null)
        {
            // The button is first set with true and switched to false only for an in-range,
            // non-null trial whose open level the player has reached.
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_chuZhengButton,true);

            if(iDiff < m_allShiLian.Count)
            {
                int level = CGameWorld.MainRole().GetLevel();
				
                if (m_allShiLian[iDiff] != null && m_allShiLian[iDiff].m_iOpenLvl <= level)
                {
                    CGameWorld.GetUIDataManager().SetSpritesAtlas(m_chuZhengButton, false);
                }

            }
            
        }
    }

    [SerializeField]
    GameObject m_closeButton = null;
    [SerializeField]
    GameObject m_chuZhengButton = null;
    [SerializeField]
    IcActivityYuanZhengSelectUI m_selectUI = null;
    [SerializeField]
    UILabel m_recommandlbl = null;

    void InitButtons()
    {
        if(m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
        
        if(m_chuZhengButton != null)
        {
            UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
        }

        // Each of the three difficulty buttons passes its own index 0 to 2 to the shared click
        // handler.
        for(int i=0;i<3;i++)
        {
            if(m_diffButton[i] != null)
            {
                UIEventListener.Get(m_diffButton[i], i).onClickIndex = TriggerSelectDiffectButton;
            }
        }
    }
	
    void TriggerCloseButton(GameObject go)
    {
        // Destroying the panel also triggers OnDestroy, which removes the slot-event subscription.
        CUtil.Destroy(this.gameObject);
    }

    void TriggerChuZhengButton(GameObject go)
    {
        // m_pNowShiLian is set by UpdateInfo and stays null until a difficulty with valid data is
        // selected.
        if(m_pNowShiLian == null)
        {
            return;
        }

        int level = CGameWorld.MainRole().GetLevel();

        // If the player is below the open level, a message with the required level is queued and
        // the sub-panel is not opened.
        if(level < m_pNowShiLian.m_iOpenLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatOpenLvl"), m_pNowShiLian.m_iOpenLvl));
            return;
        }

        m_recommandlbl.enabled = true;

        // Type 2 recommends physical and every other type magic; this replaces the label text from
        // SetBaseInfo.
        switch (typeindex)
        {

            case 2:
                m_recommandlbl.text = "(" + Language.Get("TextRecmmondPhysic") + ")";
                break;
            default:
                m_recommandlbl.text = "("+Language.Get("TextRecmmondMagic")+")";
                break;

        }

        if (m_selectUI != null)
        {
            m_selectUI.gameObject.SetActive(true);
            m_selectUI.ShowShiLianInfo(m_pNowShiLian);
        }

	
    }

    /// <summary>
    /// Per-difficulty labels, buttons and colliders share indexes 0 to 2 with m_allShiLian.
    /// </summary>
    [SerializeField]
    UILabel[] m_showLabs = new UILabel[3];

    [SerializeField]
    GameObject[] m_diffButton = new GameObject[3];

    [SerializeField]
    BoxCollider[] m_diffCollider = new BoxCollider[3];

    void TriggerSelectDiffectButton(GameObject go, int iIndex)
    {
        // A difficulty with no loaded trial is ignored, leaving the previous selection in place.
        if(iIndex >= m_allShiLian.Count)
        {
            return;
        }
        SetButtonEffect(go);

        UpdateInfo(iIndex);

        SetChuZhengButton(iIndex);
    }


    [SerializeField]
    UISprite m_effect = null;
    

    /// <summary>
    /// Reparents the single highlight sprite under the clicked button and centres it. The scale is
    /// set after MakePixelPerfect so the fixed 130 by 130 size wins.
    /// </summary>
    void SetButtonEffect(GameObject go)
    {
        if(m_effect != null)
        {
            m_effect.cachedTransform.parent = go.transform;

            m_effect.cachedTransform.localPosition = Vector3.zero;
            
            m_effect.MakePixelPerfect();

            m_effect.cachedTransform.localScale = new Vector3(130, 130, 1);
        }
    }

    [SerializeField]
    GameObject m_slotParent = null;

    [SerializeField]
    GameObject m_slotPrefab = null;

    /// <summary>
    /// The selected trial, read by the go button.
    /// </summary>
    stHeroShiLianInfo m_pNowShiLian = null;

    void UpdateInfo(int iDiffic)
    {
        if(m_slotParent == null || m_slotPrefab == null)
        {
            return;
        }

        if(m_allShiLian == null || m_allShiLian.Count <= iDiffic)
        {
            return;
        }

        m_pNowShiLian = m_allShiLian[iDiffic];

        if(m_pNowShiLian == null)
        {
            return;
        }

        // Old slots are cleared before the map lookup, so a missing map setting leaves the reward
        // area empty.
        CUtil.DeleteAllChildren(m_slotParent);
      
        IcMapSetting pMapSetting = CGameWorld.GetSceneManager().GetMapSetting(m_pNowShiLian.m_iMapId);

        if(pMapSetting == null)
        {
            return;
        }

        int iCount = 0;

        // The first pass counts how many of the four award ids resolve to items, which sets the
        // layout width.
        for(int i=0;i<4;i++)
        {
            int iItemID = pMapSetting.m_awardItemId[i];
            CIsItem pItem = CGameWorld.GetItemManager().Search(iItemID);

            if(pItem == null)
            {
                continue;
            }
            iCount++;
        }

        for (int i = 0; i < iCount; ++i)
        {
            int iItemID = pMapSetting.m_awardItemId[i];
            CIsItem pItem = CGameWorld.GetItemManager().Search(iItemID);

            if (pItem == null)
            {
                continue;
            }

            GameObject pSlotObj = CUtil.AddChild(m_slotParent, m_slotPrefab);

            // Slots are centred on the parent. With iCount 3, (i - 1) * 150 gives -150, 0 and 150.
            // With iCount 2, integer division gives (i - 1) * 150 + 75, which is -75 and 75.
            if (iCount % 2 != 0)
                pSlotObj.transform.localPosition = new Vector3((float)((i - (iCount / 2)) * DISTANCE_X), 0.0f, 0.0f);
            else			
                pSlotObj.transform.localPosition = new Vector3((float)((i - (iCount / 2)) * DISTANCE_X) + 75, 0.0f, 0.0f);
            

            IcSlot pSlot = pSlotObj.GetComponent<IcSlot>();
            pSlot.ServedObj = pItem;
            pSlot.Name = pItem.QualityName;
        }
    }

    [SerializeField]
    GameObject m_infoParent = null;

    [SerializeField]
    GameObject m_infoChild = null;

    [SerializeField]
    GameObject m_propChild = null;


    /// <summary>
    /// Fragments are swapped for the item named by m_iVNum0. No-prop types and servant fragments
    /// open the prop popup; other items open the equipment info popup.
    /// </summary>
    void OnSelectedSlot(GameObject go, object pObj)
    {
        if(pObj is CIsItem)
        { 
            CIsItem pItem = pObj as CIsItem;

            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                pItem = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            }

            if (pItem == null)
                return;
		
            int iIsItemId = pItem.m_iItemID;
            EIsType eType = pItem.m_eType;

            if(CItemDefine.IsNoPropType(eType) || EIsType.EIS_SEVANT_DEBRIS == eType)
            { 
                if(m_propChild != null)
                {
                    GameObject pObjPerb = CUtil.AddChild(m_infoParent, m_propChild);
                    // z of -100 puts the popup in front of the panel content under the same
                    // parent.
                    pObjPerb.transform.localPosition = new Vector3(0.0f, 0.0f, -100.0f);

                    IcPropItemUI pInfo = pObjPerb.GetComponent<IcPropItemUI>();

                    if(pInfo != null)
                    {
                        pInfo.SetInfo(pItem,1,EHeiShiType.EHS_HeiShi_YuanZheng);
                    }

                }
            }
            else if (m_infoChild != null)
            {
                GameObject pObjInfo = CUtil.AddChild(m_infoParent, m_infoChild);
                pObjInfo.transform.localPosition = new Vector3(0.0f, 0.0f,-100.0f);

                IcEquipItemInfoUi pInfo = pObjInfo.GetComponent<IcEquipItemInfoUi>();

                if(pInfo != null)
                {
                    pInfo.InitItemData(pItem);
                }
            }
        }
    }

    void SetClickEffect()
    {
        int level = CGameWorld.MainRole().GetLevel();

        for (int i = 0; i < 3; i++)
        {
            // The collider is switched off for locked difficulties so they cannot be clicked.
            // Indices beyond the loaded list are skipped.
            if (m_diffButton[i] !=null && m_diffCollider != null && i < m_allShiLian.Count && m_allShiLian[i] != null)
			{
                    if (m_allShiLian[i].m_iOpenLvl <= level)
                    {

                        // Unlocked buttons get false with the collider on and locked ones get true
                        // with it off, the same pairing SetChuZhengButton uses.
                        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_diffButton[i], false);
                        m_diffCollider[i].enabled = true;
                    }
                    else
                    {
                        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_diffButton[i], true);
                        m_diffCollider[i].enabled = false;
                    }
				
			}
        }        
        
    }

    /// <summary>
    /// Forwards the role to the selection sub-panel; does nothing if none is assigned.
    /// </summary>
    public void AddRoleToFightList(IcRole pRole)
    {
        if(null != m_selectUI)
            m_selectUI.UpdateChuZhanData(pRole);
    }
}
