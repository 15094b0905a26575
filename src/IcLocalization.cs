using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Loads a language's texts. Each language is one JSON file, Resources/Languages/&lt;code&gt;, that maps
/// sheet titles to their key/text pairs ("" is the sheet of plain keys); a text is found by sheet title
/// followed by key, as Language.Get looks it up.
/// </summary>
public class IcLocalization
{
    private static IcLocalization s_instance;

    public static IcLocalization Instance()
    {
        if (s_instance == null)
            s_instance = new IcLocalization();
        return s_instance;
    }

    /// <summary>
    /// False, with no data, when the language file is missing or malformed.
    /// </summary>
    public bool DoSwitch(LanguageCode code, out Dictionary<string, string> data)
    {
        data = null;
        TextAsset asset = Resources.Load("Languages/" + code, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            IcLog.LogError(string.Format("language {0} not found.", code));
            return false;
        }
        JObject sheets;
        try
        {
            sheets = JObject.Parse(asset.text);
        }
        catch (Newtonsoft.Json.JsonException e)
        {
            IcLog.LogError(string.Format("language {0} is malformed: {1}", code, e.Message));
            return false;
        }
        Dictionary<string, string> texts = new Dictionary<string, string>();
        foreach (JProperty sheet in sheets.Properties())
        {
            JObject entries = sheet.Value as JObject;
            if (entries == null)
                return false;
            foreach (JProperty entry in entries.Properties())
                texts[sheet.Name + entry.Name] = (string)entry.Value;
        }
        data = texts;
        return true;
    }
}
