// The upgrade panel: one row for each of speed, acceleration, handling and grip (BtnInfo: a button, its title, icon,
// level, bar and quantity), each filled with the equipped card of that stat.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void UpgradePanel(GameObject panel)
	{
		var handler = panel.GetComponent<UpgradePanelHandler>();
		var rowType = typeof(UpgradePanelHandler).GetNestedType("BtnInfo", BindingFlags.NonPublic);
		foreach (var stat in new[] { "Spd", "Acc", "Hnd", "Grp" })
		{
			var button = Btn(panel, "btn" + stat);
			var bar = Child<Image>(button.gameObject, "bar");
			bar.type = Image.Type.Filled;
			handler.Set("btn" + stat, Activator.CreateInstance(rowType).Set("button", button).Set("title", Child<UITextLocalized>(button.gameObject, "title"))
				.Set("icon", Child<Image>(button.gameObject, "icon")).Set("lvl", Child<Text>(button.gameObject, "lvl")).Set("bar", bar)
				.Set("quantity", Child<Text>(button.gameObject, "quantity")));
		}
	}
}
