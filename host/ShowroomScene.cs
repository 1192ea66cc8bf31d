// The developer's screens. The Showroom, which the main menu's GoToShowroom loads, holds none of the game's code: an
// empty scene. The main menu holds the developer tools: makeScreenshots (GetScreens, an inspector button) with a
// bike, a rider and the cameras it shoots them with, and the storage-permission check with its panel.
using System.Collections.Generic;
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static void ShowroomScene()
	{
	}

	static GameObject[] DeveloperTools()
	{
		var shots = Root("Screenshots", typeof(makeScreenshots)).GetComponent<makeScreenshots>();
		shots.bike = Child(shots.gameObject, "bike");
		shots.rider = Child(shots.gameObject, "rider");
		shots.cameraList = new List<Camera> { Child<Camera>(shots.gameObject, "camera1"), Child<Camera>(shots.gameObject, "camera2") };
		var permission = Root("Permissions", typeof(MyPermissionCheck)).GetComponent<MyPermissionCheck>();
		Wire(shots.gameObject, permission.gameObject);
		Btn(permission.gameObject, "btnCheck", permission.CheckPermission);
		Btn(permission.gameObject, "btnBrowse", permission.OnBrowseGalleryButtonPress);
		Btn(permission.Permission, "btnGrant", permission.OnGrantButtonPress);
		return new[] { shots.gameObject, permission.gameObject };
	}
}
