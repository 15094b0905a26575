using System.Collections;
using UnityEngine;

/// <summary>
/// The advance (jin jie) panel of a hero: its quality now and next, and what the next quality needs
/// (role level, gold and up to two materials, with what the role has (IcRole.GetMaterialCount),
/// from the quality table CRoleManager.GetQualityLvl); the advance button asks the server. The server's answer
/// (JinJieReturn) refreshes the panel and, when the advance opened a skill, shows it in the skill
/// popup (IcGetSkillEffectUI), which grows in and, on its close button, shrinks away
/// (SetSkillAnimation).
/// </summary>
public class IcAttributeJinjieUI : MonoBehaviour
{
    /// <summary>
    /// Seconds the skill popup takes to grow in or shrink away.
    /// </summary>
    private const float SKILL_ANIMATION_TIME = 0.3f;

    [SerializeField]
    private IcSlot m_roleSlot;
    [SerializeField]
    private UILabel m_quality;
    [SerializeField]
    private UILabel m_needLvl;
    [SerializeField]
    private UILabel m_needMoney;
    [SerializeField]
    private GameObject m_matParent;
    [SerializeField]
    private GameObject m_slotPrefab;
    [SerializeField]
    private GameObject m_advanceButton;
    [SerializeField]
    private GameObject m_closeButton;
    [SerializeField]
    private IcGetSkillEffectUI m_skillEffect;

    private IcRole m_role;

    private void Awake()
    {
        if (m_advanceButton != null)
        {
            UIEventListener.Get(m_advanceButton).onClick = OnClickAdvance;
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnClickClose;
        }
        if (m_skillEffect != null)
        {
            m_skillEffect.gameObject.SetActive(false);
        }
    }

    public void SetRole(IcRole role)
    {
        m_role = role;
        if (role == null)
        {
            return;
        }
        if (m_roleSlot != null)
        {
            m_roleSlot.ServedObj = role;
        }

        int iQuality = role.GetAttr(CRoleDefine.ATTR_QUALITY);
        stQualityLvlInfo pInfo = CGameWorld.GetRoleManager().GetQualityLvl(iQuality);
        if (m_quality != null)
        {
            m_quality.text = pInfo != null ? string.Format("{0} -> {1}", iQuality, iQuality + 1) : string.Format("{0}", iQuality);
        }
        CUtil.DeleteAllChildren(m_matParent);
        if (pInfo == null)
        {
            // The top quality: nothing more to show.
            SetText(m_needLvl, Language.Get("TextMaxJinJie"));
            SetText(m_needMoney, string.Empty);
            return;
        }

        IcPlayer player = CGameWorld.MainRole();
        SetText(m_needLvl, string.Format(Language.Get("FormatLvlOpen"), pInfo.m_iOpenLvl));
        SetText(m_needMoney, Colored(player.GetSaveAttr((int)EPlayerRoleAttr.Gold), pInfo.m_iNeedMoney));
        if (m_matParent == null || m_slotPrefab == null)
        {
            return;
        }
        for (int i = 0; i < pInfo.m_iItemId.Length; ++i)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId[i]);
            if (pItem == null || pInfo.m_iItemNum[i] < 1)
            {
                continue;
            }
            IcSlot slot = CUtil.AddChild(m_matParent, m_slotPrefab).GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = pItem;
                slot.NumStr = Colored(IcRole.GetMaterialCount(pInfo.m_iItemId[i]), pInfo.m_iItemNum[i]);
            }
        }
        UIGrid grid = m_matParent.GetComponent<UIGrid>();
        if (grid != null)
        {
            grid.Reposition();
        }
    }

    /// <summary>
    /// "need/have", the have green when it is enough, red when not.
    /// </summary>
    private static string Colored(int iHave, int iNeed)
    {
        return string.Format("{0}/{1}", iNeed, IcColorDB.GetColorFormatStr(iHave >= iNeed ? Color.green : Color.red, iHave.ToString()));
    }

    private static void SetText(UILabel label, string text)
    {
        if (label != null)
        {
            label.text = text;
        }
    }

    private void OnClickAdvance(GameObject go)
    {
        if (m_role == null)
        {
            return;
        }
        if (!m_role.IsCanAdvance())
        {
            IcMessageQueue.PushMessage(Language.Get("TextCanNotJinJie"));
            return;
        }
        if (CGameWorld.GetRoleManager().SendHeroJinJie(m_role) && IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.BeginWait();
        }
    }

    /// <summary>
    /// Answer to an advance (r2c_pet_command EPC_CHALLENGE_RESULT): sbyte EToClientMsg, then on OK
    /// int the hero's data id and short the skill the advance opened (0 none).
    /// </summary>
    public void JinJieReturn(CG_CmdPacket pPacket)
    {
        EToClientMsg ret = (EToClientMsg)pPacket.ReadSByte();
        if (ret != EToClientMsg.eToClientMsg_OK)
        {
            Language.ShowToClientMsg(ret);
            return;
        }
        int iDataId = pPacket.ReadInt();
        int iSkillId = pPacket.ReadShort();
        if (m_role != null && m_role.m_iDataId == iDataId)
        {
            SetRole(m_role);
        }
        if (iSkillId > 0 && m_skillEffect != null)
        {
            m_skillEffect.SetSkill(CGameWorld.GetSkillManager().FindSkill(iSkillId));
            StartCoroutine(SetSkillAnimation(true));
        }
    }

    /// <summary>
    /// Grows the skill popup in (bShow) or shrinks it away and hides it.
    /// </summary>
    public IEnumerator SetSkillAnimation(bool bShow)
    {
        if (m_skillEffect == null)
        {
            yield break;
        }
        Transform trans = m_skillEffect.cacheTransform;
        if (bShow)
        {
            m_skillEffect.gameObject.SetActive(true);
        }
        float time = 0f;
        while (time < SKILL_ANIMATION_TIME)
        {
            float t = time / SKILL_ANIMATION_TIME;
            float scale = bShow ? Mathf.Lerp(0.1f, 1f, t) : Mathf.Lerp(1f, 0.1f, t);
            trans.localScale = new Vector3(scale, scale, 1f);
            yield return null;
            time += Time.deltaTime;
        }
        trans.localScale = Vector3.one;
        if (!bShow)
        {
            m_skillEffect.gameObject.SetActive(false);
        }
    }

    private void OnClickClose(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
