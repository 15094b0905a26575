/// <summary>
/// Holds no state; InitAll does no work and always returns true.
/// </summary>
public class IcAnimatorManager
{
	#region variable

	#endregion

	#region function


	public bool InitAll()
	{
		return true;
	}

	#endregion
}
