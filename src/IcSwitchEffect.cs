using UnityEngine;

/// <summary>
/// Base of the windows that switch between channel panels (IcChatUIManager). The window itself
/// does the switching; no member of the base is called.
/// </summary>
public class IcSwitchEffect : MonoBehaviour
{
}
