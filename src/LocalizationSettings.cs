using System;
using UnityEngine;

/// <summary>
/// The language settings asset (Resources/Languages/LocalizationSettings): the languages shipped, the
/// default one, and whether the device's language is tried first.
/// </summary>
public class LocalizationSettings : ScriptableObject
{
    public string[] availableLanguages = new string[0];
    public string defaultLangCode = "EN";
    public bool useSystemLanguagePerDefault = true;

    /// <summary>
    /// The code for a language name such as "EN" or "en"; N when it names none.
    /// </summary>
    public static LanguageCode GetLanguageEnum(string langCode)
    {
        LanguageCode code;
        if (!string.IsNullOrEmpty(langCode) && Enum.TryParse(langCode.Trim(), true, out code) && Enum.IsDefined(typeof(LanguageCode), code))
            return code;
        return LanguageCode.N;
    }
}
