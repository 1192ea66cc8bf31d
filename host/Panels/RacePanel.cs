// The career panel: four side-race buttons, the main event and its ladder. And the track-test panel: the list of
// tracks found in Resources.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void RacePanel(GameObject panel)
	{
		var career = panel.GetComponent<CareerMenuHandler>();
		for (int i = 0; i < 4; i++)
		{
			career.eventRaceBtnList.Add(Child(panel, "btnRace" + (i + 1), typeof(Button), typeof(RaceButton)).GetComponent<RaceButton>());
			var anim = Child(panel, "raceSwap" + (i + 1));
			anim.SetActive(false);
			career.eventRaceBtnListAnim.Add(anim);
		}
		career.btnMainEventRace = Btn(panel, "btnMainEvent", career.MainEventButtonClick, "lbl_main_event");
		career.gridMainEvents = Child<GridLayoutGroup>(panel, "ladder");
	}

	static partial void TestRacePanel(GameObject panel)
	{
		var tracks = panel.GetComponent<RaceMenuHandler>();
		tracks.contentHolder = Child(panel, "tracks", typeof(VerticalLayoutGroup)).GetComponent<RectTransform>();
		tracks.btnStop = Btn(panel, "btnStop", tracks.StopLoad);
	}
}
