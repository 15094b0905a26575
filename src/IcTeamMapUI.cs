/*
 * Fills in one dungeon map's details and award slots, and routes the lobby buttons to the team
 * panel. Start binds both buttons, each of which passes its mode constant to
 * IcTeamPanelManage.SetCurrentTeam. InitMap is called with a map id: it clears the old award
 * slots, reads that map's setting, fills the labels, then clones the slot template once for each
 * award item it can find and lays the slots out again.
 */
using UnityEngine;

/// <summary>
/// The chosen team dungeon's map: its name, description, the level to enter and the fighting power
/// recommended, and the items it may give (the map's award items, in slots); with the team lobby's
/// buttons for that boss: make a team (IcTeamPanelManage.SetCurrentTeam 0) or sign up and be matched
/// into one (1).
/// </summary>
public class IcTeamMapUI : MonoBehaviour
{
    /// <summary>
    /// These are the mode values handed to SetCurrentTeam by the two buttons.
    /// </summary>
    private const int CREATE_TEAM = 0;
    private const int QUICK_TEAM = 1;

    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_desc;
    [SerializeField]
    private UILabel m_intoLvl;
    [SerializeField]
    private UILabel m_recomFight;
    [SerializeField]
    private GameObject m_awards;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private IcTeamPanelManage m_teamPanel;
    [SerializeField]
    private GameObject m_createButton;
    [SerializeField]
    private GameObject m_quickButton;

    void Start()
    {
        if (m_createButton != null)
        {
            // onClick is assigned, not added, so it replaces any earlier handler on that button.
            UIEventListener.Get(m_createButton).onClick = TriggerCreateButton;
        }
        if (m_quickButton != null)
        {
            UIEventListener.Get(m_quickButton).onClick = TriggerQuickButton;
        }
    }

    private void TriggerCreateButton(GameObject go)
    {
        if (m_teamPanel != null)
        {
            m_teamPanel.SetCurrentTeam(CREATE_TEAM);
        }
    }

    private void TriggerQuickButton(GameObject go)
    {
        if (m_teamPanel != null)
        {
            m_teamPanel.SetCurrentTeam(QUICK_TEAM);
        }
    }

    public void InitMap(int iMapId)
    {
        // Slots are cleared before the setting lookup, so an unknown map id leaves the award area
        // empty while the labels keep the previous map's text.
        CUtil.DeleteAllChildren(m_awards);
        IcMapSetting pSetting = CGameWorld.GetSceneManager().GetMapSetting(iMapId);
        if (pSetting == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = pSetting.GetName();
        }
        if (m_desc != null)
        {
            m_desc.text = pSetting.GetMapDesc();
        }
        if (m_intoLvl != null)
        {
            m_intoLvl.text = string.Format(Language.Get("FormatLvlOpen"), pSetting.intoLvl);
        }
        if (m_recomFight != null)
        {
            // For example, recomFight 5000 gives the ZhanLi text, a full-width colon, then 5000.
            m_recomFight.text = string.Format("{0}：{1}", Language.Get("ZhanLi"), pSetting.recomFight);
        }

        if (m_awards == null || m_templateSlot == null)
        {
            return;
        }
        for (int i = 0; i < pSetting.m_awardItemId.Length; ++i)
        {
            // Award ids the item manager cannot find get no slot, so there may be fewer slots than
            // award ids.
            CIsItem pItem = CGameWorld.GetItemManager().Search(pSetting.m_awardItemId[i]);
            if (pItem == null)
            {
                continue;
            }
            IcSlot slot = CUtil.AddChild(m_awards, m_templateSlot).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
            }
        }
        // The grid positions only the slots that were just added.
        UIGrid grid = m_awards.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }
}
