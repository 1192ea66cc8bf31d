public class ConstantsHolder
{
	/// <summary>
	/// Tags the scenes give their objects.
	/// </summary>
	public static class GameTags
	{
	}
}
