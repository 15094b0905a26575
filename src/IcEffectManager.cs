using System.Collections.Generic;

/// <summary>
/// Visual effects by id: the prefab each one loads and how long it lives (0 for as long as its
/// owner keeps it).
/// </summary>
public class IcEffectManager
{
    private class stEffect
    {
        public string m_strPath;
        public float m_fLife;
    }

    private Dictionary<int, stEffect> m_oAllEffect = new Dictionary<int, stEffect>();

    public IcEffectManager()
    {
    }

    /// <summary>
    /// Reads otherdata/attrres/effect: id, prefab path, life in seconds. Ids appear once.
    /// </summary>
    public bool InitAll()
    {
        m_oAllEffect.Clear();

        int iCount;
        IcCSVFile p = CGameWorld.GetResources().GetTable("otherdata/attrres/effect", out iCount);
        if (p == null) return false;
        for (int i = 0; i < iCount; ++i)
        {
            int iId = 0;
            stEffect data = new stEffect();
            if (!p.TextGetInt(out iId, IcCSVFile.NEXTWORD) || m_oAllEffect.ContainsKey(iId)
                || !p.TextGetString(out data.m_strPath, IcCSVFile.NEXTWORD) || data.m_strPath.Length == 0
                || !p.TextGetFloat(out data.m_fLife, IcCSVFile.NEXTWORD) || data.m_fLife < 0f)
            {
                return false;
            }
            m_oAllEffect.Add(iId, data);
            p.NextLine();
        }
        return true;
    }
}
