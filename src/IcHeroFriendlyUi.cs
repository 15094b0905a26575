/*
 * Drives a hero favor panel. UpdateRole fills the portrait, name, level, four attribute labels
 * with their favor bonus, the favor level, an experience bar and a per-level bonus list for the
 * chosen role. UpdateItem lists favor items from the main role's pack as slots. Selecting a slot
 * raises OnSlotSelected, which reaches AddFavor; it checks limits, sends a favor request and then
 * waits through the hero manager stored by UpdateRole. UpdateRoleAttr and UpdateFavour refresh the
 * panel after a change, and m_addAttrs and m_befAttrs carry bonus values between refreshes so
 * gains can be shown as floating text.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class IcHeroFriendlyUi : MonoBehaviour
{
    /// <summary>
    /// Role currently shown; null means the panel is blank. OnEnable clears it so the next
    /// UpdateRole always redraws, even for the same role.
    /// </summary>
    private IcRole m_selectRole = null;             //选中的角色

    private const int ATTR_COUNT = 4;
    [SerializeField]
    private UISprite m_heroPic = null;            //图像
    [SerializeField]
    private UILabel[] m_attrValue = new UILabel[ATTR_COUNT];             //属性值
    [SerializeField]
    private UILabel m_roleName = null;              //名字
    [SerializeField]
    private UILabel m_roleLvl = null;              //等级
    [SerializeField]
    private UILabel m_favorValue = null;            //好感度数值
    [SerializeField]
    private IcAffectDisplay m_affectTemplate = null;
    [SerializeField]
    private UIDraggablePanel m_itemPanel = null;        //道具放置区
    [SerializeField]
    private UIDraggablePanel m_affectPanel = null;      //影响区
    [SerializeField]
    private UIGrid m_itemGrid = null;
    [SerializeField]
    private UIGrid m_affectGrid = null;
    [SerializeField]
    private UILabel m_nextAffect = null;                //下一级效果
    [SerializeField]
    private UISlider m_favorExpSlider = null;           //好感经验条显示
    [SerializeField]
    private UILabel m_favorExp = null;                  //好感经验显示
    private IcHeroUiManage m_pHeroManage = null;
    public GameObject m_templateSlot = null;            //道具模板
    [SerializeField]
    private GameObject m_buttons = null;
#region 快捷入口
    [SerializeField]
    private GameObject m_activityAward = null;      //活动奖励
    [SerializeField]
    private GameObject m_mallButton = null;        //商城
#endregion
    /// <summary>
    /// Attribute ids for the four label slots. Index i here, m_attrValue[i], m_addAttrs[i] and
    /// m_befAttrs[i] all refer to the same attribute. SetAttrs and GetAffectImprove pair indices 0
    /// to 3 with the HP, defence, magic defence and attack bonus fields, in that order.
    /// </summary>
    private int[] m_indexToAttr = new int[] { 1, 4, 5, 20 };
    private System.Text.StringBuilder lvlBuilder = new StringBuilder(8);
    private System.Text.StringBuilder favorBuilder = new System.Text.StringBuilder(32);
    /// <summary>
    /// Gain in each favor bonus since the last recorded value; SetAttrEffect shows only entries
    /// above zero.
    /// </summary>
    private int[] m_addAttrs = new int[ATTR_COUNT] { 0, 0, 0, 0 };            //增加的属性值
    /// <summary>
    /// Last recorded favor bonus per slot, the baseline SetAttrs compares against when isAddFavor
    /// is true.
    /// </summary>
    private int[] m_befAttrs = new int[ATTR_COUNT] { 0, 0, 0, 0 };            //加以好感后的属性值--此值可以初始为角色属性,方便比较
    private System.Text.StringBuilder activeBuilder = new System.Text.StringBuilder(32);

    /// <summary>
    /// One display per favor level, created on first use by UpdateAffect and reused on later
    /// refreshes.
    /// </summary>
    private IcAffectDisplay[] m_affectDisplay = new IcAffectDisplay[CRoleManager.MAX_FAVOR_LEVEL_LIMIT];
    private System.Text.StringBuilder affectBuilder = new StringBuilder(32);
    /// <summary>
    /// Vertical spacing per display row, used to scroll the bonus list to the current level.
    /// </summary>
    private const float AFFECT_DISPLAY_HEIGHT = 52f;
    #region Component Functions
    void Start()
    {
        // Subscribed here and removed in OnDestroy, so slot selections raised through the common
        // UI manager reach AddFavor while this component exists.
        IcCommonUIManager.Instance.OnSlotSelected += AddFavor;
    }
    void OnDestroy()
    {
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected -= AddFavor;
        }
    }
    void OnEnable()
    {
        // Forgetting the role forces the next UpdateRole call past its same-role check. Until then
        // the labels show zero, and the item list is rebuilt from the current pack.
        m_selectRole = null;
        for (int i = 0; i < ATTR_COUNT; ++i)
        {
            SetAttrs(i, 0);
        }
        UpdateItem();
    }
    #endregion
    #region UI Refreshing Interface
    public void UpdateRole(IcHeroUiManage pManage, IcRole pRole)
    {
        // The manager is stored even when the role is unchanged, because AddFavor calls BeginWait
        // on it.
        m_pHeroManage = pManage;
        if (pRole == m_selectRole) return;
        m_selectRole = pRole;
        // A null role blanks every field; SetFavorExp with a zero maximum leaves the bar empty.
        if (pRole == null)
        {
            for (int i = 0; i < ATTR_COUNT; ++i)
            {
                SetAttrs(i, 0);
            }
            SetHeroPic(string.Empty);
            SetName(string.Empty);
            SetLvl(0);
            SetFavor(0);
            SetNextAffect(-1, 0);
            SetFavorExp(0, 0);
        }
        else
        {
            int metier = pRole.GetAttr(CRoleDefine.ATTR_METIER);
            int favorLevel = pRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
            for (int i = 0; i < ATTR_COUNT; i++)
            {
                int attr = m_indexToAttr[i];
                int attrVal = pRole.GetValidAttr(attr);
                // Passing false records each bonus as the new baseline, so a later UpdateRoleAttr
                // reports only gains made after this display.
                SetAttrs(i, attrVal, metier, favorLevel, false);
            }
            SetHeroPic(pRole.IconSprite);
            SetName(pRole.GetName());
            SetLvl(pRole.GetAttr(CRoleDefine.ATTR_LEVEL));
            int act = pRole.GetAttr(CRoleDefine.ATTR_FAVOR_ACTIVE);
            SetFavor(favorLevel);
            SetNextAffect(metier, favorLevel);
            // The bar runs from the role's favor active value up to the threshold the role manager
            // gives for the current favor level.
            SetFavorExp(act, CGameWorld.GetRoleManager().GetFavorExe(favorLevel));
        }
        // With a null role, UpdateAffect returns at once and the previously built level list stays
        // as it was.
        UpdateAffect();
    }
    /// <summary>
    /// Recomputes the four labels against the stored baseline and pushes any positive gains as
    /// floating text; does nothing when no role is selected.
    /// </summary>
    public void UpdateRoleAttr()
    {
        if (m_selectRole == null) return;
        int metier = m_selectRole.GetAttr(CRoleDefine.ATTR_METIER);
        int favorLevel = m_selectRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
        for (int i = 0; i < ATTR_COUNT; i++)
        {
            int attr = m_indexToAttr[i];
            int attrVal = m_selectRole.GetValidAttr(attr);
            SetAttrs(i, attrVal, metier, favorLevel, true);
        }
        SetAttrEffect();
    }
    private void SetHeroPic(string picName)
    {
        if (m_heroPic != null)
        {
            m_heroPic.spriteName = picName;
        }
    }
    private void SetName(string name)
    {
        if (m_roleName != null)
        {
            m_roleName.text = name;
        }
    }
    private void SetLvl(int lvl)
    {
        if (m_roleLvl != null)
        {
            lvlBuilder.Length = 0;
            lvlBuilder.Append("Lv.").Append(lvl);
            m_roleLvl.text = lvlBuilder.ToString();
        }
    }
    private void SetFavor(int favor)
    {
        if (m_favorValue != null)
        {
            string favorTxt = Language.Get("Favor");
            favorBuilder.Length = 0;
            // The colour tag turns the number red in the label markup, so level 3 reads as the
            // localized word, ": " and a red 3.
            favorBuilder.Append(favorTxt).Append(": ").Append("[FF0000]").Append(favor);
            m_favorValue.text = favorBuilder.ToString();
        }
    }
    /// <summary>
    /// Plain form used when blanking: shows the attribute name and value with no bonus part.
    /// </summary>
    private void SetAttrs(int index, int attrVal)
    {
        if (m_attrValue[index] != null)
        {
            int attr = m_indexToAttr[index];
            string attrName = CRoleDefine.GetRoleAttrString(attr);
            m_attrValue[index].text = string.Format("{0} {1}", attrName, attrVal);
        }
    }
    /// <summary>
    /// Shows the name, the value and, in green brackets, the favor bonus for the role's class at
    /// favorLvl, for example name 120(15). When isAddFavor is false, both arrays take the bonus.
    /// When true, a bonus above the baseline stores the difference and moves the baseline: baseline
    /// 10 and bonus 15 give a gain of 5 and a new baseline of 15.
    /// </summary>
    private void SetAttrs(int index, int attrVal, int metier, int favorLvl, bool isAddFavor)
    {
        if (m_attrValue[index] != null)
        {
            int attr = m_indexToAttr[index];
            string attrName = CRoleDefine.GetRoleAttrString(attr);
            // With no bonus entry for this class and level, the bonus stays 0.
            stAffect affect = CGameWorld.GetAffectManger().GetFavorAffect(metier, favorLvl);
            int aug = 0;
            if (affect != null)
            switch (index)
            {
                case 0: aug = affect.iHpAugm; break;
                case 1: aug = affect.iDefAugm; break;
                case 2: aug = affect.iMagicDefen; break;
                case 3: aug = affect.iAttackAugm; break;
                default: aug = 0; break;
            }
            m_attrValue[index].text = string.Format("{0} {1}[00FF00]({2})", attrName, attrVal, aug);
            if (!isAddFavor)
            {
                m_addAttrs[index] = aug;
                m_befAttrs[index] = aug;
            }
            else
            {
                // A bonus equal to or below the baseline records no gain and leaves the baseline
                // unchanged, so repeating bonus 15 after the example above gives 0.
                if (aug > m_befAttrs[index])
                {
                    m_addAttrs[index] = aug - m_befAttrs[index];
                    m_befAttrs[index] = aug;
                }
                else
                {
                    m_addAttrs[index] = 0;
                }
            }
        }
    }
    /// <summary>
    /// Collects one green line per positive gain and hands the list to the text effect manager when
    /// it exists; an empty list is still passed when nothing grew.
    /// </summary>
    private void SetAttrEffect()
    {
        int attr = 0;
        List<string> effectText = new List<string>();
        for (int i = 0; i < ATTR_COUNT; ++i)
        {
            attr = m_indexToAttr[i];
            if (m_addAttrs[i] > 0)
            {
                effectText.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(attr), m_addAttrs[i]));
            }
        }
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(effectText, 0);
        }
    }
    private void SetNextAffect(int metier, int curLevel)
    {
        if (m_nextAffect != null)
        {
            string nextLevel = Language.Get("NextLevel");
            // GetAffectImprove compares the bonus at the current and the next favor level, so this
            // line shows what the next level adds.
            string attr = string.Format("{0}: {1}", nextLevel, GetAffectImprove(metier, curLevel, true));
            m_nextAffect.text = attr;
        }
    }
    private void SetFavorExp(int curExp, int maxExp)
    {
        if (m_favorExpSlider != null)
        {
            // A zero maximum, as when blanking, would divide by zero, so the bar is set empty;
            // otherwise 30 of 120 fills it to 0.25.
            if (maxExp == 0)
            {
                m_favorExpSlider.sliderValue = 0;
            }
            else
            {
                m_favorExpSlider.sliderValue = ((float)curExp) / maxExp;
            }
        }
        if (m_favorExp != null)
        {
            m_favorExp.text = string.Format("{0}/{1}", curExp, maxExp);
        }
    }
    #endregion
    #region Operation Touch Functions
    /// <summary>
    /// Acts only when a role is selected and the payload is an item. The favor level must be below
    /// both the global cap and the role's own level; otherwise a localized notice is queued and
    /// nothing is sent.
    /// </summary>
    void AddFavor(GameObject go, object pObj)
    {
        CIsObject heroItem = pObj as CIsObject;
        if (m_selectRole == null || heroItem == null)
        {
            return;
        }
        int orgFavorLevel = m_selectRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
        if (orgFavorLevel >= CRoleManager.MAX_FAVOR_LEVEL_LIMIT)
        {
            IcMessageQueue.PushMessage(Language.Get("Favor_Max_Limit"));
            return;
        }
        if (orgFavorLevel >= m_selectRole.GetAttr(CRoleDefine.ATTR_LEVEL))
        {
            IcMessageQueue.PushMessage(Language.Get("Favor_Level_Limit"));
            return;
        }
        // The request fields go in this order: command number, logic subtype, the selected role's
        // data id, then the item's object id. The hero manager waits only when Send reports
        // success.
        CNet app = CGameWorld.GetApp().MapNet;
        if (app != null)
        {
            CG_CmdPacket packet = app.BeginWrite();
            if (packet != null)
            {
                packet.WriteShort(977);
                packet.WriteByte((sbyte)EILogicUi.ELU_Favor);
                packet.WriteInt(m_selectRole.m_iDataId);        //主角色不能加好感度，直接获取当前角色Id
                packet.WriteInt((int)heroItem.m_oId);
                if (app.Send(packet))
                {
                    m_pHeroManage.BeginWait();
                }
            }
        }
    }
    /// <summary>
    /// Refreshes the favor figures from the role's current attributes, marks newly reached levels
    /// in the bonus list and rebuilds the item slots. When iExp is positive, it also queues a
    /// notice naming the role and the amount gained.
    /// </summary>
    public void UpdateFavour(int iExp)
    {
        if (m_selectRole != null)
        {
            int favorLevel = m_selectRole.GetValidAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
            int favorActive = m_selectRole.GetValidAttr(CRoleDefine.ATTR_FAVOR_ACTIVE);
            SetFavor(favorLevel);
            SetNextAffect(m_selectRole.GetAttr(CRoleDefine.ATTR_METIER), favorLevel);
            SetFavorExp(favorActive, CGameWorld.GetRoleManager().GetFavorExe(favorLevel));
            // Only flips trigger flags; the description text built by UpdateAffect is left
            // unchanged.
            UpdateAffectTrigger();
            UpdateItem();
            if (iExp > 0)
            {
                string txt = Language.Get("FavorNum");
                if (txt != null)
                {
                    IcMessageQueue.PushMessage(string.Format("{0}{1}{2}{3}", m_selectRole.GetName(), txt, Language.Get("Increase"), iExp));
                }
            }
        }
    }
    #endregion
    #region Trigger Events
    /// <summary>
    /// Clears every child of the item panel and creates one slot per favor item, labelled with the
    /// item's m_iVNum0 amount. With items present the shortcut buttons are hidden; with none, they
    /// are shown and their click handlers assigned. If instantiating a slot yields null, the loop
    /// stops and the remaining items get no slot.
    /// </summary>
    void UpdateItem()
    {
        if (m_itemPanel == null) return;
        Transform trans = m_itemPanel.transform;
        CUtil.DeleteAllChildren(trans.gameObject);
        CIsContainer pPackage = CGameWorld.MainRole().GetItemContainer(EItemContainer.ITEM_PACK);
        if (pPackage != null)
        {
            List<CIsObject> items = pPackage.GetItemByIsType(EIsType.EIS_FAVOR, false);
            if (items != null && items.Count > 0)
            {
                if (m_buttons != null)
                {
                    m_buttons.SetActive(false);
                }
                for (int i = 0, size = items.Count; i < size; i++)
                {
                    GameObject go = Object.Instantiate(m_templateSlot.gameObject) as GameObject;
                    if (go != null)
                    {
                        CUtil.AddChild(trans, go.transform, false);
                        IcSlot pSlot = go.GetComponent<IcSlot>();
                        if (pSlot != null)
                        {
                            pSlot.ServedObj = items[i];
                            pSlot.Name = string.Format("{0}[00FF00]+{1}", Language.Get("FavorNum"), items[i].QueryItem().m_iVNum0);
                        }
                    }
                    else
                    {
                        break;
                    }
                }
                if (m_itemGrid)
                {
                    m_itemGrid.Reposition();
                }
            }
            else
            {
                if (m_buttons != null)
                {
                    m_buttons.SetActive(true);
                }
                if (m_activityAward != null)
                {
                    UIEventListener.Get(m_activityAward).onClick = OnTriggerActivityAward;
                }
                if (m_mallButton != null)
                {
                    UIEventListener.Get(m_mallButton).onClick = OnTriggerMallButton;
                }
            }
        }
    }
    /// <summary>
    /// Fills one display per favor level up to the cap. Entry i shows level i + 1 and the bonus
    /// gained from level i to i + 1, and is flagged and highlighted when i is below the role's
    /// favor level. A display that cannot be created ends the loop.
    /// </summary>
    void UpdateAffect()
    {
        if (m_affectPanel == null || m_affectTemplate == null)
        {
            return;
        }
        if (m_selectRole == null) return;
        Transform trans = m_affectPanel.transform;
        int metier = m_selectRole.GetAttr(CRoleDefine.ATTR_METIER);
        int favorLevel = m_selectRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
        string active = Language.Get("Active");
        for (int i = 0; i < CRoleManager.MAX_FAVOR_LEVEL_LIMIT; ++i)
        {
            if (m_affectDisplay[i] == null)
            {
                GameObject go = Object.Instantiate(m_affectTemplate.gameObject) as GameObject;
                if (go != null)
                {
                    CUtil.AddChild(trans, go.transform, false);
                    IcAffectDisplay pScript = go.GetComponent<IcAffectDisplay>();
                    m_affectDisplay[i] = pScript;
                }
            }
            if (m_affectDisplay[i] != null)
            {
                activeBuilder.Length = 0;
                bool trigger = (i < favorLevel);
                activeBuilder.Append(active).Append(": ").Append(GetAffectImprove(metier, i, trigger));
                m_affectDisplay[i].SetLevel(i + 1);
                m_affectDisplay[i].SetDescription(activeBuilder.ToString());
                m_affectDisplay[i].trigger = trigger;
            }
            else
            {
                break;
            }
        }
        if (m_affectGrid != null)
        {
            m_affectGrid.Reposition();
        }
        // After the reset, the panel scrolls down one row per level reached, capped at cap minus 5
        // rows. With a cap of 10, favor level 4 gives index 3 and a shift of 156. Level 0 clamps
        // to 0, and levels 7 and up clamp to 5, a shift of 260.
        m_affectPanel.ResetPosition();
        int moveIndex = Mathf.Clamp(favorLevel - 1, 0, CRoleManager.MAX_FAVOR_LEVEL_LIMIT - 5);
        m_affectPanel.MoveRelative(new Vector3(0, moveIndex * AFFECT_DISPLAY_HEIGHT, 0));
    }
    /// <summary>
    /// Marks the levels below the current favor level as reached, on displays that already exist.
    /// </summary>
    void UpdateAffectTrigger()
    {
        int favorLevel = m_selectRole.GetAttr(CRoleDefine.ATTR_FAVOR_LEVEL);
        for (int i = 0; i < favorLevel; ++i)
        {
            if (m_affectDisplay[i] != null)
            {
                m_affectDisplay[i].trigger = true;
            }
        }
    }
    #region Get formmat
    /// <summary>
    /// Compares the class's bonus entries at curLevel and curLevel + 1 and reports only the first
    /// field that grows, checked in the order HP, defence, magic defence, attack. For example, HP
    /// 100 then 150 gives the first attribute name and +50. Setting active adds a green tag.
    /// Returns empty when either entry is missing or nothing grows.
    /// </summary>
    private string GetAffectImprove(int metier, int curLevel, bool active)
    {
        stAffect curAffect = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel);
        stAffect nextAffect = CGameWorld.GetAffectManger().GetFavorAffect(metier, curLevel + 1);
        if (curAffect != null && nextAffect != null)
        {
            affectBuilder.Length = 0;
            int value = nextAffect.iHpAugm - curAffect.iHpAugm;
            string highLight = active ? "[00FF00]+" : "+";
            if (value > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(m_indexToAttr[0])).Append(highLight).Append(value);
                return affectBuilder.ToString();
            }
            value = nextAffect.iDefAugm - curAffect.iDefAugm;
            if (value > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(m_indexToAttr[1])).Append(highLight).Append(value);
                return affectBuilder.ToString();
            }
            value = nextAffect.iMagicDefen - curAffect.iMagicDefen;
            if (value > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(m_indexToAttr[2])).Append(highLight).Append(value);
                return affectBuilder.ToString();
            }
            value = nextAffect.iAttackAugm - curAffect.iAttackAugm;
            if (value > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(m_indexToAttr[3])).Append(highLight).Append(value);
                return affectBuilder.ToString();
            }
            else
            {
                return string.Empty;
            }
        }
        return string.Empty;
    }
    /// <summary>
    /// Opens the activity window aimed at one target only when the main role meets that feature's
    /// level limit; otherwise it queues a notice with the required level. The current panel is
    /// closed before the new one opens.
    /// </summary>
    void OnTriggerActivityAward(GameObject go)
    {
        int limitLvl = CGameWorld.GetRoleManager().GetLevelLimitByPanel(EMaterialDefault.EMD_JinjiChang);
        if (CGameWorld.MainRole().GetLevel() < limitLvl)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatPvpOpenLvl"), limitLvl));
        }
        else
        {
            IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
            IcCommonUIManager.Instance.ShowWindow("activitypanel", EWindowOpenType.EWT_None, false);
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_JinjiChang;
        }
    }
    /// <summary>
    /// Closes the current panel before opening the shop window.
    /// </summary>
    void OnTriggerMallButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("peiyangpanel");
        IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
    }
    #endregion
    #endregion
}
