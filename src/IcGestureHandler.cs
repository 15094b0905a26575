using UnityEngine;

/// <summary>
/// Touch gestures on the game view. Sits on CGameWorld's GameObject, which finds it in Awake.
/// </summary>
public class IcGestureHandler : MonoBehaviour
{
}
