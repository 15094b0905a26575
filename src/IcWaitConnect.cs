using UnityEngine;

/// <summary>
/// The waiting overlay (on the reconnect panel): shown while the game waits for the network. It counts
/// whole seconds; when a wait lasts m_timeOut seconds it closes and calls the caller's EndWait.
/// </summary>
public class IcWaitConnect : MonoBehaviour
{
    public delegate void EndWait();

    public int m_timeOut = 15;

    private EWaitType m_waitType = EWaitType.EWaitTypeNone;
    private EndWait m_endWait;
    private int m_seconds;

    public void SetStart(EWaitType type, EndWait endWait)
    {
        m_waitType = type;
        m_endWait = endWait;
        m_seconds = 0;
    }

    public void CloseUiConnect()
    {
        m_waitType = EWaitType.EWaitTypeNone;
        m_endWait = null;
        m_seconds = 0;
        CGameWorld.GetUIManager().ShowWaiting(false);
    }

    /// <summary>
    /// Called once a second by the game world.
    /// </summary>
    public void UpdateTiming()
    {
        if (m_waitType == EWaitType.EWaitTypeNone)
            return;
        ++m_seconds;
        if (m_seconds < m_timeOut)
            return;
        EndWait endWait = m_endWait;
        CGameWorld.GetApp().WaitClose(m_waitType);
        CloseUiConnect();
        if (endWait != null)
            endWait();
    }
}
