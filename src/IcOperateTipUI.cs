using UnityEngine;

/// <summary>
/// A warning before an operation: the text, an OK button that goes on with the operation (the
/// screen that opened the tip hears it as IcCommonUIManager.OnObj, as IcFenJieUI does) and a
/// cancel button. Either button closes the tip.
/// </summary>
public class IcOperateTipUI : MonoBehaviour
{
    [SerializeField]
    private UILabel m_text;
    [SerializeField]
    private GameObject m_okButton;
    [SerializeField]
    private GameObject m_cancelButton;

    private void Awake()
    {
        if (m_okButton != null)
        {
            UIEventListener.Get(m_okButton).onClick = OnClickOK;
        }
        if (m_cancelButton != null)
        {
            UIEventListener.Get(m_cancelButton).onClick = OnClickCancel;
        }
    }

    public void SetInfo(string text)
    {
        if (m_text != null)
        {
            m_text.text = text;
        }
    }

    private void OnClickOK(GameObject go)
    {
        if (IcCommonUIManager.Instance.OnObj != null)
        {
            IcCommonUIManager.Instance.OnObj(null);
        }
        CUtil.Destroy(gameObject);
    }

    private void OnClickCancel(GameObject go)
    {
        CUtil.Destroy(gameObject);
    }
}
