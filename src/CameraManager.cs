/*
 * Moves the main camera smoothly to preset poses when the menu navigation or the customization
 * panel changes. It picks the tablet set of targets when the camera aspect is below 1.4 and the
 * phone set otherwise. Callers get delegates through the static properties, which route to the
 * single instance stored in Awake. Every move goes through StartLerpCamera, which stops any
 * running move before starting a new coroutine. That keeps a single lerp driving the camera, with
 * the coroutine handle kept in a shared field that the coroutine clears on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static delegate properties dereference it, so they need an instance to
    /// have awoken first.
    /// </summary>
    public static CameraManager Instance { get; private set; }
    [Header("PHONE")]
    public Camera cameraMain;
    public Transform mainPos;
    public Transform cratePosition;
    public Transform customizationPos0, customizationPos1, customizationPos2;
    public Transform backgroundPosition;
    [Header("TABLET")]
    public Transform mainPos_Tablet;
    public Transform cratePosition_Tablet;
    public Transform customizationPos0_Tablet, customizationPos1_Tablet, customizationPos2_Tablet;
    public Transform backgroundPosition_Tablet;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// Returns a delegate bound to the instance current at the time of the call; a caller that
    /// keeps it keeps targeting that instance.
    /// </summary>
    public static System.Action<navPosition> OnMenuNavigationChange
    {
        get { return Instance.MenuNavigationChange; }
    }
    void MenuNavigationChange(navPosition navPos)
    {
        // Aspect is width over height: a 4:3 screen gives about 1.33 and takes the tablet targets,
        // while 16:9 gives about 1.78 and takes the phone ones.
        if (cameraMain.aspect < 1.4f)
        {
            switch (navPos)
            {
                case navPosition.main:
                    StartLerpCamera(mainPos_Tablet);
                    break;
                case navPosition.personalizzazione:
                    StartLerpCamera(customizationPos0_Tablet);
                    break;
                // upgrade reuses the same pose as personalizzazione.
                case navPosition.upgrade:
                    StartLerpCamera(customizationPos0_Tablet);
                    break;
                case navPosition.cratestage:
                    StartLerpCamera(cratePosition_Tablet);
                    break;
                // Any other navigation value falls back to the background pose.
                default:
                    StartLerpCamera(backgroundPosition_Tablet);
                    break;
            }
        }
        else
        {
            switch (navPos)
            {
                case navPosition.main:
                    StartLerpCamera(mainPos);
                    break;
                case navPosition.personalizzazione:
                    StartLerpCamera(customizationPos0);
                    break;
                case navPosition.upgrade:
                    StartLerpCamera(customizationPos0);
                    break;
                case navPosition.cratestage:
                    StartLerpCamera(cratePosition);
                    break;
                default:
                    StartLerpCamera(backgroundPosition);
                    break;
            }
        }
    }

    public static System.Action<int> OnCustomizationChange
    {
        get { return Instance.CustomizationChange; }
    }
    void CustomizationChange(int panel)
    {
        if (cameraMain.aspect < 1.4f)
        {
            switch (panel)
            {
                case 0:
                    StartLerpCamera(customizationPos0_Tablet);
                    break;
                case 1:
                    StartLerpCamera(customizationPos1_Tablet);
                    break;
                case 2:
                    StartLerpCamera(customizationPos2_Tablet);
                    break;
                // Panel indices outside 0–2 send the camera back to the main pose.
                default:
                    StartLerpCamera(mainPos_Tablet);
                    break;
            }
        }
        else
        {
            switch (panel)
            {
                case 0:
                    StartLerpCamera(customizationPos0);
                    break;
                case 1:
                    StartLerpCamera(customizationPos1);
                    break;
                case 2:
                    StartLerpCamera(customizationPos2);
                    break;
                default:
                    StartLerpCamera(mainPos);
                    break;
            }
        }
    }

    /// <summary>
    /// Handle to the running move; it is non-null only while a lerp is in progress.
    /// </summary>
    IEnumerator lerpCamera;
    void StartLerpCamera(Transform transfTarget)
    {
        // Stopping the previous move first keeps two coroutines from writing the camera transform
        // at once.
        if (lerpCamera != null)
            StopCoroutine(lerpCamera);

        // Position and rotation are copied now, so later movement of the target transform does not
        // change this move.
        lerpCamera = LerpCamera(transfTarget.position,
            transfTarget.rotation,
            5f);
        StartCoroutine(lerpCamera);
    }
    IEnumerator LerpCamera(Vector3 pos, Quaternion rot, float speed)
    {
        // The loop ends once the camera is within 0.001 units and 0.05 degrees of the target.
        while (Vector3.Distance(cameraMain.transform.position, pos) > 0.001f || Quaternion.Angle(cameraMain.transform.rotation, rot) > 0.05f)
        {
            // Each frame covers a fraction of the remaining gap, which gives an ease-out; at 60
            // fps with speed 5 about 8% closes per frame, and Lerp clamps the factor to 1 on long
            // frames.
            cameraMain.transform.position = Vector3.Lerp(
                cameraMain.transform.position,
                pos,
                speed * Time.deltaTime);

            cameraMain.transform.rotation = Quaternion.Lerp(
                cameraMain.transform.rotation,
                rot,
                speed * Time.deltaTime);
            yield return null;
        }

        // Snaps to the exact pose to remove the residual error the thresholds allow.
        cameraMain.transform.position = pos;
        cameraMain.transform.rotation = rot;
        // Clears the handle so a later StartLerpCamera does not try to stop a finished coroutine.
        lerpCamera = null;
    }
}
