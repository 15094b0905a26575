using UnityEngine;

/// <summary>
/// Destroys its GameObject lifeTime seconds after its first frame. lifeTime is read in Start, so it
/// can be set right after AddComponent.
/// </summary>
public class IcDestroySelf : MonoBehaviour
{
    public float lifeTime = 0f;

    void Start()
    {
        Destroy(gameObject, lifeTime);
    }
}
