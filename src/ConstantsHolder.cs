public class ConstantsHolder
{
	/// <summary>
	/// Tags the scenes give their objects.
	/// </summary>
	public static class GameTags
	{
		public const string Player = "Player";
		public const string Untagged = "Untagged";
	}
}
