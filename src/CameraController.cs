/*
 * Positions and rotates the camera each frame around a followed target, in one of three modes
 * chosen by race state and whether the player is in ragdoll. During Init or Countdown it eases
 * toward the starting yaw and zoom. While riding, the zoom follows a speed-based curve. In ragdoll
 * it follows a second transform within a z window. rotCurrent, zoom and their SmoothDamp
 * velocities carry over between frames and modes, so switching modes blends instead of snapping.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public static CameraController instance;

    [SerializeField]
    private Transform target;

    [SerializeField]
    private Transform targetFallen;

    [SerializeField]
    public Vector3 offset;

    [SerializeField]
    private Vector2 randollUnfollowZ = new Vector2(-3, 18.5f);

    [SerializeField]
    private AnimationCurve distanceBySpeed;

    public float sldCamDist = 1;
    public float zoomInit = .35f;
    public float sldCamRotYInit = -18.25f;

    public float sldCamRotY;
    public float sldCamRotX;

    private float zoomVel, targetZ = -1;

    private Vector3 rotCurrent, rotVel;

    private Vector3 targetFallenOffset = Vector3.zero;

    private float zoom = 1;

    private void Awake()
    {
        // Static handle set in Awake, so other scripts can reach the last-awoken camera from their
        // Start onward.
        instance = this;
    }

    // Start is called before the first frame update
    private void Start()
    {
        rotCurrent = new Vector3(sldCamRotX, sldCamRotYInit, 0);
        zoom = zoomInit;
    }


    // Update is called once per frame
    private void Update()
    {
        if (RaceHub.RaceState == RaceState.Init || RaceHub.RaceState == RaceState.Countdown)
        {
            // Uses a 0.2 s smoothing time here, against 1 s while riding, so the pre-race framing
            // settles quickly.
            rotCurrent = Vector3.SmoothDamp(rotCurrent, new Vector3(sldCamRotX, sldCamRotYInit, 0), ref rotVel, .2f);
            transform.rotation = Quaternion.Euler(rotCurrent);

            zoom = Mathf.SmoothDamp(zoom, zoomInit, ref zoomVel, .2f);
            // Offset is rotated, then scaled by sldCamDist and zoom; e.g. offset (0,2,-5),
            // sldCamDist 1, zoom .35 gives (0,0.7,-1.75) before rotation.
            transform.position = target.position + transform.rotation * offset * sldCamDist * zoom;
        }
        else if (!BikeController.player.inRagdoll)
        {
            // Zero marks the fallen offset as not captured, so clearing it here lets the next fall
            // capture a fresh one.
            if (targetFallenOffset != Vector3.zero)
                targetFallenOffset = Vector3.zero;

            rotCurrent = Vector3.SmoothDamp(rotCurrent, new Vector3(sldCamRotX, sldCamRotY, 0), ref rotVel, 1f);
            transform.rotation = Quaternion.Euler(rotCurrent);

            // The curve maps the player's speed to a zoom factor, so the camera distance changes
            // with speed.
            zoom = Mathf.SmoothDamp(zoom, distanceBySpeed.Evaluate(BikeController.player.Speed), ref zoomVel, 1f);
            transform.position = target.position + transform.rotation * offset * sldCamDist * zoom;
        }
        else
        {
            if (targetFallenOffset == Vector3.zero)
            {
                // Captured once per fall, this keeps the camera at the same relative placement to
                // the fallen body as it had to the main target when the fall began.
                targetFallenOffset = target.position - targetFallen.position;
                targetZ = targetFallen.position.z;
            }

            rotCurrent = Vector3.SmoothDamp(rotCurrent, new Vector3(sldCamRotX, sldCamRotY, 0), ref rotVel, 1f);
            transform.rotation = Quaternion.Euler(rotCurrent);

            zoom = Mathf.SmoothDamp(zoom, 1, ref zoomVel, .2f);
            // Outside the randollUnfollowZ range the position is left as is, so the camera stops
            // following while rotation and zoom keep easing.
            if (targetFallen.position.z >= randollUnfollowZ.x && targetFallen.position.z <= randollUnfollowZ.y)
            {
                transform.position = targetFallen.position.ToVector2().ToVector3(targetZ) + transform.rotation * offset * sldCamDist * zoom + targetFallenOffset;
            }
        }
    }
}
