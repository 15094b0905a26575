using UnityEngine;

/// <summary>
/// One product of the recharge list: its name, price and the gems it gives (with the extra gems of
/// a first purchase), and a buy button that asks the platform's store to pay for it
/// (SDKManager.doPay); the store's answer, not this row, credits the gems.
/// </summary>
public class IcChongZhiItem : MonoBehaviour
{
    [SerializeField]
    private UILabel m_name;
    [SerializeField]
    private UILabel m_price;
    [SerializeField]
    private UILabel m_diamond;
    [SerializeField]
    private GameObject m_buyButton;

    private stVipChargeData m_pData;

    private void Awake()
    {
        if (m_buyButton != null)
        {
            UIEventListener.Get(m_buyButton).onClick = OnClickBuy;
        }
    }

    public void UpdateInfo(stVipChargeData pData)
    {
        m_pData = pData;
        if (pData == null)
        {
            return;
        }
        if (m_name != null)
        {
            m_name.text = pData.m_strPName;
        }
        if (m_price != null)
        {
            m_price.text = pData.m_iPrice.ToString("0.##");
        }
        if (m_diamond != null)
        {
            m_diamond.text = (pData.m_iFirst > 0) ? string.Format(Language.Get("FormatChargeFirst"), pData.m_iDiamond, pData.m_iFirst)
                                                 : pData.m_iDiamond.ToString();
        }
    }

    private void OnClickBuy(GameObject go)
    {
        if (m_pData == null || !CGameWorld.CanClick)
        {
            return;
        }
        CGameWorld.GetSDKManager().doPay(m_pData.m_iPrice, m_pData.m_iPId);
    }
}
