/// <summary>
/// Outline of a price icon; only the plain one (NONE) is used.
/// </summary>
public class OutLinePrefab
{
	public enum OutLineType
	{
		NONE,
	}
}
