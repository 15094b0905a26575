/*
 * Shows a selected hero's stats, the stat bonus from its zhu hun level, and a scrolling column of
 * level slots. UpdateRole stores the role and manager, fills the labels without animation, and
 * then assigns levels and statuses to every slot. UpdateRoleInfo(true) compares each new bonus
 * with the value stored on the previous call and passes any increases to a floating text effect.
 * ScrollDisplay plays an effect on the slot awaiting activation. From zhu hun level 2 upward it
 * also slides the column up one row, moves the top slot to the bottom and relabels all slots
 * through UpdateDisplay. The slots are a pool of MAX_VISIBLE_DISPLAY + 1 copies of a template,
 * created on first use.
 */
using System.Text;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class IcHeroZhuHunUi : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// Number of slot rows meant to be visible. The pool holds one extra slot, which waits below
	/// the view while the column scrolls.
	/// </summary>
	public int MAX_VISIBLE_DISPLAY = 4;
	/// <summary>
	/// Vertical distance in local units between neighbouring slots, which is also the length of one
	/// scroll step.
	/// </summary>
	public int DISPLAY_HEIGHT = 132;

	[SerializeField]
	private UISprite m_heroPic;
	[SerializeField]
	private UILabel m_starCount;
	[SerializeField]
	private UILabel m_level;

	[SerializeField]
	private UILabel m_name;
	[SerializeField]
	private UILabel m_quality;
	[SerializeField]
	private UILabel m_zhanli;

	[SerializeField]
	private UILabel m_offence;
	[SerializeField]
	private UILabel m_hp;
	[SerializeField]
	private UILabel m_magicDef;
	[SerializeField]
	private UILabel m_physicDef;

	[SerializeField]
	private UILabel m_addOffence;
	[SerializeField]
	private UILabel m_addHp;
	[SerializeField]
	private UILabel m_addMagicDef;
	[SerializeField]
	private UILabel m_addPhysicDef;

	[SerializeField]
	private Transform m_displayStart;

	[SerializeField]
	private IcZhuHunDisplay m_displayTemplate;

	[SerializeField]
	private GameObject m_effectPrefab;

	#endregion

	/// <summary>
	/// Both arrays are indexed 0..3 in the order HP, physical defence, magic defence, attack,
	/// matching m_indexToAttr and the temp array in UpdateRoleInfo. m_befAttrs holds the bonus seen
	/// last time and m_addAttrs holds the increase since then.
	/// </summary>
	private int[] m_addAttrs = new int[ATTR_COUNT];
	private int[] m_befAttrs = new int[ATTR_COUNT];
	/// <summary>
	/// Turns an array index back into a RoleAttr id for the text effect, so this order must match
	/// the order of temp in UpdateRoleInfo.
	/// </summary>
	private int[] m_indexToAttr = new int[] { 
		(int)RoleAttr.ROLE_ATT_HP, 
		(int)RoleAttr.ROLE_ATT_DEF,
		(int)RoleAttr.ROLE_ATT_MCDEF,
		(int)RoleAttr.ROLE_ATT_OA
	};

	/// <summary>
	/// The latest spawned activation effect, kept so the next EffectCoroutine can destroy it before
	/// spawning another.
	/// </summary>
	private GameObject m_activeEffect;

	/// <summary>
	/// The slot whose level is one above the current zhu hun level. UpdateDisplay sets it and
	/// ScrollCoroutine clears it when that slot is recycled.
	/// </summary>
	private IcZhuHunDisplay m_inactiveDisplay;

	/// <summary>
	/// Slots in top-to-bottom order, with First resting at y = 0.
	/// </summary>
	private LinkedList<IcZhuHunDisplay> m_displays;

	private IcRole m_selectRole;

	private IcHeroUiManage m_pHeroManage;

	private const int ATTR_COUNT = 4;

	/// <summary>
	/// Elapsed time of the running scroll animation, reset to 0 when ScrollCoroutine finishes.
	/// </summary>
	private float m_ScrollTime;

	/// <summary>
	/// 注魂之前的角色属性变化
	/// </summary>
	/// <param name="pRole"></param>
	public void UpdateRole(IcRole pRole)
	{
		// Passes a null manager, so the slots later fall back to the common attribute panel when
		// they wait for a reply.
		UpdateRole(null, pRole);
	}

	/// <summary>
    ///  注魂之前的角色属性变化
    /// </summary>
    /// <param name="pManage"></param>
    /// <param name="pRole"></param>
    public void UpdateRole(IcHeroUiManage pManage, IcRole pRole)
    {
        m_pHeroManage = pManage;
        m_selectRole = pRole;
        // false sets a new baseline for the bonus arrays with no text effect, and
        // UpdateDisplay(true) then recomputes the level and status of every slot.
        UpdateRoleInfo(false);
        UpdateDisplay(true);
    }

    /// <summary>
    /// 更新角色信息
    /// </summary>
    /// <param name="isAddZhuHun">是否是注魂后属性变化，用于属性变化动画</param>
    public void UpdateRoleInfo(bool isAddZhuHun)
    {
        if (m_heroPic != null && m_selectRole != null)
        {
            m_heroPic.spriteName = m_selectRole.IconSprite;
        }

        StringBuilder sb = new StringBuilder(32);

        if (m_starCount != null)
        {
            sb.Append("x");
            // The star count is read from the main role's saved attributes. The selected role only
            // decides whether 0 is shown instead.
            sb.Append(m_selectRole != null ? CGameWorld.MainRole().GetSaveAttr((long)RoleAttr.ROLE_ATT_STAR) : 0);
            m_starCount.text = sb.ToString();
        }

        if (m_level != null)
        {
            sb.Length = 0;
            sb.Append(Language.Get("ROLE_ATTR_22")).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_LEVEL) : 0);
            m_level.text = sb.ToString();
        }

        if (m_name != null)
        {
            sb.Length = 0;
            sb.Append(Language.Get("ROLE_ATTR_26")).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetName() : "0");
            m_name.text = sb.ToString();
        }

        if (m_quality != null)
        {
            sb.Length = 0;
            sb.Append(Language.Get("Quality")).Append(": + ");
            sb.Append(m_selectRole != null ? m_selectRole.GetShowQuality() : 0);
            m_quality.text = sb.ToString();
        }
        if (m_zhanli != null)
        {
            sb.Length = 0;
            sb.Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetZhanLi() : 0);
            m_zhanli.text = sb.ToString();
        }

        if (m_offence != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_OA)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((long)RoleAttr.ROLE_ATT_OA) : 0);
            m_offence.text = sb.ToString();
        }
        if (m_hp != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_HP)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((long)RoleAttr.ROLE_ATT_HP) : 0);
            m_hp.text = sb.ToString();
        }
        if (m_magicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_MCDEF)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((long)RoleAttr.ROLE_ATT_MCDEF) : 0);
            m_magicDef.text = sb.ToString();
        }
        if (m_physicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_DEF)).Append(": ");
            sb.Append(m_selectRole != null ? m_selectRole.GetValidAttr((long)RoleAttr.ROLE_ATT_DEF) : 0);
            m_physicDef.text = sb.ToString();
        }

        // Cumulative bonus for the role's job and zhu hun level. It stays null when there is no
        // role or no table entry, so the bonus labels show +0 and the tracking below is skipped.
        stAffect attr = null;
        if (m_selectRole != null)
        {
            int metier = m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_JOB); //职业
            int level = m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_ZHU_HUN_LEVEL); //魂等级
            attr = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, level);
        }
        if (m_addOffence != null)
        {
            sb.Length = 0;
            // [00FF00] is an NGUI colour tag that turns the rest of the label green.
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_OA)).Append(": [00FF00]+");
            sb.Append(attr != null ? attr.iAttackAugm : 0);
            m_addOffence.text = sb.ToString();
        }
        if (m_addHp != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_HP)).Append(": [00FF00]+");
            sb.Append(attr != null ? attr.iHpAugm : 0);
            m_addHp.text = sb.ToString();
        }
        if (m_addMagicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_MCDEF)).Append(": [00FF00]+");
            sb.Append(attr != null ? attr.iMagicDefen : 0);
            m_addMagicDef.text = sb.ToString();
        }
        if (m_addPhysicDef != null)
        {
            sb.Length = 0;
            sb.Append(CRoleDefine.GetRoleAttrString((long)RoleAttr.ROLE_ATT_DEF)).Append(": [00FF00]+");
            sb.Append(attr != null ? attr.iDefAugm : 0);
            m_addPhysicDef.text = sb.ToString();
        }

        // Returning here leaves m_befAttrs unchanged, so the next comparison uses the last known
        // bonus.
        if (attr == null)
        {
            return;
        }
        int[] temp = new int[4] { attr.iHpAugm, attr.iDefAugm, attr.iMagicDefen, attr.iAttackAugm };
        for (int i = 0; i < 4; i++)
        {
            // Without activation, the current bonus becomes both the baseline and the displayed
            // addition.
            if (!isAddZhuHun)
            {
                m_addAttrs[i] = temp[i];
                m_befAttrs[i] = temp[i];
            }
            else 
            {
                // Example: stored HP bonus 100, new bonus 130, so m_addAttrs is 30 and the
                // baseline becomes 130. An equal or lower value gives 0 and keeps the old
                // baseline.
                if (temp[i] > m_befAttrs[i])
                { //注魂等级有变化
                    m_addAttrs[i] = temp[i] - m_befAttrs[i];
                    m_befAttrs[i] = temp[i];
                }
                else
                {
                    m_addAttrs[i] = 0; //没有变化
                }
            }
        }

        if (isAddZhuHun)
        {
            SetAttrEffect();
        }
    }

    //属性加成动画
    private void SetAttrEffect()
    {
        // Adds one green line for each attribute that increased. SetEffect is still called when
        // the list is empty.
        int id = 0;
        List<string> itemsList = new List<string>();
        for (int i = 0; i < 4; ++i)
        {
            id = m_indexToAttr[i];
            if (m_addAttrs[i] > 0)
            {
                // [-] closes the NGUI colour tag opened at the start of the line.
                itemsList.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(id), m_addAttrs[i]));
            }
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(itemsList, 0);
        }
    }

    #region 魂球列表

    /// <summary>
    /// 初始化列表
    /// </summary>
    private void InitDisplay()
    {
        if (m_displays == null)
        {
            // Without a template or parent, no pool is built and m_displays stays null.
            if (m_displayTemplate == null || m_displayStart == null)
            {
                return;
            }
            // Example: MAX_VISIBLE_DISPLAY 4 and DISPLAY_HEIGHT 132 give 5 slots at y 0, -132,
            // -264, -396 and -528.
            int line = MAX_VISIBLE_DISPLAY + 1;
            m_displays = new LinkedList<IcZhuHunDisplay>();
            for (int i = 0; i < line; i++)
            {
                GameObject go = Instantiate(m_displayTemplate.gameObject) as GameObject;
                if (go != null)
                {
                    IcZhuHunDisplay display = go.GetComponent<IcZhuHunDisplay>();
                    Transform trans = display.cachedTransform;
                    CUtil.AddChild(m_displayStart, trans, true);
                    trans.localPosition = new Vector3(0, -1 * i * DISPLAY_HEIGHT, 0);
                    m_displays.AddLast(display);
                }
            }
        }
    }

    private void ResetDisplayPos()
    {
        if (m_displays != null)
        {
            LinkedListNode<IcZhuHunDisplay> node = m_displays.First;
            int index = 0;
            while (node != null)
            {
                IcZhuHunDisplay display = node.Value;
                if (display != null)
                {
                    display.cachedTransform.localPosition = new Vector3(0, -1 * index * DISPLAY_HEIGHT, 0);
                }
                node = node.Next;
                index++;
            }
        }
    }

    /// <summary>
    /// Gives the slots consecutive levels starting at max(1, zhu hun level). Example at level 5:
    /// the slots get levels 5 to 9, with 5 Activated, 6 InActivated and 7 to 9 Locked. At level 0
    /// they get 1 to 5, with 1 InActivated. The Activated test runs before the cap of 150, so no
    /// slot is InActivated once the level reaches 150. m_inactiveDisplay is never cleared here.
    /// </summary>
    public void UpdateDisplay(bool updateLvl = true)
    {
        if (m_displays == null)
        {
            InitDisplay();
        }
        if (m_selectRole == null)
        {
            return;
        }
        // 魂等级
        int iZhuHunLvl = m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_ZHU_HUN_LEVEL);
        // 魂 从1开始
        int lvlStart = iZhuHunLvl < 1 ? 1 : iZhuHunLvl;
        LinkedListNode<IcZhuHunDisplay> node = m_displays.First;
        int index = 0;
        while (node != null)
        {
            IcZhuHunDisplay display = node.Value;
            if (display != null)
            {
                display.role = m_selectRole;
                // With updateLvl false, only the role reference is refreshed, without new levels,
                // statuses or UpdateInfo.
                if (updateLvl)
                {
                    display.level = lvlStart + index;

                    if (display.level <= iZhuHunLvl)
                    { //激活
                        display.status = eDisplayStatus.Activated;
                    }
                    else if (display.level > 150)
                    { //未开通
                        display.status = eDisplayStatus.Unopened;
                    }
                    else if (display.level == iZhuHunLvl + 1)
                    { //未激活
                        m_inactiveDisplay = display;
                        display.status = eDisplayStatus.InActivated;
                    }
                    else
                    {//未激活，并且锁定
                        display.status = eDisplayStatus.Locked;
                    }

                    display.UpdateInfo(m_pHeroManage);
                }
            }
            node = node.Next;
            index++;
        }
    }

    public void ScrollDisplay()
    {
        if (m_selectRole == null)
        {
            return;
        }

        // This also stops a running EffectCoroutine before it destroys its instance. That instance
        // is still held in m_activeEffect and gets destroyed on the next spawn.
        StopAllCoroutines();

        if (m_inactiveDisplay != null)
        {
            StartCoroutine(EffectCoroutine(m_inactiveDisplay.m_activeEffect));
        }
        // 魂等级
        int iZhuHunLvl = m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_ZHU_HUN_LEVEL);
        // The first slot's level is max(1, level), so going from level 0 to 1 leaves the start
        // unchanged and the column needs a refresh, not a scroll.
        if (iZhuHunLvl < 2)
        {
            UpdateDisplay();
            return;
        }

        StartCoroutine(ScrollCoroutine(0.5f));
    }

    private IEnumerator ScrollCoroutine(float duration)
    {
        if (m_displays == null)
        {
            yield break;
        }
        LinkedListNode<IcZhuHunDisplay> node = null;
        if (duration > Mathf.Epsilon)
        {
            // fScroll = H − (H/d²)(d − t)² eases from 0 to H and slows down near the end. Example
            // with H = 132 and d = 0.5: halfAc is 528, and after 0.25 s the offset is 132 − 528 ×
            // 0.0625 = 99.
            float halfAc = DISPLAY_HEIGHT / duration / duration;
            while (m_ScrollTime < duration)
            {
                yield return null;
                m_ScrollTime += Time.deltaTime;
                float t = duration - m_ScrollTime;
                float fScroll = DISPLAY_HEIGHT - halfAc * t * t;
                
                node = m_displays.First;
                int n = 0;
                while (node != null)
                {
                    IcZhuHunDisplay display = node.Value;
                    if (display != null)
                    {
                        // Each row is lifted by fScroll above its resting place at −n × H.
                        Vector3 pos = new Vector3(0, fScroll - n * DISPLAY_HEIGHT, 0);
                        display.cachedTransform.localPosition = pos;
                    }
                    node = node.Next;
                    n++;
                }
            }
        }

        //向上滚动
        node = m_displays.First;
        if (node != null)
        {
            node = node.Next;
        }
        int i = 1;
        while (node != null)
        {
            IcZhuHunDisplay display = node.Value;
            if (display != null)
            {
                float yPos = (1 - i) * DISPLAY_HEIGHT;
                display.cachedTransform.localPosition = new Vector3(0, yPos, 0);
            }
            node = node.Next;
            i++;
        }
        // The old top slot moves to the bottom position −MAX_VISIBLE_DISPLAY × H and to the end of
        // the list. UpdateDisplay then recomputes every slot's level and status from the new
        // order.
        if (m_displays.Count > 0)
        {
            node = m_displays.First;
            if (node == null)
            {
                yield break;
            }
            IcZhuHunDisplay display = node.Value;
            if (display != null)
            {
                display.cachedTransform.localPosition = new Vector3(0, -1 * MAX_VISIBLE_DISPLAY * DISPLAY_HEIGHT, 0);
                // 魂等级
                int iZhuHunLvl = m_selectRole != null ? m_selectRole.GetAttr((long)RoleAttr.ROLE_ATT_ZHU_HUN_LEVEL) : 0;
                // 魂等级最小值
                int lvlStart = iZhuHunLvl < 1 ? 1 : iZhuHunLvl;
                display.level = lvlStart + MAX_VISIBLE_DISPLAY;
                m_displays.RemoveFirst();
                m_displays.AddLast(display);

                // The recycled slot no longer stands for the pending level, so the reference is
                // dropped until UpdateDisplay assigns it again.
                if (display == m_inactiveDisplay)
                {
                    m_inactiveDisplay = null;
                }
            }
        }
        m_ScrollTime = 0;
        UpdateDisplay();
    }

    /// <summary>
    /// Replaces any earlier effect, parents the new one under the given transform with that
    /// transform's layer applied to all its children, and destroys it after one second.
    /// </summary>
    private IEnumerator EffectCoroutine(Transform effectParent)
    {
        if (m_effectPrefab == null || effectParent == null)
        {
            yield break;
        }
        if (m_activeEffect != null)
        {
            CUtil.Destroy(m_activeEffect);
        }
        GameObject go = Instantiate(m_effectPrefab) as GameObject;
        if (go != null)
        {
            m_activeEffect = go;
            Transform effectTrans = go.transform;
            CUtil.AddChild(effectParent, effectTrans, true);
            CUtil.SetLayerRecursively(go, effectParent.gameObject.layer);

            yield return new WaitForSeconds(1f);

            CUtil.Destroy(go);
        }
    }

    #endregion
}
