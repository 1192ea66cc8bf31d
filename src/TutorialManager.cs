/*
 * Runs an ordered list of tutorial steps as a singleton. Steps are sorted by their order and the
 * current step is polled every frame. When a step finishes, the next order number is saved to the
 * player statistic "tutorial" before the next step starts. On a cold start the saved number is
 * mapped back to a checkpoint step, so play resumes from that point. Scene changes run in
 * coroutines that fade a set of loading images in, run the load, wait for the scene and fade the
 * images out, and settingLoadPanel tells callers when a fade has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, or found in the scene the first time Instance is read; the getter logs an
    /// error and returns null when no manager exists.
    /// </summary>
    private static TutorialManager instance;
    public Image[] loadingImages;
    public List<Tutorial> tutorials = new List<Tutorial>();
    private Tutorial currentTutorial;
    public bool settingLoadPanel;
    public static TutorialManager Instance {
        get {
            if (instance == null)
            {
                instance = FindObjectOfType<TutorialManager>();
            }

            if (instance == null)
            {
                Debug.LogError("TutorialManager instance not found.");
            }

            return instance;
        }
    }

    /// <summary>
    /// True while steps remain: the list is not empty and the saved step number is below the step
    /// count, for example 3 saved with 5 steps.
    /// </summary>
    public static bool Tutorial
    {
        get
        {
            return Instance.tutorials.Count > 0 && PlayerData.GetStatPlayfab("tutorial") < Instance.tutorials.Count;
        }
    }

    public static bool TutorialActive
    {
        get
        {
            return Instance.currentTutorial != null;
        }
    }

    public static Tutorial TutorialStep
    {
        get
        {
            return Instance.currentTutorial;
        }
    }

    /// <summary>
    /// Each new manager replaces the stored instance, so the last one to wake is the one used.
    /// </summary>
    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Sorts by order, ascending, so list positions match step numbers when orders run from 0
        // without gaps; GetCheckpoint and GetPreviuousRaceLoad index the list directly and depend
        // on that.
        tutorials.Sort(delegate (Tutorial p1, Tutorial p2) { return p1.order.CompareTo(p2.order); });
    }

    private void Update()
    {
        // Polls only while a step is active; after the last step currentTutorial is null and
        // polling stops.
        if (currentTutorial)
        {
            currentTutorial.Check();
        }
    }

    public static void StartTutorial()
    {
        Debug.Log("[TUTORIAL] Start TUTORIAL from step: " + PlayerData.GetStatPlayfab("tutorial"));
        // A saved number at or past the step count means every step is done, so nothing starts.
        if (PlayerData.GetStatPlayfab("tutorial") >= Instance.tutorials.Count)
        {
            return;
        }

        Instance.SetNextTutorial(PlayerData.GetStatPlayfab("tutorial"));
    }

    /// <summary>
    /// The finished step's end callback runs first, then order+1 is stored and saved, and only then
    /// does the next step start; for example, finishing step 2 stores 3 and starts step 3.
    /// </summary>
    public void CompletedTutorialStep()
    {
        currentTutorial.OnTutorialEnd();
        Debug.Log("[TUTORIAL] step " + currentTutorial.order + " done.");
        PlayerData.SetStatistic("tutorial", currentTutorial.order + 1);
        PlayfabManager.SavePlayerStats();
        // currentTutorial is still set here, so SetNextTutorial goes straight to the next order
        // without a checkpoint lookup.
        SetNextTutorial(currentTutorial.order + 1);
    }

    public void SetNextTutorial(int currentOrder)
    {
        // Only a cold start, with no step active, rewinds to a checkpoint; moving from one step to
        // the next keeps the exact order asked for.
        if (!TutorialActive)
        {
            currentOrder = GetCheckpoint(currentOrder);
        }
        currentTutorial = GetTutorialByOrder(currentOrder);
        // An order with no matching step ends the run, and the null currentTutorial then makes
        // TutorialActive false.
        if (!currentTutorial)
        {
            CompletedAllTutorials();
            return;
        }
        Debug.Log("[TUTORIAL] Start step " + currentTutorial.order + ".");
        currentTutorial.OnTutorialStart();
    }

    public void CompletedAllTutorials()
    {
        Debug.Log("[TUTORIAL] END");
    }

    /// <summary>
    /// Searches by the order field, not by list position, and returns the first match.
    /// </summary>
    public Tutorial GetTutorialByOrder(int order)
    {
        for (int i = 0; i < tutorials.Count; i++)
        {
            if (tutorials[i].order == order)
            {
                return tutorials[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Steps flagged skipOnLoad push the resume point forward, no further than the last step. From
    /// there it walks back to the nearest checkpoint, or 0 if none. Example: saved 5, step 5
    /// skipOnLoad, checkpoint at 3 gives 3.
    /// </summary>
    private int GetCheckpoint(int currentOrder)
    {
        // Indexes the list by the order value, so currentOrder must be a valid position in it.
        if (currentOrder + 1 < tutorials.Count && tutorials[currentOrder].skipOnLoad)
        {
            return GetCheckpoint(currentOrder + 1);
        }
        for (int i = currentOrder; i >= 0; i--)
        {
            if (tutorials[i].checkpoint)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Does nothing in a scene whose name contains Core or for an index past the end of the list;
    /// otherwise it loads the race step that GetPreviuousRaceLoad finds.
    /// </summary>
    private bool LoadRace(int index)
    {
        if (SceneManager.GetActiveScene().name.Contains("Core") || index >= tutorials.Count)
        {
            return false;
        }

        Debug.Log("[TUTORIAL] Loading race for tutorial step " + index + "...");
        int raceIndex = GetPreviuousRaceLoad(index);
        // A result of 0 or -1 loads nothing and returns false.
        if (raceIndex > 0)
        {
            LoadRace(tutorials[raceIndex]);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Needs an active step, because it reads currentTutorial.order.
    /// </summary>
    public int GetPreviuousRaceLoad()
    {
        return GetPreviuousRaceLoad(currentTutorial.order);
    }

    /// <summary>
    /// Returns the nearest race-load step at or before index; -1 when there is none, or when a
    /// race-end step comes after it and before index.
    /// </summary>
    public int GetPreviuousRaceLoad(int index)
    {
        int currentIndex = -1;
        for (int i = index; i >= 0; i--)
        {
            if (tutorials[i] is TutorialRaceLoad)
            {
                currentIndex = i;
                break;
            }
        }
        // Starts one below index, so a race-end step at index itself does not cancel the result;
        // with a race load at 2 and a race end at 4, index 6 gives -1 but index 4 gives 2.
        for (int i = index - 1; i >= 0; i--)
        {
            if (tutorials[i] is TutorialRaceEnd && i > currentIndex)
            {
                currentIndex = -1;
            }
        }
        return currentIndex;
    }

    private void LoadRace(Tutorial tutorial)
    {
        // The step's own start is passed as the load action, because ChangeScene loads nothing
        // itself and only waits until a scene named Core is loaded; once that scene is active, the
        // step after this one starts.
        StartCoroutine(ChangeScene("Core", () => {
            SceneLoading.bypassClickToRace = true;
        }, () => {
            tutorial.OnTutorialStart();
        }, () => {
            Debug.Log("[TUTORIAL] Race loaded.");
            SetNextTutorial(tutorial.order+1);
        }));
    }

    /// <summary>
    /// Order matters: the panel has faded in before the load, the scene must be loaded before the
    /// panel fades out, and afterSceneLoad waits until the scene is also the active one.
    /// </summary>
    public IEnumerator ChangeScene(string sceneName, System.Action beforeSceneLoad, System.Action sceneLoad, System.Action afterSceneLoad)
    {
        StartCoroutine(SetLoadPanel(true));
        // StartCoroutine runs SetLoadPanel up to its first yield at once, so settingLoadPanel is
        // already true here and this loop waits out the whole fade.
        while (settingLoadPanel)
        {
            yield return null;
        }
        beforeSceneLoad();
        sceneLoad();
        while (!SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            yield return null;
        }
        StartCoroutine(SetLoadPanel(false));
        while (settingLoadPanel)
        {
            yield return null;
        }
        // Matches by substring, so any active scene whose name contains sceneName ends the wait.
        while (!SceneManager.GetActiveScene().name.Contains(sceneName))
        {
            yield return null;
        }
        afterSceneLoad();
    }

    public IEnumerator SetLoadPanel(bool open, float time = 1f)
    {
        settingLoadPanel = true;
        // The timer counts down from time, and alpha is computed before each decrement, so when
        // opening, the first frame is fully clear.
        float timer = time;
        // The first image is shown before fading in and hidden only after fading out; the fade ends
        // fully opaque or clear. With time 0 the loop is skipped, so the panel just appears.
        if (open)
        {
            loadingImages[0].gameObject.SetActive(true);
        }
        while (timer > 0)
        {
            for (int i = 0; i < loadingImages.Length; i++)
            {
                if (open)
                {
                    // When fading in, alpha is 1 - timer/time; with time 1 and 0.25 left on the
                    // timer, the images are at alpha 0.75.
                    loadingImages[i].color = new Color(loadingImages[i].color.r, loadingImages[i].color.g, loadingImages[i].color.b, 1 - (timer / time));
                }
                else
                {
                    loadingImages[i].color = new Color(loadingImages[i].color.r, loadingImages[i].color.g, loadingImages[i].color.b, timer / time);
                }
            }
            // Uses scaled delta time, so while Time.timeScale is 0 the timer never falls and the
            // fade never ends.
            timer -= Time.deltaTime;
            yield return null;
        }
        for (int i = 0; i < loadingImages.Length; i++)
        {
            loadingImages[i].color = new Color(loadingImages[i].color.r, loadingImages[i].color.g, loadingImages[i].color.b, open ? 1 : 0);
        }
        if (!open)
        {
            loadingImages[0].gameObject.SetActive(false);
        }
        settingLoadPanel = false;
    }
}
