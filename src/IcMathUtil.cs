using UnityEngine;

/// <summary>
/// Easing curves for fades and moves.
/// </summary>
public static class IcMathUtil
{
    /// <summary>
    /// Exponential ease-in from start to end at t (0 to 1): slow at first, fast at the end; t 0
    /// gives start, t 1 gives end.
    /// </summary>
    public static float easeInExpo(float start, float end, float t)
    {
        if (t <= 0f)
        {
            return start;
        }
        return (end - start) * Mathf.Pow(2f, 10f * (t - 1f)) + start;
    }
}
