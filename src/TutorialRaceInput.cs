/*
 * Pauses time, shows a mask and enables one named control, then, in a Core scene, waits until that
 * input reaches inputTarget, or leaves it when notTarget is set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialRaceInput : Tutorial
{
    public GameObject mask;
    public Text panelText;
    public string inputName;
    public float inputTarget;
    public bool notTarget;
    public string localizedText;

    private void Start()
    {
        onTutorialStart += () => {
            Time.timeScale = 0;
            mask.SetActive(true);
            ButtonsController.singleton.SetControl(inputName, true);
            if(localizedText != string.Empty)
            {
                panelText.text = LocalizedString.GetText(localizedText);
            }
        };
        onTutorialEnd += () => {
            Time.timeScale = 1;
            mask.SetActive(false);
        };
    }

    public override void Check()
    {
        if (SceneManager.GetActiveScene().name.Contains("Core"))
        {
            // The comparison is exact for floats: with inputTarget 1 and notTarget off, the check
            // passes only when the input reads exactly 1.
            if ((!notTarget && ButtonsController.GetInput(inputName) == inputTarget) || (notTarget && ButtonsController.GetInput(inputName) != inputTarget))
            {
                base.Check();
            }
        }
    }
}
