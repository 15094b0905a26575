//描述:更具策划案重新设计vip界面
using UnityEngine;
using System.Collections.Generic;
public class IcVipConfigUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_leftButton;

    [SerializeField]
    GameObject m_rightButton;

    /// <summary>
    /// Replaced in SetVipInfo by the GetVipContents out parameter.
    /// </summary>
    List<string> m_contents = new List<string>();
    
    [SerializeField]
    UILabel m_contentLabel;

    System.Text.StringBuilder m_sb;

    [SerializeField]
    UILabel m_toVip_text;
    [SerializeField]
    Transform m_toVip_root;

    //curvipUI
    [SerializeField]
    UILabel topviplbl;
    [SerializeField]
    UILabel leftviplbl;
    [SerializeField]
    UILabel rightviplbl;
    [SerializeField]
    UILabel curviplbl;
    [SerializeField]
    UILabel nextviplbl;

    /// <summary>
    /// VIP level currently being browsed. InitInfo starts it at the player's VIP level, and the
    /// arrow buttons move it, with the arrow at either end of 0..8 hidden by SetButton.
    /// </summary>
    int m_checkLvl;

    void Start()
    {
        InitButtons();
    }

    /// <summary>
    /// Both arrows are shown on every enable; SetButton, reached through InitInfo, then hides
    /// whichever end applies.
    /// </summary>
    void OnEnable()
    {
        if (m_leftButton != null)
        {
            m_leftButton.SetActive(true);
        }

        if (m_rightButton != null)
        {
            m_rightButton.SetActive(true);
        }


        InitInfo();
    }

    //按钮事件
    void InitButtons()
    {
        if(m_leftButton != null)
        {
            // Plain assignment replaces any other click handler on the button.
            UIEventListener.Get(m_leftButton).onClick = TriggerLeftButton;
        }

        if(m_rightButton != null)
        {
            UIEventListener.Get(m_rightButton).onClick = TriggerRightButton;
        }
    }

    /// <summary>
    /// If the EOpenChongZhi UI is not open, shows a wait message and stops. If a shoppanel window
    /// exists, swaps it for chargepanel and sets gotoTarget after showing it; otherwise hides this
    /// object.
    /// </summary>
    void TriggerChongZhiButton(GameObject go)
    {
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }

        if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            IcCommonUIManager.Instance.DeleteWindow("shoppanel");
            IcCommonUIManager.Instance.ShowWindow("chargepanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
        }
        else
        {
            TriggerCloseButton(null);
        }
    }

    void TriggerLeftButton(GameObject go)
    {
        // There is no bound here; at an end SetButton hides the arrow, which stops further clicks
        // in that direction.
        m_checkLvl--;
        SetButton();
    }

    void TriggerRightButton(GameObject go)
    {
        m_checkLvl++;
        SetButton();
    }

    void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    //初始化数据
    void InitInfo()
    {
        m_sb = new System.Text.StringBuilder();
        // Requires MainRole to be non-null.
        m_checkLvl = CGameWorld.MainRole().GetVipLv();

        // Order matters: UpdateNextLevel writes m_toVip_text and topviplbl, then SetButton
        // overwrites topviplbl with the browsed level and SetVipInfo rewrites m_toVip_text for
        // that level.
        SetCurVipLvl(m_checkLvl);//设置当前vip等级
        UpdateNextLevel();
        SetButton();
    }

    void SetVipInfo()
    {
        SetVipInfo(0);//默认设置vip0
    }

    string ContentLab
    {
        set
        {
            if (m_contentLabel != null)
            {
                m_contentLabel.text = value;
            }
        }
    }

    void SetVipInfo(int vipLevel)
    {
        m_contents = new List<string>();
        m_sb = new System.Text.StringBuilder();
        
        // The first entry is a heading line; the rest are numbered by their index with a tab, and
        // the last has no trailing newline. For example, A, B, C gives "A\n1.\tB\n2.\tC".
        if (CGameWorld.GetVipConfig().GetVipContents(vipLevel, out m_contents))
        {
            for (int i = 0; i < m_contents.Count; ++i)
            {
                if (i == 0)
                {
                    m_sb.AppendFormat("{0}\n", m_contents[i]);
                    continue;
                }

                if (i == (m_contents.Count - 1))
                {
                    m_sb.AppendFormat("{0}.\t{1}", i , m_contents[i]);//vip特权
                    continue;
                }

                m_sb.AppendFormat("{0}.\t{1}\n",i, m_contents[i]);//vip特权
            } 

            if (m_sb != null)
            {
                ContentLab = m_sb.ToString();
            }

            stVipLevel temp = CGameWorld.GetItemManager().GetVipPower(vipLevel);

            // Written only when contents exist for the level, using that level's m_iNeedLevel.
            m_toVip_text.text = string.Format(Language.Get("TextVipNeed"),temp.m_iNeedLevel, vipLevel);
        }
    }

    void SetCurVipLvl(int lvl)
    {       
        int playerLevel = CGameWorld.MainRole().GetLevel();
        curviplbl.text = string.Format(Language.Get("TextCurVipLevel"), playerLevel, lvl);
        // 8 is treated as the top level. Below it, the gap is the next level's m_iNeedLevel minus
        // the player's level, for example 30 - 25 = 5. The gap is zero or negative once the
        // player's level already meets it.
        if (lvl < 8)//当前还未到最大vip等级
        {
            stVipLevel temp = CGameWorld.GetItemManager().GetVipPower(lvl + 1);
             int needLvl = temp.m_iNeedLevel - playerLevel;
            nextviplbl.text = string.Format(Language.Get("TextNextVipNeed"), needLvl, lvl + 1);
        }
        else
        {
            //已经到了最大等级
             nextviplbl.text = string.Format(Language.Get("FormatVipReachMaxLvl"),string.Empty);
        }
    }

    void UpdateNextLevel()
    {
        if (m_toVip_text != null)
        {
            int currentVip = CGameWorld.MainRole().GetVipLv();

            int nextVip = currentVip + 1;

            // Past level 8, shows the max text and leaves m_toVip_root as it was.
            if(nextVip> 8)
            {
                m_toVip_text.text = Language.Get("VIP_Level_Max");

                return;
            }

            stVipLevel temp = CGameWorld.GetItemManager().GetVipPower(nextVip);

            // A missing config entry logs an error and stops before the label and topviplbl are
            // written.
            if (temp == null)
            {
                IcLog.LogError(string.Format("Vip power data of level {0} not found.", nextVip));

                return;
            }

            // The amount charged so far comes from GetPlayerVar(4); the remainder is m_iMoney
            // minus it, for example 1000 - 300 = 700.
            int alreadyChargeNum = CGameWorld.MainRole().GetPlayerVar(4);

            int needed = temp.m_iMoney - alreadyChargeNum;

            int neededCount = needed;

            if (m_toVip_text != null)
            {
                m_toVip_text.text = string.Format(Language.Get("VIP_Next_Charge"), neededCount);

                if (m_toVip_root != null)
                {
                    m_toVip_root.gameObject.SetActive(true);
                    Vector3 pos = m_toVip_root.localPosition;
                    // Places the root just right of the text: the label's x plus its rendered
                    // width (relativeSize.x times scale x) plus 6. For example, 100 + 5 × 20 + 6 =
                    // 206.
                    pos.x = m_toVip_text.cachedTransform.localPosition.x + m_toVip_text.relativeSize.x * m_toVip_text.cachedTransform.localScale.x;

                    pos.x += 6;

                    m_toVip_root.localPosition = pos;
                }

                topviplbl.text = "VIP" + nextVip;
            }
        }
    }

    void SetButton()
    {
        int lastIndex = m_checkLvl - 1;
        int nextIndex = m_checkLvl + 1;

        // Only one branch runs. The end branches hide one arrow and leave the other as it was.
        if (nextIndex > 8)
        {
            if (m_rightButton != null)
            {
                m_rightButton.SetActive(false);
            }
        }
        else if (lastIndex < 0)
        {
            if (m_leftButton != null)
            {
                m_leftButton.SetActive(false);
            }
        }
        else
        {
            if (m_rightButton != null)
            {
                m_rightButton.SetActive(true);
            }

            if (m_leftButton != null)
            {
                m_leftButton.SetActive(true);
            }
        }

        // At level 0 the left label reads VIP-1, and at 8 the right label reads VIP9, while the
        // matching arrow is hidden.
        topviplbl.text = "VIP" + m_checkLvl;
        leftviplbl.text = "VIP" + lastIndex;
        rightviplbl.text = "VIP" + nextIndex;

        // Content and required-level text are refreshed for the browsed level.
        SetVipInfo(m_checkLvl);
    }
}
