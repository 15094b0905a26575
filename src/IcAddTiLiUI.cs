using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The city's "add stamina and endurance" window: the role's stamina (save attribute 1, of 100)
/// and endurance (save attribute 17, of 30), as the city bar shows them, and the VIP shop offers
/// that sell them (offers whose item id is the award type eAward_TiLi or eAward_NaiLi) with their
/// amount and gem price. A buy button buys its offer once; the shop's answer calls UpdateInfo.
/// </summary>
public class IcAddTiLiUI : MonoBehaviour
{
    /// <summary>
    /// Two rows: 0 stamina, 1 endurance.
    /// </summary>
    private const int MAX_INDEX = 2;

    private static readonly int[] SAVE_ATTR = new int[] { 1, 17 };
    private static readonly int[] MAX_VALUE = new int[] { 100, 30 };
    private static readonly EAwardType[] AWARD_TYPE = new EAwardType[] { EAwardType.eAward_TiLi, EAwardType.eAward_NaiLi };

    [SerializeField]
    private UILabel[] m_values = new UILabel[MAX_INDEX];
    [SerializeField]
    private UISlider[] m_sliders = new UISlider[MAX_INDEX];
    [SerializeField]
    private UILabel[] m_amounts = new UILabel[MAX_INDEX];
    [SerializeField]
    private UILabel[] m_prices = new UILabel[MAX_INDEX];
    [SerializeField]
    private GameObject[] m_buyButtons = new GameObject[MAX_INDEX];
    [SerializeField]
    private GameObject m_closeButton;

    private stVipShopData[] m_offers = new stVipShopData[MAX_INDEX];

    void Start()
    {
        for (int i = 0; i < MAX_INDEX; ++i)
        {
            if (m_buyButtons[i] != null)
            {
                UIEventListener.Get(m_buyButtons[i], i).onClickIndex += TriggerBuyButton;
            }
        }
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }
    }

    void OnEnable()
    {
        UpdateInfo();
    }

    public void UpdateInfo()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (player == null)
        {
            return;
        }
        List<stVipShopData> shop = CGameWorld.GetItemManager().GetVipShopList(EShopMoneyType.EShopMoneyType_VipMoney);
        for (int i = 0; i < MAX_INDEX; ++i)
        {
            int value = player.GetSaveAttr(SAVE_ATTR[i]);
            if (m_values[i] != null)
            {
                m_values[i].text = string.Format("{0}/{1}", value, MAX_VALUE[i]);
            }
            if (m_sliders[i] != null)
            {
                m_sliders[i].sliderValue = (float)value / MAX_VALUE[i];
            }

            m_offers[i] = FindOffer(shop, AWARD_TYPE[i]);
            if (m_amounts[i] != null)
            {
                m_amounts[i].text = m_offers[i] != null ? "+" + m_offers[i].m_iNum : string.Empty;
            }
            if (m_prices[i] != null)
            {
                m_prices[i].text = m_offers[i] != null ? m_offers[i].m_iNeedMoney.ToString() : string.Empty;
            }
            if (m_buyButtons[i] != null)
            {
                m_buyButtons[i].SetActive(m_offers[i] != null);
            }
        }
    }

    private static stVipShopData FindOffer(List<stVipShopData> shop, EAwardType type)
    {
        if (shop == null)
        {
            return null;
        }
        foreach (stVipShopData data in shop)
        {
            if (data != null && data.m_iItemId == (int)type)
            {
                return data;
            }
        }
        return null;
    }

    private void TriggerBuyButton(GameObject go, int index)
    {
        if (m_offers[index] != null)
        {
            m_offers[index].SendBuyVipShopItem(1);
        }
    }

    private void TriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
