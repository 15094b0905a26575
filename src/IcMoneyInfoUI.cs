/*
 * Displays the player's gold, gem, TiLi, RongYu and ZhanXun amounts and routes clicks on the
 * matching add buttons. Start registers each button with its ESys value as the click index, then
 * fills the labels. UpdateMoney can be called again at any time and rewrites a label only when its
 * value differs from the cached one. OnDestroy removes the same handler from each button. Only the
 * gold and gem buttons open windows; the other three just log.
 */
using UnityEngine;

public class IcMoneyInfoUI : MonoBehaviour
{
    /// <summary>
    /// These values double as the click index passed to TriggerMainButton, so their order must
    /// match the switch cases. ESys_Max is not registered with any button.
    /// </summary>
    enum ESys
    {
        ESys_AddGold = 0,
        ESys_AddGem,
        ESys_AddTiLi,
        ESys_AddRongYu,
        ESys_AddZhanXun,

        ESys_Max,
    }

    const int MAX_BUTTON_NUM = 5;

    [SerializeField]
    GameObject m_buttonAddGold;

    [SerializeField]
    GameObject m_buttonAddGem;

    [SerializeField]
    GameObject m_buttonAddTiLi;

    [SerializeField]
    GameObject m_buttonAddRongYu;

    [SerializeField]
    GameObject m_buttonAddZhanZun;




    [SerializeField]
    UILabel m_goldNum;
    [SerializeField]
    UILabel m_gemNum;

    [SerializeField]
    UILabel m_tiliNum;

    [SerializeField]
    UILabel m_rongyu;

    [SerializeField]
    UILabel m_ZhanXunNum;

    /// <summary>
    /// Cached last shown values. Starting at -1 makes the first UpdateMoney write every label,
    /// unless a value is itself -1.
    /// </summary>
    int goldNum = -1;
    int gemNum = -1;
    int tiliNum = -1;
    int rongyu = -1;
    int zhanxun = -1;

    void Start()
    {
        InitButtons();
        UpdateMoney();
    }

    /// <summary>
    /// Each button is bound with UIEventListener.Get(go, index) so the listener carries its ESys
    /// value. The += adds to any handlers already on that listener.
    /// </summary>
    void InitButtons()
    {
        if (null != m_buttonAddGold)
        {
            UIEventListener.Get(m_buttonAddGold, (int)ESys.ESys_AddGold).onClickIndex += TriggerMainButton;
        }

        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem, (int)ESys.ESys_AddGem).onClickIndex += TriggerMainButton;
        }

        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi, (int)ESys.ESys_AddTiLi).onClickIndex += TriggerMainButton;
        }

        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu, (int)ESys.ESys_AddRongYu).onClickIndex += TriggerMainButton;
        }

        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun, (int)ESys.ESys_AddZhanXun).onClickIndex += TriggerMainButton;
        }
    }

    /// <summary>
    /// Unsubscribes through the index-less Get on the same objects, removing the handler added in
    /// InitButtons.
    /// </summary>
    void OnDestroy()
    {
        if (null != m_buttonAddGold)
        {
            UIEventListener.Get(m_buttonAddGold).onClickIndex -= TriggerMainButton;
        }

        if (null != m_buttonAddGem)
        {
            UIEventListener.Get(m_buttonAddGem).onClickIndex -= TriggerMainButton;
        }

        if (null != m_buttonAddTiLi)
        {
            UIEventListener.Get(m_buttonAddTiLi).onClickIndex -= TriggerMainButton;
        }

        if (null != m_buttonAddRongYu)
        {
            UIEventListener.Get(m_buttonAddRongYu).onClickIndex -= TriggerMainButton;
        }

        if (null != m_buttonAddZhanZun)
        {
            UIEventListener.Get(m_buttonAddZhanZun).onClickIndex -= TriggerMainButton;
        }
    }

    /// <summary>
    /// Negative indices are ignored, and an index without a case does nothing.
    /// </summary>
    void TriggerMainButton(GameObject go, int iIndex)
    {
		if (iIndex < 0)
		{ return; }

        switch ((ESys)iIndex)
        {
            case ESys.ESys_AddGold:
                IcCommonUIManager.Instance.ShowWindow("pointgold");
                break;
            case ESys.ESys_AddGem:
                // Buying gems first requires the charge UI to be open; otherwise only a wait
                // message is shown.
                if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
                {
                    IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
                    return;
                }
                // Switches to the map window, opens the shop, then sets gotoTarget to the EMD_FuLi
                // tab.
                IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                IcCommonUIManager.Instance.ShowWindow("shopEurope", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;

                break;
            // These three cases only write a log line.
            case ESys.ESys_AddTiLi:
                IcLog.Log("点击购买体力！");
                break;
            case ESys.ESys_AddRongYu:
                IcLog.Log("点击购买荣誉！");
                break;
            case ESys.ESys_AddZhanXun:
                IcLog.Log("点击购买战勋！");
                break;
        }
    }

    /// <summary>
    /// Each label is skipped if unassigned, and every value passes through CRoleDefine.GetUnitByNum
    /// before display. Gems come from GetVipMoney; the other four come from saved role attributes.
    /// </summary>
    public void UpdateMoney()
    {
        IcPlayer player = CGameWorld.MainRole();
        if (m_goldNum != null)
        {
            int goldvalue = player.GetSaveAttr(EPlayerRoleAttr.Gold);
            if (goldvalue != goldNum)
            {
                m_goldNum.text = CRoleDefine.GetUnitByNum(goldvalue);
                goldNum = goldvalue;
            }
        }

        if (m_gemNum != null)
        {
            int gemvalue = player.GetVipMoney();
            if (gemvalue != gemNum)
            {
                m_gemNum.text = CRoleDefine.GetUnitByNum(gemvalue);
                gemNum = gemvalue;
            }
        }
        if (m_tiliNum != null)
        {
            int tilivalue = player.GetSaveAttr(EPlayerRoleAttr.PhysicalForce);
            if (tilivalue != tiliNum)
            {
                m_tiliNum.text = CRoleDefine.GetUnitByNum(tilivalue);
                tiliNum = tilivalue;
            }
        }

        if (null != m_rongyu)
        {
            int ryvalue = player.GetSaveAttr(EPlayerRoleAttr.Glory);
            if (ryvalue != rongyu)
            {
                m_rongyu.text = CRoleDefine.GetUnitByNum(ryvalue);
                rongyu = ryvalue;
            }
        }

        if (null != m_ZhanXunNum)
        {
            int zxvalue = player.GetSaveAttr(EPlayerRoleAttr.Exploit);
            if (zxvalue != zhanxun)
            {
                m_ZhanXunNum.text = CRoleDefine.GetUnitByNum(zxvalue);
                zhanxun = zxvalue;
            }
        }
    }
}
