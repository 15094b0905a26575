/// <summary>
/// How an hp change (IcHpEvent) is shown over the role; none shows the plain number.
/// </summary>
public enum eHpEventType
{
    none = 0,
}
