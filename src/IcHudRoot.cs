using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD layer under the UI root: it holds the screen widgets of the titles (IcTitle) that
/// follow objects in the world, and moves them once a frame after all movement is done. It is
/// made on first use.
/// </summary>
public class IcHudRoot : MonoBehaviour
{
    private static IcHudRoot g_instance = null;

    private readonly List<IcTitle> m_titles = new List<IcTitle>();

    public static IcHudRoot GetInstance()
    {
        if (g_instance == null)
        {
            GameObject go = new GameObject("HudRoot");
            GameObject uiRoot = GameObject.Find("UIRoot");
            if (uiRoot != null)
            {
                CUtil.AddChild(uiRoot.transform, go.transform);
            }
            else
            {
                DontDestroyOnLoad(go);
            }
            g_instance = go.AddComponent<IcHudRoot>();
        }
        return g_instance;
    }

    public void AddTitle(IcTitle title)
    {
        if (title != null && !m_titles.Contains(title))
        {
            m_titles.Add(title);
        }
    }

    /// <summary>
    /// Places every title's widget over its object as the main camera sees it; titles whose
    /// object is gone are dropped.
    /// </summary>
    public void OnLateUpdate()
    {
        IcCameraManager cameraManager = CGameWorld.GetCameraManager();
        Camera mainCamera = cameraManager != null ? cameraManager.mainCamera : null;
        for (int i = m_titles.Count - 1; i > -1; --i)
        {
            IcTitle title = m_titles[i];
            if (title == null)
            {
                m_titles.RemoveAt(i);
            }
            else
            {
                title.UpdateHud(mainCamera);
            }
        }
    }
}
