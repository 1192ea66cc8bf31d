/*
 * Passes to the base check after stepDuration seconds of scaled time since the step started, so
 * paused time stalls it.
 */
using UnityEngine;

public class TutorialTimed : Tutorial
{
    public float stepDuration;
    float timer;

    private void Start()
    {
        onTutorialStart += () => {
            timer = 0;
        };
    }

    public override void Check()
    {
        if (timer >= stepDuration)
        {
            base.Check();
        }
        else
        {
            timer += Time.deltaTime;
        }
    }
}
