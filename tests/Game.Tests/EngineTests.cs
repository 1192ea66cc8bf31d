using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EngineTests : GameTest
{
	[Fact]
	public void LoadingManagerSetSwitchesTheChildrenOfItsObject()
	{
		var manager = new GameObject("Loading").AddComponent<LoadingManager>();
		var overlay = new GameObject("overlay");
		overlay.transform.SetParent(manager.transform);

		LoadingManager.Set(false);
		Assert.False(overlay.activeSelf);
		Assert.True(manager.gameObject.activeSelf);
		LoadingManager.Set(true);
		Assert.True(overlay.activeInHierarchy);
	}

	[Fact]
	public void MenuCameraGlidesOverFramesToThePanelViewpoint()
	{
		var manager = new GameObject("CameraManager").AddComponent<CameraManager>();
		manager.cameraMain = new GameObject("Camera").AddComponent<Camera>();
		manager.customizationPos0 = new GameObject("custom").transform;
		manager.customizationPos0.position = new Vector3(4, 2, -3);
		manager.customizationPos0.rotation = Quaternion.Euler(0, 30, 0);

		CameraManager.OnMenuNavigationChange(navPosition.personalizzazione);
		Engine.Frame();
		float moved = manager.cameraMain.transform.position.x;
		Assert.InRange(moved, 0.01f, 3.9f);
		Engine.RunSeconds(5);
		Assert.Equal(new Vector3(4, 2, -3), manager.cameraMain.transform.position);
	}

	[Fact]
	public void SceneLoadKeepsThePersistentObjectAndDropsTheRest()
	{
		Engine.RegisterScene("A", () =>
		{
			new GameObject("Persistent").AddComponent<DontDestroyonload>();
			new GameObject("SceneOnly");
		});
		Engine.RegisterScene("B", () => new GameObject("InB"));
		Engine.Boot("A");
		var persistent = GameObject.Find("Persistent");

		SceneManager.LoadScene("B");
		Engine.Frame();

		Assert.Equal("B", SceneManager.GetActiveScene().name);
		Assert.True(persistent != null && persistent.activeInHierarchy);
		Assert.Null(GameObject.Find("SceneOnly"));
		Assert.NotNull(GameObject.Find("InB"));
		Assert.Contains(persistent, UtilPlugins.dontDestroyOnLoadObjs);
	}
}
