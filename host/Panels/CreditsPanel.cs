// The credits panel (opened from the settings): a way back.
using UnityEngine;
using static Build;

public static partial class Scenes
{
	static partial void CreditsPanel(GameObject panel)
	{
		Btn(panel, "btnBack", () => MenuNavigationManager.Instance.Back());
	}
}
