/// <summary>
/// A window's load: init, loading, then loaded_success and Initialized, or loaded_fail.
/// </summary>
public enum eInitProcess
{
    init,
    loading,
    loaded_success,
    loaded_fail,
    Initialized,
}
