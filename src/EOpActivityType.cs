/// <summary>
/// Kinds of operating activity the role takes part in (IcPlayer.GetOpActivity), by the id the
/// server sends: 1 the online gift.
/// </summary>
public enum EOpActivityType
{
    EOA_Online = 1,
}
