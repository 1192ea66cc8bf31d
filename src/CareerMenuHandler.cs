/*
 * Builds the career screen each time it is enabled. It shows a column of main-event shields
 * tracking progress, the current main event with its unlock state and rider, and a row of
 * side-race buttons whose race ids are kept in PlayerPrefs per slot. OnEnable reads the last saved
 * main-event id and draws the main event at once. It then queues the side-race steps and the save
 * of the current main-event id, which RunInitQueue runs in order. A slot gets a new random race
 * when its saved id carries a '#' won mark or when the main event changed since the last visit,
 * and ReplaceBtn animates the swap.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using AssetBundles;
using Firebase.Analytics;

public class CareerMenuHandler : MonoBehaviour
{
    // Player prefs save path
    public const string careerRacesKey = "careerRaces";
    public const string careerRaceLastKey = "careerRaceLast";
    public const string careerMainKey = "careerMain";
    /// <summary>
    /// The side-race slot being played (set by RaceButton); -1 for the main event, which has no slot.
    /// </summary>
    public static int playingRaceIndex;
    // objects references
    public GameObject background;
    [Header("RACE EVENT")]
    public List<RaceButton> eventRaceBtnList = new List<RaceButton>();

    public List<GameObject> eventRaceBtnListAnim = new List<GameObject>();

    // main event
    [Header("MAIN EVENT")]
    public Image imgMainEventRace;
    public Button btnMainEventRace;
    public Text mainName;
    public Text mainInfo;
    public GameObject infoMainEvent;
    public BikeBuilder bikeMainEvent;
    private RaceList careerMainRace;
    /// <summary>
    /// Main-event id saved on the previous visit; OnEnable reads it and the side-race step compares
    /// it with the current id to decide whether every slot is redrawn.
    /// </summary>
    public static string careerMainLast = string.Empty;


    //progression
    [Header("PROGRESSION")]
    public GameObject RaceMainPrefab;
    public GridLayoutGroup gridMainEvents;
    public List<MainEventUIHandler> mainUIList;

    public GameObject sfxMain;
    // private vars

    private RaceList[] careerRaces = new RaceList[4];
    /// <summary>
    /// Deferred setup steps that RunInitQueue runs in order; OnEnable fills it and starts the run.
    /// </summary>
    Queue<Action> queueInit = new Queue<Action>();
    float queueAnimationTime = 0f;

    void OnEnable()
    {
        background.SetActive(true);

        // main race has been proggressed, race maintitle saved, new data comes and will be saved after new set to event button
        careerMainLast = PlayerPrefs.GetString(careerMainKey, string.Empty);

        // main career data based on current player's main races won
        MainEventCareerData careerMainData = MainEventCareerData.objectList[PlayerData.MainCareerRacesWon.ToString()];

        SetMainEvent(careerMainData);

        SetCareerEvents(careerMainData);

        // set main event next then final
        queueInit.Enqueue(() => PlayerPrefs.SetString(careerMainKey, careerMainData.id));

        StartCoroutine(RunInitQueue(queueInit));

        MainMenuHandler.instance.careerCamera.SetActive(true);
    }

    void OnDisable()
    {
        // Unity's overloaded null check also treats a destroyed camera as null, which lets this
        // run while the scene is being torn down.
        if (MainMenuHandler.instance.careerCamera != null && MainMenuHandler.instance.careerCamera.activeInHierarchy)
            MainMenuHandler.instance.careerCamera.SetActive(false);
    }

    IEnumerator RunInitQueue(Queue<Action> actions)
    {
        while (actions.Count > 0)
        {
            actions.Dequeue()();
            // Each step runs fully before this wait, so a step that makes queueAnimationTime
            // positive holds back all later steps until it drops to zero or below.
            while (queueAnimationTime > 0)
                yield return null;
        }
    }    

    void SetCareerEvents(MainEventCareerData careerMainData)
    {
        queueInit.Enqueue(() =>
        {
            // True only on the first visit after the main event changed; every slot is then forced
            // to a new race.
            if (careerMainLast != careerMainData.id)
            {
                Debug.Log($"[CAREER MENU HANDLER] Main race id changed from '{careerMainLast}' to '{careerMainData.id}'.");
                PlayerPrefs.SetString(careerMainKey, careerMainData.id);
            }

            // This first draw shows the races the slots held before replacement, since
            // GetCareerRaces returns the kept races and puts the replacements in the careerRaces
            // field.
            SetCareerButtons(GetCareerRaces(careerMainData, careerMainLast != careerMainData.id));
        });

        // Redraws from the careerRaces field, which now holds the replacement races.
        queueInit.Enqueue(() => SetCareerButtons(careerRaces));
    }

    RaceList[] GetCareerRaces(MainEventCareerData careerMainData, bool forceRefresh)
    {
        // may array race has been null
        careerRaces = new RaceList[careerRaces.Length];

        RaceList[] careerNew = new RaceList[careerRaces.Length];

        // Slots are indexed by button, so the button list may have at most as many entries as
        // careerRaces (four).
        for (int i = 0; i < eventRaceBtnList.Count; i++)
        {
            RaceList raceNew;

            var raceToSave = CareerRaceGet(i, careerMainData, out raceNew, forceRefresh);

            // The same race means nothing was replaced; otherwise the returned array keeps the old
            // race for the first draw and careerRaces takes the replacement.
            if (raceToSave == raceNew)
                careerRaces[i] = careerNew[i] = raceToSave;
            else
            {
                careerRaces[i] = raceNew;
                careerNew[i] = raceToSave;
            }
        }
        return careerNew;
    }

    IEnumerator ReplaceBtn(int index, RaceList newRace)
    {
        eventRaceBtnListAnim[index].gameObject.SetActive(true);

        yield return CoroutineOptimization.WaitSeconds02;

        careerRaces[index] = newRace;
        eventRaceBtnList[index].SetButton(careerRaces[index], GameType.Single, index);

        yield return CoroutineOptimization.WaitSeconds1;

        eventRaceBtnListAnim[index].gameObject.SetActive(false);
    }

    void SetCareerButtons(RaceList[] careerRaces)
    {
        for(int i = 0; i< eventRaceBtnList.Count; i++)
        {
            if (careerRaces[i] != null)
                eventRaceBtnList[i].SetButton(careerRaces[i], GameType.Single, i);
            else
                eventRaceBtnList[i].gameObject.SetActive(false);
        }
    }

    void CareerRacesSave(RaceList[] races)
    {
        for (int i = 0; i < races.Length; i++)
        {
            if (races[i] != null)
                PlayerPrefs.SetString(careerRacesKey + i, races[i] != null ? races[i].id : string.Empty);
        }
    }

    RaceList CareerRaceGet(int index, MainEventCareerData careerMainData, out RaceList raceNew, bool forceRefresh = false)
    {
        string careerRaceEntity = "career_race_" + index;

        string raceId = PlayerPrefs.GetString(careerRaceEntity, string.Empty);
        // A '#' in the stored id marks the slot's race as won and is stripped before the lookup,
        // so "17#" loads race 17 with isWon set.
        bool isWon = raceId.Contains("#");
        raceId = raceId.Replace("#", string.Empty);

        RaceList careerRace;

        // have data so build and load reutrn, otherwise get new race
        if (RaceList.objectList.ContainsKey(raceId))
        {
            careerRace = RaceList.objectList[raceId];
            Debug.Log($"[CAREER MENU HANDLER] Index {index} loaded race id {raceId}.");
        }
        else
        {
            careerRace = CareerRaceReplace(careerMainData, raceId);
            Debug.Log($"[CAREER MENU HANDLER] No race to load on id {index}, new race is id {careerRace.id}.");
        }

        // A won or forced slot draws another race that excludes its current id and the ids of the
        // other slots; only the plain new id is written, so the '#' mark is dropped.
        if (isWon || forceRefresh)
        {
            raceNew = CareerRaceReplace(careerMainData, raceId);

            StartCoroutine(ReplaceBtn(index, raceNew));
             
            if(isWon)
                Debug.Log($"[CAREER MENU HANDLER] Race {raceId} on index {index} is won, new race id {raceNew.id}.");
            else if(forceRefresh)
                Debug.Log($"[CAREER MENU HANDLER] Race {raceId} on index {index} was forced to refresh, new race id {raceNew.id}.");

            PlayerPrefs.SetString(careerRaceEntity, raceNew.id);
        }
        else
        {
            // Writing the kept id back also persists a race that was just drawn for a missing or
            // unknown slot.
            raceNew = careerRace;
            PlayerPrefs.SetString(careerRaceEntity, careerRace.id);
        }

        // Returns the race held before any replacement; the replacement goes out through raceNew.
        return careerRace;
    }

    RaceList CareerRaceReplace(MainEventCareerData careerMainData, string oldRaceId)
    {
        List<RaceList> raceCharacer = new List<RaceList>();
        foreach (RaceList race in RaceList.objectList.Values)
        {
            // Main-event races, races already in a slot and the race being replaced are never
            // offered.
            if (race.main_event || CareerHasRace(race, oldRaceId) || race.id == oldRaceId)
                continue;
            else if (race.difficulty >= careerMainData.dif_min && race.difficulty <= careerMainData.dif_max)
                raceCharacer.Add(race);
        }

        if (raceCharacer.Count > 0)
            return raceCharacer[UnityEngine.Random.Range(0, raceCharacer.Count)];
        else
            return RaceList.objectList["1"];
    }

    bool CareerHasRace(RaceList race, string oldRaceId)
    {
        // Checks each slot both in memory and in PlayerPrefs, with the '#' stripped, so a race
        // saved for a slot not yet processed still counts as taken.
        for (int i = 0; i < careerRaces.Length; i++)
        {
            if (careerRaces[i] != null)
            {
                if (careerRaces[i].id == race.id)
                    return true;
            }
            // Slots not drawn yet still hold their saved race.
            if (PlayerPrefs.GetString("career_race_" + i).Replace("#", string.Empty) == race.id)
                return true;
        }
        return false;
    }
    #region MAIN EVENT

    public void SetMainEvent(MainEventCareerData careerMainData)
    {
        gridMainEvents.transform.DestroyChilds();

        // closestIndex falls in step with i, so it always equals the index of the entry being
        // drawn.
        int closestIndex = MainEventCareerData.objectList.Count - 1;
        int PlayerIndex = PlayerData.MainCareerRacesWon;

        List<MainEventCareerData> list = new List<MainEventCareerData>();

        foreach (MainEventCareerData data in MainEventCareerData.objectList.Values)
        {
            list.Add(data);
        }

        // Entries are created from last to first. With 5 entries and 2 main wins, entries 0 and 1
        // get the _b sprite, entry 2 plays its animation, and entries 3 and 4 use the plain
        // sprite.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            MainEventCareerData data = list[i];

            GameObject raceUI = UtilClass.InstantiateAsChild(RaceMainPrefab, gridMainEvents.transform);

            if (closestIndex < PlayerIndex)
            {
                raceUI.GetComponent<MainEventUIHandler>().icon.sprite = Resources.Load<Sprite>("Img/Shild/" + data.icon + "_b");
            }
            else
            {
                raceUI.GetComponent<MainEventUIHandler>().icon.sprite = Resources.Load<Sprite>("Img/Shild/" + data.icon);
            }

            if(closestIndex == PlayerIndex)
                raceUI.GetComponent<MainEventUIHandler>().anim.Play();

            raceUI.GetComponent<MainEventUIHandler>().number.text = data.pos;

            closestIndex--;
        }

        // Kept for MainEventButtonClick, which relies on this having run first.
        careerMainRace = RaceList.objectList[careerMainData.race_id];

        mainName.text = careerMainData.champion;

        // main race is locked until current won achieved won of main event
        var wonRequired = careerMainData.wins - PlayerData.CurrentMainRaceWon;

        // Example: an event needing 3 wins with 1 current win shows the wins-needed text followed
        // by 2 and hides the start button.
        if (wonRequired > 0)
        {
            mainInfo.text = LocalizedString.GetText("lbl_wins_needed") + " " + wonRequired;

            btnMainEventRace.interactable = false;
            btnMainEventRace.gameObject.SetActive(false);
            infoMainEvent.SetActive(true);     
        }
        else
        {
            sfxMain.SetActive(true);
            btnMainEventRace.gameObject.SetActive(true);
            infoMainEvent.SetActive(false);
            btnMainEventRace.interactable = true;
        }

        // The rider starts from the default equipment, with the event's card equipped on top.
        Dictionary<string, string> bikeData = Card.EquipDefault();
        Card.EquipCard(ref bikeData, "or", careerMainData.card, true, false);
        bikeMainEvent.Init(bikeData);
        bikeMainEvent.SetAnimPose(BikeBuilder.Anim.MenuRider);
        bikeMainEvent.SetAnimPose(BikeBuilder.Anim.NoBike);
    }

    public void MainEventButtonClick()
    {
        Firebase.Analytics.Parameter[] param = {
            new Parameter(FirebaseAnalytics.ParameterLevelName, "main_event"),
            new Parameter("level_type", GameType.Single.ToString()),
            new Parameter(FirebaseAnalytics.ParameterLevel, careerMainRace.id)
        };
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, param);
        playingRaceIndex = -1;
        RaceHub.LoadRaceWithCheckLootbox(careerMainRace.id, GameType.Single);
    }
    #endregion


}
