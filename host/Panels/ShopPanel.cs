// The shop panel: a tab button per section (crates, coins, gems, cards) and a scroll view whose content holds, top
// to bottom, the bundle offers, then each section below its target (the point the tab scrolls to) with the list
// the section fills with rows. Each row's buy button calls its handler, as the row prefab is wired.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void ShopPanel(GameObject panel)
	{
		var shop = panel.GetComponent<ShopHandler>();
		shop.background = Child(panel, "background");
		shop.crateBtn = Btn(panel, "btnCrates", shop.CrateClick).gameObject.AddComponent<Image>();
		shop.softBtn = Btn(panel, "btnCoins", shop.SoftClick, "C1").gameObject.AddComponent<Image>();
		shop.hardBtn = Btn(panel, "btnGems", shop.HardClick, "C2").gameObject.AddComponent<Image>();
		shop.cardsBtn = Btn(panel, "btnCards", shop.CardsClick).gameObject.AddComponent<Image>();
		Btn(panel, "btnBack", () => MenuNavigationManager.Instance.Back());
		shop.scrollRect = Child<ScrollRect>(panel, "scrollRect");
		var content = Child(shop.scrollRect.gameObject, "content");
		shop.contentPanel = (RectTransform)content.transform;
		shop.bundlesTitle = Child(content, "bundlesTitle");
		shop.bundlesSection = Child(content, "bundlesSection");
		shop.bundleContainer = BundleContainer(shop.bundlesSection, "bundleContainer");
		// Sections 600 units apart, so a tab moves the content by its section's depth.
		shop.chestTarghet = Section(content, "crates", -600, typeof(CrateShopPanel), "currencyParent");
		shop.coinTarghet = Section(content, "coins", -1200, typeof(SoftCurrencyShopPanel), "currencyParent");
		shop.gemsTarghet = Section(content, "gems", -1800, typeof(HardCurrencyShopPanelHandler), "CurrencyParent");
		shop.cardsTarghet = Section(content, "cards", -2400, typeof(CardShopPanel), "parentHolder");
		shop.cardShopPanel = content.GetComponentInChildren<CardShopPanel>(true);
	}

	/// <summary>A section: its target at this depth and, below it, its list panel with the parent of its rows.</summary>
	static RectTransform Section(GameObject content, string name, float y, Type list, string parentField)
	{
		var target = (RectTransform)Child(content, name + "Target").transform;
		target.anchoredPosition = new Vector2(0, y);
		var section = Child(content, name + "Shop", list);
		section.GetComponent(list).Set(parentField, Child(section, "rows").transform);
		return target;
	}

	/// <summary>A shop row prefab: the handler and its buy button, wired to the handler's buy method (a gem row's handler
	/// wires its own button).</summary>
	static GameObject ShopRow<T>(string button, Func<T, UnityAction> buy = null) where T : Component
	{
		var row = Root(typeof(T).Name, typeof(T));
		var b = Btn(row, button, buy?.Invoke(row.GetComponent<T>()));
		if (row.GetComponent<T>() is CurrencyButtonHandler gems) gems.button = b;
		return row;
	}
}
