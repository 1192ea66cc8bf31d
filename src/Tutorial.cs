using System;
using UnityEngine;

/// <summary>
/// One tutorial step. TutorialManager starts it (OnTutorialStart), calls Check every frame while it is the current
/// step, and ends it (OnTutorialEnd). A step calls base.Check() once what it waits for has happened, which completes it.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public int order;
	public bool skipOnLoad;
	public bool checkpoint;

	protected bool isCurrent;
	protected Action onTutorialStart;
	protected Action onTutorialEnd;

	public virtual void Check()
	{
		if (isCurrent)
		{
			TutorialManager.Instance.CompletedTutorialStep();
		}
	}

	public void OnTutorialStart()
	{
		isCurrent = true;
		if (onTutorialStart != null)
		{
			onTutorialStart();
		}
	}

	public void OnTutorialEnd()
	{
		isCurrent = false;
		if (onTutorialEnd != null)
		{
			onTutorialEnd();
		}
	}
}
