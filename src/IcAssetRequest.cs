/// <summary>
/// A pending load of an asset by path.
/// </summary>
public class IcAssetRequest
{
    public string m_path;
}
