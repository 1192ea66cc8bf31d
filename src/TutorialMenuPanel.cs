/*
 * A step that can move the player to the main menu and passes to the base check once menu
 * navigation reaches targetNavPos. If changeScene is set and the current scene's name lacks
 * MainMenu, starting the step fades into MainMenu through TutorialManager.ChangeScene. In that
 * case the mask is shown only after that scene is loaded and active; otherwise the mask appears at
 * once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class TutorialMenuPanel : Tutorial
{
    public navPosition targetNavPos;
    public bool changeScene;
    public GameObject mask;

    private void Start()
    {
        onTutorialStart += () => {
            if (changeScene && !SceneManager.GetActiveScene().name.Contains("MainMenu"))
            {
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
                        if (mask)
                        {
                            mask.SetActive(true);
                        }
                    }
                ));
            }
            else
            {
                if (mask)
                {
                    mask.SetActive(true);
                }
            }
        };
        onTutorialEnd += () => {
            if (mask)
            {
                mask.SetActive(false);
            }
        };
    }

    public override void Check()
    {
        // Polled every frame, so the step stays open until the navigation position equals
        // targetNavPos.
        if (MenuNavigationManager.Instance && NavigationController.Instance.getPosition() == targetNavPos)
        {
            base.Check();
        }
    }
}
