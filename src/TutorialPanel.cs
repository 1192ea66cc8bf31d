/*
 * Shows a text panel whose button ends the step through TutorialManager.CompletedTutorialStep, and
 * can pause time while the panel is open.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPanel : Tutorial
{
    public GameObject panel;
    public Text panelText;
    public Button button;
    public string localizedText;
    public bool stopTime;

    private void Start()
    {
        onTutorialStart += () => {
            if (stopTime)
            {
                Time.timeScale = 0;
            }
            panel.SetActive(true);
            // Clearing the listeners first stops repeated starts from adding the completion
            // handler more than once.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(TutorialManager.Instance.CompletedTutorialStep);
            panelText.text = LocalizedString.GetText(localizedText);
        };
        onTutorialEnd += () => {
            // Resets the time scale to 1 even when stopTime was off.
            Time.timeScale = 1;
            panel.SetActive(false);
        };
    }

    public override void Check()
    {
    }
}
