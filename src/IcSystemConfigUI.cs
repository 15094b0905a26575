/*
 * Drives the system settings window. In Awake it copies the current audio, scroll-info,
 * invitation, quality and surround settings from IcSystemConfig into the checkboxes' start states,
 * then attaches click and state-change handlers. Checkbox handlers write straight back into
 * IcSystemConfig or its audio system, and the close button persists them with
 * IcSystemConfig.SavePlayerPref. Other buttons open URLs, spawn child windows under
 * m_lvlTwoParent, or restart login. The gift-code panel builds an MD5-signed query, sends it with
 * WWW in a coroutine and reports the reply through IcMessageQueue, while the component stays
 * registered with IcCommonUIManager from Awake until OnDestroy.
 */
using UnityEngine;
using System;

public class IcSystemConfigUI : MonoBehaviour
{
	/// <summary>
	/// Matches the number of gift-panel entries in Button_Type (BT_MAX_NUM is 2). InitButtons and
	/// OnDestroy loop this many times over m_allButtons, so the serialized array needs at least
	/// this many slots.
	/// </summary>
	private const int MAX_BUTTON_NUM = 2;
	/// <summary>
	/// The signed query built in SendGiftKey is appended directly after the trailing question mark.
	/// </summary>
	private const string URL_LPREQUEST = "http://interface.pay-portal.example/PayInterface/NewUserInterface/00000000-0000-0000-0000-000000000000.aspx?";
	/// <summary>
	/// Values are the indexes passed to UIEventListener.Get in InitButtons, so m_allButtons[0]
	/// triggers the exchange and m_allButtons[1] closes the gift panel.
	/// </summary>
	enum Button_Type
	{
		BT_Exchange,
		BT_GiftClose,
		BT_MAX_NUM
	}
	#region checkbox

	[SerializeField]
	private UICheckbox m_backgroundMusic;

	[SerializeField]
	private UICheckbox m_soundEffect;

	[SerializeField]
	private UICheckbox m_scrollInfo;

	[SerializeField]
	private UICheckbox m_omitInvitation;

	[SerializeField]
	private UICheckbox m_high;

	[SerializeField]
	private UICheckbox m_standard;

	[SerializeField]
	private UICheckbox m_low;

	[SerializeField]
	private UICheckbox m_surroundFive;

	[SerializeField]
	private UICheckbox m_surroundTen;

	[SerializeField]
	private UICheckbox m_surroundTwenty;

	#endregion

	#region button

	[SerializeField]
	private UIButton m_help;

	[SerializeField]
	private UIButton m_exchange;

	[SerializeField]
	private UIButton m_changeCharacter;

	[SerializeField]
	private UIButton m_suggestion;

	[SerializeField]
	private UIButton m_forum;

	[SerializeField]
	private UIButton m_tuiguangyuan;

	[SerializeField]
	private UIButton m_switchlanguage;

    [SerializeField]
    private UIButton m_gmChat;

	[SerializeField]
	private UIButton m_closeMe;

	#endregion

	public string m_helpUrl;

	public string m_exchangeUrl;

	public string m_suggestionUrl;

	public string m_forumUrl;

	[SerializeField]
	private GameObject m_lvlTwoParent;

	[SerializeField]
	private GameObject m_promotionPrefab = null;

	[SerializeField]
	private GameObject m_languagePrefab = null;

    [SerializeField]
    private GameObject m_gmchatPrefab = null;
	/// <summary>
	/// Holds the most recently spawned promotion window; the public forwarding methods at the end
	/// of the class do nothing while it is null.
	/// </summary>
	private IcTuiGuangYuanUI m_tuiGuangUI;

	private IcSwtichLanguageUI m_languageUI;

	[SerializeField]
	private GameObject m_giftExchange;

	[SerializeField]
	private UIInput m_giftInput;

	[SerializeField]
	private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];

	/// <summary>
	/// Checkbox start states are seeded first and the handlers attached afterwards; the last line
	/// makes this window reachable through IcCommonUIManager until OnDestroy clears it.
	/// </summary>
	void Awake()
	{
		InitPlayerPrefs();
		RegisterButton(m_help, OnClickHelp);
		RegisterButton(m_exchange, OnClickExChange);
		RegisterButton(m_changeCharacter, OnClickChange);
		RegisterButton(m_suggestion, OnClickSuggestion);
		RegisterButton(m_forum, OnClickForum);
		RegisterButton(m_tuiguangyuan, OnClickTuiGuangYuan);
		RegisterButton(m_switchlanguage, OnClickLanguage);
        RegisterButton(m_gmChat, onClickGmChat);
		RegisterButton(m_closeMe, OnClickClose);

		RegisterCheckBox(m_backgroundMusic, OnStateChangeMusic);
		RegisterCheckBox(m_soundEffect, OnStateChangeSound);
		RegisterCheckBox(m_scrollInfo, OnStateChangeScroll);
		RegisterCheckBox(m_omitInvitation, OnStateChangeInvite);
		RegisterCheckBox(m_high, OnStateChangeHigh);
		RegisterCheckBox(m_standard, OnStateChangeNormal);
		RegisterCheckBox(m_low, OnStateChangeLow);
		RegisterCheckBox(m_surroundFive, OnStateChangeFive);
		RegisterCheckBox(m_surroundTen, OnStateChangeTen);
		RegisterCheckBox(m_surroundTwenty, OnStateChangeTwenty);
		InitButtons();
		IcCommonUIManager.Instance.SystemConfigUIManage = this;
	}

	private void InitPlayerPrefs()
	{
		if (m_backgroundMusic != null)
		{
			// A checked music box means sound is on, so the mute flag is inverted. The same
			// inversion applies to sound effects and to the scroll-info shutdown flag, while the
			// invitation box maps directly.
			bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.Music);
			m_backgroundMusic.startsChecked = !isMute;
		}
		if (m_soundEffect != null)
		{
			bool isMute = IcSystemConfig.audioSystem.GetMute(eAudioType.SoundEffect);
			m_soundEffect.startsChecked = !isMute;
		}
		if (m_scrollInfo != null)
		{
			m_scrollInfo.startsChecked = !IcSystemConfig.shutDownScrollInfo;
		}
		if (m_omitInvitation != null)
		{
			m_omitInvitation.startsChecked = IcSystemConfig.omitInvitation;
		}
		// Quality levels 1, 2 and 3 map to low, standard and high; any other level leaves all
		// three boxes with the start state set in the editor.
		int quality = QualitySettings.GetQualityLevel();
		switch (quality)
		{
			case 1:
				{
					SetCheckBoxStartState(m_low, true);
					SetCheckBoxStartState(m_standard, false);
					SetCheckBoxStartState(m_high, false);
				}
				break;
			case 2:
				{
					SetCheckBoxStartState(m_low, false);
					SetCheckBoxStartState(m_standard, true);
					SetCheckBoxStartState(m_high, false);
				}
				break;
			case 3:
				{
					SetCheckBoxStartState(m_low, false);
					SetCheckBoxStartState(m_standard, false);
					SetCheckBoxStartState(m_high, true);
				}
				break;
		}
		// Low selects the five box and High selects twenty; any other value, including Normal,
		// falls to the ten box.
		eSurroundCount count = IcSystemConfig.surround;
		switch (count)
		{
			case eSurroundCount.Low:
				{
					SetCheckBoxStartState(m_surroundFive, true);
					SetCheckBoxStartState(m_surroundTen, false);
					SetCheckBoxStartState(m_surroundTwenty, false);
				}
				break;
			case eSurroundCount.High:
				{
					SetCheckBoxStartState(m_surroundFive, false);
					SetCheckBoxStartState(m_surroundTen, false);
					SetCheckBoxStartState(m_surroundTwenty, true);
				}
				break;
			default:
				{
					SetCheckBoxStartState(m_surroundFive, false);
					SetCheckBoxStartState(m_surroundTen, true);
					SetCheckBoxStartState(m_surroundTwenty, false);
				}
				break;
		}
	}

	/// <summary>
	/// Assigning onClick replaces any earlier delegate on that object rather than adding to it; a
	/// missing button is skipped.
	/// </summary>
	private void RegisterButton(UIButton button, UIEventListener.VoidDelegate func)
	{
		if (button != null)
		{
			UIEventListener.Get(button.gameObject).onClick = func;
		}
	}

	private void RegisterCheckBox(UICheckbox checkBox, UICheckbox.OnStateChange func)
	{
		if (checkBox != null)
		{
			checkBox.onStateChange = func;
		}
	}

	/// <summary>
	/// Sets the state the checkbox starts with, whereas SetCheckBoxState below changes the live
	/// isChecked value; both ignore a null box.
	/// </summary>
	private void SetCheckBoxStartState(UICheckbox checkBox, bool check)
	{
		if (checkBox != null)
		{
			checkBox.startsChecked = check;
		}
	}

	private void SetCheckBoxState(UICheckbox checkBox, bool check)
	{
		if (checkBox != null)
		{
			checkBox.isChecked = check;
		}

	}

	void OnClickHelp(GameObject go)
	{
		IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
	}

	/// <summary>
	/// Restarts login: the shrink menu is disabled and the loading screen shown before LoginAgain
	/// and the SDK logout are requested.
	/// </summary>
	void OnClickChange(GameObject go)
	{
		CGameWorld.GetUIDataManager().ShrinkMenuEnable = false;
		CGameWorld.GetUIManager().ShowLoading();
		CGameWorld.GetGameHandler().LoginAgain();
		CGameWorld.GetSDKManager().DoLogout();
	}

	void OnClickSuggestion(GameObject go)
	{
		// Only null is filtered; an empty string is still passed to Application.OpenURL.
		if (m_suggestionUrl != null)
		{
			Application.OpenURL(m_suggestionUrl);
		}
	}

	void OnClickForum(GameObject go)
	{
		if (m_forumUrl != null)
		{
			Application.OpenURL(m_forumUrl);
		}
	}

	void OnClickTuiGuangYuan(GameObject go)
	{
		// Each click instantiates a new window under m_lvlTwoParent, and the field keeps only the
		// latest one.
		if (m_lvlTwoParent != null && m_promotionPrefab != null)
		{
			m_tuiGuangUI = CUtil.AddChild(m_lvlTwoParent, m_promotionPrefab).GetComponent<IcTuiGuangYuanUI>();
		}
	}

	void OnClickClose(GameObject go)
	{
		// Closes this window and restores the window for the current map type before persisting
		// the settings the checkbox handlers changed.
		IcCommonUIManager.Instance.DeleteWindow("systempanel");
		IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
		IcSystemConfig.SavePlayerPref();
	}

	private void OnStateChangeMusic(bool check)
	{
		IcSystemConfig.audioSystem.SetMute(eAudioType.Music, !check);
	}

	private void OnStateChangeSound(bool check)
	{
		// The sound-effect box controls the SoundEffect and SoundUI channels together.
		IcSystemConfig.audioSystem.SetMute(eAudioType.SoundEffect, !check);
		IcSystemConfig.audioSystem.SetMute(eAudioType.SoundUI, !check);
	}

	private void OnStateChangeScroll(bool check)
	{
		IcSystemConfig.shutDownScrollInfo = !check;
	}

	private void OnStateChangeInvite(bool check)
	{
		IcSystemConfig.omitInvitation = check;
	}

	/// <summary>
	/// Only the box being turned on acts; the unchecked event of the box it replaces does nothing,
	/// so each selection writes Quality once, here 3.
	/// </summary>
	private void OnStateChangeHigh(bool check)
	{
		if (check)
		{
			IcSystemConfig.Quality = 3;
			this.changelblcolor (m_high.gameObject);
		}
	}

	private void OnStateChangeNormal(bool check)
	{
		if (check)
		{
			IcSystemConfig.Quality = 2;
			this.changelblcolor (m_standard.gameObject);
		}
	}

	private void OnStateChangeLow(bool check)
	{
		if (check)
		{
			IcSystemConfig.Quality = 1;
			this.changelblcolor (m_low.gameObject);
		}
	}

	/// <summary>
	/// Resets all three quality labels to white before painting the chosen one blue; go is one of
	/// those three, so reversing the order would turn it white again. Each box needs a UILabel
	/// child for the color assignment.
	/// </summary>
	void changelblcolor(GameObject go)
	{
		var lb = m_high.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = m_standard.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = m_low.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = go.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.blue;
	}

	/// <summary>
	/// Same reset-then-highlight pattern as changelblcolor, applied to the three surround boxes.
	/// </summary>
	void changerenshulblcolor(GameObject go)
	{
		var lb = m_surroundFive.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = m_surroundTen.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = m_surroundTwenty.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.white;
		lb = go.gameObject.GetComponentInChildren<UILabel> ();
		lb.color = IcColorDB.blue;
	}

	/// <summary>
	/// The five box maps to eSurroundCount.Low, the reverse of the mapping InitPlayerPrefs uses.
	/// </summary>
	private void OnStateChangeFive(bool check)
	{
		if (check)
		{
			IcSystemConfig.surround = eSurroundCount.Low;
			this.changerenshulblcolor (m_surroundFive.gameObject);
		}
	}

	private void OnStateChangeTen(bool check)
	{
		if (check)
		{
			IcSystemConfig.surround = eSurroundCount.Normal;
			this.changerenshulblcolor (m_surroundTen.gameObject);
		}
	}

	private void OnStateChangeTwenty(bool check)
	{
		if (check)
		{
			IcSystemConfig.surround = eSurroundCount.High;
			this.changerenshulblcolor (m_surroundTwenty.gameObject);
		}
	}

	/// <summary>
	/// The second argument stores i on the listener so onClickIndex reports it, which
	/// TriggerButtons casts to Button_Type.
	/// </summary>
	private void InitButtons()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; ++i)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex += TriggerButtons;
			}
		}
	}

	/// <summary>
	/// Unsubscribes from the same listeners InitButtons used, and clears the manager reference set
	/// in Awake.
	/// </summary>
	void OnDestroy()
	{
		for (int i = 0; i < MAX_BUTTON_NUM; ++i)
		{
			if (m_allButtons[i] != null)
			{
				UIEventListener.Get(m_allButtons[i], i).onClickIndex -= TriggerButtons;
			}
		}
		IcCommonUIManager.Instance.SystemConfigUIManage = null;
	}

	private void TriggerButtons(GameObject go, int index)
	{
		// For example a click on m_allButtons[0] arrives with index 0 and becomes BT_Exchange;
		// indexes without a case are ignored.
		Button_Type type = (Button_Type)index;
		switch (type)
		{
			case Button_Type.BT_Exchange:
				{
					if (m_giftInput != null)
					{
						// The raw input text is passed on; an empty code is rejected in
						// SendGiftKey.
						string key = m_giftInput.text;
						SendGiftKey(key);
					}
				}
				break;
			case Button_Type.BT_GiftClose:
				{
					if (m_giftExchange != null)
					{
						m_giftExchange.SetActive(false);
					}
				}
				break;
		}
		
	}

	void OnClickExChange(GameObject go)
	{
        if (m_giftExchange != null)
        {
            m_giftExchange.SetActive(true);
        }
		m_giftInput.label.text = Language.Get("TextDuihuanCode");
        if (m_giftInput != null)
        {
            m_giftInput.text = string.Empty;
        }
	}

    /// <summary>
    /// 发送兑换码
    /// </summary>
    /// <param name="strGiftKey"></param>
    private void SendGiftKey(string strGiftKey)
    {
        // A null or empty code produces a message and no request.
        if (string.IsNullOrEmpty(strGiftKey))
        {
			IcMessageQueue.PushMessage(Language.Get("TextDuihuanCodeEmpty"));
            return;
        }
        // Without a current config there is no business id or site key to sign with, so the
        // request is dropped without a message.
        CConfig theConfig = CGameWorld.GetGameConfig().GetCurConfig();
        if (theConfig == null)
        {
            return;
        }
        string strUserName = CGameWorld.GetApp().UserName;
        int nServerID = CGameWorld.GetApp().ServerId;
        string strBusinessID = theConfig.m_strUrlArea;
        string strKey = theConfig.m_strSiteKey;
        // DateTime ticks are 100 ns, so multiplying by 0.0001 gives milliseconds of local time;
        // for example 12,345,678 ticks becomes 1234.5678 and the cast truncates it to 1234.
        long ticks = (long)(DateTime.Now.Ticks * 0.0001);

        // The signed string carries the site key as its last field and is upper-cased before
        // CUtil.Md5, so case differences in the username or code do not change the signature.
        string strValue = "businessid={0}&username={1}&areaid={2}&newcardid={3}&time={4}&key={5}";
        strValue = string.Format(strValue, strBusinessID, strUserName, nServerID, strGiftKey, ticks, strKey);
        strValue = CUtil.Md5(strValue.ToUpper());

        // The sent query repeats the same values in the same order but puts the signature where
        // the key was, so the site key itself is not in the URL; this string uses businessId while
        // the signed one uses businessid.
        string strInfo = "businessId={0}&username={1}&areaid={2}&newcardid={3}&time={4}&sign={5}";
        strInfo = string.Format(strInfo, strBusinessID, strUserName, nServerID, strGiftKey, ticks, strValue);
        string strUrl = string.Format("{0}{1}", URL_LPREQUEST, strInfo);
        StartCoroutine(WWWGiftKey(strUrl));
    }
    /// <summary>
    /// 兑换码www
    /// </summary>
    /// <param name="strUrl"></param>
    /// <returns></returns>
    private System.Collections.IEnumerator WWWGiftKey(string strUrl)
    {
		//锁屏
		CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeWeb);
		WWW www = new WWW(strUrl);
		yield return www;  
       // Both the error and success paths close the web wait started above; on error the failure
       // is only logged and onComplete is not called.
       if (www.error != null)
        {
			IcLog.LogWarning("WWWGiftKey error is :"+www.error);
			CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
			yield break;
        }
		//开屏
		CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWeb);
		onComplete(www.text);
    }

	private void onComplete(string result)
	{
		// Every reply is looked up as a language key. A reply of 1 shows EXCHANGE_MSG_1 and then,
		// because it parses to 1, hides the gift panel and adds the success message; a reply such
		// as 0 or non-numeric text shows only its own EXCHANGE_MSG_ entry and leaves the panel
		// open.
		string info = string.Format("EXCHANGE_MSG_{0}", result);
		IcMessageQueue.PushMessage(Language.Get(info));
		int code;
		if (int.TryParse(result, out code) && code == 1)
		{
			if (m_giftExchange != null)
			{
				m_giftExchange.SetActive(false);
			}
			IcMessageQueue.PushMessage(Language.Get("TextExchangeSucess"));
		}
	}

	/// <summary>
	/// Forwarded to the promotion window only if one has been opened; otherwise the call does
	/// nothing. The three public methods below follow the same rule.
	/// </summary>
	public void UpdatePromotion()
	{
		if (m_tuiGuangUI != null)
		{
			m_tuiGuangUI.UpdateInvitedInfo();
		}
	}

	public void OnClickLanguage(GameObject go)
	{
		if (m_lvlTwoParent != null && m_languagePrefab != null)
		{
			// Like the promotion button, each click spawns a new window and the field keeps only
			// the latest.
			m_languageUI = CUtil.AddChild(m_lvlTwoParent, m_languagePrefab).GetComponent<IcSwtichLanguageUI>();
		}
	}

    private void onClickGmChat(GameObject go)
    {
        if (m_lvlTwoParent != null && m_gmchatPrefab != null)
        {
            GameObject gmChat = CUtil.AddChild(m_lvlTwoParent, m_gmchatPrefab);
			// Places the new window at the parent's origin with a z offset of -20.
			gmChat.transform.localPosition = new Vector3(0, 0, -20);
        }
    }

	public void InitPromotionInfo()
	{
		if (m_tuiGuangUI != null)
		{
			m_tuiGuangUI.InitPromotionInfo();
		}
	}

	public void SetInviteAwardB(int iIndex)
	{
		if (m_tuiGuangUI != null)
		{
			m_tuiGuangUI.SetInviteAwardB(iIndex);
		}
	}

	public void SetInviteAwardA(int iIndex)
	{
		if (m_tuiGuangUI != null)
		{
			m_tuiGuangUI.SetInviteAwardA(iIndex);
		}
	}
}
