/// <summary>
/// Which callback an IcDelayEvent carries. No code names a kind yet.
/// </summary>
public enum eDelayFuncType
{
}
