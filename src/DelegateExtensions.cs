using System;

public static class DelegateExtensions
{
	/// <summary>
	/// "Class.Method" of the delegate's target method, for logs.
	/// </summary>
	public static string GetDelegateName(this Delegate action)
	{
		return action.Method.DeclaringType.Name + "." + action.Method.Name;
	}
}
