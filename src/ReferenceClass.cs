using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Points back from an object to the components that own it: a ragdoll part to its RagdollController, a finish
/// line to its particle systems.
/// </summary>
public class ReferenceClass : MonoBehaviour
{
	[SerializeField]
	List<Component> references = new List<Component>();

	public Component[] GetReferenceArray { get { return references.ToArray(); } }

	public void SetReference(Component reference)
	{
		if (!references.Contains(reference))
		{
			references.Add(reference);
		}
	}
}
