using UnityEngine;

/// <summary>
/// Binds keys to the fight screen's buttons: m_attackKey clicks the attack button (its colour shows
/// the press until the next frame), m_skillKeys the three skill buttons. The fight screen hands its
/// buttons over when it starts (IcFightUIMessage.InitStickBinder); a button not handed over, or
/// hidden, is skipped. The scene holds one binder (Instance).
/// </summary>
public class IcStickBinder : MonoBehaviour
{
    public static IcStickBinder Instance { get; private set; }

    public IcFightSkillUI skill0;
    public IcFightSkillUI skill1;
    public IcFightSkillUI skill2;
    public IcAttackOp attack;
    /// <summary>
    /// The attack button's colour, which shows the press.
    /// </summary>
    public UIButtonColor atkBtnColor;

    [SerializeField]
    private KeyCode m_attackKey = KeyCode.J;
    [SerializeField]
    private KeyCode[] m_skillKeys = new KeyCode[] { KeyCode.U, KeyCode.I, KeyCode.O };

    private bool m_bAtkPressed = false;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    void Update()
    {
        if (m_bAtkPressed)
        {
            m_bAtkPressed = false;
            if (atkBtnColor != null)
            {
                atkBtnColor.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (attack != null && Input.GetKeyDown(m_attackKey))
        {
            if (atkBtnColor != null)
            {
                atkBtnColor.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
                m_bAtkPressed = true;
            }
            Press(attack);
        }
        IcFightSkillUI[] skills = new IcFightSkillUI[] { skill0, skill1, skill2 };
        for (int i = 0; i < skills.Length && i < m_skillKeys.Length; ++i)
        {
            if (skills[i] != null && Input.GetKeyDown(m_skillKeys[i]))
            {
                Press(skills[i]);
            }
        }
    }

    private static void Press(Component button)
    {
        if (!button.gameObject.activeInHierarchy)
        {
            return;
        }
        button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
