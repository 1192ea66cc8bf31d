// The garage (personalizzazione): GuiPanelScale calls the handler's ScaleOn when the panel opens; three tabs (rider,
// bike, official), each a CustomizationPanel with one category button per card slot (a badge bubble each) and a grid
// the card tiles fill; the stat rows in the order RefreshStats reads them (spd acc hnd grp frc rfx); save and reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void GaragePanel(GameObject panel)
	{
		var handler = panel.GetComponent<CustomizationPanelHandler>();
		panel.AddComponent<GuiPanelScale>().Set("guiPanel", panel.transform).Set("guiPanelScript", handler);
		handler.riderPanel = GarageTab(panel, "Rider", handler.GotoRider, out handler.riderBtn, BikeBuilder.Show.Rider, "he", "go", "st", "bt");
		handler.bikePanel = GarageTab(panel, "Bike", handler.GotoBike, out handler.bikeBtn, BikeBuilder.Show.Bike, "ch", "ex", "hb", "hg", "se", "su");
		handler.officialPanel = GarageTab(panel, "Official", handler.GotoOfficial, out handler.officialBtn, BikeBuilder.Show.BOTH, "or");
		var statType = typeof(CustomizationPanelHandler).GetNestedType("StatGUI", BindingFlags.NonPublic);
		var stats = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(statType));
		foreach (var id in new[] { "spd", "acc", "hnd", "grp", "frc", "rfx" })
		{
			var row = Child(panel, "stat_" + id);
			var up = Child(row, "StatsUP");
			var down = Child(row, "StatsDOWN");
			up.SetActive(false);
			down.SetActive(false);
			var type = Child<UITextLocalized>(row, "type");
			type.loc_Text = "lbl_stat_" + id;
			stats.Add(Activator.CreateInstance(statType).Set("statId", id).Set("label", Child<Text>(row, "level")).Set("background", row.AddComponent<Image>())
				.Set("StatsUP", up).Set("StatsDOWN", down).Set("typeLabel", type).Set("levelLabel", Child<Text>(row, "levelLabel")));
		}
		handler.Set("statGUIs", stats);
		Btn(panel, "btnSave", handler.CustomizationSave);
		Btn(panel, "btnReset", handler.CustomizationReset);
	}

	/// <summary>A tab button (its image and upgrade badge) and its panel with one category button per slot.</summary>
	static CustomizationPanel GarageTab(GameObject panel, string name, UnityAction onClick, out Image tabImage, BikeBuilder.Show show, params string[] slots)
	{
		var tabButton = Btn(panel, "btn" + name, onClick);
		tabImage = tabButton.gameObject.AddComponent<Image>();
		var tab = Child<CustomizationPanel>(panel, name.ToLower() + "Panel");
		tab.bikeBuilderPreview = show;
		tab.badge = Child<Text>(Child(tabButton.gameObject, "badge"), "count");
		tab.categories = new CustomizationPanel.Category[slots.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			int n = i;
			var category = Btn(tab.gameObject, "type_" + slots[i], () => tab.TypeClick(n));
			tab.categories[i] = new CustomizationPanel.Category { id = slots[i], selector = category.gameObject.AddComponent<Image>(),
				badge = Child<Text>(Child(category.gameObject, "badge"), "count") };
		}
		return tab;
	}
}
