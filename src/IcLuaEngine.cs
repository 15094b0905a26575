/// <summary>
/// Runs the client scripts, which act on CGameWorld.g_ScriptRole with CGameWorld.g_ScriptParams.
/// </summary>
public static class IcLuaEngine
{
    /// <summary>
    /// Starts with an empty script context: no role and no parameters.
    /// </summary>
    public static void InitLuaEngine()
    {
        CGameWorld.g_ScriptRole = null;
        CGameWorld.g_ScriptParams = null;
    }
}
