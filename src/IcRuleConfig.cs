using System.Collections.Generic;

/// <summary>
/// The loading-screen tips by player level, from otherdata/attrres/loading_tips: each row is a level
/// range, a tip count and that many language keys of tips.
/// </summary>
public class IcRuleConfig
{
    private readonly List<stLogingData> m_loadingTips = new List<stLogingData>();

    public bool Load()
    {
        m_loadingTips.Clear();
        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/loading_tips", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            stLogingData data = new stLogingData();
            if (!p.TextGetInt(out data.iMinLevel, IcCSVFile.NEXTWORD)) return false;
            if (!p.TextGetInt(out data.iMaxLevel, IcCSVFile.NEXTWORD)) return false;
            if (!p.TextGetInt(out data.iCount, IcCSVFile.NEXTWORD) || data.iCount < 1 || data.iMaxLevel < data.iMinLevel) return false;
            data.contents = new string[data.iCount];
            for (int j = 0; j < data.iCount; ++j)
            {
                string key;
                if (!p.TextGetString(out key, IcCSVFile.NEXTWORD)) return false;
                data.contents[j] = key;
            }
            m_loadingTips.Add(data);
            p.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The tips of the first range that holds level, in the current language.
    /// </summary>
    public bool GetLoadingContents(int level, out stLogingData data)
    {
        data = null;
        foreach (stLogingData tips in m_loadingTips)
        {
            if (level < tips.iMinLevel || level > tips.iMaxLevel)
                continue;
            data = new stLogingData { iMinLevel = tips.iMinLevel, iMaxLevel = tips.iMaxLevel, iCount = tips.iCount, contents = new string[tips.iCount] };
            for (int i = 0; i < tips.iCount; ++i)
                data.contents[i] = Language.Get(tips.contents[i], "loadingTip");
            return true;
        }
        return false;
    }
}
