/*
 * Handles two buttons in the 7-day activity window. Each closes the "QiRiActivity" window,
 * switches back to the map window and opens "chargepanel"; they differ only in the gotoTarget tab
 * they set. Only the m_chengzhangGo path first checks that the charge UI is open, and otherwise
 * shows a wait message instead.
 */
using UnityEngine;

public class Ic7DayHotSelling : MonoBehaviour
{
    [SerializeField]
    GameObject m_chengzhangGo;

    [SerializeField]
    GameObject m_yuekaGo;

    void Start()
    {
        if (m_chengzhangGo != null)
        {
            UIEventListener.Get(m_chengzhangGo).onClick = OnClickGotoChengzhang;
        }
        if (m_yuekaGo != null)
        {
            UIEventListener.Get(m_yuekaGo).onClick = OnClickGotoYueka;
        }
    }

    void OnClickGotoChengzhang(GameObject go)
    {
		if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
		{
			IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
			return;
		}

        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel",EWindowOpenType.EWT_LeftUp,false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
    }

    void OnClickGotoYueka(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow("QiRiActivity");

        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
        IcCommonUIManager.Instance.ShowWindow("chargepanel",EWindowOpenType.EWT_LeftUp,false);
        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YueKa;
    }
}
