// The bundle-pack panel: the offer shown (title, reward tiles, buy button with the price), the previous and next
// buttons (their listeners are added by the handler) and a close button. Beside it, the bought-bundle panel that
// opens over the menu once a pack is paid for: the same offer (already bought, so no buy button) and its open button.
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void BundlePackPanel(GameObject panel)
	{
		var handler = panel.GetComponent<BundlePackHandler>();
		handler.Set("panel", panel);
		handler.Set("btnPrev", Btn(panel, "btnPrev"));
		handler.Set("btnNext", Btn(panel, "btnNext"));
		handler.Set("bundlePackGUI", BundleContainer(panel, "bundlePackGUI"));
		Btn(panel, "btnClose", handler.Close);

		var bought = Root("BundlePackBought", typeof(BundlePackBoughtPanel)).GetComponent<BundlePackBoughtPanel>();
		bought.bundleGUI = BundleContainer(bought.gameObject, "bundleGUI");
		bought.bundleGUI.btnBuy.gameObject.SetActive(false);
		bought.btnOpen = Btn(bought.gameObject, "btnOpenBundle");
		Wire(bought.gameObject);
	}

	/// <summary>One offer on show: its title, the tiles of its rewards and its buy button with the price on it.</summary>
	static BundlePackContainer BundleContainer(GameObject parent, string name)
	{
		var container = Child<BundlePackContainer>(parent, name);
		container.title = Child<Text>(container.gameObject, "title");
		container.itemContainer = Child(container.gameObject, "items");
		container.btnBuy = Btn(container.gameObject, "btnBuyBundle");
		container.btnBuyText = Child<Text>(container.btnBuy.gameObject, "price");
		return container;
	}
}
