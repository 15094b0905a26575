/// <summary>
/// A pending load of an asset; a window keeps the one it waits for.
/// </summary>
public class IcAssetRequest
{
}
