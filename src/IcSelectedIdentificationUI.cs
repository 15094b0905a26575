using UnityEngine;

/// <summary>
/// A blinking frame that points the player at an entry: SetEffect sizes the frame to the entry
/// (width x height pixels) and lets it blink for the given seconds; then the effect removes itself.
/// </summary>
public class IcSelectedIdentificationUI : MonoBehaviour
{
    /// <summary>
    /// Seconds between two blinks.
    /// </summary>
    private const float BLINK_TIME = 0.5f;

    [SerializeField]
    private UISprite m_frame;

    private float m_lifeTime = 0f;
    private float m_blinkTime = 0f;

    public void SetEffect(int width, int height, int seconds)
    {
        if (m_frame != null)
        {
            m_frame.cachedTransform.localScale = new Vector3(width, height, 1f);
            m_frame.enabled = true;
        }
        m_lifeTime = seconds;
        m_blinkTime = 0f;
    }

    void Update()
    {
        m_lifeTime -= Time.deltaTime;
        if (m_lifeTime <= 0f)
        {
            Destroy(gameObject);
            return;
        }
        m_blinkTime += Time.deltaTime;
        if (m_blinkTime >= BLINK_TIME)
        {
            m_blinkTime = 0f;
            if (m_frame != null)
            {
                m_frame.enabled = !m_frame.enabled;
            }
        }
    }
}
