using UnityEngine;

/// <summary>
/// The drama dialog: the speaker's name, and the line typed out a character at a time. typeFinish
/// tells when the whole line is shown, so a click only moves on after that.
/// </summary>
public class IcDemoPanel : MonoBehaviour
{
    public UILabel m_speaker = null;
    public UILabel m_speech = null;
    public float m_charsPerSecond = 20f;

    private string m_fullText = string.Empty;
    private float m_shown;

    public bool typeFinish
    {
        get { return m_shown >= m_fullText.Length; }
    }

    void OnEnable()
    {
        Show(IcDemoUIManage.Instance.Speaker, IcDemoUIManage.Instance.Line);
    }

    public void Show(string speaker, string line)
    {
        if (m_speaker != null)
            m_speaker.text = speaker ?? string.Empty;
        m_fullText = line ?? string.Empty;
        m_shown = 0f;
        if (m_speech != null)
            m_speech.text = string.Empty;
    }

    void Update()
    {
        if (typeFinish)
            return;
        m_shown = Mathf.Min(m_shown + m_charsPerSecond * Time.deltaTime, m_fullText.Length);
        if (m_speech != null)
            m_speech.text = m_fullText.Substring(0, (int)m_shown);
    }
}
