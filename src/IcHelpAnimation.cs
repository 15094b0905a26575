using UnityEngine;

/// <summary>
/// The fight's tutorial help picture: its pointer moves back and forth between two places. It
/// starts when the picture is made and again (beginTween) each time the help is shown.
/// </summary>
public class IcHelpAnimation : MonoBehaviour
{
    [SerializeField]
    private GameObject m_pointer;
    [SerializeField]
    private Vector3 m_from = Vector3.zero;
    [SerializeField]
    private Vector3 m_to = Vector3.zero;
    /// <summary>
    /// Seconds for one way.
    /// </summary>
    [SerializeField]
    private float m_duration = 0.5f;

    void Start()
    {
        beginTween();
    }

    /// <summary>
    /// Puts the pointer back at its start and plays the move again.
    /// </summary>
    public void beginTween()
    {
        if (m_pointer == null)
        {
            return;
        }
        m_pointer.transform.localPosition = m_from;
        TweenPosition tween = TweenPosition.Begin(m_pointer, m_duration, m_to);
        tween.style = UITweener.Style.PingPong;
    }
}
