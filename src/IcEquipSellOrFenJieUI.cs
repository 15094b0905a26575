using UnityEngine;

/// <summary>
/// The window that sells or breaks down several pieces of equipment at once; the server's answer
/// (r2c_shop_item 2 or 3) calls SetItemsDone on it while it is open. No view of the game binds it.
/// </summary>
public class IcEquipSellOrFenJieUI : MonoBehaviour
{
    /// <summary>
    /// The pieces were sold or broken down.
    /// </summary>
    public void SetItemsDone()
    {
    }
}
