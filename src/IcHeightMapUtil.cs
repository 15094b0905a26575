using UnityEngine;

/// <summary>
/// Measures the map's scene: the ground the minimap draws.
/// </summary>
public static class IcHeightMapUtil
{
    /// <summary>
    /// Side of the ground counted when the scene has nothing on the asked layers (the stand-in's
    /// blank scenes): a square this wide around the origin.
    /// </summary>
    private const float DEFAULT_GROUND_SIZE = 170f;

    /// <summary>
    /// The box around every active renderer whose object is on one of the mask's layers.
    /// </summary>
    public static Bounds GetSceneBounds(LayerMask mask)
    {
        bool bFound = false;
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        foreach (Renderer renderer in Object.FindObjectsOfType<Renderer>())
        {
            if (!renderer.enabled || (mask.value & (1 << renderer.gameObject.layer)) == 0)
            {
                continue;
            }
            Bounds b = renderer.bounds;
            if (!bFound)
            {
                bounds = b;
                bFound = true;
            }
            else
            {
                bounds.Encapsulate(b.min);
                bounds.Encapsulate(b.max);
            }
        }

        if (!bFound || bounds.size.x <= 0f || bounds.size.z <= 0f)
        {
            return new Bounds(Vector3.zero, new Vector3(DEFAULT_GROUND_SIZE, 0f, DEFAULT_GROUND_SIZE));
        }
        return bounds;
    }
}
