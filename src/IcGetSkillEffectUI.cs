/*
 * Pop-up that shows a skill's icon, name and current info. Closing it starts
 * SetSkillAnimation(false) on the linked IcAttributeJinjieUI. SetSkill fills the widgets, and each
 * setter skips a widget that is not assigned.
 */
using UnityEngine;

public class IcGetSkillEffectUI : MonoBehaviour
{
    /// <summary>
    /// 缓存
    /// </summary>
    private Transform m_transform;

    /// <summary>
    /// 关闭弹窗
    /// </summary>
    [SerializeField]
    GameObject m_closeButton;

    /// <summary>
    /// 进阶UI
    /// </summary>
    [SerializeField]
    IcAttributeJinjieUI m_jinjieUI;

    /// <summary>
    /// 技能Icon
    /// </summary>
    [SerializeField]
    UISprite m_skillIcon;

    /// <summary>
    /// 技能名字
    /// </summary>
    [SerializeField]
    UILabel m_skillName;

    /// <summary>
    /// 技能信息
    /// </summary>
    [SerializeField]
    UILabel m_skillDesc;

    /// <summary>
    /// 技能
    /// </summary>
    CBaseSkill m_skill;

    /// <summary>
    /// 设置缓存
    /// </summary>
    public Transform cacheTransform
    {
        // Fetches the transform on first access and returns the cached one afterwards.
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }

            return m_transform;
        }
    }

    void Start()
    {
        InitButtons();
    }

    void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    /// <summary>
    /// 关闭，并开放剩余
    /// </summary>
    void OnTriggerCloseButton(GameObject go)
    {
        if (m_jinjieUI != null)
        {
            // The coroutine runs on the game's coroutine manager rather than on this component.
            // Without a linked IcAttributeJinjieUI, the button does nothing.
            CGameWorld.GetCoroutineManager().StartCoroutine(m_jinjieUI.SetSkillAnimation(false));
        }
    }

    /// <summary>
    /// 技能Icon
    /// </summary>
    string SkillIcon
    {
        set
        {
            if (m_skillIcon != null)
            {
                m_skillIcon.spriteName = value;
            }
        }
    }

    /// <summary>
    /// 技能名字
    /// </summary>
    string SkillName
    {
        set
        {
            if (m_skillName != null)
            {
                m_skillName.text = value;
            }
        }
    }

    /// <summary>
    /// 技能信息
    /// </summary>
    string SkillDesc
    {
        set
        {
            if (m_skillDesc != null)
            {
                m_skillDesc.text = value;
            }
        }
    }

    /// <summary>
    /// 出现获得技能
    /// </summary>
    public void SetSkill(CBaseSkill skill)
    {
        m_skill = skill;

        // A null skill is stored but leaves the icon and texts from the previous call.
        if (skill == null)
        {
            return;
        }

        SkillIcon = skill.m_pAttrInfo.m_szIcon;
        SkillName = skill.GetName();
        SkillDesc = skill.GetCurInfo();
    }

    void SetAnimation()
    { 
    
    }
}
