/*
 * Mirrors this object's enable state onto a panel's scale, one when enabled and zero when
 * disabled, and calls the panel script's ScaleOn or ScaleOff by name through Invoke with no delay.
 */
using UnityEngine;

public class GuiPanelScale : MonoBehaviour
{
	[SerializeField] Transform guiPanel;
	[SerializeField] MonoBehaviour guiPanelScript;

	private void OnEnable()
	{
		guiPanel.localScale = Vector3.one;
		guiPanelScript.Invoke("ScaleOn", 0);
	}

	private void OnDisable()
	{
		guiPanel.localScale = Vector3.zero;
		guiPanelScript.Invoke("ScaleOff", 0);
	}
}
