using UnityEngine;

/// <summary>
/// A hero button of the fight screen (one per fight hero, by its place in the fight list): the
/// hero's icon and hp, grey while the hero is dead. A click switches the player to that hero
/// (IcCommonUIManager.onRole with the place) while CanClick: the hero lives, switching is allowed
/// on this map, and the button's cool-down (IsShowcD, m_cdTime seconds after a switch) has run out.
/// </summary>
public class IcFightUIServant : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private UISlider m_hpSlider;
    [SerializeField]
    private GameObject m_deadObj;
    [SerializeField]
    private UISprite m_cdSprite;
    [SerializeField]
    private float m_cdTime = 3f;
    /// <summary>
    /// The hero's hp as "hp/max hp".
    /// </summary>
    [SerializeField]
    private UILabel m_hpText;

    private int m_index = -1;
    private bool m_bDead = false;
    private bool m_bCanSwitch = true;
    private float m_cdLeft = 0f;

    public bool CanClick
    {
        get { return m_index >= 0 && !m_bDead && m_bCanSwitch && m_cdLeft <= 0f; }
    }

    /// <summary>
    /// index is the hero's place in the fight list; bCanSwitch is false where the heroes fight on
    /// their own (expedition maps).
    /// </summary>
    public void UpdateInfo(int index, IcRole role, bool bDead, bool bCanSwitch)
    {
        m_index = index;
        m_bDead = bDead;
        m_bCanSwitch = bCanSwitch;
        if (role == null)
        {
            return;
        }
        if (m_icon != null)
        {
            m_icon.spriteName = role.IconSprite;
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_icon.gameObject, bDead);
        }
        if (m_deadObj != null)
        {
            m_deadObj.SetActive(bDead);
        }
        UpdateHp(role);
    }

    /// <summary>
    /// The hero stands again: shown alive with its hp.
    /// </summary>
    public void ResurreEvent(IcRole role)
    {
        UpdateInfo(m_index, role, false, m_bCanSwitch);
    }

    /// <summary>
    /// Starts the switch cool-down on this button.
    /// </summary>
    public void IsShowcD()
    {
        m_cdLeft = m_cdTime;
        ShowCD();
    }

    void Update()
    {
        if (m_cdLeft <= 0f)
        {
            return;
        }
        m_cdLeft = Mathf.Max(0f, m_cdLeft - Time.deltaTime);
        ShowCD();
    }

    private void ShowCD()
    {
        if (m_cdSprite != null)
        {
            m_cdSprite.fillAmount = m_cdTime > 0f ? m_cdLeft / m_cdTime : 0f;
            m_cdSprite.enabled = m_cdLeft > 0f;
        }
    }

    private void UpdateHp(IcRole role)
    {
        if (m_hpSlider == null)
        {
            return;
        }
        int maxHp = role.GetValidAttr(CRoleDefine.ATTR_MAX_HP);
        if (m_hpText != null)
        {
            m_hpText.text = string.Format("{0}/{1}", role.GetValidAttr(CRoleDefine.ATTR_HP), maxHp);
        }
        m_hpSlider.sliderValue = maxHp > 0 ? role.GetValidAttr(CRoleDefine.ATTR_HP) / (float)maxHp : 0f;
    }

    void OnClick()
    {
        if (CanClick && IcCommonUIManager.Instance.onRole != null)
        {
            IcCommonUIManager.Instance.onRole(m_index, gameObject);
        }
    }
}
