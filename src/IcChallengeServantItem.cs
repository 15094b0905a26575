/*
 * Shows one servant slot of the challenge selection, as either the chosen servant's icon, name,
 * level and power or a waiting text with a countdown. UpdateInfo always starts with Clear, which
 * deletes the spawned slot child and resets the countdown. It then picks one of four waiting texts
 * from whose side this is and whose turn it is. Update lowers the countdown about once a second
 * while it runs. A click on the own side's pick effect is forwarded through
 * IcCommonUIManager.OnObj.
 */
using UnityEngine;

public class IcChallengeServantItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_haveObject;
    [SerializeField]
    private GameObject m_servantObj;
    [SerializeField]
    private GameObject m_templateSlot;
    [SerializeField]
    private UILabel m_lableName;
    [SerializeField]
    private UILabel m_lableLvl;
    [SerializeField]
    private UILabel m_lableFight;

    [SerializeField]
    private GameObject m_waitObject;
    [SerializeField]
    private UILabel m_lableText;

    [SerializeField]
    private GameObject m_pEffect;

    private float _fTime;

    private bool m_bMyInfo;
    private bool m_bDownTime;
    private int m_downTime;

    void Awake()
    {
        // IsHave starts false and is set true by the four-argument UpdateInfo when a servant is
        // given. IcChallengeServant reads it to decide on the VS mark.
        IsHave = false;
    }

    [HideInInspector]
    public bool IsHave
    {
        get;
        set;
    }

    void Start()
    {
        UIEventListener.Get(m_pEffect).onClick = ClickSelect;
    }

    void Update()
    {
        _fTime += Time.deltaTime;
        if (_fTime > 1.0f)
        {
            _fTime = 0.0f;
            UpdateMiao();
        }
    }

    /// <summary>
    /// Runs each time more than a second has built up in Update. The count stops at 0 instead of
    /// going negative.
    /// </summary>
    void UpdateMiao()
    {
        if (m_bDownTime)
        {
            --m_downTime;
            if (m_downTime < 0)
            {
                m_downTime = 0;
            }
            if (m_bMyInfo)
            {
                m_lableText.text = string.Format(Language.Get("TextSelectHero"), m_downTime);
            }
            else
            {
                m_lableText.text = string.Format(Language.Get("TextEnemyHero"), m_downTime);
            }
        }
    }

    void Clear()
    {
        m_haveObject.SetActive(false);

        // Removes the slot created by the previous update, so repeated calls do not stack icons.
        CUtil.DeleteAllChildren(m_servantObj);
        m_lableName.text = string.Empty;
        m_lableLvl.text = string.Empty;
        m_lableFight.text = string.Empty;

        m_waitObject.SetActive(false);
        m_lableText.text = string.Empty;

        m_pEffect.SetActive(false);

        m_bMyInfo = false;
        m_bDownTime = false;
        m_downTime = 0;
    }

    public void UpdateInfo(CBaseCreature pRole, bool bMy, int iEndTime, bool bIsMySelect)
    {
        Clear();

        m_bMyInfo = bMy;

        if (pRole != null)
        {
            IsHave = true;
            m_haveObject.SetActive(true);
            IcSlot pSlot = CUtil.AddChild(m_servantObj, m_templateSlot).GetComponent<IcSlot>();
            if (null != pSlot)
            {
                pSlot.ServedObj = pRole;
                pSlot.IsShowLvl = false;
                pSlot.IsEnable = false;
            }

            m_lableName.text = string.Format("{0}[ff00ff]+{1}[-]", pRole.QualityName, pRole.GetShowQuality());
            m_lableLvl.text = string.Format(Language.Get("FormatLvl"), pRole.GetAttr((int)ERoleAttr.ERA_Level));
            m_lableFight.text = pRole.GetZhanLi().ToString();
        }
        else
        {
            // No servant yet. The own side on its own turn shows a countdown and the clickable
            // pick effect; otherwise it shows a waiting text. The enemy side shows a waiting text
            // on the own turn and a countdown on the enemy's turn.
            m_waitObject.SetActive(true);
            if (bMy)
            {
                if (bIsMySelect)
                {
                    m_downTime = iEndTime;
                    m_bDownTime = true;
                    m_pEffect.SetActive(true);
                    m_lableText.text = string.Format(Language.Get("TextSelectHero"), m_downTime);
                }
                else
                {
                    m_lableText.text = Language.Get("TextWaitSelectHero");
                }
            }
            else
            {
                if (bIsMySelect)
                {
                    m_lableText.text = Language.Get("TextEnemyWaiting");
                }
                else
                {
                    m_downTime = iEndTime;
                    m_bDownTime = true;
                    m_lableText.text = string.Format(Language.Get("TextEnemyHero"), m_downTime);
                }
            }
        }
    }

    /// <summary>
    /// Result view: no countdown and no power label, and IsHave is left as it was.
    /// </summary>
    public void UpdateInfo(CBaseCreature pRole)
    {
        Clear();

        if (pRole != null)
        {
            m_haveObject.SetActive(true);
            IcSlot pSlot = CUtil.AddChild(m_servantObj, m_templateSlot).GetComponent<IcSlot>();
            if (null != pSlot)
            {
                pSlot.ServedObj = pRole;
                pSlot.IsShowLvl = false;
                pSlot.IsEnable = false;
            }

            m_lableName.text = string.Format("{0}[ff00ff]+{1}[-]", pRole.QualityName, pRole.GetShowQuality());
            m_lableLvl.text = string.Format(Language.Get("FormatLvl"), pRole.GetAttr((int)ERoleAttr.ERA_Level));
        }
    }

    void ClickSelect(GameObject go)
    {
        // Clicks on the enemy side are ignored, and the null check keeps OnObj from being invoked
        // with no subscriber.
        if (!m_bMyInfo)
        {
            return;
        }
        if (IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(null);
        }
    }
}
