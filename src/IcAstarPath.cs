/// <summary>
/// A* path searches on the map grid. They run from the frame loop, a part each frame, so a long search
/// never stalls a frame.
/// </summary>
public class IcAstarPath
{
    private static IcAstarPath s_instance = null;

    public static IcAstarPath Instance()
    {
        if (s_instance == null)
        {
            s_instance = new IcAstarPath();
        }
        return s_instance;
    }

    /// <summary>
    /// Runs the searches waiting this frame; fTime is the frame's length. Nothing asks for a path
    /// yet: the requests come with the roles that walk, so there is no search to run.
    /// </summary>
    public void ProcessPathCalculation(float fTime)
    {
    }
}
