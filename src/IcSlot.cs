/*
 * Displays one inventory-style slot with an icon, background, count, name and extra markers for
 * items, stacked objects, heroes, roles and reward currencies. Callers either assign ServedObj,
 * whose setter calls ClearInfo and then sends the object by its slot type to UpdateItem,
 * UpdateIsObject, UpdateServant or UpdateRole, or call SetAwardSlot or SetMailSlot, which build
 * the same view from award types or mail item ids. Because every path begins with ClearInfo, any
 * name or count must be set after the slot content, or it is wiped. Clicks report the slot to
 * IcCommonUIManager and can open a detail popup for items.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(BoxCollider))]
[AddComponentMenu("NGUI/Extention/IcSlot")]
public class IcSlot : MonoBehaviour
{
    #region 属性 变量

    public UIAtlas m_ItemAtlas0;
    public UIAtlas m_ItemAtlas1;
    public UIAtlas m_ItemAtlas2;
    public UIAtlas m_HeroAtlas;

    [SerializeField]
    private UISprite m_slotIcon;              //格子内ICON标签
    [SerializeField]
    private UISprite m_backGround;            //格子背景
    [SerializeField]
    private UILabel m_slotName;               //名字
    [SerializeField]
    private UILabel m_slotNum;                //数量标签
    [SerializeField]
    private Transform scaleRoot;                //缩放新增，
    //原来多个对象缩放都是设置格子本身的，修改后scaleRoot指定的则会缩放，此时格子本身设置缩放为1
    //设置格子本身缩放为1的原因，是因为格子本身还挂了拖到的组件，如果缩放，则会影响拖到的交互

    [SerializeField]
    private BoxCollider m_box;


    private Transform mCachedTrans;


    [SerializeField]
    private GameObject m_ItemObj;             //物品GameObject
    [SerializeField]
    private UISprite m_StrengthBg;            //强化数据
    [SerializeField]
    private UILabel m_StrengthLvl;            //物品强化等级
    [SerializeField]
    private UISprite m_isSuiPian;             //是否碎片

    [SerializeField]
    private GameObject m_roleObj;             //英雄Obj
    [SerializeField]
    private UISprite m_roleFlag;              //英雄小派系
    [SerializeField]
    private UISprite m_roleHorT;              //英雄职业标签
    [SerializeField]
    private UISprite m_roleState;             //英雄状态
    [SerializeField]
    private UILabel m_roleLvl;                //英雄等级
    [SerializeField]
    private GameObject m_lvlObj;              //英雄 物品 道具等级显示标签父对象

    [SerializeField]
    private GameObject m_staticObj;           //格子为空时显示

    [SerializeField]
    private UILabel m_staticLable;             //m_staticObj对象开启时，显示的lable



    IcSlotObject mObjServed;

    [SerializeField]
    private GameObject m_liuGuangObj;         //物品有效上是否有 特效标签

    [SerializeField]
    private GameObject m_itemInfo;             //道具详细弹出ui
    [SerializeField]
    private GameObject m_itemProp;

    private bool m_bOnInfo = true;

    /// <summary>
    /// Star sprites laid out by SetRoleStar; only the first five entries are used, and a null entry
    /// ends the layout.
    /// </summary>
    [SerializeField]
    private UISprite[] m_stars = new UISprite[5];

    /// <summary>
    /// Horizontal distance in local units between neighbouring star sprites.
    /// </summary>
    int star_space = 14;

    #endregion

    public bool IsOnInfo
    {
        get { return m_bOnInfo; }
        set { m_bOnInfo = value; }
    }

    /// <summary>
    /// Toggling the collider also turns click handling on or off, because NGUI clicks need it.
    /// </summary>
    public bool IsEnable { set { m_box.enabled = value;} }

    public Transform cachedTransform
    {
        get
        {
            // Caches the transform on first access so later reads skip the component lookup.
            if (mCachedTrans == null)
                mCachedTrans = transform;
            return mCachedTrans;
        }
    }

    /// <summary>
    /// Registers the hero atlas with the UI data manager when one is assigned, and hides the name
    /// label, so names stay invisible until ShowName(true) is called.
    /// </summary>
    void Awake()
    {  
        if (m_HeroAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_HeroAtlas);
        }

        m_slotName.enabled = false;
    }

    #region 成员设置函数

    /// <summary>
    /// A value above zero shows its background and text "+N" (5 gives "+5"); zero or a negative
    /// value hides the background and clears the text.
    /// </summary>
    int StrengthLvl
    {
        set
        {
            if (value > 0)
            {
                m_StrengthBg.enabled = true;
                m_StrengthLvl.text = string.Format("+{0}", value);
            }
            else
            {
                m_StrengthBg.enabled = false;
                m_StrengthLvl.text = string.Empty;
            }
        }
    }



    //是否是英雄碎片
    public bool IsSuiPian { set { if (m_isSuiPian != null)m_isSuiPian.enabled = value; } } 

    //是否显示英雄的小派系
    public bool ShowRoleFlag { set { m_roleFlag.enabled = value; } }

    /// <summary>
    /// Only 1 to 3 map to a sprite, offset by four: 1 gives "icon_005" and 3 gives "icon_007"; any
    /// other value gives an empty name.
    /// </summary>
    string GetFlagToString(int index)
    {
        if(index > 0 && index < 4)
        {
            return 	string.Format("icon_00{0}", 4 + index);
        }
        else
        {
            return string.Empty;
        }
    }


    /// <summary>
    /// Shows the first starNum stars and centres them on zero. Odd counts put the middle star at 0:
    /// for 3, index is 1, so stars sit at -14, 0 and 14. Even counts shift by half a step: for 4,
    /// index is 2, so stars sit at -21, -7, 7 and 21. Counts above five show all five.
    /// </summary>
    void SetRoleStar(int starNum)
    {
        int index = starNum/2;
        for (int i = 0; i < 5; i++)
        {
            if(m_stars[i] == null)
            {
                break;
            }
            if(i >= starNum)
            {
                m_stars[i].enabled = false;
            }
            else 
            {
                m_stars[i].enabled = true;
                if (starNum % 2 != 0)
                {
                    m_stars[i].cachedTransform.localPosition = new Vector3((i - index) * star_space, 0, 0);
                }
                else
                {
                    m_stars[i].cachedTransform.localPosition = new Vector3((i - index + 0.5f) * star_space, 0, 0);
                }
            }
        }
    }


    /// <summary>
    /// Passes the icon's GameObject and the grey flag to the UI data manager, which does the atlas
    /// swap.
    /// </summary>
    public void SetRoleIconGry(bool bGry)
    {
        CGameWorld.GetUIDataManager().SetSpritesAtlas(m_slotIcon.gameObject, bGry);
    }

    public string staticLable
    {
        set
        {
            if (null != m_staticLable)
            {
                m_staticLable.text = value;
            }
        }
    }

    /// <summary>
    /// The setter always resets the view first, so assigning null leaves the empty placeholder
    /// visible. For a non-null value, the placeholder is hidden and the object is drawn by the
    /// handler for its Type; a Type with no case, or a cast that fails, leaves only the cleared
    /// view.
    /// </summary>
    public virtual IcSlotObject ServedObj 
    {
        get { return mObjServed; }
        set 
        {
            ClearInfo();
            mObjServed = value;
            if (value != null)
            {
                m_staticObj.SetActive(false);
                switch (mObjServed.Type)
                {
                    case eSlotType.Item:
                        {
                            CIsItem item = ServedObj as CIsItem;
                            if (item != null)
                            {
                                UpdateItem(item);
                            }
                        }
                        break;
                    case eSlotType.IsObject:
                        {
                            CIsObject obj = ServedObj as CIsObject;
                            if (obj != null)
                            {
                                UpdateIsObject(obj);
                            }
                        }
                        break;
                    case eSlotType.Hero:
                        {
                            CBaseCreature cJiangObj = ServedObj as CBaseCreature;
                            if (cJiangObj != null)
                            {
                                UpdateServant(cJiangObj);
                            }
                        }
                        break;
                    case eSlotType.Role:
                        {
                            IcRoleInfo pJiang = ServedObj as IcRoleInfo;
                            if (pJiang != null)
                            {
                                UpdateRole(pJiang);
                            }
                        }
                        break;
                }
                if (m_liuGuangObj != null)
                {
                    Transform tt = m_liuGuangObj.transform;
                    // The effect object is scaled to 120 for heroes and 100 otherwise; whether it
                    // is active was already decided by the update handler or ClearInfo.
                    float fScale = (mObjServed.Type == eSlotType.Hero) ? 120 : 100;
                    tt.localScale = new Vector3(fScale, fScale, 1);
                }

            }
        }
    }
    public bool IsShowLvl { set { if (m_lvlObj != null) { m_lvlObj.SetActive(value); } } }
    public int Num { 
        set 
        {
            // Only counts above one are shown, so 1 and 0 both leave the label blank.
            if (value > 1)
            {
                m_slotNum.text = value.ToString();
            }
            else
            {
                m_slotNum.text = string.Empty;
            }
        }
    }


    public int NumZero
    {
        set
        {
            // Unlike Num, this always shows the value, in red when it is below one and in green
            // otherwise.
            m_slotNum.color = (value < 1) ? Color.red : Color.green;
            m_slotNum.text = value.ToString();
        }
    }


    public string NumStr 
    {
        set
        {
            if (m_slotNum != null)
            {
                m_slotNum.text = value;
            }
        }
    }
    public void ShowNum(bool show)
    {
        if (m_slotNum != null)
        {
            m_slotNum.enabled = show;
        }
    }

    public string Name
    {
        get
        {
            return m_slotName.text; 
        }
        set
        {
            m_slotName.text = value;
        }
    }

    public void ShowName(bool show)
    {
        m_slotName.enabled = show;
    }

    /// <summary>
    /// 设置格子背景
    /// </summary>
    /// <param name="szName">背景Sprite名字</param>
    /// <param name="pBackAtlas">背景图集 默认 不用使用默认图集</param>
    public void SetBackGround(string szName,UIAtlas pBackAtlas = null)
    {
        // The atlas is replaced only when one is given, and an empty name keeps the current
        // sprite.
        if (null != pBackAtlas)
        {
            m_backGround.atlas = pBackAtlas;
        }
        if (!string.IsNullOrEmpty(szName))
        {
            m_backGround.spriteName = szName;
            m_backGround.MakePixelPerfect();
        }
    }

    /// <summary>
    /// 设置格子图标缩小显示，需求碎片的时候，图标要小一点显示
    /// </summary>
    /// <param name="scaleXY">缩放比例</param>
    public void SetScale(float scaleXY)
    {
        if (scaleRoot != null)
        {
            scaleRoot.localScale = new Vector3(scaleXY, scaleXY, 1);
        }
    }

    /// <summary>
    /// 设置字体效果;
    /// </summary>
    /// <param name="scale">字体缩放</param>
    /// <param name="effect">字体效果</param>
    public void SetFont(float scale,UILabel.Effect effect)
    {
        if (m_slotName != null)
        {
            m_slotName.cachedTransform.localScale = new Vector3(scale, scale, 1);
            m_slotName.effectStyle = effect;
        }
    }
    #endregion

    #region 界面更新函数

    /// <summary>
    /// Restores the empty-slot look: white, visible background, hidden icon, count, name,
    /// strengthen level and markers, and the placeholder shown. Index is also reset to 0, which
    /// OnEquipEffect compares against later.
    /// </summary>
    void ClearInfo()
    {
        m_backGround.enabled = true;
        m_backGround.color = Color.white;
        m_slotIcon.enabled = false;

        StrengthLvl = 0;

        Num = 0;
        Name = string.Empty;
        Index = 0;


        m_staticObj.SetActive(true);
        m_ItemObj.SetActive(false);
        m_roleObj.SetActive(false);
        m_liuGuangObj.SetActive(false);

        IsSuiPian = false;
        if (m_roleHorT != null)
        {
            m_roleHorT.enabled = false;
        }
    }

    /// <summary>
    /// 显示特效
    /// </summary>
    public bool ShowEffect
    {
        set { m_liuGuangObj.SetActive(value); }
    }

    /// <summary>
    /// Draws the stack's item first, then overlays the stack data: attribute 0 is written as the
    /// count only when above one, and attribute 1 becomes the strengthen level. If the item or the
    /// data is missing, the rest is skipped.
    /// </summary>
    void UpdateIsObject(CIsObject cObj)
    {
        CIsItem pItem = cObj.QueryItem();
        if (pItem == null)
        {
            return;
        }

        UpdateItem(pItem);

        CIsData pData = cObj.QueryData();
        if (pData == null)
        {
            return;
        }

        if (null != m_slotNum)
        {
            int num = pData.GetAttr(0);
            if (num > 1)
            {
                m_slotNum.text = num.ToString();
            }
        }

        StrengthLvl = pData.GetAttr(1);
    }


    /// <summary>
    /// Always clears the slot first, so a rejected call leaves the empty placeholder and returns
    /// false. Types above 16, type 0 and negative num are rejected. A negative type is an item id:
    /// -1005 looks up item 1005. The hero type uses num as the template id for the lookup, not as a
    /// count. All other types show a fixed icon from the second item atlas with num as the count.
    /// </summary>
    public bool SetAwardSlot(EAwardType iType, int num, bool bShowName = false)
    {
        ClearInfo();
        if ((int)iType > 16 || iType == 0 || num < 0)
        {
            return false;
        }
        if ((int)iType < 0)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(-(int)iType);
            if (item == null)
            {
                return false;
            }
            if (item.m_eType == EIsType.EIS_Player)
            {
                // Player-type items are replaced by the player-specific item; if none is found,
                // the award is rejected.
                item = CGameWorld.GetItemManager().GetPlayerItem(item);
                if (item == null)
                {
                    return false;
                }
            }
            // ServedObj runs ClearInfo again, so Num and Name must be assigned after it, or they
            // would be reset.
            ServedObj = item;
            Num = num;
            if (bShowName)
            {
                Name = item.QualityName;
            }

        }
        else if (iType == EAwardType.eAward_Hero)
        {
            IcRoleInfo jObj = CGameWorld.GetRoleManager().FindCreatureTP(num);
            if (jObj == null)
            {
                return false;
            }

            ServedObj = jObj;
            // Hero rewards always show the effect object and draw the content at 0.8 scale through
            // scaleRoot.
            ShowEffect = true;
            SetScale(0.8f);

            if (bShowName)
            {
                Name = jObj.QualityName;
            }
        }
        else
        {
            m_staticObj.SetActive(false);

            // A type with no case below keeps whatever sprite name the icon already had.
            m_slotIcon.atlas = m_ItemAtlas1;
            m_slotIcon.enabled = true;
            switch (iType)
            {
                case EAwardType.eAward_Money:
                    m_slotIcon.spriteName = "item_038";
                    break;
                case EAwardType.eAward_YuanBao:
                    m_slotIcon.spriteName = "item_036";
                    break;
                case EAwardType.eAward_Exp:
                    m_slotIcon.spriteName = "item_037";
                    break;
                case EAwardType.eAward_TiLi:
                    m_slotIcon.spriteName = "item_032";
                    break;
                case EAwardType.eAward_Feng_Stone:
                    m_slotIcon.spriteName = "item_040";
                    break;
                case EAwardType.eAward_ShengWang:
                    m_slotIcon.spriteName = "item_076";
                    break;
                case EAwardType.eAward_Star:
                    m_slotIcon.spriteName = "item_077";
                    break;
                case EAwardType.eAward_RongYu:
                    m_slotIcon.spriteName = "item_078";
                    break;
                case EAwardType.eAward_ZhanXun:
                    m_slotIcon.spriteName = "item_079";
                    break;
                case EAwardType.eAward_NaiLi:
                    m_slotIcon.spriteName = "item_043";
                    break;
                case EAwardType.eAward_SkillPoint:
                    m_slotIcon.spriteName = "item_067";
                    break;
                case EAwardType.eAward_Bag:
                    m_slotIcon.spriteName = "item_074";
                    break;
                case EAwardType.eAward_GongXian:
                    m_slotIcon.spriteName = "item_069";
                    break;
                case EAwardType.eAward_Mail:
                    m_slotIcon.spriteName = "mail_001";
                    break;
            }
            m_slotIcon.MakePixelPerfect();

            Num = num;
            if (bShowName)
            {
                Name = GetAwardName(iType);
            }
        }

        return true;
    }


    /// <summary>
    /// Maps mail attachment ids to award types; for example 10002 shows the money icon with the
    /// count. The name is set after SetAwardSlot, whose ClearInfo would otherwise wipe it, and uses
    /// an NGUI colour tag. Id 10000 builds a mail icon with a localized notice title. Other ids are
    /// looked up as items, and unknown ids fall back to the mail award icon. The result is always
    /// true.
    /// </summary>
    public bool SetMailSlot(stMailInfo pInfo)
    {
        switch (pInfo.m_iItemId)
        {
            case 10001:
                {
                    SetAwardSlot(EAwardType.eAward_YuanBao, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_YuanBao), pInfo.m_iNum);
                }
                break;
            case 10000:
                {
                    ClearInfo();
                    m_staticObj.SetActive(false);
                    m_slotIcon.atlas = m_ItemAtlas1;
                    m_slotIcon.enabled = true;
                    m_slotIcon.spriteName = "mail_001";
                    Name = Language.Get("TextSystemGongGao");
                }
                break;
            case 10002:
                {
                    SetAwardSlot(EAwardType.eAward_Money, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_Money), pInfo.m_iNum);
                }
                break;
            case 10003:
                {
                    SetAwardSlot(EAwardType.eAward_TiLi, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_TiLi), pInfo.m_iNum);
                }
                break;
            case 10010:
                {
                    SetAwardSlot(EAwardType.eAward_RongYu, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_RongYu), pInfo.m_iNum);
                }
                break;
            case 10004:
                {
                    SetAwardSlot(EAwardType.eAward_GongXian, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_GongXian), pInfo.m_iNum);
                }
                break;
            case 10005:
                {
                    SetAwardSlot(EAwardType.eAward_ShengWang, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_ShengWang), pInfo.m_iNum);
                }
                break;
            case 10008:
                {
                    SetAwardSlot(EAwardType.eAward_ZhanXun, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_ZhanXun), pInfo.m_iNum);
                }
                break;
            case 10009:
                {
                    SetAwardSlot(EAwardType.eAward_Feng_Stone, pInfo.m_iNum);
                    Name = string.Format("[6f3001]{0}x{1}", GetAwardName(EAwardType.eAward_Feng_Stone), pInfo.m_iNum);
                }
                break;
            default:
                {
                    CIsItem pItem = CGameWorld.GetItemManager().Search(pInfo.m_iItemId);
                    if (pItem != null)
                    {
                        ServedObj = pItem;
                        if (pInfo.m_iNum > 1)
                        {
                            // Counts above one are appended to the quality name in a second
                            // colour; the "[-]" tag ends that colour.
                            Name = string.Format("{0}[2a5dc6]x{1}[-]", pItem.QualityName, pInfo.m_iNum);
                        }
                        else
                        {
                            Name = pItem.QualityName;
                        }
                    }
                    else
                    {
                        SetAwardSlot(EAwardType.eAward_Mail, pInfo.m_iNum);
                    }
                }
                break;
        }

        return true;
    }

    //处理物品类型InfoSlot
    void UpdateItem(CIsItem pItem)
    {
        if (pItem == null)
        {
            return;
        }

        if (pItem.m_eType == EIsType.EIS_Player)
        {
            pItem = CGameWorld.GetItemManager().GetPlayerItem(pItem);
            if (pItem == null)
            {
                return;
            }
        }
        m_ItemObj.SetActive(true);

        m_backGround.color = CItemDefine.GetColorByQuality(pItem.m_eQLvl);

        if (CItemDefine.IsAtlas1EquipType(pItem.m_eType))
        {
            m_slotIcon.atlas = m_ItemAtlas0;
        }
        else if (CItemDefine.IsAtlas3EquipType(pItem.m_eType))
        {
            m_slotIcon.atlas = m_ItemAtlas2;
        }
        else if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
        {
            CIsItem foreItem = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
            if (foreItem != null && CItemDefine.IsAtlas3EquipType(foreItem.m_eType))
            {
                m_slotIcon.atlas = m_ItemAtlas2;
            }
            else
            {
                m_slotIcon.atlas = m_ItemAtlas0;
            }
        }
        else
        {
            m_slotIcon.atlas = m_ItemAtlas1;
        }
        m_slotIcon.enabled = true;
        m_slotIcon.spriteName = pItem.IconSprite;
        m_slotIcon.MakePixelPerfect();

        //是否是碎片
        IsSuiPian = pItem.IsDebris();

        // The effect object turns on when the item, or for a fragment the item it refers to, has a
        // m_pTaoZhuang value.
        if (pItem.m_pTaoZhuang != null)       //显示道具是否符合套装
        {
            m_liuGuangObj.SetActive(true);
        }
        else
        {
            m_liuGuangObj.SetActive(false);
            if (pItem.m_eType == EIsType.EIS_ITEM_DEBRIS)
            {
                CIsItem itemNew = CGameWorld.GetItemManager().Search(pItem.m_iVNum0);
                if (itemNew != null)
                {
                    if (itemNew.m_pTaoZhuang != null && m_liuGuangObj != null)       //显示道具是否符合套装
                    {
                        m_liuGuangObj.SetActive(true);
                    }
                }
            }
        }

        OnEquipEffect();
    }

    /// <summary>
    /// Slot position compared with IcCommonUIManager.Instance.OnRoleEquip to decide which slot
    /// plays the equip animation.
    /// </summary>
    public int Index { get; set; }
    /// <summary>
    /// Plays only when the manager's OnRoleEquip equals this slot's Index, then sets it to -1 so no
    /// other slot replays it. MakePixelPerfect fixes the base scale first; the icon then scales
    /// down from 1.2 times that size over 0.2 seconds. When reached through ServedObj, ClearInfo
    /// has just set Index to 0.
    /// </summary>
    void OnEquipEffect()
    {
        if (IcCommonUIManager.Instance.OnRoleEquip == Index && m_slotIcon != null)
        {
            IcCommonUIManager.Instance.OnRoleEquip = -1;
            m_slotIcon.MakePixelPerfect();
            Vector3 bySize = m_slotIcon.cachedTransform.localScale;

            iTween.ScaleFrom(m_slotIcon.gameObject, iTween.Hash(
                "scale", new Vector3(bySize.x * 1.2f, bySize.y * 1.2f, 1f),
                "time", 0.2f,
                "easetype", iTween.EaseType.easeInCubic
                ));
        }
    }

    //处理将领类型InfoSlot
    void UpdateRole(IcRoleInfo pJiang)
    {
        m_roleObj.SetActive(true);

        m_backGround.enabled = false;

        m_slotIcon.atlas = m_HeroAtlas;
        m_slotIcon.enabled = true;
        m_slotIcon.spriteName = pJiang.IconSprite;

        m_slotIcon.MakePixelPerfect();

        m_roleFlag.spriteName = GetFlagToString(pJiang.GetAttr(26));

        if (m_roleLvl != null)
        {
            m_roleLvl.text = string.Format("Lv{0}", pJiang.GetAttr(22));
        }
        if (m_roleState != null && pJiang != null)
        {
            m_roleState.enabled = false;
        }

        SetRoleStar(pJiang.GetAttr(43) + 1);
    }

    //处理将领类型ServantInfoSlot
    void UpdateServant(CBaseCreature pServant)
    {
        if (pServant == null)
        {
            return;
        }

        UpdateRole(pServant.GetRoleInfo());


        //已上阵
        if (CGameWorld.MainRole().IsZhenServant(pServant))
        {
            m_roleState.spriteName = "chuzhan";
            m_roleState.MakePixelPerfect();
            m_roleState.enabled = true;
        }
        //已助战
        else if (CGameWorld.MainRole().IsHasHelpServant(pServant.m_iDataId))
        {
            m_roleState.spriteName = "zhuzhan";
            m_roleState.MakePixelPerfect();
            m_roleState.enabled = true;
        }

        if (m_roleLvl != null)
        {
            m_roleLvl.text = string.Format("Lv{0}", pServant.GetAttr(22));
        }

        SetRoleStar(pServant.GetAttr(43) + 1);
    }

    /// <summary>
    /// Shows the role's IconHorSprite when it is non-empty and hides the marker otherwise; nothing
    /// happens when the marker sprite is not assigned.
    /// </summary>
    public void ShowJiangHor(IcRoleInfo pJiang)
    {
        string hotIconName = pJiang.IconHorSprite;
        if (m_roleHorT != null)
        {
            if (!string.IsNullOrEmpty(hotIconName))
            {
                m_roleHorT.spriteName = hotIconName;
                m_roleHorT.MakePixelPerfect();
                m_roleHorT.enabled = true;
            }
            else
            {
                m_roleHorT.enabled = false;
            }
        }
    }
    #endregion

    /// <summary>
    /// True scales the whole slot to 0.8, and false restores 1. Each true assignment also moves the
    /// name 13 units down and adds 2 to its scale; these are relative, so setting true twice moves
    /// it 26 down.
    /// </summary>
    public bool SlotScale
    {
        set
        {
            transform.localScale = value ? new Vector3(0.8f, 0.8f, 1) : Vector3.one;
            if (value && m_slotName != null)
            {
                Vector3 pos = m_slotName.cachedTransform.localPosition;
                Vector3 bySize = m_slotName.cachedTransform.localScale;
                m_slotName.cachedTransform.localPosition = new Vector3(pos.x, pos.y - 13, pos.z);
                m_slotName.cachedTransform.localScale = new Vector3(bySize.x + 2, bySize.y + 2, 1);
            }
        }
    }

    /// <summary>
    /// Ignored while the slot is empty. The selection callback fires before the popup check,
    /// whatever IsOnInfo is. Only item slots open a popup: equipment opens the m_itemInfo prefab,
    /// either as a fragment or as a full item, and other items open m_itemProp. Either popup is
    /// created under the common UI manager at depth -500.
    /// </summary>
    void OnClick()
    {
        if (mObjServed == null)
        {
            return;
        }
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected(gameObject, ServedObj);
        }
        if (IsOnInfo)
        {
            switch (mObjServed.Type)
            {
                case eSlotType.Item:
                {
                    CIsItem pItem = ServedObj as CIsItem;
                    if (pItem != null)
                    {
                        if (CItemDefine.IsEquipType(pItem.m_eType))
                        {
                            GameObject infoObj = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemInfo);

                            infoObj.transform.localPosition = new Vector3(0, 0, -500.0f);

                            IcEquipItemInfoUi pItemInfoUi = infoObj.GetComponent<IcEquipItemInfoUi>();

                            if (pItem.IsDebris())
                            {
                                pItemInfoUi.InitDebrisData(pItem, true, false, false, EHeiShiType.EHS_HeiShi_YuanZheng, -1, null);
                            }
                            else
                            {
                                pItemInfoUi.InitItemData(pItem, true, false, false,false,null);
                            }
                        }
                        else
                        {
                            GameObject infoObj = CUtil.AddChild(IcCommonUIManager.Instance.gameObject, m_itemProp);

                            infoObj.transform.localPosition = new Vector3(0, 0, -500.0f);

                            IcItemChuChuInfoUI pItemInfoUi = infoObj.GetComponent<IcItemChuChuInfoUI>();
                            pItemInfoUi.SetChuChuInfo(pItem);
                        }
                    }
                }
                break;
            }
        }
    }
    /// <summary>
    /// Returns the localized name for each currency-like award type; types without a case, such as
    /// heroes or mail, give an empty string.
    /// </summary>
    public static string GetAwardName(EAwardType iType)
    {
        string szName = string.Empty;
        switch (iType)
        {
            case EAwardType.eAward_Money:
                szName = Language.Get("Gold");
                break;
            case EAwardType.eAward_Exp:
                szName = Language.Get("Exp");
                break;
            case EAwardType.eAward_YuanBao:
                szName = Language.Get("VIP_MONEY");
                break;
            case EAwardType.eAward_TiLi:
                szName = Language.Get("TILI");
                break;
            case EAwardType.eAward_Feng_Stone:
                szName = Language.Get("FengMoShi");
                break;
            case EAwardType.eAward_ShengWang:
                szName = Language.Get("ShengWang");
                break;
            case EAwardType.eAward_Star:
                szName = Language.Get("FbStar");
                break;
            case EAwardType.eAward_RongYu:
                szName = Language.Get("RongYu");
                break;
            case EAwardType.eAward_ZhanXun:
                szName = Language.Get("ZhanXun");
                break;
            case EAwardType.eAward_NaiLi:
                szName = Language.Get("NAILI");
                break;
            case EAwardType.eAward_SkillPoint:
                szName = Language.Get("SkillPoint");
                break;
            case EAwardType.eAward_Bag:
                szName = Language.Get("MaxBag");
                break;
            case EAwardType.eAward_GongXian:
                szName = Language.Get("GongXian");
                break;
            default:
                szName = string.Empty;
                break;
        }
        return szName;
    }
}
