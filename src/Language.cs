/*
 * Manages the active UI language and looks up localized strings for it. LoadLanguage must run
 * first: it copies the available language list from settings, then picks the saved choice, else an
 * available system language, else the configured default, and passes it to SwitchLanguage.
 * DoSwitch saves the choice in PlayerPrefs, asks IcLocalization for that language's key-to-text
 * dictionary, keeps it in m_data and raises OnSwitchLanguage. Get, GetToClientMsg, GetServerMsg
 * and GetNoticeMsg resolve text through m_data, so their lookups yield empty text until a switch
 * has succeeded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
 
public static class Language
{
	public delegate void SwitchLanguageCB ();
	public static event SwitchLanguageCB OnSwitchLanguage;
	
#region Properties
	/// <summary>
	/// Holds language codes as strings, matched against LanguageCode names; null until
	/// LoadAvailableLanguages runs.
	/// </summary>
	private static List<string> availableLanguages;  
	private static Dictionary<string, Hashtable> currentEntrySheets;
	/// <summary>
	/// Key-to-text table of the active language; null before the first switch and whenever
	/// IcLocalization reports a failed switch.
	/// </summary>
	private static Dictionary<string, string> m_data;
	
	public static string settingsAssetPath = "Assets/Resources/Languages/LocalizationSettings.asset";
	/// <summary>
	/// Loaded once, when the class is first touched, from the Resources path "Languages/" plus the
	/// asset's file name without extension; changing settingsAssetPath later does not reload it.
	/// </summary>
	public static LocalizationSettings settings = (LocalizationSettings)Resources.Load("Languages/"+Path.GetFileNameWithoutExtension(settingsAssetPath), typeof(LocalizationSettings));
	
	/// <summary>
	/// N marks that no language has been applied yet; SwitchLanguage only falls back to the first
	/// available language while this is still N.
	/// </summary>
	static private LanguageCode currentLanguage = LanguageCode.N;
	/// <summary>
	/// 本地语言数据是否正在加载中，加载完成后变为false
	/// </summary>
	public static bool IsLoading = false;
	
#endregion 功能： 处理多语言化
	
	public static void LoadLanguage() 
	{
		// Load Available Languages
		LoadAvailableLanguages();
		
		// Determine Which Is The Current Language
		bool useSystemLanguage = settings.useSystemLanguagePerDefault;
		LanguageCode defaultLanguage = LocalizationSettings.GetLanguageEnum(settings.defaultLangCode);
		
		// Check If There's A Valid System Language
		if(useSystemLanguage)
		{
			// Unmapped or Unknown system languages come back as N, which sends the code on to the
			// two-letter culture check.
			LanguageCode systemLanguage = LanguageNameToCode(Application.systemLanguage);

			// Some systems return a two letter language code (for example: "sv").  If we didn't find a matching language above then try to match the two letter language code.
			if (systemLanguage == LanguageCode.N)
			{
				string systemTwoLetterLanguage = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
				// "iv" is the two-letter name of the invariant culture, which names no real
				// language, so it is skipped.
				if (systemTwoLetterLanguage != "iv")
					systemLanguage = LocalizationSettings.GetLanguageEnum(systemTwoLetterLanguage);
			}
			
			// If There is, Set It As The Current Language
			if(availableLanguages.Contains(systemLanguage.ToString() + string.Empty))
			{
				defaultLanguage = systemLanguage;
			}
		}
		
		// Last Selected Language Check
		string lastLanguage = PlayerPrefs.GetString("MINEVEL_lastLanguage", string.Empty);
		// A choice saved by DoSwitch wins over both system and default language, but only while it
		// is still in the available list.
		if(lastLanguage != string.Empty && availableLanguages.Contains(lastLanguage))
		{
			SwitchLanguage(lastLanguage);
		}
		else
		{
			SwitchLanguage(defaultLanguage);
		}
	}
	
	private static void LoadAvailableLanguages()
	{
		// Rebuilt on every load, so a second LoadLanguage call picks up the current settings
		// without duplicates.
		availableLanguages = new List<string>();
		availableLanguages.AddRange(settings.availableLanguages);
	}
	
	public static string[] GetLanguages()
	{
		// Returns a copy; callers cannot change the internal list through it.
		return availableLanguages.ToArray();
	}
	
	public static bool SwitchLanguage(string langCode)
	{
		LanguageCode code = LocalizationSettings.GetLanguageEnum(langCode);
		return SwitchLanguage(code);
	}
    public static bool SwitchLanguage(LanguageCode code)
    {
        //逻辑： 如果可用命令数组(availableLanguages)里包含语言代码，执行切换
        if (availableLanguages.Contains(code.ToString() + string.Empty))
        {
            // DoSwitch runs even if IcLocalization fails to supply data, so true here means only
            // that the code was available.
            DoSwitch(code);
			IsLoading = true;
            return true;
        }
		
		// If Not Log And Try To Reset Language If It Isn't Already Set
		Debug.LogError("Could not switch from language " + currentLanguage + " to " + code);
		
		// A failed switch keeps the current language if one is set; only on first load does it
		// fall back to the first available entry, and it still returns false.
		if(currentLanguage == LanguageCode.N)
		{
			if(availableLanguages.Count > 0)
			{
				DoSwitch(LocalizationSettings.GetLanguageEnum(availableLanguages[0]));
				Debug.LogError("Switched to " + currentLanguage + " instead");
			}
			else
			{								
				Debug.LogError("Please verify that you have the file: Resources/Languages/" + code + string.Empty);
				// Debug.Break pauses the editor so the missing language files are noticed.
				Debug.Break();
			}
		}
		

        return false;
    }
	
	private static void DoSwitch(LanguageCode newLang)
	{
		// The choice is stored before data loads, so a failed load is still remembered for the
		// next LoadLanguage.
		PlayerPrefs.SetString("MINEVEL_lastLanguage", newLang.ToString() + string.Empty);
		currentLanguage = newLang;
		
		// Clearing first means a failed load leaves Get returning empty strings rather than text
		// from the previous language.
		m_data = null;
		Dictionary<string, string> newData;
		if (IcLocalization.Instance().DoSwitch(currentLanguage, out newData))
		{
			m_data = newData;
			// Listeners are notified only when new data is in place.
			if (OnSwitchLanguage != null)
				OnSwitchLanguage();
		}
	}
	
	public static void OnGameInit()
	{
		// Re-raises the switch event without reloading, so listeners refresh against the current
		// m_data.
		if (OnSwitchLanguage != null)
			OnSwitchLanguage();
	}

	private static string GetDocsFileContents(string sheetTitle)
	{
		//逻辑： 加载指定位置的txt游戏提示内容数据
		TextAsset f = (TextAsset)Resources.Load("Languages/" + currentLanguage + "/" + sheetTitle, typeof(TextAsset));		
		string s = f.text;
		return (s);
	}
	
	public static UnityEngine.Object GetAsset(string name)
	{
		return (Resources.Load("Languages/Assets/" + CurrentLanguage() + "/" + name));
	}
	
	private static bool HasLanguageFile(string lang, string sheetTitle)
	{
		// True when a TextAsset exists at "Languages/<lang>_<sheet>".
		if((TextAsset)Resources.Load("Languages/" + lang + "_" + sheetTitle, typeof(TextAsset)) != null)
		{
			return (true);	
		}		
		return (false);	
	}

	private static string GetLanguageFileContents(string sheetTitle)
	{
		TextAsset f = (TextAsset)Resources.Load("Languages/" + currentLanguage + "_" + sheetTitle, typeof(TextAsset));		
		string s = f.text;
		return (s);
	}

	public static LanguageCode CurrentLanguage()
	{
		return (currentLanguage);
	}

	public static string GetToClientMsg(EToClientMsg iMsg)
	{
		// Only ids strictly between Msg_Panel_Jump and Msg_Normal_End have text; an id whose
		// integer value is 57 looks up "EToClientMsg_57".
		if(iMsg > EToClientMsg.Msg_Panel_Jump)
			if(iMsg < EToClientMsg.Msg_Normal_End)
		{
			string szKey = string.Format("EToClientMsg_{0}", (int)iMsg);
			return Language.Get(szKey);
		}
		return string.Empty;
	}
	
	/// <param name='szInfo'>
	/// Sz info.格式应当如下： $|100000194|#83682|&221300230，将100000194对应的语言内容中第1个参数换成ID为83682的NPC名字，第2个参数换成ID为221300230的物品名
	/// 先按'|'分隔，得到一个数组，数组的第一项为'$'，否则原样返回szInfo。
	/// 数组第二项为信息号，因为信息号是一个范围，最大到200000000，通过语言库，转换为对应语言的表述文字。
	/// 数组第三项起，是信息文字中的参数，参数可以是人名物品名什么的，所以第三项起，分别检查是否以'#'或'&'起头，表示参数是人名还人物品名，并转换为直观的代表人名或物品名的文字替换原先的'#'和'&'。
	/// </param>
	public static string GetServerMsg(string szInfo)
	{
		string[] szInfos = szInfo.Split(new char[]{'|'});
		//如果文字前一个字符不是'$'则表示不是客户端本地消息
		if (szInfos.Length < 2 || string.Compare("$", szInfos[0]) != 0)
		{
			return szInfo;
		}
		
		//取得消息ID，并获取消息类容
		int iMsgId = Convert.ToInt32(szInfos[1]);
		string szMsg = Language.Get(string.Format("ServerMsg_{0}", iMsgId));
		
		if(szInfos.Length < 3)
		{
			// With no parameters the text is returned without string.Format, so literal braces in
			// it are kept.
			return szMsg;
		}
		
		string[] szParams = new string[szInfos.Length - 2];
		for (int i = 2, iEnd = szInfos.Length; i < iEnd; i++)
		{
			string szParam = szInfos[i];
			//如为人物，则解析出NPCId，替换为姓名
			if (szParam[0] == '#')
			{
				int iNPCID = Convert.ToInt32(new string(szParam.ToCharArray(), 1, szParam.Length - 1));
				IcRoleInfo pTempIns = CGameWorld.GetRoleManager().FindCreatureTP(iNPCID);
				if (pTempIns != null )
				{
					szParam = pTempIns.GetName();
				}
			}
			else if (szParam[0] == '&')
			{
				//如为物品，则解析出TpID，替换为物品名
				int iItemTP = Convert.ToInt32(new string(szParam.ToCharArray(), 1, szParam.Length - 1));
				CIsItem pItem = CGameWorld.GetItemManager().Search(iItemTP);
				if (pItem != null)
				{
					szParam = pItem.Name;
				}
			}
			
			// Parameters keep their position, so the third '|' part fills {0}, the fourth {1}, and
			// so on.
			szParams[i - 2] = szParam;
			
		}
		return string.Format(szMsg, szParams);
	}
	
	/// <summary>
	/// 显示客户端的消息提示给用户
	/// </summary>
	/// <param name='iMsg'>
	/// I message.消息ID
	/// </param>
	public static void ShowToClientMsg(EToClientMsg iMsg)
	{
		//逻辑： 依据消息_ID 获取消息内容； 调用消息预警系统
		string szMsg = GetToClientMsg(iMsg);
		if(string.IsNullOrEmpty(szMsg))
			return;
		


		// Only ids above Msg_Ignore_Query reach the message queue, and Msg_Err_Delayed is held
		// back even then.
		if(iMsg > EToClientMsg.Msg_Ignore_Query && iMsg != EToClientMsg.Msg_Err_Delayed)
		{
			IcMessageQueue.PushMessage(szMsg);
		}
	}

    public static string Get(string key)
    {
        return Get(key, "");
    }

    public static string Get(string key, string sheetTitle)
    {
        // Stays empty when no language data is loaded, so callers get "" rather than a missing-key
        // marker.
        string s = "";
        if (m_data != null)
        {
            // The sheet title is a plain prefix: Get("Title", "Menu_") looks up "Menu_Title".
            string keyStr = sheetTitle + key;
            if (!m_data.TryGetValue(keyStr, out s))
                s = "MISSING_LANG:" + keyStr;
        }
        return s;
    }

    /// <summary>
    /// 解析以#包围的公告参数（&标记道具或魔将），生成本地化的公告文本
    /// </summary>
    /// <param name="text">Text.</param>
    public static string GetNoticeMsg(string text)
    {
        string noticeMsg = string.Empty;
        List<string> splitList = new List<string>();
        bool startCatch = false;
        int startIndex = 0;
        int endIndex = 0;
        List<string> infoList = new List<string>();
        // Each '#' alternately opens and closes a capture; for "Got #&0_12# now" the capture is
        // "&0_12", and an unpaired last '#' is ignored.
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '#' && startCatch == false)
            {
                startIndex = i;
                startCatch = true;
            }
            else if (text[i] == '#')
            {
                endIndex = i;
                splitList.Add(text.Substring(startIndex + 1, endIndex - startIndex - 1));
                startCatch = false;
            }
        }
        string info = string.Empty;
        for (int i = 0; i < splitList.Count; i++)
        {
            info = splitList[i];
            if (info.IndexOf("&") >= 0)
            {
                info = info.Replace("&", string.Empty);
                // After removing '&', "0_12" means item 12 and "1_12" means the role found by
                // GetZhaoMuJiangByJiangId(12); both add the QualityName.
                string[] TempInfo = info.Split('_');
                if (TempInfo.Length > 1)
                {
                    // If the type is neither 0 nor 1, or the lookup finds nothing, no value is
                    // added and later parameters shift down one index.
                    if (TempInfo[0] == "0")
                    {
                        CIsItem tempItem = CGameWorld.GetItemManager().Search(int.Parse(TempInfo[1]));
                        if (tempItem != null)
                        {
                            infoList.Add(tempItem.QualityName);
                        }
                    }
                    else if (TempInfo[0] == "1")
                    {
                        IcRoleInfo TempZaoMu = CGameWorld.GetRoleManager().GetZhaoMuJiangByJiangId(int.Parse(TempInfo[1]));
                        if (TempZaoMu != null)
                        {
                            infoList.Add(TempZaoMu.QualityName);
                        }
                    }
                }
            }
            else {
                infoList.Add(info);
            }
        }
        // The pattern drops #...# spans holding neither '#' nor '^', leaving the fixed words that
        // form the lookup key.
        Regex regex = new Regex(@"\#([^\#^\#]*)\#");
        // For "Got #&0_12# now" the key becomes "NoticeLocalGot  now", with the double space kept
        // since Trim only strips the ends.
        string getString = "NoticeLocal" + regex.Replace(text, "").Trim();
        string getInfo = string.Empty;
        if (m_data != null && m_data.TryGetValue(getString, out getInfo))
        {
            getInfo = string.Format(getInfo, infoList.ToArray());
        }
        // Empty when no data is loaded or the key is absent.
        return getInfo;
    }
	
#region Utils
	private static void SendMonoMessage(string methodString,  params object[] parameters) 
	{
		// Only one argument is passed on; with more, the error is logged and the message is
		// broadcast without arguments.
		if(parameters != null && parameters.Length > 1)
			Debug.LogError("We cannot pass more than one argument currently!");
		
		GameObject[] sceneObjects = GameObject.FindObjectsOfType(typeof(GameObject)) as GameObject[];
		
		foreach (GameObject gameObject in sceneObjects)
		{
			// Only root objects are messaged, since BroadcastMessage already reaches their
			// children.
			if (gameObject && gameObject.transform.parent == null)
			{
				if(parameters != null && parameters.Length == 1)
				{
					// DontRequireReceiver keeps objects without a matching method from logging
					// errors.
					gameObject.gameObject.BroadcastMessage(methodString, parameters[0], SendMessageOptions.DontRequireReceiver);
				}
				else
				{									
					gameObject.gameObject.BroadcastMessage(methodString, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	public static LanguageCode LanguageNameToCode(SystemLanguage name)
	{
		// Maps each listed SystemLanguage to its LanguageCode; Unknown and every language not
		// listed return N.
		switch(name)
		{
		case SystemLanguage.Afrikaans:
			return(LanguageCode.AF);
			break;
		case SystemLanguage.Arabic:
			return(LanguageCode.AR);
			break;
		case SystemLanguage.Basque:
			return(LanguageCode.BA);
			break;
		case SystemLanguage.Belarusian:
			return(LanguageCode.BE);
			break;
		case SystemLanguage.Bulgarian:		
			return(LanguageCode.BG);
			break;
		case SystemLanguage.Catalan:		
			return(LanguageCode.CA);
			break;
		case SystemLanguage.Chinese:		
			return(LanguageCode.ZH);
			break;
		case SystemLanguage.Czech:	
			return(LanguageCode.CS);
			break;
		case SystemLanguage.Danish:			
			return(LanguageCode.DA);
			break;
		case SystemLanguage.Dutch:		
			return(LanguageCode.NL);
			break;
		case SystemLanguage.English:
			return(LanguageCode.EN );
			break;
		case SystemLanguage.Estonian:
			return(LanguageCode.ET);
			break;
		case SystemLanguage.Faroese:	
			return(LanguageCode.FA);
			break;
		case SystemLanguage.Finnish:	
			return(LanguageCode.FI);
			break;
		case SystemLanguage.French:		
			return(LanguageCode.FR);
			break;
		case SystemLanguage.German:		
			return(LanguageCode.DE);
			break;
		case SystemLanguage.Greek:			
			return(LanguageCode.EL);
			break;
		case SystemLanguage.Hebrew:		
			return(LanguageCode.HE);
			break;
		case SystemLanguage.Hungarian:		
			return(LanguageCode.HU);
			break;
		case SystemLanguage.Icelandic:		
			return(LanguageCode.IS);
			break;
		case SystemLanguage.Indonesian:			
			return(LanguageCode.ID);
			break;
		case SystemLanguage.Italian:		
			return(LanguageCode.IT);
			break;
		case SystemLanguage.Japanese:		
		 	return(LanguageCode.JA);
			break;
		case SystemLanguage.Korean:		
		 	return(LanguageCode.KO);
			break;
		case SystemLanguage.Latvian:
			return(LanguageCode.LA);
			break;
		case SystemLanguage.Lithuanian:
			return(LanguageCode.LT);
			break;
		case SystemLanguage.Norwegian	:
			return(LanguageCode.NO);
			break;
		case SystemLanguage.Polish:		
			return(LanguageCode.PL);
			break;
		case SystemLanguage.Portuguese:		
			return(LanguageCode.PT);
			break;
		case SystemLanguage.Romanian:
			return(LanguageCode.RO);
			break;
		case SystemLanguage.Russian:		
			return(LanguageCode.RU);
			break;
		case SystemLanguage.SerboCroatian:
			return(LanguageCode.SH);
			break;
		case SystemLanguage.Slovak:			
			return(LanguageCode.SK);
			break;
		case SystemLanguage.Slovenian:			
			return(LanguageCode.SL);
			break;
		case SystemLanguage.Spanish:		
			return(LanguageCode.ES);
			break;
		case SystemLanguage.Swedish:
			return(LanguageCode.SW);
			break;
		case SystemLanguage.Thai:		
			return(LanguageCode.TH);
			break;
		case SystemLanguage.Turkish:
			return(LanguageCode.TR);
			break;
		case SystemLanguage.Ukrainian:		
			return(LanguageCode.UK);
			break;
		case SystemLanguage.Vietnamese:		
			return(LanguageCode.VI);
			break;
			
		case SystemLanguage.Unknown:
			return(LanguageCode.N);
			break;
		default:
			return(LanguageCode.N);
			break;
		}
	}
	#endregion
}
