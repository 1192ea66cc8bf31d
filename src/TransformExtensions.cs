using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// Destroys the children at the end of the frame, keeping the first <paramref name="keep"/> of them.
	/// </summary>
	public static void DestroyChilds(this Transform parent, int keep = 0)
	{
		for (int i = parent.childCount - 1; i >= keep; i--)
		{
			Object.Destroy(parent.GetChild(i).gameObject);
		}
	}

	public static void DestroyImmediateChilds(this Transform parent)
	{
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			Object.DestroyImmediate(parent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// The components on the parent and every child below it, inactive ones included.
	/// </summary>
	public static T[] GetComponentsInALLChildren<T>(this Transform parent) where T : Object
	{
		return parent.GetComponentsInChildren<T>(true);
	}
}
