using UnityEngine;

/// <summary>
/// The scene component that binds role motions; CGameWorld holds it as an inspector field.
/// </summary>
public class IcMotionBinder : MonoBehaviour
{
}
