/*
 * Passes a GameObject's search on to its transform's GetComponentsInALLChildren extension.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static T[] GetComponentsInALLChildren<T>(this GameObject parent) where T : Object
	{
		return parent.transform.GetComponentsInALLChildren<T>();
	}
}
