/*
 * Shows a promotion popup when the player moves to a new arena. Up fills the old and new arena
 * images, lines the base UI up with the sticker's back rect, switches the listed objects and
 * animation on, and queues a callback. When the sticker drag ends, the animation stops and Close
 * runs 1.5 seconds later by name through Invoke; Close hides the objects, then fires and clears
 * the queued callbacks. Awake registers the single static instance and starts closed.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;

public class ArenaUpHandler : MonoBehaviour
{
    public static ArenaUpHandler Instance;
    public CurlEf sticker;
    public RectTransform baseUi;

    public Image imgArenaNew;
    public Image imgArenaOldFront;
    public Image imgArenaOldBack;
    public Action callbackClose;

    public GameObject animation;
    public List<GameObject> objectToActive;
	
    public static bool Active
    {
        // True only while an instance exists and its first child object is active.
        get { return Instance && Instance.transform.GetChild(0).gameObject.activeSelf; }
    }
	
    private void Awake()
    {
        Instance = this;
        Close();
    }

	public static void Up(Sprite imgOld, Sprite imgNew, Action callbackClose)
	{
		// Needs Awake to have run, since Instance is used here without a check.
		Instance.m_Up(imgOld, imgNew, callbackClose);
	}
	
	private void m_Up(Sprite imgOld, Sprite imgNew, Action callbackClose)
    {
        sticker.InitRects();
        // Assigned, not added, so repeated promotions leave one handler on the sticker.
        sticker.endDrag = () =>
        {
            animation.SetActive(false);
            Invoke("Close", 1.5f);
        };

        baseUi.sizeDelta = sticker.back.sizeDelta;
        baseUi.position = sticker.back.position;
        baseUi.eulerAngles = sticker.back.eulerAngles;

        imgArenaNew.sprite = imgNew;
        imgArenaOldFront.sprite = imgArenaOldBack.sprite = imgOld;

        Open();
        // Added after Open, and cleared by Close once invoked, so each promotion's callback runs
        // one time.
        this.callbackClose += callbackClose;
    }

    public void Open()
    {
        for (int i = 0; i < objectToActive.Count; i++)
            objectToActive[i].SetActive(true);
        animation.SetActive(true);
    }

    public void Close()
    {
        for (int i = 0; i < objectToActive.Count; i++)
            objectToActive[i].SetActive(false);
        transform.localScale = Vector3.one;

        if (callbackClose != null)
            callbackClose.Invoke();
        callbackClose = null;
    }
}
