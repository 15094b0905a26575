using UnityEngine;

/// <summary>
/// The guild list window (guildpanel), where a role without a guild asks to join one; it closes
/// when the role has joined (IcCommonUIManager.GetGuildPanel).
/// </summary>
public class IcGuildPanelManage : MonoBehaviour
{
    /// <summary>
    /// Closes the window and drops the callbacks it registered.
    /// </summary>
    public void Close()
    {
        IcCommonUIManager.Instance.DeleteWindow(LorviVanDefine.GUILD_PANEL);
        CGameWorld.GetUIDataManager().CloseShowPanel(LorviVanDefine.GUILD_PANEL);
    }
}
