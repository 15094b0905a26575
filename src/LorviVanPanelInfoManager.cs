using UnityEngine;

/// <summary>
/// The base of a window's manager: closing the window goes back to the map's main window.
/// </summary>
public class LorviVanPanelInfoManager : MonoBehaviour
{
    /// <summary>
    /// Closes the window (its name), drops the callbacks it registered and shows the map's main
    /// window again.
    /// </summary>
    public void ClosePanel(string panel)
    {
        IcCommonUIManager.Instance.DeleteWindow(panel);
        CGameWorld.GetUIDataManager().CloseShowPanel(panel);
        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
    }
}
