// The spin-and-win panel: the wheel keeps a background (child 0) and a prize slot template (child 1, an image and
// a text) and turns along an ease-in-out curve; the info list keeps one row template (an image and a text). The win
// button is saved hidden: it shows when the wheel stops.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Build;

public static partial class Scenes
{
	static partial void SpinAndWinPanel(GameObject panel)
	{
		var manager = panel.GetComponent<SpinAndWinManager>();
		manager.spinWheel = Child<SpinWheel>(panel, "spinWheel");
		manager.spinWheel.Set("animationCurves", new List<AnimationCurve> { AnimationCurve.EaseInOut(0, 0, 1, 1) });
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
		manager.Set("pnlInfoTitle", Child<UITextLocalized>(info, "title")).Set("pnlInfoText", Child<UITextLocalized>(info, "text"));
		manager.btnSpin = Btn(panel, "btnSpin", manager.BtnSpin, "lbl_spinandwin_spin");
		manager.btnSpinText = manager.btnSpin.GetComponentInChildren<UITextLocalized>();
		manager.btnWin = Btn(panel, "btnWin", manager.BtnWin, "lbl_spinandwin_win");
		manager.btnWinText = manager.btnWin.GetComponentInChildren<UITextLocalized>();
		manager.btnWin.gameObject.SetActive(false);
		manager.btnClose = Btn(panel, "btnClose", manager.BtnPanelClose);
		manager.Set("btnInfo", Btn(panel, "btnInfo", manager.BtnInfoOpen));
		Btn(info, "btnInfoClose", manager.BtnInfoClose);
	}
}
