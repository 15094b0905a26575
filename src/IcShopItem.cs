/*
 * Shows one VIP shop entry in an NGUI list and handles its buy button. A manager calls UpdateInfo
 * with a stVipShopData record. UpdateInfo resets the widgets through Clear, then fills either the
 * shop layout (an item slot cloned from a template, a name and the remaining-purchase text) or the
 * layout for item id 1 (a money icon and two amounts), and sets the description and price in both
 * cases. Update then rebuilds the remaining-purchase text every frame while a record is held. A
 * click goes through IsCanBuyGold first, and then either reaches the manager's OnClickShopItem or
 * sends the purchase request itself.
 */
using UnityEngine;
using System;

/// <summary>
/// UpdateInfo and Clear use m_szName, m_szInfo, m_szPrise, m_BaseFight, m_szZhanLi and
/// m_szSurplusBuy without null checks, so these must be assigned in the inspector; the other
/// optional widgets are checked before use.
/// </summary>
public class IcShopItem : MonoBehaviour
{
    /// <summary>
    /// 购买按钮节点对象
    /// </summary>
    [SerializeField]
    GameObject m_BuyButton;
    /// <summary>
    /// 存放根节点
    /// </summary>
    [SerializeField]
    GameObject m_slot;

    /// <summary>
    /// 预制件
    /// </summary>
    [SerializeField]
    GameObject m_templateSlot;

    /// <summary>
    /// 名字
    /// </summary>
    [SerializeField]
    UILabel m_szName;

    /// <summary>
    /// 信息
    /// </summary>
    [SerializeField]
    UILabel m_szInfo;

    /// <summary>
    /// 货币图标
    /// </summary>
    [SerializeField]
    UISprite m_MoneyIcon;

    /// <summary>
    /// 价格
    /// </summary>
    [SerializeField]
    UILabel m_szPrise;

    /// <summary>
    /// 战斗力显示框
    /// </summary>
    [SerializeField]
    GameObject m_BaseFight;
    /// <summary>
    /// 战斗力数字显示
    /// </summary>
    [SerializeField]
    UILabel m_szZhanLi;

    /// <summary>
    /// 隶属于购买限制
    /// </summary>
    [SerializeField]
    GameObject m_BuyXianZhi;

    /// <summary>
    /// 剩余次数
    /// </summary>
    [SerializeField]
    UILabel m_szSurplusBuy;
    /// <summary>
    /// vip页面面板数据保存 
    /// </summary>
    [SerializeField]
    UILabel m_addDesc;
    /// <summary>
    /// vip页面左边时间数据保存 
    /// </summary>
    [SerializeField]
    UILabel m_addLeftTime;
    /// <summary>
    /// 商店对象
    /// </summary>
    [SerializeField]
    GameObject m_shopObj;
    /// <summary>
    /// 招财猫对象
    /// </summary>
    [SerializeField]
    GameObject m_nonShopObj;
    /// <summary>
    /// 招财猫图标
    /// </summary>
    [SerializeField]
    UISprite m_moneyIcon;
    /// <summary>
    /// 招财猫角色显示数值
    /// </summary>
    [SerializeField]
    SZUIGridientLabel m_moneyNumLabel;
    /// <summary>
    /// 购买后数值
    /// </summary>
    [SerializeField]
    SZUIGridientLabel m_moneyNumLabelDown;

    /// <summary>
    /// Holds the slot created by the latest UpdateInfo so that UpdateInfoNums can change its count
    /// later.
    /// </summary>
    IcSlot icslot;

    // 数据
    public stVipShopData m_pInfo;
    // 生成器(商城管理器)
    IcShopPanelManager m_pManage;

    //商城数值
    [SerializeField]
    UISprite[] m_accum;
    /// <summary>
    /// ShowGoldNum uses m_accum as digit sprites, where index i shows the 10^i place, and moves
    /// m_text to just after the last digit drawn.
    /// </summary>
    [SerializeField]
    GameObject m_text;
    //商店
    bool m_isShopItem = true;

    IcRegulator m_unloadUnusedBossHP;

    /// <summary>
    /// Extra x offset that ShowGoldNum adds after the last digit before it places m_text.
    /// </summary>
    float m_textLength = 8f;

    int m_numLength = 16;

    void Start()
    {
        // 注册按钮点击事件
        if (null != m_BuyButton)
        {
            // Assigning onClick replaces any handler already set on this listener rather than
            // adding a second one.
            UIEventListener.Get(m_BuyButton).onClick = OnClickBuyButton;
        }
    }

    /// <summary>
    /// 点击购买按钮
    /// </summary>
    void OnClickBuyButton(GameObject go)
    {
        // The VIP-level and purchase-count checks run before the branch, so shop and non-shop
        // entries give the same refusal messages.
        if (!IsCanBuyGold())
        {
            return;
        }
        if (m_isShopItem)
        {
            // 判断数据是否已经生成
            if (null == m_pManage)
            {
                // Without a manager, a click on a shop item does nothing.
                return;
            }
            // 执行响应功能
            m_pManage.OnClickShopItem(this);
        }
        else
        {
            // For the money award a confirm dialog shows the price, and BuyShopItem is passed as
            // its callback; any other non-shop entry sends the purchase at once.
            if (m_pInfo.m_iItemId == (int)EAwardType.eAward_Money)
            {
                string info = string.Format(Language.Get("Text_UseGemBuyGold"),m_pInfo.m_iNeedMoney);
                IcMessageBox.ShowMessage(info, Language.Get("OK"), Language.Get("Cancel"), BuyShopItem, null);
            }
            else
            {
                BuyShopItem(null);
            }
        }
    }

    /// <summary>
    /// Returns false and queues a message when the VIP level is below m_iNeedLv. For a
    /// count-limited entry (m_iValueIndex &gt;= 0) it also returns false when this VIP level grants
    /// no purchases, when none are left, or when m_iBuyPremise is set and differs from the bought
    /// count. Example: a maximum of 3 with 3 bought leaves 0 and is refused; a premise of 1 with 0
    /// bought is refused until exactly one has been bought.
    /// </summary>
    bool IsCanBuyGold()
    {
        int vipLv = CGameWorld.MainRole().GetVipLv();
        if (vipLv < m_pInfo.m_iNeedLv)
        {
            IcMessageQueue.PushMessage(Language.Get("EToClientMsg_15"));
            return false;
        }
        if (m_pInfo.m_iValueIndex >= 0)
        {
            //检查限时商品是否有vip等级控制
            int vipbuyCount = m_pInfo.GetBuyNumMax(vipLv);
            if (vipbuyCount > 0)
            {
                //已购买的次数
                int vipbuyedNum = CGameWorld.MainRole().GetCheckPlayerVarDec(m_pInfo.m_iValueIndex, m_pInfo.m_iVarNumIndex);
                //还可以购买的次数
                int vipleftBuyNum = vipbuyCount - vipbuyedNum;

                if (vipLv >= m_pInfo.m_iNeedLv)
                {
                    //现在还可以购买的次数
                    if (vipleftBuyNum < 1 || (m_pInfo.m_iBuyPremise >= 0 && m_pInfo.m_iBuyPremise != vipbuyedNum))
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_NoBuyNums"));
                        return false;
                    }
                }
            }
            else
            {
                IcMessageQueue.PushMessage(Language.Get("Text_NoBuyNums"));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 购买商品
    /// </summary>
    void BuyShopItem(object[] args)
    {
        // The start value only has to pass the positive test below when GetBuyNumMax gives no
        // per-VIP maximum. With a maximum of 5 and 5 bought, buyleftNum becomes 0 and nothing is
        // sent. The args parameter is ignored.
        int buyleftNum = 999;
        int vipLv = CGameWorld.MainRole().GetVipLv();
        //检查限时商品是否有vip等级控制
        int vipbuyCount = m_pInfo.GetBuyNumMax(vipLv);
        if (vipbuyCount > 0)
        {
            //已购买的次数
            int vipbuyedNum = CGameWorld.MainRole().GetCheckPlayerVarDec(m_pInfo.m_iValueIndex, m_pInfo.m_iVarNumIndex);
            //还可以购买的次数
            buyleftNum = vipbuyCount - vipbuyedNum;
        }


        if (buyleftNum > 0)
        {
            // Always asks for a quantity of one.
            m_pInfo.SendBuyVipShopItem(1);
        }
    }

    /// <summary>
    /// Write-only; it does nothing when the VIP-page label is not assigned.
    /// </summary>
    string AddDesc
    {
        set 
        {
            if (m_addDesc != null)
            {
                m_addDesc.text = value;
            }
        }
    }

    string AddLeftTime
    {
        set
        {
            if (m_addLeftTime != null)
            {
                m_addLeftTime.text = value;
            }
        }
    }

    /// <summary>
    /// 更新显示信息
    /// </summary>
    /// <param name="data">数据对象</param>
    public void UpdateInfo(stVipShopData pData, IcShopPanelManager pManage, bool isShopItem = true, int i=999)
    {
        //当节点为空的时候为了防止出错导致程序闪退
        if (null == m_shopObj || null == m_nonShopObj)
        {
            // Returns before Clear, so the previous contents stay on screen.
            return;
        }
        // 清理界面表面
        Clear();

        // 参数检测
        if (null == pData)
        {
            // After Clear, null data leaves the entry blank with m_pInfo null, so Update does
            // nothing for it.
            return;
        }

        // 记录菜单项目数据
        m_pInfo = pData;

        // 保存生成器
        m_pManage = pManage;
        // Exactly one of the two layout roots is active after these lines.
        m_isShopItem = isShopItem;
        m_shopObj.SetActive(isShopItem);
        m_nonShopObj.SetActive(!isShopItem);
        
        int vipLv = CGameWorld.MainRole().GetVipLv();
        if (vipLv < pData.m_iNeedLv)
        {
            // Clear has just enabled the button again, so each UpdateInfo starts enabled and only
            // disables it here or in the count checks below.
            m_BuyButton.GetComponent<UIButton>().isEnabled = false;
            IcMessageQueue.PushMessage(Language.Get("Text_VIPLVlIsnotEnough"));
        }
        // 是否是元宝
        CIsItem pItem = CGameWorld.GetItemManager().Search(-pData.m_iItemId);

        // Item id 1 uses the money layout, and no slot is created for it. The icon sprite name
        // comes from i, so the default gives "money_999".
        if (pData.m_iItemId == 1)
        {
            if (m_moneyIcon != null)
            {
                m_moneyIcon.spriteName = "money_" + i.ToString();
                m_moneyIcon.enabled = true;
                m_moneyIcon.MakePixelPerfect();
            }
            // Convert.ToInt32 throws on text that is not numeric. The top label shows m_iNum minus
            // this value and the bottom label shows the value itself; for example m_iNum 6000 and
            // a description of "1000" show 5000 and 1000.
            int oldNum = Convert.ToInt32(m_pInfo.m_strDescribe);
            //平时 5000 购买 1000
            //货币变成了 6000
            if (m_moneyNumLabel != null)
            {
                m_moneyNumLabel.text = string.Format(Language.Get("TextJinBiNum"), m_pInfo.m_iNum - oldNum);
            }
            if (m_moneyNumLabelDown != null)
            {
                m_moneyNumLabelDown.text = string.Format(Language.Get("Text_SendGoldNum"),oldNum);
            }
        }
        else if ((pData.m_iItemId != 0) && (0 < pData.m_iNum))
        {
            //判断是否是关卡等级物品
            string pName = string.Empty;
            // 创建并初始化格子
            GameObject go = NGUITools.AddChild(m_slot, m_templateSlot);
            // Clear has already deleted the children of m_slot, so only this clone stays under it.
            IcSlot slot = go.GetComponent<IcSlot>();
            icslot = slot;
            if (null != slot)
            {
                slot.IsOnInfo = false;

                //大于0的显示的为背景物品
                if (pData.m_iItemId > 0)
                {
                    // For the hero award, m_iNum is a role template id, not a count. That is why
                    // Num is not set for it below.
                    if (pData.m_iItemId != (int)EAwardType.eAward_Hero)
                    {
                        slot.SetAwardSlot((EAwardType)pData.m_iItemId, pData.m_iNum, false);
                        pName = IcSlot.GetAwardName((EAwardType)pData.m_iItemId);
                    }
                    else
                    {
                        IcRoleInfo pRole = CGameWorld.GetRoleManager().FindCreatureTP(pData.m_iNum);
                        if (pRole != null)
                        {
                            slot.ServedObj = pRole;
                            pName = pRole.GetName();
                        }
                    }
                }
                else
                {
                    // Negative ids are items. pItem was found by searching with the id negated, so
                    // id -1203 looks up 1203.
                    if (pItem != null)
                    {
                        slot.ServedObj = pItem;
                        pName = pItem.Name;
                    }
                }

                // Skips the count for the hero award, because m_iNum there is an id.
                if (pData.m_iItemId != (int)EAwardType.eAward_Hero)
                {
                    slot.Num = pData.m_iNum;
                }
            }
            // The name stays empty when no award, role or item was found. It is also stored on the
            // data record.
            m_szName.text = pName;
            pData.ItemName = pName;

            //数量限制
            if (pData.m_iValueIndex >= 0)
            {
                //检查限时商品是否有vip等级控制
                int vipbuyCount = pData.GetBuyNumMax(vipLv);
                // Uses the same rules as IsCanBuyGold, but here it only shows the count and
                // disables the button instead of refusing a click.
                if (vipbuyCount > 0)
                {
                    if (m_BuyXianZhi != null)
                    {
                        m_BuyXianZhi.SetActive(true);
                    }
                    //已购买的次数
                    int vipbuyedNum = CGameWorld.MainRole().GetCheckPlayerVarDec(pData.m_iValueIndex, pData.m_iVarNumIndex);
                    //还可以购买的次数
                    int vipleftBuyNum = vipbuyCount - vipbuyedNum;

                    // A positive m_iBuyType picks the FormatSurplus text, and otherwise
                    // FormatDaySurplus; both receive the remaining count.
                    if (pData.m_iBuyType > 0)
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatSurplus"), vipleftBuyNum);
                    }
                    else
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatDaySurplus"), vipleftBuyNum);
                    }
                    // Copies the same text to the VIP-page label when that label exists.
                    AddLeftTime = m_szSurplusBuy.text;

                    if (vipLv >= pData.m_iNeedLv)
                    {
                        //现在还可以购买的次数
                        if (vipleftBuyNum < 1 || (pData.m_iBuyPremise >= 0 && pData.m_iBuyPremise != vipbuyedNum))
                        {
                            m_BuyButton.GetComponent<UIButton>().isEnabled = false;
                        }
                    }
                }
                else
                {
                    // This VIP level allows no purchases, so the entry says so and the button is
                    // disabled.
                    m_szSurplusBuy.text = Language.Get("TextNoBuy");
                    AddLeftTime = m_szSurplusBuy.text;
                    m_BuyButton.GetComponent<UIButton>().isEnabled = false;
                }
            }
            else
            {
                // An entry with no count limit shows the Dungeon_NoneLimit text instead.
                if (m_BuyXianZhi != null)
                {
                    m_BuyXianZhi.SetActive(true);
                }
                m_szSurplusBuy.text = string.Format(Language.Get("Dungeon_NoneLimit"));
                AddLeftTime = m_szSurplusBuy.text;
            }
        }

        // 设置描述
        m_szInfo.text = pData.GetInfo();
        // The description, currency icon and price are set on every path, including ids of 0 or
        // counts of 0 or less, which create no slot.
        m_MoneyIcon.spriteName = IcShopPanelManager.GetMoneyIcon(pData.m_iMoneyType);



        // 智能显示金额
        m_szPrise.text = string.Format("{0}", pData.m_iNeedMoney.ToString("#,###"));

        // The format "#,###" adds group separators, so 12000 shows as 12,000.
        AddDesc = pData.GetInfo();
    }

    /// <summary>
    /// 展示游戏金币
    /// </summary>
    /// <param name="accum"></param>
    void ShowGoldNum(int accum)
    {
        // Walks the places from 10^4 down to 10^0 and puts each visible digit 15 units right of
        // the one before it. Example: for 305, places 4 and 3 are hidden, 3 is at x 0, 0 at 15 and
        // 5 at 30; pos ends at 45 and m_text goes to 53. Only the lowest five digits can show.
        Vector3 pos = Vector3.zero;
        for (int i = 4; i >= 0; i--)
        {
            if (m_accum != null && m_accum.Length > i)
            {
                SetGoldNum(accum, i, m_accum[i], ref pos);
            }
        }
        if (m_text != null)
        {
            // The += inside the constructor changes pos first, so the new x is the old x plus
            // m_textLength.
            pos = new Vector3(pos.x += m_textLength, pos.y, pos.z);
            m_text.transform.localPosition = pos;
        }
    }
    /// <summary>
    /// 设置游戏金币
    /// </summary>
    void SetGoldNum(int accum, int index, UISprite sprite, ref Vector3 pos)
    {
        if (sprite != null)
        {
            int temp = (int)Math.Pow(10, index);
            // A place shows only when accum reaches 10^index, which hides leading zeros; a zero
            // value still shows one "0" at index 0, and a negative value shows no digits.
            if (accum >= temp || (accum == 0 && index == 0))
            {
                sprite.enabled = true;

                sprite.cachedTransform.localPosition = pos;
                sprite.enabled = true;
                // Picks out one decimal digit: for 305 at index 1, 305 % 100 is 5, and 5 / 10 is
                // 0.
                int num = (accum % (temp * 10)) / temp;
                sprite.spriteName = string.Format("num_{0}", num);
                pos.x += 15f;
            }
            else
            {
                sprite.enabled = false;
            }
        }
    }
    /// <summary>
    /// 更新信息
    /// </summary>
    /// <param name="nums"></param>
    public void UpdateInfoNums(int nums)
    {
        // Changes the count on the slot made by the latest UpdateInfo, if there is one.
        if (icslot != null)
        {
            icslot.Num = nums;
        }
    }
    /// <summary>
    /// Runs every frame while the component is enabled and m_pInfo is set, so the remaining count
    /// follows new purchases. It can disable the button for the VIP level but never enables it
    /// again, and it does not disable the button when no purchases are left.
    /// </summary>
    void Update()
    {
        if (m_pInfo != null)
        {
            int vipLv = CGameWorld.MainRole().GetVipLv();
            if (vipLv < m_pInfo.m_iNeedLv)
            {
                m_BuyButton.GetComponent<UIButton>().isEnabled = false;
            }
            if (m_pInfo.m_iValueIndex >= 0)
            {
                //检查限时商品是否有vip等级控制
                int vipbuyCount = m_pInfo.GetBuyNumMax(vipLv);
                if (vipbuyCount > 0)
                {
                    if (m_BuyXianZhi != null)
                    {
                        m_BuyXianZhi.SetActive(true);
                    }
                    //已购买的次数
                    int vipbuyedNum = CGameWorld.MainRole().GetCheckPlayerVarDec(m_pInfo.m_iValueIndex, m_pInfo.m_iVarNumIndex);
                    //还可以购买的次数
                    int vipleftBuyNum = vipbuyCount - vipbuyedNum;

                    if (m_pInfo.m_iBuyType > 0)
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatSurplus"), vipleftBuyNum);
                    }
                    else
                    {
                        m_szSurplusBuy.text = string.Format(Language.Get("FormatDaySurplus"), vipleftBuyNum);
                    }
                    AddLeftTime = m_szSurplusBuy.text;
                }
                else
                {
                    m_szSurplusBuy.text = Language.Get("TextNoBuy");
                    AddLeftTime = m_szSurplusBuy.text;
                }
            }
            else
            {
                if (m_BuyXianZhi != null)
                {
                    m_BuyXianZhi.SetActive(true);
                }
                m_szSurplusBuy.text = string.Format(Language.Get("Dungeon_NoneLimit"));
                AddLeftTime = m_szSurplusBuy.text;
            }
        }
    }

    /// <summary>
    /// 清理
    /// </summary>
    void Clear()
    {
        //清理数据引用
        m_pManage = null;
        // With m_pInfo null, Update stops its work until UpdateInfo stores a new record.
        m_pInfo = null;

        m_szName.text = string.Empty;
        m_szInfo.text = string.Empty;
        m_szPrise.text = string.Empty;
        m_BaseFight.SetActive(false);
        m_szZhanLi.text = string.Empty;
        if (m_BuyXianZhi != null)
        {
            m_BuyXianZhi.SetActive(false);
        }

        m_szSurplusBuy.text = string.Empty;
        AddDesc = string.Empty;
        AddLeftTime = string.Empty;
        if (null != m_BuyButton)
        {
            // The button starts enabled again before UpdateInfo decides whether to disable it.
            m_BuyButton.GetComponent<UIButton>().isEnabled = true;
        }
        // 清楚格子
        CUtil.DeleteAllChildren(m_slot);
    }
}
