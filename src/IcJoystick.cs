using UnityEngine;

/// <summary>
/// The on-screen joystick. The scene holds one; it is hidden until a map with free movement is
/// entered.
/// </summary>
public class IcJoystick : MonoBehaviour
{
    public static IcJoystick instance { get; private set; }

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }
}
