using System.Collections;
using UnityEngine;

/// <summary>
/// The resource update step of the start, on the resource update window. The local resource version
/// is kept on the device; with nothing to download, the step starts the game: it runs
/// CGameWorld.Init, marks the world initialised when that succeeds, and switches to the login
/// windows.
/// </summary>
public class IcUpdateAssistant : MonoBehaviour
{
    private const string LOCAL_VER_KEY = "LocalResVersion";

    public UILabel m_stateLabel = null;

    public static int GetLocalVer()
    {
        return PlayerPrefs.GetInt(LOCAL_VER_KEY, 0);
    }

    /// <summary>
    /// Forgets the downloaded resources' version, for a new package that brings its own.
    /// </summary>
    public static void ResetLocalVer()
    {
        PlayerPrefs.DeleteKey(LOCAL_VER_KEY);
    }

    IEnumerator Start()
    {
        // One frame, so the window shows before the tables load.
        yield return null;
        CGameWorld app = CGameWorld.GetApp();
        if (!app.Init())
        {
            IcLog.LogError("game init failed.");
            if (m_stateLabel != null)
                m_stateLabel.text = Language.Get("InitFailed");
            yield break;
        }
        app.init = true;
        CGameWorld.GetUIManager().ChangeToLogin();
    }
}
