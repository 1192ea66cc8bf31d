// The race scenes: SceneLoading (the goal and a tap to start), Core (the race: hub, two bikes, HUD, camera), EndGame
// (results), Matchmaking; and the prefabs they load by path: the track and the start and finish lines.
using System;
using System.Linq;
using MirzaBeig.ParticleSystems;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	/// <summary>The track's ground in one piece of its length: a kicker to jump from and a slope to land on.</summary>
	public static readonly Vector2[] TrackGround = { new Vector2(0, 0), new Vector2(30, 0), new Vector2(40, 5.5f), new Vector2(60, 0), new Vector2(96, 0) };

	static void RegisterRaceScenes()
	{
		Engine.RegisterScene("SceneLoading", SceneLoadingScene);
		Engine.RegisterScene("Core", CoreScene);
		Engine.RegisterScene("EndGame", EndGameScene);
		// Both track paths build the same track.
		Engine.RegisterResource("Tracks/TrackSpline", () => Track("TrackSpline"));
		Engine.RegisterResource("Tracks/T_00", () => Track("T_00"));
		Engine.RegisterResource("Env/StartLine", () => Root("StartLine"));
		Engine.RegisterResource("Env/FinishLine", () =>
		{
			var line = Root("FinishLine", typeof(ReferenceClass));
			// The finish line's reference is its fireworks child.
			line.GetComponent<ReferenceClass>().SetReference(Child<ParticleSystems>(line, "Fireworks"));
			return line;
		});
	}

	static GameObject Track(string name)
	{
		var track = Root(name, typeof(TrackRepeater));
		// 96 is the last x of TrackGround, so the length matches the ground's span.
		track.GetComponent<TrackRepeater>().trackLenght = 96;
		Child<MeshRenderer>(track, "Mesh");
		// The ground runs flat to x 30, rises to 5.5 at x 40, is back down at x 60, and stays flat
		// to x 96.
		Child<EdgeCollider2D>(track, "Ground").points = TrackGround;
		// Wire runs after every child exists, so it can fill references to them.
		Wire(track);
		return track;
	}

	static void SceneLoadingScene()
	{
		var bike = Root("LoadingBike", typeof(BikeBuilder));
		var root = Root("SceneLoading", typeof(SceneLoading));
		var loading = root.GetComponent<SceneLoading>();
		loading.mainMenuBike = bike.GetComponent<BikeBuilder>();
		loading.barraLoading = Child<Image>(root, "barraLoading");
		// Filled with an amount of 0, so the bar starts empty.
		loading.barraLoading.type = Image.Type.Filled;
		loading.barraLoading.fillAmount = 0;
		Wire(bike, root);
	}

	/// <summary>A bike: body, two wheels on joints, the rider's ragdoll; the player's or the ghost opponent's.</summary>
	static BikeController Bike(string name, bool player, float z)
	{
		var go = Root(name, typeof(Rigidbody2D), typeof(BikeController), typeof(BikeGhostController));
		// Both bikes start at x 2. z keeps them apart: the player at 0, the opponent at 1.
		go.transform.position = new Vector3(2, 0, z);
		var bike = go.GetComponent<BikeController>();
		bike.IsPlayer = player;
		bike.ghostController = go.GetComponent<BikeGhostController>();
		bike.rigidbody2d = go.GetComponent<Rigidbody2D>();
		bike.rigidbody2d.gravityScale = 0.5f;
		var wheels = new GameObject[2];
		for (int i = 0; i < 2; i++)
		{
			// Index 0 is the back wheel and index 1 the front. They sit 0.7 either side of the
			// body and 0.5 up.
			wheels[i] = Child(go, i == 0 ? "wheelBack" : "wheelFront", typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(WheelJoint2D), typeof(BikeWheel));
			wheels[i].transform.localPosition = new Vector3(i == 0 ? -0.7f : 0.7f, 0.5f, 0);
			var wheel = wheels[i].GetComponent<BikeWheel>();
			wheel.bikeController = bike;
			wheel.circleCollider = wheels[i].GetComponent<CircleCollider2D>();
		}
		// wheelCollider is the back wheel's collider.
		bike.wheelCollider = wheels[0].GetComponent<CircleCollider2D>();
		bike.wheelBackRigidbody2d = wheels[0].GetComponent<Rigidbody2D>();
		bike.wheelFrontRigidbody2d = wheels[1].GetComponent<Rigidbody2D>();
		bike.wheelBackJoint = wheels[0].GetComponent<WheelJoint2D>();
		bike.wheelFrontJoint = wheels[1].GetComponent<WheelJoint2D>();
		bike.ragdollController = Rider(go);
		Child(go, "Model", typeof(BikeBuilder));
		return bike;
	}

	/// <summary>The rider: an animated body whose parts turn into a ragdoll when he falls.</summary>
	static RagdollController Rider(GameObject bike)
	{
		var rider = Child(bike, "Rider", typeof(Animator), typeof(RagdollController));
		var ragdoll = rider.GetComponent<RagdollController>();
		ragdoll.Set("animator", rider.GetComponent<Animator>());
		ragdoll.Set("modelTransform", rider.transform);
		// Each name is also the RagdollController field that Set fills with the bone, so names and
		// fields must match.
		string[] parts = { "pelvis", "spine", "chest", "neck", "head", "armR", "armL", "forearmR", "forearmL", "handR", "handL", "thighR", "thighL", "kneeR", "kneeL", "footR", "footL" };
		foreach (string part in parts)
		{
			var bone = Child(rider, part, typeof(CapsuleCollider), typeof(CharacterJoint));
			ragdoll.Set(part, bone.transform);
		}
		// pelvis must stay in the list above: Find would return null and GetComponent would throw.
		ragdoll.Set("mainRigidbody", rider.transform.Find("pelvis").GetComponent<Rigidbody>());
		ragdoll.Set("mainCollider", rider.transform.Find("pelvis").GetComponent<Collider>());
		return ragdoll;
	}

	static void CoreScene()
	{
		var hub = Root("RaceHub", typeof(RaceHub)).GetComponent<RaceHub>();
		// The player is built before the opponent, and each gets its own rider.
		var player = Bike("PlayerBike", true, 0);
		var opponent = Bike("OpponentBike", false, 1);
		hub.player = player;
		hub.opponent = opponent;
		hub.envSkybox = new Material[6];
		for (int i = 0; i < hub.envSkybox.Length; i++) hub.envSkybox[i] = Placeholder.Create<Material>("sky" + i);
		hub.backgroundRepeater = new TrackRepeater[4];
		for (int i = 0; i < 4; i++)
		{
			var bg = Root("background" + (i + 1), typeof(SpriteRenderer), typeof(TrackRepeater));
			Child<SpriteRenderer>(bg, "down" + (i + 1));
			hub.backgroundRepeater[i] = bg.GetComponent<TrackRepeater>();
			hub.backgroundRepeater[i].isTrack = false;
			// The four backgrounds get lengths of 120, 160, 200 and 240.
			hub.backgroundRepeater[i].trackLenght = 120 + 40 * i;
		}

		var hud = Root("HUD", typeof(ButtonsController)).GetComponent<ButtonsController>();
		// Every HUD array below holds controlDX's element at index 0 and controlSX's at index 1.
		var controls = new[] { Child(hud.gameObject, "controlDX"), Child(hud.gameObject, "controlSX") };
		hud.Set("controlDX", controls[0]);
		hud.Set("controlSX", controls[1]);
		hud.Set("accBtn", controls.Select(c => HudButton(c, "btnThrottle", BikeController.inputAcc, 1)).ToArray());
		// Lean back sends -1 and lean forward +1 on the same input.
		hud.Set("rotLBtn", controls.Select(c => HudButton(c, "btnLeanBack", BikeController.inputRot, -1)).ToArray());
		hud.Set("rotRBtn", controls.Select(c => HudButton(c, "btnLeanForward", BikeController.inputRot, 1)).ToArray());
		hud.Set("boostBtn", controls.Select(c => HudButton(c, "btnBoost", BikeController.inputBoost, 1)).ToArray());
		hud.Set("boostTxt", controls.Select(c => Child<Text>(c, "boostCount")).ToArray());
		hud.Set("boostBar", controls.Select(c => Child<Image>(c, "boostBar")).ToArray());
		hud.Set("homeBtn", Btn(hud.gameObject, "btnHome", hud.ToMainMenu).gameObject);
		hud.Set("resetBtn", Btn(hud.gameObject, "btnReset", hud.ResetPlayerBike).gameObject);
		// The option panels are created hidden before the sliders. HudSlider finds them by name,
		// and Transform.Find also reaches inactive children.
		hud.Set("optionsCamera", Panel(hud.gameObject, "optionsCamera", false));
		hud.Set("optionsBike", Panel(hud.gameObject, "optionsBike", false));
		Btn(hud.gameObject, "btnOptionsCamera", hud.OpenOptionsCamera);
		Btn(hud.gameObject, "btnOptionsBike", hud.OpenOptionsBike);
		HudSlider(hud, "optionsCamera", "sldCamRotX", hud.SetSldCamRotX, -30, 30);
		HudSlider(hud, "optionsCamera", "sldCamRotY", hud.SetSldCamRotY, -60, 60);
		HudSlider(hud, "optionsCamera", "sldCamDist", hud.SetSldCamDist, 10, 100);
		HudSlider(hud, "optionsBike", "sldBikeSpeed", hud.SetSldBikeSpeed, 500, 3000);
		HudSlider(hud, "optionsBike", "sldBikeAcc", hud.SetSldBikeAcc, 1, 30);
		// The countdown array runs 3, 2, 1.
		hud.Set("countdown", new[] { Child<Animator>(hud.gameObject, "countdown3"), Child<Animator>(hud.gameObject, "countdown2"), Child<Animator>(hud.gameObject, "countdown1") });

		var camera = Root("Camera", typeof(Camera), typeof(CameraController)).GetComponent<CameraController>();
		camera.Set("target", player.transform);
		// When the rider falls, the camera follows the pelvis bone that Rider made.
		camera.Set("targetFallen", player.ragdollController.transform.Find("pelvis"));
		camera.offset = new Vector3(0, 2, -5);

		var timers = Root("Timers");
		Child(timers, "TimerPlayer", typeof(UITimerHandler));
		Child(timers, "TimerOpp", typeof(UITimerHandler));
		// This iterates the timers' direct children, so each timer gets one time text.
		foreach (Transform t in timers.transform) Child<Text>(t.gameObject, "time");
		Wire(hub.gameObject, player.gameObject, opponent.gameObject, hud.gameObject, camera.gameObject, timers);
	}

	/// <summary>A HUD control: held down it sends its value under its input name, released it sends 0.</summary>
	static Button HudButton(GameObject parent, string name, string input, float value)
	{
		var button = Btn(parent, name);
		var ctrl = button.gameObject.AddComponent<BtnCtrl>();
		ctrl.Set("inputKey", input).Set("pointerDownValue", value);
		return button;
	}

	/// <summary>A tuning slider of the debug panels: moving it hands the slider to its setter.</summary>
	static void HudSlider(ButtonsController hud, string panel, string name, Action<Slider> setter, float min, float max)
	{
		// The panel must already be a direct child of the HUD, or Find returns null.
		var slider = Child<Slider>(hud.transform.Find(panel).gameObject, name);
		slider.minValue = min;
		slider.maxValue = max;
		// The new value is ignored; the setter reads it from the slider itself.
		slider.onValueChanged.AddListener(v => setter(slider));
	}

	static void EndGameScene()
	{
		var bike = Root("EndBike", typeof(BikeBuilder));
		var end = Root("EndGame", typeof(EndGameManager)).GetComponent<EndGameManager>();
		end.bikeController = bike.GetComponent<BikeBuilder>();
		// The panels are placed under the EndGame object itself.
		end.panelParent = end.transform;
		end.btnNextPanel = Btn(end.gameObject, "btnNextPanel", end.NextPanel, "lbl_next");
		end.btnMainMenu = Btn(end.gameObject, "btnMainMenu", end.GoToMainMenu, "lbl_main_menu");
		var lvlUp = Root("LvlUp", typeof(LvlUpHandler));
		LvlUpLayout(lvlUp);
		var arenaUp = Root("ArenaUp", typeof(ArenaUpHandler));
		var stage = Root("CrateStage", typeof(CrateStageHandler));
		CrateStage(stage);
		// The layouts run after every root exists and before Wire.
		EndGameLayout(end);
		ArenaUpLayout(end, arenaUp.GetComponent<ArenaUpHandler>());
		Wire(bike, end.gameObject, lvlUp, arenaUp, stage);
	}

	static partial void EndGameLayout(EndGameManager end);
	static partial void ArenaUpLayout(EndGameManager end, ArenaUpHandler arenaUp);
}
