using UnityEngine;

/// <summary>
/// Runs coroutines for code that is not a MonoBehaviour (managers, static helpers). It sits on the
/// game world's object, so its coroutines live as long as the game.
/// </summary>
public class IcCoroutineManager : MonoBehaviour
{
}
