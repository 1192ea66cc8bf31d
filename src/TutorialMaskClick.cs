/*
 * Passes to the base check on a mouse release that did not land on one of the mask's buttons; a
 * click on a mask button marks that release as being on the mask.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TutorialMaskClick : Tutorial
{
    public GameObject mask;
    private Button[] maskBtns;
    private bool pressingOnMask = true;

    private void Start()
    {
        maskBtns = mask.GetComponentsInChildren<Button>(true);
        for (int i = 0; i < maskBtns.Length; i++)
        {
            maskBtns[i].onClick.AddListener(() => { pressingOnMask = true; });
        }
        onTutorialStart += () => { if (mask) { mask.SetActive(true); } };
        onTutorialEnd += () => { if (mask) { mask.SetActive(false); } };
    }

    /// <summary>
    /// Every frame without a release clears the flag, so the flag only holds on a release frame if
    /// a mask button's click set it before Check ran.
    /// </summary>
    public override void Check()
    {
        if (!isCurrent)
        {
            return;
        }
        if (Input.GetMouseButtonUp(0))
        {
            if (!pressingOnMask)
            {
                base.Check();
            }
            else
            {
                pressingOnMask = false;
            }
        }
        else
        {
            pressingOnMask = false;
        }
    }
}
