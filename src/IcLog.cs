using UnityEngine;

/// <summary>
/// The game's log. Each kind of message can be switched off; the switches are on by default, and the
/// register-log panel turns them all on or off together.
/// </summary>
public static class IcLog
{
    public static bool m_bLogDevelop = true;
    public static bool m_bLogMessage = true;
    public static bool m_bLogWarning = true;
    public static bool m_bLogError = true;
    public static bool m_bLogException = true;

    public static void Log(object message)
    {
        Log(message, null);
    }

    public static void Log(object message, Object context)
    {
        if (m_bLogMessage)
            Debug.Log(message, context);
    }

    public static void LogWarning(object message)
    {
        LogWarning(message, null);
    }

    public static void LogWarning(object message, Object context)
    {
        if (m_bLogWarning)
            Debug.LogWarning(message, context);
    }

    public static void LogError(object message)
    {
        LogError(message, null);
    }

    public static void LogError(object message, Object context)
    {
        if (m_bLogError)
            Debug.LogError(message, context);
    }

    /// <summary>
    /// With toScreen the error also goes to the developer's screen log.
    /// </summary>
    public static void LogError(object message, bool toScreen)
    {
        LogError(message, null);
        if (toScreen)
            AddLogText(message == null ? "Null" : message.ToString());
    }

    /// <summary>
    /// A developer's line, shown in the screen log (the register-log panel reads the engine's log).
    /// </summary>
    public static void AddLogText(string text)
    {
        if (m_bLogDevelop)
            Debug.Log(text);
    }
}
