/*
 * Displays one promotion reward entry, either an invite award A or a level-based invite award B,
 * with its item slot, labels and a take button. A caller fills it through SetPromotionInfo or
 * SetInfo. Both cache the atlas and the button's collider and add an item slot. They then show the
 * button as enabled, greyed out or replaced by a finished sprite, based on the promotion manager's
 * taken state. Clicking re-checks the conditions, pushes a localized message when the award can't
 * be taken, and otherwise asks the promotion manager to take it.
 */
using UnityEngine;

public class IcPromotionItemUI : MonoBehaviour {

    /// <summary>
    /// Set to the award's iIndex for B entries and to iId for A entries.
    /// </summary>
    public int mID { get; set; }

    [SerializeField]
    private UIAtlas m_liBaoUIAtlas;

    private BoxCollider m_takeCollider;

    [SerializeField]
    private GameObject m_takeButton;

    [SerializeField]
    private UILabel m_awardLvl;

    [SerializeField]
    private UILabel m_awardDesc;

    [SerializeField]
    private GameObject m_slotParent;

    [SerializeField]
    private GameObject m_slotPrefab;

    [SerializeField]
    private UISprite m_finishSprite;

    /// <summary>
    /// The award this entry serves; TriggerTakeButton tests A's iId against -1 first, so an A with
    /// a real id takes precedence over any B data.
    /// </summary>
    private stInviteAwardB m_inviteAwardB = stInviteAwardB.Default;

    private stInviteAwardA m_inviteAwardA = new stInviteAwardA();



    /// <summary>
    /// Write-only; silently ignored when no label is assigned.
    /// </summary>
    private string AwardLvl
    {
        set
        {
            if (this.m_awardLvl != null)
            {
                this.m_awardLvl.text = value;
            }
        }
    }

    private string AwardDesc
    {
        set
        {
            if (this.m_awardDesc != null)
            {
                this.m_awardDesc.text = value;
            }
        }
    }
    /// <summary>
    /// Both Set methods call this first; the button-state methods do nothing while m_takeCollider
    /// is still null, so the collider must be cached before they run.
    /// </summary>
    private void CacheAtlas()
    {
        if (m_liBaoUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_liBaoUIAtlas);
        }

        if (m_takeButton != null)
        {
            m_takeCollider = m_takeButton.GetComponent<BoxCollider>();
        }
    }

	// Use this for initialization
	void Start () 
    {
        InitButtons();
	}

    private void InitButtons()
    {
        if (m_takeButton != null)
        {
            UIEventListener.Get(m_takeButton, -1).onClick = TriggerTakeButton;
        }
    }

    private void TriggerTakeButton(GameObject go)
    {
        // An A id other than -1 selects the A path; the B path runs only when A is -1 and B has a
        // nonzero id, and otherwise nothing happens.
        if (m_inviteAwardA.iId != -1)
        {
            bool isTaken = CGameWorld.GetPromotionManage().IsInviteAwardATaken(m_inviteAwardA.iId);
            if (isTaken)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardHasTaken"));
                return;
            }

            CGameWorld.GetPromotionManage().TakeInviteAwardA(m_inviteAwardA.iId);
        }
        else if (m_inviteAwardB.iId != 0)
        {
            // Checks run in the order level, binding, taken, each stopping with its own message;
            // e.g. iLvl 30 with role level 25 reports the level and returns.
            int level = CGameWorld.MainRole().GetLevel();
            if (level < m_inviteAwardB.iLvl)
            {
                IcMessageQueue.PushMessage(string.Format(Language.Get("PromotionAwardNotReachLvl"), m_inviteAwardB.iLvl));
                return;
            }

            bool isBanding = CGameWorld.MainRole().m_bInvitedByPromotion;
            if (!isBanding)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardNotBanding"));
                return;
            }

            bool isTaken = CGameWorld.GetPromotionManage().IsInviteAwardBTaken(m_inviteAwardB.iIndex);
            if (isTaken)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardHasTaken"));
                return;
            }

            CGameWorld.GetPromotionManage().TakeInviteAwardB(m_inviteAwardB.iLvl);
        }
    }

    public void SetInfo(stInviteAwardB award)
    {
        CacheAtlas();
        m_inviteAwardB = award;
        mID = award.iIndex;

        // Fills the required level into a fixed label text, e.g. level 30 gives "30级可领取".
        AwardLvl = string.Format("{0}级可领取", award.iLvl);
        CIsItem it = CGameWorld.GetItemManager().Search(award.iId);
        if (it != null && m_slotParent != null && m_slotPrefab != null)
        {
            // Each call adds another slot child without removing earlier ones; the description is
            // set only when a slot is created.
            IcSlot slot = CUtil.AddChild(m_slotParent, m_slotPrefab).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = it;
                slot.IsEnable = false;
                slot.Name = string.Empty;
                // The slot is display-only: not clickable, no name, and shrunk to 70% on x and y.
                slot.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                AwardDesc = it.Description;
            }
        }

        InitButtonShow();
    }

    private void InitButtonShow()
    {
        // Stays false unless the role exists, was invited through promotion, has reached iLvl and
        // has not yet taken the award.
        bool bIsEnable = false;
        if (CGameWorld.MainRole() != null)
        {
            bool isbandLiBao = CGameWorld.MainRole().m_bInvitedByPromotion;
            if (isbandLiBao)
            {
                int lvl = CGameWorld.MainRole().GetLevel();
                if (lvl >= m_inviteAwardB.iLvl)
                {
                    bool isTaken = CGameWorld.GetPromotionManage().IsInviteAwardBTaken(m_inviteAwardB.iIndex);
                    if (!isTaken)
                    {
                        bIsEnable = true;
                    }
                    else if (m_finishSprite != null && m_takeButton != null)
                    {
                        m_finishSprite.enabled = true;
                        m_takeButton.SetActive(false);
                        return;
                    }
                }
            }
        }
        if (m_takeButton != null && m_takeCollider != null)
        {
            // The second argument is true when disabled, giving greyed sprites, and the collider
            // matches, so a greyed button takes no clicks.
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !bIsEnable);
            m_takeCollider.enabled = bIsEnable;
        }
    }

    public void SetAwardBButton()
    {
        // Needs m_takeCollider, so it has no effect before a Set method has cached it.
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null)
        {
            m_finishSprite.enabled = true;
            m_takeButton.SetActive(false);
        }
    }

    public void SetPromotionInfo(stInviteAwardA award)
    {
        CacheAtlas();
        m_inviteAwardA = award;
        mID = award.iId;

        
        // A entries show the award's own content text in the level label instead of a level.
        AwardLvl = award.GetContent();
        CIsItem it = CGameWorld.GetItemManager().Search(award.iItemId);
        if (it != null && m_slotParent != null && m_slotPrefab != null)
        {
            IcSlot slot = CUtil.AddChild(m_slotParent, m_slotPrefab).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = it;
                slot.IsEnable = false;
                slot.Name = string.Empty;
                slot.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
                AwardDesc = it.Description;
            }
        }
        InitPromotionButtonShow();

    }

    private void InitPromotionButtonShow()
    {
        // Unlike the B version, this also needs m_finishSprite, so without it the button is left
        // in its prefab state.
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null)
        {
            bool isTaken = CGameWorld.GetPromotionManage().IsInviteAwardATaken(m_inviteAwardA.iId);
            if (isTaken)
            {
                m_finishSprite.enabled = true;
                m_takeButton.SetActive(false);
                return;
            }

            bool bIsEnable = false;
            // Only PTS_NO_TAKE enables the button; any other finish state leaves it greyed.
            if (m_inviteAwardA.eFinishState == PromotionTakeState.PTS_NO_TAKE)
            {
                bIsEnable = true;
            }
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !bIsEnable);
            m_takeCollider.enabled = bIsEnable;
        }
    }

}
