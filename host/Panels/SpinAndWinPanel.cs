// The spin-and-win panel: the wheel keeps a background (child 0) and a prize slot template (child 1, an image and
// a text); the info list keeps one row template (an image and a text).
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void SpinAndWinPanel(GameObject panel)
	{
		var manager = panel.GetComponent<SpinAndWinManager>();
		manager.spinWheel = Child<SpinWheel>(panel, "spinWheel");
		Child<Image>(manager.spinWheel.gameObject, "wheelBackground");
		var slot = Child(manager.spinWheel.gameObject, "prize");
		Child<Image>(slot, "icon");
		Child<Text>(slot, "text");
		var info = Child(panel, "pnlInfo");
		info.SetActive(false);
		manager.Set("pnlInfo", info);
		var holder = Child(info, "holderPrizesInfo");
		manager.Set("holderPrizesInfo", holder.transform);
		var row = Child(holder, "row");
		Child<Image>(row, "icon");
		Child<Text>(row, "text");
		manager.btnSpin = Btn(panel, "btnSpin", manager.BtnSpin);
		manager.btnWin = Btn(panel, "btnWin", manager.BtnWin);
		manager.btnClose = Btn(panel, "btnClose", manager.BtnPanelClose);
		manager.Set("btnInfo", Btn(panel, "btnInfo", manager.BtnInfoOpen));
		Btn(info, "btnInfoClose", manager.BtnInfoClose);
	}
}
