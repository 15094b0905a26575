using UnityEngine;

/// <summary>
/// Keeps the time it was started, so loads can be reported against it.
/// </summary>
public class IcAssetManager
{
    private float m_startTime = -1f;

    public void Start()
    {
        m_startTime = Time.realtimeSinceStartup;
        IcLog.Log(string.Format("asset manager started at {0}", m_startTime));
    }
}
