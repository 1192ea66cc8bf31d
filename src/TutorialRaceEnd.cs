using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialRaceEnd : Tutorial
{
    public bool waitEndRace = true;
    public bool playerMustWin = true;
    public bool forceMainMenu = false;
    private bool goingToMainMenu;

    private void Start()
    {
        onTutorialStart += () => {
            if (!waitEndRace)
            {
                GoToMainMenu();
            }
        };
    }

    public override void Check()
    {
        // A lost race sends the tutorial back to the nearest race-load step to replay it. With no
        // race loaded there is no race state to read.
        if (RaceHub.Hub && RaceHub.RaceState == RaceState.End && playerMustWin && !RaceHub.PlayerWin)
        {
            Debug.Log("[TUTORIAL RACE END] Player didn's win the race, he will have to play it again and win it.");
            TutorialManager.Instance.SetNextTutorial(TutorialManager.Instance.GetPreviuousRaceLoad());
        }
        else if (!RaceHub.Hub || RaceHub.RaceState == RaceState.End)
        {
            if (forceMainMenu)
            {
                GoToMainMenu();
            }
            else
            {
                base.Check();
            }
        }
    }

    private void GoToMainMenu()
    {
        // In the main menu the step is done at once. Otherwise the menu is loaded once, and the base
        // check runs once the menu scene is loaded and active.
        if (goingToMainMenu)
        {
            return;
        }
        if (!SceneManager.GetActiveScene().name.Contains("MainMenu"))
        {
            goingToMainMenu = true;
            StartCoroutine(TutorialManager.Instance.ChangeScene(
                "MainMenu",
                () => {
                    //beforeSceneLoad
                },
                () => {
                    SceneManager.LoadScene("MainMenu");
                },
                () => {
                    //afterSceneLoad
                    goingToMainMenu = false;
                    base.Check();
                }
            ));
        }
        else
        {
            base.Check();
        }
    }
}
