/*
 * Holds per-platform version strings as statics, both null until something assigns them.
 */
using UnityEngine;

public class AppVersion
{
	public static string iosVersion;

	public static string androidVersion;
}
