/*
 * Keeps suspension parts attached to the wheels as the bike body moves. The back damper rotates
 * about its local z so it keeps pointing at its wheel. The front damper follows its wheel at a
 * fixed offset. Both store their offset with the root's rotation removed in Start, and reapply the
 * current root rotation each frame.
 */
using UnityEngine;

public class BikeDamperBack : MonoBehaviour
{
	[SerializeField]
	private Transform wheel;
	        
	private Vector3 offset;
	private float rotZ;

	void Start ()
	{
		rotZ = transform.localRotation.eulerAngles.z;
		offset = Quaternion.Inverse(transform.root.rotation) * (wheel.position - transform.position);
	}

	void Update ()
	{
		// Uses the angle between the stored offset, turned by the current root rotation, and the
		// current direction to the wheel, added to the starting z angle.
		transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, Vector3.SignedAngle(transform.root.rotation * offset, wheel.position - transform.position, transform.right) + rotZ));
	}
}

public class BikeDamperFront : MonoBehaviour
{
	[SerializeField]
	private Transform wheel;
	        
	private Vector3 offset;

	void Start ()
	{
		offset = Quaternion.Inverse(transform.root.rotation) * (transform.position - wheel.position);
	}

	void Update ()
	{
		transform.position = wheel.position + transform.root.rotation * offset;
	}
}
