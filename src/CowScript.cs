/*
 * Drives a cow's Animator through triggers while tracking the state locally, so each method fires
 * its trigger only from allowed states. Start gives a random facing, and half the cows begin
 * eating.
 */
using UnityEngine;

public class CowScript : MonoBehaviour
{
    private enum Anim
    {
        Idle,
        Walk,
        Run,
        Sit,
        Eat
    }

    private Animator anim;
    /// <summary>
    /// Mirrors the Animator state so that repeated calls do not refire triggers.
    /// </summary>
    private Anim currentAnim;

    void Start()
    {
        anim = GetComponent<Animator>();
        currentAnim = Anim.Idle;
        // Range(0, 100) yields 0–99, so 50–99, exactly half the values, start the cow eating.
        if (Random.Range(0, 100) > 49) Eat();
        gameObject.transform.rotation = Quaternion.Euler(0, Random.Range(0, 360), 0);
    }

    void Update()
    {
    }

    public void Idle()
    {
        if (currentAnim != Anim.Idle)
        {
            anim.SetTrigger("Idle");
            currentAnim = Anim.Idle;
        }
    }

    public void Walk()
    {
        if (currentAnim == Anim.Idle || currentAnim == Anim.Run)
        {
            anim.SetTrigger("Walk");
            currentAnim = Anim.Walk;
        }
    }

    public void Run()
    {
        if (currentAnim == Anim.Idle || currentAnim == Anim.Walk)
        {
            anim.SetTrigger("Run");
            currentAnim = Anim.Run;
        }
    }

    public void Eat()
    {
        if (currentAnim == Anim.Idle)
        {
            anim.SetTrigger("Eat");
            currentAnim = Anim.Eat;
        }
    }
}
