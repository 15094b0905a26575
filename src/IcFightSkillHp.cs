using UnityEngine;

/// <summary>
/// The hp resume of hp-skill maps: the fight role gets hp back every m_addHpTime seconds, and this
/// shows the time to the next resume (a filled sprite emptying and the seconds left). InitInfo
/// starts the count when the map opens; ResetAddHpTime starts it again when the server reports a
/// resume.
/// </summary>
public class IcFightSkillHp : MonoBehaviour
{
    [SerializeField]
    private float m_addHpTime = 30f;
    [SerializeField]
    private UISprite m_cdSprite;
    [SerializeField]
    private UILabel m_time;

    private float m_leftTime = 0f;

    public void InitInfo()
    {
        ResetAddHpTime();
    }

    public void ResetAddHpTime()
    {
        m_leftTime = m_addHpTime;
        Show();
    }

    void Update()
    {
        if (m_leftTime <= 0f)
        {
            return;
        }
        m_leftTime = Mathf.Max(0f, m_leftTime - Time.deltaTime);
        Show();
    }

    private void Show()
    {
        if (m_cdSprite != null)
        {
            m_cdSprite.fillAmount = m_addHpTime > 0f ? m_leftTime / m_addHpTime : 0f;
        }
        if (m_time != null)
        {
            m_time.text = m_leftTime > 0f ? Mathf.CeilToInt(m_leftTime).ToString() : string.Empty;
        }
    }
}
