/*
 * Forces world rotation to identity every frame, cancelling any parent rotation.
 */
using UnityEngine;

public class NoRotation : MonoBehaviour
{
    private void Update()
    {
        transform.rotation = Quaternion.identity;
    }
}
