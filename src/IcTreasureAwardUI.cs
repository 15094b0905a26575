/*
 * Shows one chapter treasure chest of a land. SetBaoXiangData works out whether the chest is
 * taken, takeable or still short of stars, styles the take button to match and lists its rewards
 * from IcWorldMap's chapter award table. The take button sends the claim request through
 * IcWorldMap; AwardSuccess then replays the same rewards in an award popup and hides the panel.
 * m_landId, m_iIndex and m_award carry the chest between these calls, so SetBaoXiangData must run
 * before a take or AwardSuccess.
 */
using UnityEngine;


public class IcTreasureAwardUI : MonoBehaviour {

    /// <summary>
    /// Button states held in m_currentState; its starting value of -1 means no state is set yet,
    /// which SetButtonState ignores.
    /// </summary>
    const int HAS_TAKE_INDEX = 0;
    const int NOT_TAKE_INDEX = 1;
    const int NOT_FINISH_INDEX = 2;
    const float m_sourcePanelPosX = -150f;

    [SerializeField]
    GameObject m_takeButton = null;
    [SerializeField]
    GameObject m_closeButton = null;

    int m_landId;
    int m_iIndex;

    [SerializeField]
    UILabel m_tip = null;

    [SerializeField]
    BoxCollider m_takeCollider = null;
    [SerializeField]
    UILabel m_takeLab = null;
    [SerializeField]
    UISprite m_takeBg = null;



    [SerializeField]
    GameObject m_awardParents = null;
    [SerializeField]
    GameObject m_awardChild = null;
    [SerializeField]
    UIGrid m_grid = null;
    [SerializeField]
    UIDraggablePanel m_dragPanel = null;

    private stChapterAward m_award;

    void Awake()
    {
        if(m_takeBg != null && m_takeBg.atlas != null)
        {
            // Registers the take background's atlas with the UI data manager when both the sprite
            // and its atlas exist.
            CGameWorld.GetUIDataManager().SetAtlas(m_takeBg.atlas);
        }
    }
	// Use this for initialization
	void Start () {
        InitButtons();
	}

    void InitButtons()
    {
        if (m_takeButton != null)
            UIEventListener.Get(m_takeButton).onClick = OnTriggerTakeButton;
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
    }
    void OnTriggerTakeButton(GameObject go)
    {
        // The land id and chest index are narrowed to short and sbyte for the request.
        IcWorldMap.instance.SendGetChapterAward((short)m_landId, (sbyte)m_iIndex);
    }
    void OnTriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    string Tip
    {
        set
        {
            if(m_tip != null)
            {
                // The value is the required star count, colored yellow inside the localized tip.
                m_tip.text = string.Format(Language.Get("ReachCanTake"), IcColorDB.GetColorFormatStr(Color.yellow, value));
            }
        }
    }

    int m_currentState = -1;

    public void SetBaoXiangData(int landId, int iIndex)
    {
        m_landId = landId;
        m_iIndex = iIndex;
        // Order matters: a taken chest stays taken even if the stars would also qualify. Otherwise
        // enough finished stars make it takeable, for example 9 finished against 6 required.
        if(IcWorldMap.instance.IsGetChapterBox(landId, iIndex))
        {
            m_currentState = HAS_TAKE_INDEX;
        }
        else if(IcWorldMap.instance.GetFinishedStar(landId) >= IcWorldMap.instance.GetBaoXiangStarNum(landId, iIndex))
        {
            m_currentState = NOT_TAKE_INDEX;
        }
        else
        {
            m_currentState = NOT_FINISH_INDEX;
        }
        Tip = IcWorldMap.instance.GetBaoXiangStarNum(landId, iIndex).ToString();
        SetButtonState();
        SetAwardData();
    }

    string TakeLab
    {
        set
        {
            if (m_takeLab != null)
                m_takeLab.text = value;
        }
    }
    Color TakeBg
    {
        set
        {
            if (m_takeBg != null)
                m_takeBg.color = value;
        }
    }

    void SetButtonState()
    {
        if (m_currentState < HAS_TAKE_INDEX || m_currentState > NOT_FINISH_INDEX)
            return;

        if (m_takeCollider == null)
            return;

        // Only the takeable state enables the collider; the other two pass true to SetSpritesAtlas
        // for the button and differ only in their label.
        switch(m_currentState)
        {
            case HAS_TAKE_INDEX:
                m_takeCollider.enabled = false;
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, true);
                TakeLab = Language.Get("Got");
                break;
            case NOT_TAKE_INDEX:
                m_takeCollider.enabled = true;
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, false);
                TakeLab = Language.Get("TextGet");
                break;
            case NOT_FINISH_INDEX:
                m_takeCollider.enabled = false;
                CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, true);
                TakeLab = Language.Get("TextGet");
                break;
            default:
                break;
        }
    }

    const int MAX_CHAPTER_BOX = 3;
    void SetAwardData()
    {
        stChapterAward[] awardArray;
        // Lands without an award entry keep their old slots in place.
        if(!IcWorldMap.instance.m_oChapterAward.TryGetValue(m_landId, out awardArray))
        {
            return;
        }

        int iCount = 0;
        
        // Only chest indices 0 to 2 exist for each land.
        if (m_iIndex < 0 || m_iIndex >= MAX_CHAPTER_BOX)
        {
            return;
        }

        if (m_awardParents == null || m_awardChild == null)
            return;

        CUtil.DeleteAllChildren(m_awardParents);

        // Kept in m_award so that AwardSuccess can rebuild the same reward list later.
        stChapterAward award = awardArray[m_iIndex];
        m_award = award;
        // Slots are added in a fixed order: money, then vip money, then up to EPC_ChapterBox
        // items. Zero amounts and ids the item manager doesn't know are skipped, and AwardSuccess
        // repeats this order.
        if(award.m_iMoney != 0)
        {
            GameObject go2 = CUtil.AddChild(m_awardParents, m_awardChild);
            IcSlot slot2 = go2.GetComponent<IcSlot>();
            slot2.SetAwardSlot(EAwardType.eAward_Money, award.m_iMoney, true);
            iCount++;
        }

        if (award.m_vipMoney != 0)
        {
            GameObject go = CUtil.AddChild(m_awardParents, m_awardChild);
            IcSlot slot = go.GetComponent<IcSlot>();
            slot.SetAwardSlot(EAwardType.eAward_YuanBao, award.m_vipMoney, true);
            iCount++;
        }

        for (int iItem = 0; iItem < (int)EPresetConstant.EPC_ChapterBox; iItem++)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(award.m_pItems[iItem].m_iItemId);
            if (item != null)
            {
                GameObject go = CUtil.AddChild(m_awardParents, m_awardChild);
                IcSlot slot = go.GetComponent<IcSlot>();
                slot.ServedObj = item;
                slot.Num = award.m_pItems[iItem].m_iItemNum;
                slot.Name = item.QualityName;
                iCount++;
            }
        }

        const int m_width = 120 ;
        // Centers the row. Three slots give iWidth = 240, so the drag panel moves to x = -120 and
        // the clip range center to x = 120 before the grid repositions the slots.
        int iWidth = m_width * (iCount -1);
        UIPanel panel = m_awardParents.GetComponent<UIPanel>();
        Vector4 v4Clam = panel.clipRange;
        m_dragPanel.transform.localPosition = new Vector3(-iWidth / 2, m_dragPanel.transform.localPosition.y, m_dragPanel.transform.localPosition.z);
        panel.clipRange = new Vector4(iWidth/2, v4Clam.y, v4Clam.z, v4Clam.w);
        if(m_grid != null)
        {
            m_grid.Reposition();
        }

    }

    void OnDisable()
    {
        if (m_dragPanel != null)
        {
            float addLenght = m_dragPanel.transform.localPosition.x;
            addLenght = m_sourcePanelPosX - addLenght;
        }
    }

    public void AwardSuccess()
    {
        IcGetAward getAward = IcGetAward.CreateInstance();
        if(getAward != null)
        {
            // Starts at -1 and is raised before each SetAward, so the rewards fill indices 0, 1, 2
            // and onward with no gaps.
            int iCount = -1;
            if(m_award.m_iMoney != 0)
            {
                iCount++;
                getAward.SetAward(iCount, (int)EAwardType.eAward_Money, m_award.m_iMoney);
            }

            if(m_award.m_vipMoney != 0)
            {
                iCount++;
                getAward.SetAward(iCount, (int)EAwardType.eAward_YuanBao, m_award.m_vipMoney);
            }

            for(int iItem = 0; iItem < (int)EPresetConstant.EPC_ChapterBox; iItem++)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(m_award.m_pItems[iItem].m_iItemId);
                if(item != null)
                {
                    iCount++;
                    // Items are passed with a negated id as the type, the same negative-type
                    // convention the mijing awards use.
                    getAward.SetAward(iCount, -m_award.m_pItems[iItem].m_iItemId, m_award.m_pItems[iItem].m_iItemNum);
                }
            }
            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }
        // The panel hides even if the award popup could not be created.
        gameObject.SetActive(false);
    }
}
