/*
 * Ties a gallery-browsing action to Android's read-external-storage permission and shows the
 * Permission panel when that permission is missing. Other platforms always count as granted.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyPermissionCheck : MonoBehaviour
{
    const string STORAGE_PERMISSION = "android.permission.READ_EXTERNAL_STORAGE";

    public GameObject Permission;

    private void OnEnable()
    {
    }

    /// <summary>
    /// Only shows the panel; it never hides it when the permission is present.
    /// </summary>
    public void CheckPermission()
    {
        if (!CheckPermissions())
        {
            Permission.SetActive(true);
        }
    }

    public void OnBrowseGalleryButtonPress()
    {
        if (!CheckPermissions())
        {
            Debug.LogWarning("Missing permission to browse device gallery, please grant the permission first");
            return;
        }
        Debug.Log("Browsing Gallery...");
    }
    public bool CheckPermissions()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return true;
        }

        return AndroidPermissionsManager.IsPermissionGranted(STORAGE_PERMISSION);
    }
    /// <summary>
    /// The panel is hidden before the request and again in both the grant and deny callbacks, so it
    /// stays hidden whatever the answer; CheckPermission must be called again to show it.
    /// </summary>
    public void OnGrantButtonPress()
    {
        Permission.SetActive(false);
        AndroidPermissionsManager.RequestPermission(new[] { STORAGE_PERMISSION }, new AndroidPermissionCallback(

            (string grantedPermission) => {
                Permission.SetActive(false);
            },
            
            (string deniedPermission) => {
                Permission.SetActive(false);
            }

            ));
    }
}
