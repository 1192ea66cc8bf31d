// Stand-in for the Android runtime-permissions plugin (AndroidPermissionsManager, AndroidPermissionCallback): a
// permission is granted once requested; the callback runs on a later frame.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidPermissionCallback
{
	internal readonly Action<string> m_Granted, m_Denied;
	public AndroidPermissionCallback(Action<string> onGranted, Action<string> onDenied) { m_Granted = onGranted; m_Denied = onDenied; }
}

public static class AndroidPermissionsManager
{
	/// <summary>The permissions granted so far in this run.</summary>
	public static readonly HashSet<string> Granted = new HashSet<string>();

	public static bool IsPermissionGranted(string permission) => Granted.Contains(permission);

	public static void RequestPermission(string[] permissions, AndroidPermissionCallback callback)
	{
		foreach (var p in permissions)
		{
			Granted.Add(p);
			Debug.Log("[PERMISSIONS] Granted " + p);
			Engine.Post(() => callback.m_Granted?.Invoke(p));
		}
	}
}
