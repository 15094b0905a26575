using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads the game's resources by path under Resources: config tables, JSON settings, prefabs (window
/// views) and atlases. Atlases are kept, so a window's atlas is loaded once and released with the
/// window.
/// </summary>
public class IcResources : MonoBehaviour
{
    private readonly Dictionary<string, UIAtlas> m_atlases = new Dictionary<string, UIAtlas>();

    /// <summary>
    /// The table at path, or null when there is none.
    /// </summary>
    public IcCSVFile GetCSVFile(string path)
    {
        TextAsset asset = Resources.Load(path, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            IcLog.LogWarning(string.Format("table {0} not found.", path));
            return null;
        }
        return new IcCSVFile(asset.text);
    }

    /// <summary>
    /// The table at path with its reader on the first data row, and the row count that its
    /// "yinku,count" row gives; null when there is no table, no such row or a negative count.
    /// </summary>
    public IcCSVFile GetTable(string path, out int count)
    {
        count = 0;
        IcCSVFile p = GetCSVFile(path);
        if (p == null || !p.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !p.TextGetInt(out count, IcCSVFile.NEXTLINE) || count < 0)
            return null;
        return p;
    }

    public TextAsset GetJsonFile(string path)
    {
        return Resources.Load(path, typeof(TextAsset)) as TextAsset;
    }

    public Object GetPrefab(string path)
    {
        return Resources.Load(path, typeof(GameObject));
    }

    /// <summary>
    /// An atlas is art: where the path holds no atlas view, a blank atlas known by that name stands in.
    /// </summary>
    public UIAtlas GetAtlas(string path)
    {
        UIAtlas atlas;
        if (m_atlases.TryGetValue(path, out atlas) && atlas != null)
            return atlas;
        atlas = Resources.Load(path, typeof(UIAtlas)) as UIAtlas;
        if (atlas == null)
        {
            GameObject go = new GameObject(path);
            DontDestroyOnLoad(go);
            go.SetActive(false);
            atlas = go.AddComponent<UIAtlas>();
        }
        m_atlases[path] = atlas;
        return atlas;
    }

    public void RemoveAtlas(string path)
    {
        m_atlases.Remove(path);
    }

    /// <summary>
    /// Loads the atlases a loaded view names and gives each of its sprites that has no atlas the first
    /// of them.
    /// </summary>
    public void ProcessUIWidget(GameObject go, IcAssetBundle setting)
    {
        if (go == null || setting == null || setting.m_sripteAtlas == null || setting.m_sripteAtlas.Count == 0)
            return;
        UIAtlas first = null;
        foreach (string path in setting.m_sripteAtlas)
        {
            UIAtlas atlas = GetAtlas(path);
            if (first == null)
                first = atlas;
        }
        foreach (UISprite sprite in go.GetComponentsInChildren<UISprite>(true))
        {
            if (sprite.atlas == null)
                sprite.atlas = first;
        }
    }
}
