using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Set on a window view: the atlases its widgets use, and whether they stay cached after the window
/// closes.
/// </summary>
public class IcAssetBundle : MonoBehaviour
{
    public bool m_CacheUIAtlasResource = false;
    public List<string> m_sripteAtlas = new List<string>();
}
