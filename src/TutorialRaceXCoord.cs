/*
 * Passes to the base check once the player's bike is past xCoord on the x axis in a Core scene,
 * and sets time scale to 0 when the step ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialRaceXCoord : Tutorial
{
    public float xCoord;

    private void Start()
    {
        onTutorialEnd += () => { Time.timeScale = 0; };
    }

    public override void Check()
    {
        if (SceneManager.GetActiveScene().name.Contains("Core"))
        {
            if (BikeController.player.transform.position.x > xCoord)
            {
                base.Check();
            }
        }
    }
}
