/// <summary>
/// The loading-screen tips for one level range: the first iCount entries of contents are used.
/// </summary>
public class stLogingData
{
    public int iMinLevel;
    public int iMaxLevel;
    public int iCount;
    public string[] contents = new string[0];
}
