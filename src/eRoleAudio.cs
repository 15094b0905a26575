/// <summary>
/// The sounds a role plays (IcRole.PlayAudio), each on its own source so they do not cut each
/// other: its talk.
/// </summary>
public enum eRoleAudio
{
    Talk,
}
