using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The list of fighting heroes that the hero screens show on their left: the fight role first,
/// then the formation heroes (formation places 0 to 2) other than it. Each of m_servantObjs holds
/// an IcSlot (on it or a child) that shows one of them; a click on a slot comes back through
/// IcCommonUIManager.OnSlotSelected, and the subclass selects that hero with SetClickEffect. In
/// the hero window (IcHeroUiManage) the parts beside the list show the hero selected: its skills
/// (IcHeroSkillUi), its worn items (IcHeroItemUi) and the soul items it may take (IcHeroSoulUi).
/// </summary>
public class IcFightServantUI : MonoBehaviour
{
    private const int MAX_ZHEN_NUM = 3;

    [SerializeField]
    protected GameObject[] m_servantObjs = new GameObject[MAX_ZHEN_NUM + 1];

    /// <summary>
    /// The frame that marks the selected hero; it is moved onto the clicked object.
    /// </summary>
    [SerializeField]
    private UISprite m_clickEffect;

    private IcRole m_selectRole;

    /// <summary>
    /// Shows the fighting heroes in m_servantObjs in order; objects past the last hero are hidden.
    /// </summary>
    protected void InitServant()
    {
        List<IcRole> roles = GetFightRoles();
        for (int i = 0; i < m_servantObjs.Length; ++i)
        {
            GameObject obj = m_servantObjs[i];
            if (obj == null)
            {
                continue;
            }
            IcRole role = i < roles.Count ? roles[i] : null;
            obj.SetActive(role != null);
            IcSlot slot = obj.GetComponentInChildren<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = role;
            }
        }
    }

    private List<IcRole> GetFightRoles()
    {
        List<IcRole> roles = new List<IcRole>();
        IcRole fightRole = CGameWorld.FightRole();
        if (fightRole != null)
        {
            roles.Add(fightRole);
        }
        IcPlayer player = CGameWorld.MainRole();
        if (player != null)
        {
            for (int i = 0; i < MAX_ZHEN_NUM; ++i)
            {
                IcRole role = player.GetZhenServant(i);
                if (role != null && !roles.Contains(role))
                {
                    roles.Add(role);
                }
            }
        }
        return roles;
    }

    /// <summary>
    /// Marks go as the selected hero's object and keeps role as the selection.
    /// </summary>
    public virtual void SetClickEffect(GameObject go, IcRole role)
    {
        m_selectRole = role;
        IcHeroUiManage heroUi = this as IcHeroUiManage;
        if (heroUi != null && role != null)
        {
            IcHeroSkillUi skills = GetComponentInChildren<IcHeroSkillUi>();
            if (skills != null)
            {
                skills.UpdateRole(heroUi, role);
            }
            IcHeroItemUi items = GetComponentInChildren<IcHeroItemUi>();
            if (items != null)
            {
                items.UpdateRole(role, true);
            }
            IcHeroSoulUi soul = GetComponentInChildren<IcHeroSoulUi>();
            if (soul != null)
            {
                soul.UpdateRole(role);
            }
        }
        if (m_clickEffect == null)
        {
            return;
        }
        if (go == null)
        {
            m_clickEffect.enabled = false;
            return;
        }
        m_clickEffect.cachedTransform.parent = go.transform;
        m_clickEffect.cachedTransform.localPosition = Vector3.zero;
        m_clickEffect.enabled = true;
    }

    /// <summary>
    /// Empties the list and drops the selection, so the list can be filled again (InitServant) and
    /// a hero selected anew.
    /// </summary>
    public virtual void UpdateServantUI()
    {
        m_selectRole = null;
        if (m_clickEffect != null)
        {
            m_clickEffect.cachedTransform.parent = transform;
            m_clickEffect.enabled = false;
        }
        for (int i = 0; i < m_servantObjs.Length; ++i)
        {
            if (m_servantObjs[i] == null)
            {
                continue;
            }
            IcSlot slot = m_servantObjs[i].GetComponentInChildren<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = null;
            }
            m_servantObjs[i].SetActive(false);
        }
    }

    /// <summary>
    /// Shows the list again after a hero changed (joined, or was broken down and is gone) and
    /// selects role when the list shows it, otherwise the first hero of the list.
    /// </summary>
    public void SetNewRole(IcRole role)
    {
        UpdateServantUI();
        GameObject select = null;
        IcRole selectRole = null;
        for (int i = 0; i < m_servantObjs.Length; ++i)
        {
            GameObject obj = m_servantObjs[i];
            if (obj == null || !obj.activeSelf)
            {
                continue;
            }
            IcSlot slot = obj.GetComponentInChildren<IcSlot>();
            IcRole shown = slot != null ? slot.ServedObj as IcRole : null;
            if (shown == null)
            {
                continue;
            }
            if (select == null || shown == role)
            {
                select = obj;
                selectRole = shown;
            }
            if (shown == role)
            {
                break;
            }
        }
        if (select != null)
        {
            SetClickEffect(select, selectRole);
        }
    }

    /// <summary>
    /// Closes window from and opens window to; the selected hero becomes the shared selection
    /// (LorviVanDataManager.SelectRole), so the other window opens on the same hero.
    /// </summary>
    protected void JumpToOtherPanel(string from, string to)
    {
        if (m_selectRole != null)
        {
            CGameWorld.GetUIDataManager().SelectRole = m_selectRole;
        }
        IcCommonUIManager.Instance.DeleteWindow(from);
        IcCommonUIManager.Instance.ShowWindow(to);
    }
}
