using System.Collections.Generic;

/// <summary>
/// Times named sections of the frame: how often each ran and the time spent in it. StartProfile and
/// EndProfile are compiled only in files that define ProfileGame (CGameWorld does).
/// </summary>
public static class IcProfiler
{
    private class ProfilePoint
    {
        public long m_startTicks = -1;
        public long m_totalTicks = 0;
        public int m_count = 0;
    }

    private static readonly System.Diagnostics.Stopwatch s_clock = System.Diagnostics.Stopwatch.StartNew();
    private static readonly Dictionary<string, ProfilePoint> s_points = new Dictionary<string, ProfilePoint>();

    /// <summary>
    /// Forgets every section measured so far.
    /// </summary>
    public static void InitializeFastProfile()
    {
        s_points.Clear();
    }

    [System.Diagnostics.Conditional("ProfileGame")]
    public static void StartProfile(string name)
    {
        ProfilePoint point;
        if (!s_points.TryGetValue(name, out point))
        {
            point = new ProfilePoint();
            s_points.Add(name, point);
        }
        point.m_startTicks = s_clock.ElapsedTicks;
    }

    /// <summary>
    /// Ends the section started last under this name; an end with no start is ignored.
    /// </summary>
    [System.Diagnostics.Conditional("ProfileGame")]
    public static void EndProfile(string name)
    {
        ProfilePoint point;
        if (!s_points.TryGetValue(name, out point) || point.m_startTicks < 0)
        {
            return;
        }
        point.m_totalTicks += s_clock.ElapsedTicks - point.m_startTicks;
        point.m_count++;
        point.m_startTicks = -1;
    }
}
