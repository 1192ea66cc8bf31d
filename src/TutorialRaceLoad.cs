/*
 * Starting the step loads race raceID as a single game behind the loading panel, and the check
 * passes once a scene named Core is active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialRaceLoad : Tutorial
{
    public string raceID;
    public bool hideControls;

    private void Start()
    {
        onTutorialStart += () => {
            StartCoroutine(LoadRace(raceID));
        };
    }

    public override void Check()
    {
        if (SceneManager.GetActiveScene().name.Contains("Core"))
        {
            base.Check();
        }
    }

    private IEnumerator LoadRace(string raceID)
    {
        // A time of 0 makes the panel opaque at once with no fade; once the active scene is no
        // longer SceneLoading, the panel fades out over the default one second.
        TutorialManager.Instance.StartCoroutine(TutorialManager.Instance.SetLoadPanel(true, 0));
        while (TutorialManager.Instance.settingLoadPanel)
        {
            yield return null;
        }
        RaceHub.LoadRace(raceID, GameType.Single);
        while (SceneManager.GetActiveScene().name.Contains("SceneLoading"))
        {
            yield return null;
        }

        TutorialManager.Instance.StartCoroutine(TutorialManager.Instance.SetLoadPanel(false));
    }
}
