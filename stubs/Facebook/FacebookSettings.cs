// Stand-in for the Facebook SDK for Unity's settings (Facebook.Unity.Settings.FacebookSettings): holds the app ids.
using System.Collections.Generic;

namespace Facebook.Unity.Settings
{
	public static class FacebookSettings
	{
		public static List<string> AppIds { get; set; } = new List<string>();
	}
}
