/// <summary>
/// The kind of a big boss.
/// </summary>
public enum EBigBossType
{
}
