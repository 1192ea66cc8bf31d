// The Showroom: the developer's screen the main menu's GoToShowroom loads. A bike and a rider before the cameras that
// makeScreenshots shoots them with (GetScreens, an inspector button), and the storage-permission check with its panel.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void ShowroomScene()
	{
		var shots = Root("Showroom", typeof(makeScreenshots)).GetComponent<makeScreenshots>();
		shots.bike = Child(shots.gameObject, "bike");
		shots.rider = Child(shots.gameObject, "rider");
		shots.cameraList = new List<Camera> { Child<Camera>(shots.gameObject, "camera1"), Child<Camera>(shots.gameObject, "camera2") };
		var permission = Root("Permissions", typeof(MyPermissionCheck)).GetComponent<MyPermissionCheck>();
		Wire(shots.gameObject, permission.gameObject);
		Btn(permission.gameObject, "btnCheck", permission.CheckPermission);
		Btn(permission.gameObject, "btnBrowse", permission.OnBrowseGalleryButtonPress);
		Btn(permission.Permission, "btnGrant", permission.OnGrantButtonPress);
	}
}
