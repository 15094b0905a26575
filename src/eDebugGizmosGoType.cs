/// <summary>
/// Shape of a debug object. IcDebugGizmos packs the value into the last digit of a key, so values
/// stay below 10.
/// </summary>
public enum eDebugGizmosGoType
{
    sphere = 0,
    cube = 1,
    line = 2,
}
