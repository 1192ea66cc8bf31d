/*
 * Drives a rabbit Animator through named triggers. It tracks the last state so Idle fires only on
 * a change, and Run, Eat and Sit fire only when the rabbit is in Idle.
 */
using UnityEngine;

public class RabbitScript : MonoBehaviour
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
	/// Starts as Idle, the enum's default value, so a first Idle call sets no trigger.
	/// </summary>
	private Anim currentAnim;

	private void Start()
	{
		anim = GetComponent<Animator>();
	}

	private void Update()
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

	public void Run()
	{
		if (currentAnim == Anim.Idle)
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

	public void Sit()
	{
		if (currentAnim == Anim.Idle)
		{
			anim.SetTrigger("Sit");
			currentAnim = Anim.Sit;
		}
	}
}
