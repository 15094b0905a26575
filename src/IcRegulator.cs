using UnityEngine;

/// <summary>
/// A clock for work done every so often from Update: IsReady answers true once each time the
/// interval (seconds of game time) has passed, the first time one interval after it was made.
/// </summary>
public class IcRegulator
{
    private float m_interval;
    private float m_nextTime;

    public IcRegulator(float interval)
    {
        m_interval = interval;
        m_nextTime = Time.time + interval;
    }

    /// <summary>
    /// True when the interval has passed since the last true (or since it was made); the next
    /// interval starts now.
    /// </summary>
    public bool IsReady()
    {
        if (Time.time < m_nextTime)
        {
            return false;
        }
        m_nextTime = Time.time + m_interval;
        return true;
    }

    /// <summary>
    /// Starts the interval again from now: the next true comes one interval later.
    /// </summary>
    public void MakeRestartReady()
    {
        m_nextTime = Time.time + m_interval;
    }
}
