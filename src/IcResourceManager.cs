using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hands out loaded resources by loader id. Windows ask it whether resources come from the packed
/// resources (CGameWorld's m_loadAssetBundle), and it frees what is no longer used.
/// </summary>
public class IcResourceManager
{
    private readonly Dictionary<long, Object> m_loaded = new Dictionary<long, Object>();

    public bool IsLoadAssetBundle()
    {
        CGameWorld app = CGameWorld.GetApp();
        return app != null && app.m_loadAssetBundle;
    }

    /// <summary>
    /// The resource loaded under id; an id with no load behind it is an error.
    /// </summary>
    public Object GetResource(long id, out bool isError)
    {
        Object res;
        isError = !m_loaded.TryGetValue(id, out res);
        return res;
    }

    public void RemoveLoadedResource(long id)
    {
        m_loaded.Remove(id);
    }

    public void Update()
    {
        // Drops the entries whose resource has been destroyed.
        List<long> gone = new List<long>();
        foreach (KeyValuePair<long, Object> pair in m_loaded)
        {
            if (pair.Value == null)
                gone.Add(pair.Key);
        }
        foreach (long id in gone)
            m_loaded.Remove(id);
    }

    public void UnloadUnusedAssets(bool collect)
    {
        Resources.UnloadUnusedAssets();
        if (collect)
            System.GC.Collect();
    }
}
