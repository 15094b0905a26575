/*
 * Shows a language picker with five language buttons and a close button, and switches the game's
 * text language on click. Each button is registered with its array index, which TriggerButtonEvent
 * casts back to Button_Type, so m_allButtons must be ordered like the enum. A language click maps
 * the button to a SystemLanguage, switches Language to its code and reopens the role info window.
 * Update also lets the B and N keys swap the font used by the ZH dynamic font.
 */
using UnityEngine;

public class IcSwtichLanguageUI : MonoBehaviour {

    /// <summary>
    /// The order sets both each button's slot in m_allButtons and the index passed back on click;
    /// BT_MAX_BUTTON is only the count.
    /// </summary>
    private enum Button_Type
    {
        BT_German,
        BT_French,
        BT_Italian,
        BT_Turkish, 
        BT_Russian,  
        BT_Close,      
        BT_MAX_BUTTON,
    }
    private const int MAX_BUTTON_NUM = (int)Button_Type.BT_MAX_BUTTON;

    /// <summary>
    /// Sized to the six real buttons by default; null entries are skipped when wiring and unwiring.
    /// </summary>
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

	// Use this for initialization
	void Start () {
        InitButtons();
	}

    private void InitButtons()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                // Paired with the matching -= in OnDestroy, so the handler is detached from the
                // buttons when this panel is destroyed.
                UIEventListener.Get(m_allButtons[i], i).onClickIndex += this.TriggerButtonEvent;
            }
        }
    }
    void OnDestroy()
    {
        for (int i = 0; i < MAX_BUTTON_NUM; i++)
        {
            if (m_allButtons[i] != null)
            {
                UIEventListener.Get(m_allButtons[i], i).onClickIndex -= this.TriggerButtonEvent;
            }
        }
    }
    private void TriggerButtonEvent(GameObject go, int iIndex)
    {
        // BT_MAX_BUTTON or any other value falls to default and is ignored.
        Button_Type type = (Button_Type)iIndex;
        switch (type)
        {
            case Button_Type.BT_German:
            case Button_Type.BT_French:
            case Button_Type.BT_Italian:
            case Button_Type.BT_Turkish:
            case Button_Type.BT_Russian:
                SwitchLanguage(type);
                break;
            case Button_Type.BT_Close:
                CUtil.Destroy(this.gameObject);
                break;
            default:
                break;
        }
    }

    private void SwitchLanguage(Button_Type type)
    {
        SystemLanguage systemLang = GetLanguage(type);
        LanguageCode lang = Language.LanguageNameToCode(systemLang);
        // Picking the current language destroys the panel, but Destroy is deferred, so the switch
        // and refresh below still run.
        if (Language.CurrentLanguage() == lang)
        {
            CUtil.Destroy(this.gameObject);
        }
        Language.SwitchLanguage(lang);
        RefreshUI();
    }
    private SystemLanguage GetLanguage(Button_Type type)
    {
        // The default branch returns the device language; it is reached only by non-language
        // types, which TriggerButtonEvent never passes here.
        SystemLanguage lang = Application.systemLanguage;
        switch(type)
        {
            case Button_Type.BT_French:
                lang = SystemLanguage.French;
                break;
            case Button_Type.BT_German:
                lang = SystemLanguage.German;
                break;
            case Button_Type.BT_Italian:
                lang = SystemLanguage.Italian;
                break;
            case Button_Type.BT_Russian:
                lang = SystemLanguage.Russian;
                break;
            case Button_Type.BT_Turkish:
                lang = SystemLanguage.Turkish;
                break;
            default:
                lang = Application.systemLanguage;
                break;
        }
        return lang;
    }
    private void RefreshUI()
    {
        // Deleting before showing makes the role info window be built again after the switch.
        IcCommonUIManager.Instance.DeleteWindow("roleinfopanel");
        IcCommonUIManager.Instance.ShowWindow("roleinfopanel", EWindowOpenType.EWT_None, false);
    }

    void Update ()
    {
        // B and N load different font assets into the same ZH_dynamicFont; nothing happens when
        // the game resources object is null or the UIFont fails to load.
        if (Input.GetKeyDown(KeyCode.B))
        {
            IcResources resource = CGameWorld.GetResources();
            if (resource == null)
            {
                return;
            }
            Font font = Resources.Load("font/ZH/cambriai") as Font;

            UIFont dynamicFont = (UIFont)Resources.Load("font/ZH/ZH_dynamicFont", typeof(UIFont));
            if (dynamicFont != null)
                dynamicFont.dynamicFont = font;
        }
        else if (Input.GetKeyDown(KeyCode.N))
        {
            IcResources resource = CGameWorld.GetResources();
            if (resource == null)
            {
                return;
            }
            Font font = Resources.Load("font/ZH/SIMHEI") as Font;

            UIFont dynamicFont = (UIFont)Resources.Load("font/ZH/ZH_dynamicFont", typeof(UIFont));
            if (dynamicFont != null)
                dynamicFont.dynamicFont = font;
        }
    }
}
