/*
 * One slot in the zhu hun column. The owner sets role, level and status, and then calls
 * UpdateInfo. The status setter only switches the collider, colours and pending effect, while
 * UpdateInfo fills the texts and chooses which root is visible. A click on the activation trigger
 * is debounced and then checks stars, gold and the level cap before sending the upgrade request
 * and starting a wait on the manager. While the slot is pending, BlinkCoroutine pulses the alpha
 * of its effect widgets.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 注魂点显示
/// </summary>
public class IcZhuHunDisplay : MonoBehaviour
{
    #region Inspector

    #region 通用
    [SerializeField]
    private UISprite m_magicBall;
    /// <summary>
    /// Public so the column owner can parent its activation effect under this transform.
    /// </summary>
    public Transform m_activeEffect;
    [SerializeField]
    private UISprite m_tagBack;
    #endregion

    #region 激活
    [SerializeField]
    private GameObject m_activeRoot;
    [SerializeField]
    private UILabel m_addAttr;
    [SerializeField]
    private UILabel m_level;
    #endregion

    #region 待激活
    [SerializeField]
    private GameObject m_inactiveRoot;

    [SerializeField]
    private GameObject m_toEffect;

    [SerializeField]
    private UILabel m_toAddAttr;
    [SerializeField]
    private UILabel m_toNeedStar;
    [SerializeField]
    private UILabel m_toNeedGold;
    #endregion

    #region 未激活
    [SerializeField]
    private GameObject m_lockRoot;

    [SerializeField]
    private UILabel m_lockAttr;
    [SerializeField]
    private UILabel m_lockDesc;
    #endregion

    [SerializeField]
    private GameObject m_activeTrigger;
    [SerializeField]
    private BoxCollider m_activeCollider;

    #endregion

    private eDisplayStatus m_status;

    private Transform m_transform;
    
    private IcHeroUiManage m_pHeroManage;

    private StringBuilder affectBuilder = new StringBuilder(32);

    public IcRole role { get; set; }    //角色

    /// <summary>
    /// Looks up transform once and reuses the cached reference on later calls.
    /// </summary>
    public Transform cachedTransform
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = this.transform;
            }
            return m_transform;
        }
    }

    public int level { get; set; }   //等级

    /// <summary>
    /// Click guard, set to true in Awake and set to false for 0.5 s after each accepted click.
    /// </summary>
    public bool isReady { get; set; }

    public eDisplayStatus status
    {
        get
        {
            return m_status;
        }
        set
        {
            m_status = value;
            if (m_activeCollider != null)
            {
                // Only the pending slot keeps its collider enabled.
                m_activeCollider.enabled = (m_status == eDisplayStatus.InActivated);
            }
            if (m_magicBall != null)
            {
                m_magicBall.color = m_status == eDisplayStatus.Activated ? IcColorDB.white : IcColorDB.gray;
            }
            if (m_level != null)
            {
                m_level.color = m_status == eDisplayStatus.Activated ? IcColorDB.yellow : IcColorDB.gray;
            }
            if (m_toEffect != null)
            {
                m_toEffect.gameObject.SetActive(m_status == eDisplayStatus.InActivated);
            }
        }
    }

	/// <summary>
	/// 更新注魂点的信息
	/// </summary>
	/// <param name="pManage"></param>
    public void UpdateInfo(IcHeroUiManage pManage)
    {
        // metier stays 0 when no role is set.
        m_pHeroManage = pManage;
        // 职业
        int metier = 0;
        if (role != null)
        {
            metier = role.GetAttr((long)RoleAttr.ROLE_ATT_JOB);
        }
        if (m_level != null)
        {
			m_level.text = level.ToString ();
			// The level number is hidden for Locked and Unopened slots.
			bool visible = (m_status == eDisplayStatus.Activated || m_status == eDisplayStatus.InActivated);
            m_level.gameObject.SetActive(visible);
        }

        switch (m_status)
        {
            case eDisplayStatus.Activated:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(true);
                }
                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(false);
                }
                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(false);
                }
                if (m_addAttr != null)
                {
                    m_addAttr.text = GetAffectImprove(metier, level, true);
                }
                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(true);
                }
                // StopCoroutine with a string only stops coroutines started with the same string,
                // which is why BlinkCoroutine is always started by name.
                StopCoroutine("BlinkCoroutine");
                break;
            case eDisplayStatus.InActivated:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(false);
                }
                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(true);
                }
                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(false);
                }
                if (m_toAddAttr != null)
                {
                    m_toAddAttr.text = GetAffectImprove(metier, level, false);
                }
                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(true);
                }
                if (m_toNeedGold != null)
                {
                    m_toNeedGold.text = string.Format("x{0}", CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level).ToString());
                }
                if (m_toNeedStar != null)
                {
                    m_toNeedStar.text = string.Format("x{0}", CGameWorld.GetAffectManger().GetZhuHunNeedCount(level).ToString());
                }
                StopCoroutine("BlinkCoroutine");
                // Stopping first keeps a single blink running when UpdateInfo is called
                // repeatedly. The value 2 is the blink frequency.
                StartCoroutine("BlinkCoroutine", 2f);
                break;
            case eDisplayStatus.Locked:
            case eDisplayStatus.Unopened:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(false);
                }
                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(false);
                }
                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(true);
                }
                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(false);
                }
                if (m_status == eDisplayStatus.Locked)
                {
                    if (m_lockAttr != null)
                    {
                        m_lockAttr.gameObject.SetActive(true);
                        m_lockAttr.color = IcColorDB.gray;
                        m_lockAttr.text = GetAffectImprove(metier, level, false);
                    }
                    if (m_lockDesc != null)
                    {
                        m_lockDesc.color = IcColorDB.gray;
                        m_lockDesc.text = Language.Get("Locked");
                    }
                }
                else if (m_status == eDisplayStatus.Unopened)
                { //未开通
                    if (m_lockAttr != null)
                    {
                        m_lockAttr.gameObject.SetActive(false);
                    }
                    if (m_lockDesc != null)
                    {
                        m_lockDesc.color = IcColorDB.gray;
                        m_lockDesc.text = Language.Get("Unopened");
                    }
                }
                StopCoroutine("BlinkCoroutine");
                break;
            default: break;
        }
    }

	#region System Messages

    void Awake()
    {
        if (m_activeTrigger != null)
        {
            UIEventListener.Get(m_activeTrigger).onClick = OnClickActivate;
        }
        isReady = true;
    }

	#endregion

	#region UI Response Event

    /// <summary>
    /// ReadyCoroutine starts before any check, so refused clicks are also debounced. The checks run
    /// in order: stars, then gold, then zhu hun level below role level. If stars are short, a tip
    /// for the default material is shown when one exists with an id above 0, otherwise an error
    /// message.
    /// </summary>
    private void OnClickActivate(GameObject go)
    {
        if (!isReady)
        {
            return;
        }
        StartCoroutine(ReadyCoroutine());
        long lRequestCount = CGameWorld.GetAffectManger().GetZhuHunNeedCount(level);
        if (CGameWorld.MainRole().GetSaveAttr((long)RoleAttr.ROLE_ATT_STAR) < lRequestCount)
        {
            int i_item_id = (int)ENUM_STATES_MATERIAL.ENUM_STATES_MATERIAL_MAPSTAR;
            var item = CGameWorld.GetItemManager().GetMaterialDefault(i_item_id);
            if (item.m_iId > 0)
            {
                if (IcCommonUIManager.Instance.AttributePanelManage != null)
                {
                    IcCommonUIManager.Instance.AttributePanelManage.SetDefaultTip(i_item_id);
                }
            }
            else
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_MapStar);
            }
            return;
        }

        long lRequestGold = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level);
        if (CGameWorld.MainRole().GetSaveAttr((long)RoleAttr.ROLE_ATT_MONEY) < lRequestGold)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        if (role != null)
        {
            // Example: at role level 30, a zhu hun level of 30 is refused.
            if (role.GetAttr((long)RoleAttr.ROLE_ATT_ZHU_HUN_LEVEL) >= role.GetAttr((long)RoleAttr.ROLE_ATT_LEVEL))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
                return;
            }
            CNet net = CGameWorld.GetApp().MapNet;
            if (net != null)
            {
                CG_CmdPacket packet = net.BeginWrite();
                if (packet != null)
                {
                    // The packet holds the command as a short, the zhu hun operation as a byte and
                    // the role's data id as an int. The wait starts only if Send succeeds.
                    packet.WriteShort((UInt16)ClientCmdType.CMD_BATY_UP_STAR);
                    packet.WriteByte((sbyte)CS_BATY_STAR_OPER_TYPE.MATYPE_ZHUHUN);
                    packet.WriteInt(role.m_iDataId);
                    if (net.Send(packet))
                    {
                        if (m_pHeroManage != null)
                        {
                            m_pHeroManage.BeginWait();
                        }
                        else if (IcCommonUIManager.Instance.AttributePanelManage != null)
                        {
                            IcCommonUIManager.Instance.AttributePanelManage.BeginWait();
                        }
                    }
                }
            }
        }
    }

    #endregion
	
	/// <summary>
	/// Compares the cumulative bonus at curLevel with the bonus at curLevel − 1 and describes only
	/// the first attribute that rose, checking HP, physical defence, magic defence and attack in
	/// that order. It returns empty if either table entry is missing or nothing rose. Example: HP
	/// bonus 100 then 130 gives the HP name followed by "+30", in green when active.
	/// </summary>
	private string GetAffectImprove(int metier, int curLevel, bool active)
    {
        stAffect cur = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel);
        stAffect bef = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel - 1);
        if (bef == null || cur == null)
        {
            return string.Empty;
        }
        affectBuilder.Length = 0;
        int delta = cur.iHpAugm - bef.iHpAugm;
        string colour = active ? "[00FF00]+" : "+";
        if (delta > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_HP)).Append(colour).Append(delta);
            return affectBuilder.ToString();
        }
        delta = cur.iDefAugm - bef.iDefAugm;
        if (delta > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_DEF)).Append(colour).Append(delta);
            return affectBuilder.ToString();
        }
        delta = cur.iMagicDefen - bef.iMagicDefen;
        if (delta > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_MCDEF)).Append(colour).Append(delta);
            return affectBuilder.ToString();
        }
        delta = cur.iAttackAugm - bef.iAttackAugm;
        if (delta > 0)
        {
            affectBuilder.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_OA)).Append(colour).Append(delta);
            return affectBuilder.ToString();
        }
        return string.Empty;
    }

    IEnumerator ReadyCoroutine()
    {
        isReady = false;

        yield return new WaitForSeconds(0.5f);

        isReady = true;
    }

    /// <summary>
    /// PingPong(Time.time × f, 1) moves alpha from 0 to 1 and back, with a full cycle of 2/f
    /// seconds. For f = 2 that is one second. The widgets are collected once and the loop runs
    /// until the coroutine is stopped.
    /// </summary>
    private IEnumerator BlinkCoroutine(float blinkFrequency)
    {
        if (m_toEffect != null)
        {
            UIWidget[] w = m_toEffect.GetComponentsInChildren<UIWidget>();
            if (w != null && w.Length > 0)
            {
                while (true)
                {
                    float t = Mathf.PingPong(Time.time * blinkFrequency, 1);
                    for (int i = 0; i < w.Length; i++)
                    {
                        if (w[i] != null)
                        {
                            w[i].alpha = t;
                        }
                    }
                    yield return null;
                }
            }
        }
    }
}
