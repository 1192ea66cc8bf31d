// The tutorial: its manager and steps sit on the persistent canvas of the Start scene, so the step running and its
// scene changes live through the menu, the race loading, the race and the results. The steps in their order, each with
// the overlay it shows while it waits: the menu part (welcome, a crate from the shop, a tap to race; each a point to
// come back to), the race (throttle, a lean before the kicker, a pause, a won finish) and the way back to the menu.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void TutorialSteps(GameObject tutorial)
	{
		var fade = Child<Image>(tutorial, "loadingImage");
		fade.gameObject.SetActive(false);
		tutorial.GetComponent<TutorialManager>().loadingImages = new[] { fade };

		var welcome = Step<TutorialPanel>(tutorial, "welcome", true);
		welcome.panel = Panel(welcome.gameObject, "panel", false);
		welcome.panelText = Child<Text>(welcome.panel, "text");
		welcome.button = Btn(welcome.panel, "btnTutorialNext", null, "lbl_next");
		welcome.localizedText = "lbl_tutorial_welcome";

		var crate = Step<TutorialOnEvent>(tutorial, "crate", true);
		crate.className = "CrateStageHandler";
		crate.eventName = "OnEventPanelClose";
		crate.mask = Mask(crate, "lbl_tutorial_crate");

		var tap = Step<TutorialMaskClick>(tutorial, "tapToRace", true);
		tap.mask = Mask(tap, "lbl_tutorial_race");
		Btn(tap.mask, "maskCover");

		var race = Step<TutorialRaceLoad>(tutorial, "race", true);
		race.raceID = "1";
		race.hideControls = true;

		RaceInput(tutorial, "throttle", BikeController.inputAcc, 1, false, "lbl_tutorial_throttle");
		Step<TutorialRaceXCoord>(tutorial, "beforeKicker", false).xCoord = 20;
		RaceInput(tutorial, "lean", BikeController.inputRot, 0, true, "lbl_tutorial_lean");
		Step<TutorialTimed>(tutorial, "ride", false).stepDuration = 2;
		Step<TutorialRaceEnd>(tutorial, "finish", false);
		var menu = Step<TutorialMenuPanel>(tutorial, "backToMenu", false);
		menu.targetNavPos = navPosition.main;
		menu.mask = Mask(menu, "lbl_tutorial_menu");
	}

	/// <summary>The next step in order; a checkpoint is where a player who left comes back.</summary>
	static T Step<T>(GameObject tutorial, string name, bool checkpoint) where T : Tutorial
	{
		var steps = tutorial.GetComponent<TutorialManager>().tutorials;
		var step = Child<T>(tutorial, name);
		step.order = steps.Count;
		step.checkpoint = checkpoint;
		steps.Add(step);
		return step;
	}

	/// <summary>The overlay a step shows while it waits, with its hint.</summary>
	static GameObject Mask(Tutorial step, string hint)
	{
		var mask = Panel(step.gameObject, "mask", false);
		Child<UITextLocalized>(mask, "hint").loc_Text = hint;
		return mask;
	}

	/// <summary>A race pause that shows one control and goes on when it is pressed (or, notTarget, moved off the value).</summary>
	static void RaceInput(GameObject tutorial, string name, string input, float target, bool notTarget, string text)
	{
		var step = Step<TutorialRaceInput>(tutorial, name, false);
		step.mask = Panel(step.gameObject, "mask", false);
		step.panelText = Child<Text>(step.mask, "text");
		step.inputName = input;
		step.inputTarget = target;
		step.notTarget = notTarget;
		step.localizedText = text;
	}
}
