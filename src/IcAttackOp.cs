using UnityEngine;

/// <summary>
/// The basic attack button of the fight screen (its icon follows the fight role's class, set by
/// IcFightUIMessage). The fight screen hands it to IcStickBinder, which presses it from the keyboard.
/// </summary>
public class IcAttackOp : MonoBehaviour
{
}
