using UnityEngine;

/// <summary>
/// The red envelope window (redenvelopePanel): the money the role's envelopes hold (in cents, shown
/// as 0.00), how many envelopes are left to grab today, and the total handed out. The red envelope
/// answers update it while it is open (IcCommonUIManager.RedEnvelopePanelmanage). Its close button
/// shows the map window again.
/// </summary>
public class IcRedEnvelopePanelManage : MonoBehaviour
{
    [SerializeField]
    private UILabel m_myMoney = null;
    [SerializeField]
    private UILabel m_leftNum = null;
    [SerializeField]
    private UILabel m_totalNum = null;
    [SerializeField]
    private GameObject m_closeButton = null;

    /// <summary>
    /// The role's envelope money, in cents.
    /// </summary>
    private int m_iMoney = 0;

    void Start()
    {
        UIEventListener.Get(m_closeButton).onClick = OnClickClose;
    }

    void OnEnable()
    {
        ShowMoney();
        ShowLeftNum();
    }

    void OnClickClose(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.RED_ENVELOPE_PANEL);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }

    /// <summary>
    /// The role's envelopes changed. Packet: int the money they hold, in cents.
    /// </summary>
    public void ReceiveHongBao(CG_CmdPacket pPacket)
    {
        m_iMoney = pPacket.ReadInt();
        ShowMoney();
    }

    /// <summary>
    /// Envelopes still active today and the total handed out by everyone; the left count
    /// (LorviVanDataManager.RedEnvelopeLeftNum) was set from the first.
    /// </summary>
    public void SetMoneyInfo(int iActiveCount, int iTotalCount)
    {
        ShowLeftNum();
        if (m_totalNum != null)
        {
            m_totalNum.text = iTotalCount.ToString();
        }
    }

    /// <summary>
    /// A cash-out (order orderId) of amount cents went through: it leaves the envelope money.
    /// </summary>
    public void TiXianSuccess(string orderId, int amount)
    {
        m_iMoney = Mathf.Max(0, m_iMoney - amount);
        ShowMoney();
        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatTiXianSuccess"), (amount / 100f).ToString("f2")));
    }

    private void ShowMoney()
    {
        if (m_myMoney != null)
        {
            m_myMoney.text = (m_iMoney / 100f).ToString("f2");
        }
    }

    private void ShowLeftNum()
    {
        if (m_leftNum != null)
        {
            m_leftNum.text = CGameWorld.GetUIDataManager().RedEnvelopeLeftNum.ToString();
        }
    }
}
