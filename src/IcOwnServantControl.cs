/*
 * A servant portrait cell. InitData fills in the name, the icon and the profession sprite, and for
 * formation positions 0–2 shows an order badge when the role is in formation. A click, or
 * initialization at position 0, raises IcCommonUIManager.Instance.OnRoleSelected with this
 * GameObject and the role.
 */
using UnityEngine;

public class IcOwnServantControl : MonoBehaviour
{
    private const int m_maxServantNum = 2;

    [SerializeField] private UISprite m_sprite;
    [SerializeField] private UILabel m_name;
    [SerializeField] private UISprite m_flag;
    [SerializeField] private UISprite m_roleType;

   private     IcRole m_role;

   /// <summary>
   /// Badge sprite names, indexed by formation position 0..2.
   /// </summary>
   private     string[] m_queue = new string[] { "icon_first", "icon_second", "icon_thrild" };

    public string RoleName
    { 
        set
        {
            if (null != m_name)
            {
                m_name.text = value;
            }
        }
    }

    public string Sprite
    {
        set
        {
            if (null != m_sprite)
            {
                m_sprite.spriteName = value;
            }
        }
    }

    public string Flag
    {
        set
        {
            if (null != m_flag)
            {
                m_flag.spriteName = value;
            }
        }
    }

    public void InitData(IcRole role)
    {
        InitData(role, -1);  //不隶属于出战佣兵,只是个头像
    }

    public IcRole GetRole()
    {
        return m_role;
    }

    string RoleType
    {
        set
        {
            if (null != m_roleType)
            {
                m_roleType.spriteName = value;
            }
        }
    }

    /// <summary>
    /// The profession number is used directly as the sprite name. An index outside 0..2 hides the
    /// badge and stops there. Index 0 also fires OnClick, so the first cell becomes the default
    /// selection as soon as it is filled.
    /// </summary>
    public void InitData(IcRole role, int index)
    {
        m_role    = role;

        RoleName  = role.GetName();
        Sprite    = role.IconSprite;
        RoleType  = role.GetAttr((int)ATTR.ROLE_ATT_PROFESSION).ToString();

        if (index > 2 || index < 0)
        {
            m_flag.enabled = false;
            return;
        }
        if (index == 0)
        {
            OnClick();
        }

        //编队中
        if (CGameWorld.MainRole().IsZhenServant(role))
        {
            Flag = m_queue[index];
        }
        else
        {
            m_flag.enabled = false;
        }
    }
    
    /// <summary>
    /// Sets this cell to half alpha when its role is the main role's born servant or is in
    /// formation.
    /// </summary>
    void UpdateUI()
    {
        if (m_role.m_iDataId == CGameWorld.MainRole().m_iBornServantDataId || CGameWorld.MainRole().IsZhenServant(m_role))
        {
            IcCommonUIManager.Instance.SetAlpha(transform, 0.5f);
        }
    }

    void OnClick()
    {
        if (m_role != null && IcCommonUIManager.Instance.OnRoleSelected != null)
        {
            IcCommonUIManager.Instance.OnRoleSelected(gameObject , m_role);
        }
    }
}
