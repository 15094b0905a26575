/// <summary>
/// How IcSceneManager.GetPosition finds the height of a map point that the server gives as x and z.
/// </summary>
public enum eMapHeightType
{
    raycast = 0,    // straight down from above onto the ground of the map's scene
}
