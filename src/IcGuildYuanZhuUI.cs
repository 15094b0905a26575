/*
 * Shows a guild aid panel. Start wires its close button, which destroys the panel and turns off
 * the guild panel manager's mask.
 */
using UnityEngine;

public class IcGuildYuanZhuUI : MonoBehaviour {

    [SerializeField]
    GameObject m_closeButton = null;
    IcGuildYuanZhuItemUI[] m_yuanZhuItmeUIs = null;
    [SerializeField]
    UILabel m_yuanzhuLeftTime = null;
	// Use this for initialization
	void Start () {
        InitButtons();
	}

    void InitButtons()
    { 
        if(m_closeButton != null)
        {
            // Assigning with = replaces any earlier click handler on this button;
            // TriggerCloseButton never reads the -1 index.
            UIEventListener.Get(m_closeButton, -1).onClick = TriggerCloseButton;
        }
    }

    void TriggerCloseButton(GameObject go)
    {
        CUtil.Destroy(this.gameObject);
        if (IcCommonUIManager.Instance.MyGuildPanelManage != null)
        {
            IcCommonUIManager.Instance.MyGuildPanelManage.SetZheZhao(false);
        }
    }

    void InitInfo()
    { 
        
    }

    public void SetInfo()
    {
        
    }
}
