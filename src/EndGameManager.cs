/*
 * Runs the post-race result screens. On start it records any new personal-best stats, fills the
 * result panel for the race type, and builds a queue of steps: game-type setup, rider pose, result
 * panel and records panel. NextPanel runs these one at a time as the player advances. The single
 * and arena setups call server cloud scripts that return XP, loot box, trophy and arena data, and
 * their callbacks append the reward and arena panels to the same queue. cloudScriptCalls counts
 * requests still pending, and NextPanel waits until it reaches zero before dequeuing, so no panel
 * runs before the server data it reads has arrived.
 */
using AssetBundles;
using Firebase.Analytics;
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene component whose Awake publishes itself as Instance; the static properties below read that
/// instance.
/// </summary>
public class EndGameManager : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so PanelActive must not be read before this component has woken.
	/// </summary>
	public static EndGameManager Instance;

	/// <summary>
	/// Opponent name, shown only by the one-on-one and trick-duel layouts.
	/// </summary>
	public static string oppName;

	/// <summary>
	/// When null in a single-player race, the opponent picture falls back to the helmet icon from
	/// oppEquip.
	/// </summary>
	public static Sprite oppImg;

	/// <summary>
	/// When non-empty, the sprite at this URL is loaded over whatever opponent picture was set
	/// first.
	/// </summary>
	public static string oppImgUrl;

	/// <summary>
	/// Equipment map that GetHelmetSprite uses to pick the helmet card icon.
	/// </summary>
	public static Dictionary<string, string> oppEquip;

	public BikeBuilder bikeController;

	public Transform panelParent;

	[Header("Panel End")]
	public GameObject pnlEndGame;

	public Text title;

	public Text textWin;

	public Text playerName;

	public Image playerImg;

	public Text playerText1;

	public Text playerText2;

	public Image playerIcon1;

	public Image playerIcon2;

	public Text opponentName;

	public Image opponentImg;

	public Text opponentText1;

	public Text opponentText2;

	public Image opponentIcon1;

	public Image opponentIcon2;

	public GameObject opponentRightInfo;

	public Sprite iconTime;

	public Sprite iconTrick;

	[Header("Panel Records")]
	public GameObject pnlRecords;

	public Text pnlRecordsText;

	public GameObject tuplaWheele;

	public GameObject tuplaFront;

	public GameObject tuplaBack;

	public Text tuplaWheeleText;

	public Text tuplaFrontText;

	public Text tuplaBackText;

	public GameObject tuplaWheeleBadge;

	public GameObject tuplaFrontBadge;

	public GameObject tuplaBackBadge;

	[Header("Panel Reward")]
	public GameObject pnlReward;

	public Text pnlRewardTitle;

	public UITextLocalized pnlRewardTextWin;

	public Text pnlRewTxt;

	public Text xpRewTxt;

	public Image pnlRewImage;

	public Image pnlXpBar;

	public GameObject crateReward;

	public Image crateRewardIcon;

	public Text nextLevelTxt;

	public Text nextPlayerLevel;

	public Image levelUpRewardLoot;

	public GameObject pnlTropies;

	public Text amountTropies;

	public GameObject doubleReward;

	[Header("Panel Arena")]
	public GameObject pnlArena;

	public Text titleArena;

	public Text textWinArena;

	public Text newArenaName;

	public Image oldArenaImg;

	public Image newArenaImg;

	[Header("Panels")]
	public GameObject pnlLvlUp;

	[Header("Buttons")]
	public Button btnMainMenu;

	public Button btnNextPanel;

	public GameObject btnLoading;

	[Header("SFX")]
	public GameObject VictorySFX;

	public GameObject LooseSFX;

	/// <summary>
	/// XP before this race, read from the cloud-script result; it sets the starting fill of the XP
	/// bar.
	/// </summary>
	private int xpOld;

	/// <summary>
	/// XP gained in this race, shown as "+ n" on the reward panel.
	/// </summary>
	private int xpWon;

	private CurrencyType rewCurType;

	/// <summary>
	/// Currency amount won; 0 hides the currency row and the double-reward offer.
	/// </summary>
	private int rewCur;

	private int rewToken;

	/// <summary>
	/// Loot box id from the server; "0" or empty means no crate is shown.
	/// </summary>
	private string idLootBox = "0";

	/// <summary>
	/// SmoothDamp velocity, kept between frames (and between nested FillXpBar runs) so the XP bar
	/// eases smoothly.
	/// </summary>
	private float xpBarVel;

	/// <summary>
	/// Number of cloud-script requests still pending. Each request adds one and both its success
	/// and error callbacks subtract one, so the queue can never stall on a failed call.
	/// </summary>
	private int cloudScriptCalls;

	/// <summary>
	/// Copy of the stored stats taken before SaveGameStats raises them, so GameStatsRecords can
	/// tell which values are new records.
	/// </summary>
	private Dictionary<string, int> gameStatsOld;

	/// <summary>
	/// Static, so it survives scene reloads; Init clears it so steps left from an earlier race
	/// never run.
	/// </summary>
	private static Queue<Action> actionQueue = new Queue<Action>();

	/// <summary>
	/// Static race countdowns until the next interstitial ad; they persist across scene loads for
	/// the whole session.
	/// </summary>
	public static int adCounterMulti = 0;

	public static int adCounterSingle = 0;

	/// <summary>
	/// True while any end-game panel is visible.
	/// </summary>
	public static bool PanelActive => Instance.pnlEndGame.activeSelf || Instance.pnlReward.activeSelf || Instance.pnlArena.activeSelf || Instance.pnlLvlUp.activeSelf;

	/// <summary>
	/// True while queued steps remain to be shown.
	/// </summary>
	public static bool ActionEnqued => actionQueue.Count > 0;

	private void Awake()
	{
		Instance = this;
	}

	private void Start()
	{
		Init();
	}

	private void Update()
	{
		// Shows the loading indicator whenever neither navigation button is visible, for example
		// while the screen waits on the server or on an animation.
		if (btnMainMenu.isActiveAndEnabled || btnNextPanel.isActiveAndEnabled)
		{
			btnLoading.SetActive(value: false);
		}
		else
		{
			btnLoading.SetActive(value: true);
		}
	}

	/// <summary>
	/// The order matters: stats are snapshotted before they are saved, and the queue is filled
	/// before the first NextPanel call starts it.
	/// </summary>
	private void Init()
	{
		actionQueue.Clear();
		// Takes a copy, not a reference, because SaveGameStats writes into PlayerData.StatsPlayfab
		// next.
		gameStatsOld = new Dictionary<string, int>(PlayerData.StatsPlayfab);
		SaveGameStats(BikeController.playerGameStats);
		btnMainMenu.gameObject.SetActive(value: false);
		string text = string.Empty;
		// Fills the result panel now, even though the panel opens later, once its queued step
		// runs.
		switch (RaceHub.Race.type)
		{
		default:
			Debug.LogError((object)("[END GAME MANAGER] TODO case RaceType: " + RaceHub.Race.type));
			break;
		case RaceType.NONE:
			Debug.LogError((object)"[END GAME MANAGER] ERROR RACETYPE NONE");
			break;
		case RaceType.TimeAttack:
			GuiTimeAttack();
			break;
		case RaceType.OneOnOne:
			GuiOneOnOne();
			break;
		case RaceType.Distance:
			GuiDistance();
			break;
		case RaceType.Endurance:
			GuiEndurance();
			break;
		case RaceType.Trick:
			GuiTrick();
			break;
		case RaceType.TrickDuel:
			GuiTrickDuel();
			break;
		}
		// Only Single and Arena enqueue a setup step; any other value logs an error and continues
		// with the steps that are left.
		switch (RaceHub.gameType)
		{
		default:
			Debug.LogError((object)("[END GAME MANAGER] TODO case GameType: " + RaceHub.gameType));
			break;
		case GameType.NONE:
			Debug.LogError((object)"[END GAME MANAGER] ERROR GAMETYPE NONE");
			break;
		case GameType.Single:
			actionQueue.Enqueue(SetupEndgameSingle);
			text = "single";
			DailyQuestRewardChecker.dailyQuests.IncrementRace("career");
			break;
		case GameType.Arena:
			actionQueue.Enqueue(SetupEndgameArena);
			text = "multiplayer";
			DailyQuestRewardChecker.dailyQuests.IncrementRace("arena");
			break;
		}
		// The resulting queue is setup, rider pose, end panel, then records. Reward and arena
		// panels are appended later by the cloud-script callbacks, so they come after records.
		actionQueue.Enqueue(RiderAnimWin);
		actionQueue.Enqueue(delegate
		{
			OpenPanel(pnlEndGame);
			BtnNextActive(active: true);
		});
		bikeController.Init(PlayerData.Instance.cardsEquip);
		bikeController.SetAnimPose(BikeBuilder.Anim.RiderAndBike);
		if (RaceHub.PlayerWin)
		{
			VictorySFX.SetActive(value: true);
			DailyQuestRewardChecker.dailyQuests.IncrementRace("win");
		}
		else
		{
			LooseSFX.SetActive(value: true);
		}
		actionQueue.Enqueue(GameStatsRecords);
		// Starts the chain. Setup sends its request and calls NextPanel. The pose step then
		// advances at once, and the chain stops at the end panel until the player presses Next.
		NextPanel();
		Parameter[] parameters = new Parameter[2]
		{
			new Parameter(FirebaseAnalytics.ParameterLevelName, text + "_" + RaceHub.raceId),
			new Parameter(FirebaseAnalytics.ParameterSuccess, RaceHub.PlayerWin.ToString())
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelEnd, parameters);
		// The push-notification prompt appears once per install, tracked by the "pushAsk" flag,
		// and never during the tutorial.
		if (PlayerPrefs.GetInt("pushAsk", 0) == 0 && !TutorialManager.Tutorial)
		{
			PushPopUpManager.Instance.showPushMessage();
			PlayerPrefs.SetInt("pushAsk", 1);
		}
	}

	public void NextPanel()
	{
		// An empty queue does nothing; the main-menu button, enabled by BtnNextActive, is then the
		// only way out.
		if (actionQueue.Count > 0)
		{
			// Runs the next step at once when nothing is pending. Otherwise it defers the step
			// until all cloud scripts finish, because reward steps read fields those callbacks
			// fill in.
			if (cloudScriptCalls <= 0)
			{
				actionQueue.Dequeue()();
			}
			else
			{
				StartCoroutine(NextPanelCloudScript());
			}
		}
	}

	private IEnumerator NextPanelCloudScript()
	{
		if (cloudScriptCalls > 0)
		{
			// Hides both buttons and shows the loading overlay, so the player cannot advance while
			// the server replies are outstanding.
			BtnNextActive(active: false);
			LoadingManager.Set(true);
			while (cloudScriptCalls > 0)
			{
				yield return null;
			}
			LoadingManager.Set(false);
			actionQueue.Dequeue()();
		}
	}

	private void BtnNextActive(bool active)
	{
		// Exactly one button is shown when active is true: Next while steps remain, main menu once
		// the queue is empty. When active is false, both are hidden.
		btnMainMenu.gameObject.SetActive(active && !(actionQueue.Count > 0));
		btnNextPanel.gameObject.SetActive(active && actionQueue.Count > 0);
	}

	private void GameStatsRecords()
	{
		pnlRecordsText.text = title.text;
		bool flag = false;
		// Wheelie time is kept in hundredths of a second. The row needs at least 100 (1 s), and
		// 250 displays as "2.5s". These indexers assume all three stat keys exist.
		if (BikeController.playerGameStats["st_time_wheelie"] >= 100)
		{
			tuplaWheele.SetActive(value: true);
			tuplaWheeleText.text = LocalizedString.GetText("lbl_wheelie_record") + ": " + (float)BikeController.playerGameStats["st_time_wheelie"] / 100f + "s";
			// The "new record" badge shows when no earlier value existed or the earlier value was
			// below the best now stored. SaveGameStats has already raised that best if this race
			// beat it.
			tuplaWheeleBadge.SetActive((gameStatsOld.ContainsKey("st_time_wheelie") && gameStatsOld["st_time_wheelie"] >= PlayerData.StatsPlayfab["st_time_wheelie"]) ? false : true);
			flag = true;
		}
		if (BikeController.playerGameStats["st_back_flip"] > 0)
		{
			tuplaBack.SetActive(value: true);
			tuplaBackText.text = LocalizedString.GetText("lbl_backflips_record") + ": " + BikeController.playerGameStats["st_back_flip"];
			tuplaBackBadge.SetActive((gameStatsOld.ContainsKey("st_back_flip") && gameStatsOld["st_back_flip"] >= PlayerData.StatsPlayfab["st_back_flip"]) ? false : true);
			flag = true;
		}
		if (BikeController.playerGameStats["st_front_flip"] > 0)
		{
			tuplaFront.SetActive(value: true);
			// The leading newline puts the front-flip text on its own line.
			tuplaFrontText.text = "\n" + LocalizedString.GetText("lbl_frontflips_record") + ": " + BikeController.playerGameStats["st_front_flip"];
			tuplaFrontBadge.SetActive((gameStatsOld.ContainsKey("st_front_flip") && gameStatsOld["st_front_flip"] >= PlayerData.StatsPlayfab["st_front_flip"]) ? false : true);
			flag = true;
		}
		if (flag)
		{
			OpenPanel(pnlRecords);
			BtnNextActive(active: true);
		}
		else
		{
			// Skips the records panel when there is nothing to show, so the player never sees an
			// empty panel.
			NextPanel();
		}
	}

	/// <summary>
	/// Only raises stored stats, never lowers them, and saves to the server at most once, only when
	/// something changed. An empty map changes nothing.
	/// </summary>
	private void SaveGameStats(Dictionary<string, int> gameStats)
	{
		bool flag = false;
		foreach (KeyValuePair<string, int> gameStat in gameStats)
		{
			if (!PlayerData.StatsPlayfab.ContainsKey(gameStat.Key) || PlayerData.StatsPlayfab[gameStat.Key] < gameStat.Value)
			{
				PlayerData.SetStatistic(gameStat.Key, gameStat.Value);
				flag = true;
			}
		}
		if (flag)
		{
			PlayfabManager.SavePlayerStats();
		}
	}

	/// <summary>
	/// Time-attack shows only the player's time; the opponent column and second stat row are
	/// hidden.
	/// </summary>
	private void GuiTimeAttack()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		playerText1.text = RaceHub.playerRaceTime.ToString("0.00");
		playerIcon1.sprite = iconTime;
		opponentRightInfo.SetActive(value: false);
		playerIcon2.gameObject.SetActive(value: false);
		playerText2.gameObject.SetActive(value: false);
		opponentIcon2.gameObject.SetActive(value: false);
		opponentText2.gameObject.SetActive(value: false);
	}

	private void GuiOneOnOne()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		playerText1.text = RaceHub.playerRaceTime.ToString("0.00");
		playerIcon1.sprite = iconTime;
		opponentName.text = oppName;
		// A single-player opponent with no profile image gets their helmet icon; arena opponents
		// always go through ProfileIcon.
		if (oppImg == null && RaceHub.gameType == GameType.Single)
		{
			opponentImg.sprite = GetHelmetSprite(oppEquip);
		}
		else
		{
			opponentImg.sprite = PlayfabManager.ProfileIcon(oppImg);
		}
		if (!string.IsNullOrEmpty(oppImgUrl))
		{
			UtilClass.LoadSpriteFromUrl(oppImgUrl, this, null, null, opponentImg);
		}
		// float.MaxValue marks an opponent who did not finish, shown as the DNF label instead of a
		// time.
		opponentText1.text = ((RaceHub.oppRaceTime != float.MaxValue) ? RaceHub.oppRaceTime.ToString("0.00") : LocalizedString.GetText("lbl_dnf"));
		opponentIcon1.sprite = iconTime;
		playerIcon2.gameObject.SetActive(value: false);
		playerText2.gameObject.SetActive(value: false);
		opponentIcon2.gameObject.SetActive(value: false);
		opponentText2.gameObject.SetActive(value: false);
	}

	private void GuiDistance()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		playerText1.text = RaceHub.playerRaceDist + "m";
		// The time icon is reused beside the distance here.
		playerIcon1.sprite = iconTime;
		opponentRightInfo.SetActive(value: false);
		playerIcon2.gameObject.SetActive(value: false);
		playerText2.gameObject.SetActive(value: false);
		opponentIcon2.gameObject.SetActive(value: false);
		opponentText2.gameObject.SetActive(value: false);
	}

	private void GuiEndurance()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		playerText1.text = RaceHub.playerRaceDist + "m";
		playerIcon1.sprite = iconTime;
		opponentRightInfo.SetActive(value: false);
		playerIcon2.gameObject.SetActive(value: false);
		playerText2.gameObject.SetActive(value: false);
		opponentIcon2.gameObject.SetActive(value: false);
		opponentText2.gameObject.SetActive(value: false);
	}

	private void GuiTrick()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		// Stats go to GoalText in the order front flips, back flips, wheelie time, against the
		// race goal.
		playerText1.text = Race.GoalText(RaceType.Trick, new float[3]
		{
			BikeController.playerGameStats["st_front_flip"],
			BikeController.playerGameStats["st_back_flip"],
			BikeController.playerGameStats["st_time_wheelie"]
		}, RaceHub.Race.goal);
		playerIcon1.sprite = iconTrick;
		opponentRightInfo.SetActive(value: false);
		playerIcon2.gameObject.SetActive(value: false);
		playerText2.gameObject.SetActive(value: false);
		opponentIcon2.gameObject.SetActive(value: false);
		opponentText2.gameObject.SetActive(value: false);
	}

	/// <summary>
	/// Trick duel fills both rows for both sides: race time on the first, trick result on the
	/// second.
	/// </summary>
	private void GuiTrickDuel()
	{
		textWin.text = LocalizedString.GetText(RaceHub.PlayerWin ? "lbl_victory" : "lbl_defeat");
		playerName.text = PlayerData.Instance.Name;
		playerImg.sprite = PlayfabManager.ProfileIcon(PlayerData.Instance.profileImage);
		playerText1.text = RaceHub.playerRaceTime.ToString("0.00");
		playerText2.text = Race.GoalText(RaceType.Trick, new float[3]
		{
			BikeController.playerGameStats["st_front_flip"],
			BikeController.playerGameStats["st_back_flip"],
			BikeController.playerGameStats["st_time_wheelie"]
		}, RaceHub.Race.goal);
		playerIcon1.sprite = iconTime;
		playerIcon2.sprite = iconTrick;
		opponentName.text = oppName;
		if (oppImg == null && RaceHub.gameType == GameType.Single)
		{
			opponentImg.sprite = GetHelmetSprite(oppEquip);
		}
		else
		{
			opponentImg.sprite = PlayfabManager.ProfileIcon(oppImg);
		}
		if (!string.IsNullOrEmpty(oppImgUrl))
		{
			UtilClass.LoadSpriteFromUrl(oppImgUrl, this, null, null, opponentImg);
		}
		opponentText1.text = ((RaceHub.oppRaceTime != float.MaxValue) ? RaceHub.oppRaceTime.ToString("0.00") : LocalizedString.GetText("lbl_dnf"));
		opponentText2.text = RaceHub.Race.GoalText();
		opponentIcon1.sprite = iconTime;
		opponentIcon2.sprite = iconTrick;
	}

	private void SetupEndgameSingle()
	{
		bool flag = false;
		// Ad mode 1 allows interstitials only once the app was reviewed or the review prompt was
		// refused ReviewAsks times. Mode 0 always allows them. Any other value never shows one.
		if (PlayfabManager.AdInsterstitialStartSingle == 1)
		{
			if (PlayfabManager.AppReviewed || UtilityTimes.GetCounter("racesreviewrefused") >= PlayfabManager.ReviewAsks)
			{
				flag = true;
			}
		}
		else if (PlayfabManager.AdInsterstitialStartSingle == 0)
		{
			flag = true;
		}
		if (flag)
		{
			AdShowAndCount(ref adCounterSingle, PlayfabManager.AdInterstitialRacesSingle);
		}
		// Sends the cloud-script request, raising cloudScriptCalls, before the NextPanel call
		// below, so that call waits for the server reply.
		LevelRewardSingle();
		PlayfabManager.AddRaceForReview();
		PlayfabManager.AddRaceFacebookLink();
		// In the tutorial, navigation is left alone and NextPanel is not called, so the chain
		// stops after this step.
		if (!TutorialManager.Tutorial)
		{
			NavigationDataManager.OverrideNavigation = true;
			NavigationDataManager.panelName = "race";
			NavigationDataManager.navPos = navPosition.race;
			NextPanel();
		}
	}

	public void SetupEndgameArena()
	{
		bool flag = false;
		// Uses the same ad-mode switch as the single-player path, but its own counter and
		// interval.
		if (PlayfabManager.AdInsterstitialStartSingle == 1)
		{
			if (PlayfabManager.AppReviewed || UtilityTimes.GetCounter("racesreviewrefused") >= PlayfabManager.ReviewAsks)
			{
				flag = true;
			}
		}
		else if (PlayfabManager.AdInsterstitialStartSingle == 0)
		{
			flag = true;
		}
		if (flag)
		{
			AdShowAndCount(ref adCounterMulti, PlayfabManager.AdInterstitialRacesMulti);
		}
		// Random.Range(0, 2) yields 0 or 1, so a losing replay is uploaded half the time and a
		// winning one always.
		if (RaceHub.PlayerWin || UnityEngine.Random.Range(0, 2) > 0)
		{
			WriteReplayMulti();
		}
		LevelRewardMulty();
		NavigationDataManager.OverrideNavigation = true;
		NavigationDataManager.panelName = "multiplayer";
		NavigationDataManager.navPos = navPosition.multiplayer;
		// Both cloud scripts sent above are counted, so this NextPanel waits for both.
		NextPanel();
	}

	public void LevelRewardSingle()
	{
		title.text = RaceHub.Race.DisplayNameLocalized();
		if (RaceHub.PlayerWin && !TutorialManager.Tutorial)
		{
			// Appends a "#" to the per-race string on each win. With the "#" default, the first
			// win stores "##".
			PlayerPrefs.SetString("career_race_" + CareerMenuHandler.playingRaceIndex, PlayerPrefs.GetString("career_race_" + CareerMenuHandler.playingRaceIndex, "#") + "#");
		}
		cloudScriptCalls++;
		Debug.Log((object)("[END GAME] Cloudscript EndGame race_id = '" + RaceHub.Race.id + "', result_game = '" + RaceHub.PlayerWin + "'."));
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "EndGame",
			FunctionParameter = new
			{
				race_id = RaceHub.Race.id,
				result_game = RaceHub.PlayerWin
			},
			RevisionSelection = CloudScriptRevisionOption.Latest
		}, delegate(ExecuteCloudScriptResult result)
		{
			result.LogResultLogs("[END GAME]");
			// The function result is read as a JSON array, and only its first object is used.
			JsonArray jsonArray = JsonWrapper.DeserializeObject<JsonArray>(result.FunctionResult.ToString());
			JsonObject jsonObject = jsonArray[0] as JsonObject;
			rewCur = 0;
			// Both branches set the same reward; the first one-time win also records the race id
			// in racesWon.
			if (RaceHub.PlayerWin)
			{
				if (PlayerData.Instance.racesWon.Contains(RaceHub.Race.id))
				{
					rewCur = RaceHub.RaceList.rew_w;
					rewCurType = RaceHub.RaceList.rew_w_cur;
				}
				else
				{
					PlayerData.Instance.racesWon.Add(RaceHub.Race.id);
					rewCur = RaceHub.RaceList.rew_w;
					rewCurType = RaceHub.RaceList.rew_w_cur;
				}
				UpdateStats("careerVictory", PlayerData.careerVictory + 1);
			}
			xpOld = jsonObject.KeyToInt("xp");
			xpWon = jsonObject.KeyToInt("rewxp");
			// The local stat cache is updated with the new total XP so later screens agree with
			// the server without a reload.
			PlayerData.StatsPlayfab["xp"] = xpOld + xpWon;
			PlayerData.StatsPlayfab["career_races_won"] = jsonObject.KeyToInt("career_races_won");
			PlayerData.StatsPlayfab["main_career_races_won"] = jsonObject.KeyToInt("main_career_races_won");
			PlayerData.StatsPlayfab["main_career_current_races_won"] = jsonObject.KeyToInt("main_career_current_races_won");
			idLootBox = jsonObject.KeyToString("lootbox");
			PlayerData.updateMoney();
			// Appended after the records step, so the reward panel follows it.
			actionQueue.Enqueue(delegate
			{
				OpenPanel(pnlReward);
				PnlReward();
			});
			// Refreshes the buttons now that the queue has grown, so Next can appear even on the
			// end panel.
			BtnNextActive(active: true);
			cloudScriptCalls--;
		}, delegate(PlayFabError error)
		{
			Debug.Log((object)("Error calling EndGame in Cloud Script:\n" + error.ErrorMessage));
			cloudScriptCalls--;
		});
	}

	public void LevelRewardMulty()
	{
		title.text = LocalizedString.GetText(PlayerData.Arena.name);
		cloudScriptCalls++;
		Debug.Log((object)"[END GAME MULTY] Cloudscript ");
		// trophiesOld goes to the server so it can settle trophies; it is reset to 0 below once
		// used.
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "EndGameMultiplayer",
			FunctionParameter = new
			{
				result_game = RaceHub.PlayerWin,
				trophies_old = RaceHub.trophiesOld
			},
			RevisionSelection = CloudScriptRevisionOption.Latest
		}, delegate(ExecuteCloudScriptResult result)
		{
			result.LogResultLogs("[END GAME MANAGER]");
			JsonArray jsonArray = JsonWrapper.DeserializeObject<JsonArray>(result.FunctionResult.ToString());
			JsonObject jsonObject = jsonArray[0] as JsonObject;
			rewCur = 0;
			if (RaceHub.PlayerWin)
			{
				if (PlayerData.Instance.racesWon.Contains(PlayerData.Arena.id))
				{
					rewCur = PlayerData.Arena.rew;
					rewCurType = PlayerData.Arena.rew_cur;
				}
				else
				{
					PlayerData.Instance.racesWon.Add(PlayerData.Arena.id);
					rewCur = PlayerData.Arena.rew;
					rewCurType = PlayerData.Arena.rew_cur;
				}
				UpdateStats("multyVictory", PlayerData.multyVictory + 1);
				UpdateStats("multyVictoryCons", PlayerData.multyVictoryCons + 1);
			}
			else
			{
				// A loss resets the consecutive-win counter.
				UpdateStats("multyVictoryCons", 0);
			}
			xpOld = jsonObject.KeyToInt("xp");
			xpWon = jsonObject.KeyToInt("rewxp");
			PlayerData.Xp = xpOld + xpWon;
			PlayerData.Trophies = jsonObject.KeyToInt("trophie");
			RaceHub.trophiesOld = 0;
			idLootBox = jsonObject.KeyToString("lootbox");
			MultiplayerArenaData arenaNew = MultiplayerArenaData.objectList[jsonObject.KeyToString("arena")];
			MultiplayerArenaData arenaOld;
			// An unknown stored arena id falls back to the new arena, which counts as no arena
			// change.
			if (MultiplayerArenaData.objectList.ContainsKey(PlayerData.Instance.arenaID))
			{
				arenaOld = MultiplayerArenaData.objectList[PlayerData.Instance.arenaID];
			}
			else
			{
				arenaOld = MultiplayerArenaData.objectList[arenaNew.id];
			}
			PlayerData.Instance.arenaID = arenaNew.id;
			PlayerData.updateMoney();
			actionQueue.Enqueue(delegate
			{
				OpenPanel(pnlReward);
				// The reward panel gets the old arena, because the trophy amount shown comes from
				// the arena the race was played in.
				PnlReward(arenaOld);
			});
			// Arena ids are ranked by the number after the first underscore; for example, an id
			// ending "_3" ranks above one ending "_2". Each id must contain an underscore and an
			// integer there, or int.Parse throws.
			int num = int.Parse(arenaOld.id.Split('_')[1]);
			int num2 = int.Parse(arenaNew.id.Split('_')[1]);
			if (num > num2)
			{
				// Demotion: the panel hides the buttons until BurnOldArena finishes.
				actionQueue.Enqueue(delegate
				{
					BtnNextActive(active: false);
					OpenPanel(pnlArena);
					PnlArenaDown(arenaOld, arenaNew);
				});
			}
			else if (num < num2)
			{
				actionQueue.Enqueue(delegate
				{
					Debug.Log((object)("[END GAME MANAGER] Start sticker arena UP from '" + arenaOld.id + "' to '" + arenaNew.id + "'."));
					BtnNextActive(active: false);
					// Promotion: the buttons stay hidden until the sticker animation calls back.
					ArenaUpHandler.Up(arenaOld.Icon, arenaNew.Icon, delegate
					{
						Debug.Log((object)"[END GAME MANAGER] End sticker arena UP!");
						BtnNextActive(active: true);
					});
				});
			}
			else
			{
				BtnNextActive(active: true);
			}
			cloudScriptCalls--;
		}, delegate(PlayFabError error)
		{
			Debug.Log((object)("Error calling EndGame in Cloud Script:\n" + error.ErrorMessage));
			cloudScriptCalls--;
		});
	}

	private Sprite GetHelmetSprite(Dictionary<string, string> equip)
	{
		// Looks up the helmet card chosen from the equipment map and returns its icon.
		return Card.Data.objectList[Card.GetHelmetEquip(equip)].Icon();
	}

	private void OpenPanel(GameObject panel)
	{
		// Only children whose names contain "pnl" are toggled, so other children of panelParent
		// keep their state. Passing null hides every such panel.
		for (int i = 0; i < panelParent.childCount; i++)
		{
			Transform child = panelParent.GetChild(i);
			if (child.name.Contains("pnl"))
			{
				child.gameObject.SetActive(child.gameObject == panel);
			}
		}
	}

	private void PnlReward(MultiplayerArenaData arena = null)
	{
		OpenPanel(pnlReward);
		pnlRewardTitle.text = title.text;
		pnlRewardTextWin.text = "lbl_reward";
		if (rewCur > 0)
		{
			pnlRewTxt.text = "+ " + rewCur.ToString();
			pnlRewImage.sprite = UtilClass.GetCurrencySprite(rewCurType);
			// The double-reward offer appears only when a rewarded video is already loaded.
			if (AdvManager.Instance.GetVideoLoaded())
			{
				doubleReward.SetActive(value: true);
			}
		}
		else
		{
			pnlRewTxt.text = string.Empty;
			pnlRewTxt.transform.parent.gameObject.SetActive(value: false);
			pnlRewImage.gameObject.SetActive(value: false);
		}
		// The bar starts at the fraction of the current level that the pre-race XP fills.
		pnlXpBar.fillAmount = FillAmount(xpOld, PlayerData.LvlXpBase(xpOld), PlayerData.LvlXpNext(xpOld));
		if (idLootBox != "0" && idLootBox != string.Empty)
		{
			crateReward.SetActive(value: true);
			crateRewardIcon.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, LootboxData.objectList[idLootBox].sprite);
		}
		else
		{
			crateReward.SetActive(value: false);
		}
		xpRewTxt.text = "+ " + xpWon;
		// Runs on bikeController, so the animation is tied to that object's lifetime rather than
		// this one.
		bikeController.StartCoroutine(FillXpBar(PlayerData.Xp, xpOld));
		if (RaceHub.gameType == GameType.Arena)
		{
			pnlTropies.SetActive(value: true);
			// Win shows the arena's win trophies and loss shows minus its loss trophies. For
			// example, 30 gives "+30" and a loss of 20 gives "-20".
			int num = RaceHub.PlayerWin ? arena.trophies_w : (-arena.trophies_l);
			amountTropies.text = ((num <= 0) ? (num + " " + LocalizedString.GetText("lbl_trophies")) : ("+" + num + " " + LocalizedString.GetText("lbl_trophies")));
			if (amountTropies.text == string.Empty)
			{
				amountTropies.transform.parent.gameObject.SetActive(value: false);
			}
		}
		else
		{
			pnlTropies.SetActive(value: false);
		}
	}

	private void PnlArenaDown(MultiplayerArenaData oldArena, MultiplayerArenaData newArena)
	{
		titleArena.text = title.text;
		textWinArena.text = string.Empty;
		newArenaName.text = LocalizedString.GetText(newArena.name);
		oldArenaImg.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleArenaSprite, oldArena.icon);
		newArenaImg.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleArenaSprite, newArena.icon);
		// The burn coroutine hands control back through BtnNextActive when it ends.
		StartCoroutine(BurnOldArena());
	}

	private IEnumerator BurnOldArena()
	{
		yield return CoroutineOptimization.WaitSeconds1;
		_2dxFX_BurnFX reff = oldArenaImg.GetComponent<_2dxFX_BurnFX>();
		// Adds 0.1 every 0.2 s after a 1 s wait, so the old arena image burns away in about 2 s.
		while (reff.Destroyed < 1f)
		{
			reff.Destroyed += 0.1f;
			yield return CoroutineOptimization.WaitSeconds02;
		}
		BtnNextActive(active: true);
	}

	private IEnumerator FillXpBar(int xp, int xpOld)
	{
		// At the highest level in the table there is no next level, so the bar is drawn full with
		// no level-up reward.
		if (PlayerData.XpToLevel(xpOld) + 1 >= PlayerLevelData.objectList.Count)
		{
			Debug.Log((object)"[END GAME MANAGER] Player is MAX level.");
			pnlXpBar.fillAmount = 1f;
			nextLevelTxt.text = xpOld.ToString();
			nextPlayerLevel.text = PlayerData.XpToLevel(xpOld).ToString();
			levelUpRewardLoot.sprite = null;
			levelUpRewardLoot.color = Color.clear;
		}
		else
		{
			Debug.Log((object)("[END GAME MANAGER] Xp from " + xpOld + " to " + xp + " lvl up at " + PlayerData.LvlXpNext(xpOld) + "."));
			// Buttons stay hidden until the bar animation, including any level-ups, finishes.
			BtnNextActive(active: false);
			pnlXpBar.fillAmount = FillAmount(xpOld, PlayerData.LvlXpBase(xpOld), PlayerData.LvlXpNext(xpOld));
			nextLevelTxt.text = xpOld + "/" + PlayerData.LvlXpNext(xpOld);
			nextPlayerLevel.text = (PlayerData.XpToLevel(xpOld) + 1).ToString();
			// The icon shows the loot box reward set for the player's current level.
			levelUpRewardLoot.sprite = AssetBundleManager.GetAsset<Sprite>(AssetBundleManager.BundleShopSprite, LootboxData.objectList[PlayerLevelData.objectList[PlayerData.XpToLevel(xpOld)].rewloot].sprite);
			yield return CoroutineOptimization.WaitSeconds1;
			float xpFill = xpOld;
			while (xpFill < (float)xp)
			{
				// The target is set 0.4 above xp because SmoothDamp only approaches its target;
				// the overshoot lets xpFill pass xp so the loop ends.
				xpFill = Mathf.SmoothDamp(xpFill, (float)xp + 0.4f, ref xpBarVel, 0.8f);
				pnlXpBar.fillAmount = FillAmount(xpFill, PlayerData.LvlXpBase(xpOld), PlayerData.LvlXpNext(xpOld));
				nextLevelTxt.text = (int)xpFill + "/" + PlayerData.LvlXpNext(xpOld);
				// On reaching the next threshold, the bar pauses and shows the level-up popup,
				// then waits for its callback.
				if (xpFill >= (float)PlayerData.LvlXpNext(xpOld))
				{
					Debug.Log((object)("[END GAME MANAGER] Lvl up " + xpFill + " >= " + PlayerData.LvlXpNext(xpOld) + "."));
					yield return CoroutineOptimization.WaitSeconds05;
					bool lvlUpPanel = true;
					LvlUpHandler.LvlUp(PlayerData.XpToLevel(xpOld).ToString(), (PlayerData.XpToLevel(xpOld) + 1).ToString(), delegate
					{
						lvlUpPanel = false;
					});
					while (lvlUpPanel)
					{
						yield return null;
					}
					yield return CoroutineOptimization.WaitSeconds05;
					// Restarts from the threshold so the next level's range is used. For example,
					// going from 180 to 260 XP with a level at 200 fills to 200, shows the
					// level-up, then fills 200 to 260.
					yield return bikeController.StartCoroutine(FillXpBar(xp, PlayerData.LvlXpNext(xpOld)));
					break;
				}
				yield return null;
			}
		}
		BtnNextActive(active: true);
	}

	private float FillAmount(float t, float min, float max)
	{
		// Maps t into the level's XP range; t = 150 with min 100 and max 200 gives 0.5.
		return (t - min) / (max - min);
	}

	public void GoToMainMenu()
	{
		SceneManager.LoadScene("MainMenu");
	}

	private void RiderAnimWin()
	{
		if (RaceHub.PlayerWin)
		{
			bikeController.SetAnimPose(BikeBuilder.Anim.Surfer);
		}
		else
		{
			bikeController.SetAnimPose(BikeBuilder.Anim.Lose);
		}
		// Advances straight away, so the pose change never waits for a button press.
		NextPanel();
	}

	/// <summary>
	/// Not counted in cloudScriptCalls, so it never holds back the panel queue.
	/// </summary>
	public static void WriteReplayCloud(string fileName, string replay)
	{
		Debug.LogError((object)("[END GAME] Cloudscript WriteReplaySingleGG id_track = '" + fileName + "', replay:\n" + replay));
		ExecuteCloudScriptRequest request = new ExecuteCloudScriptRequest
		{
			FunctionName = "WriteReplaySingleGG",
			FunctionParameter = new
			{
				track_id = fileName,
				replay = replay
			}
		};
		PlayFabClientAPI.ExecuteCloudScript(request, delegate(ExecuteCloudScriptResult result)
		{
			if (result != null)
			{
				result.LogResultLogs(string.Empty);
			}
		}, delegate(PlayFabError error)
		{
			Debug.Log((object)error.ErrorMessage);
		});
	}

	public void WriteReplayMulti()
	{
		Debug.Log((object)("[END GAME] Cloudscript WriteReplayGG race_id = '" + PlayerData.Arena.id + "', track_id = '" + MultiplayerManager.raceId + "'."));
		// Counted, so the arena chain waits for the upload to finish or fail.
		cloudScriptCalls++;
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "WriteReplayGG",
			FunctionParameter = new
			{
				race_id = PlayerData.Arena.id,
				track_id = MultiplayerManager.raceId,
				replay = RaceHub.replayPlayer
			}
		}, delegate(ExecuteCloudScriptResult result)
		{
			if (result != null)
			{
				result.LogResultLogs(string.Empty);
			}
			cloudScriptCalls--;
		}, delegate(PlayFabError error)
		{
			Debug.LogError((object)error.ErrorMessage);
			cloudScriptCalls--;
		});
	}

	private void AdShowAndCount(ref int counter, int counterStart)
	{
		// A counter of 0 or 1 shows an ad and resets to counterStart; otherwise it counts down.
		// With counterStart 3 starting from 0, ads show on races 1, 4, 7 and so on.
		if (counter <= 1)
		{
			Debug.Log((object)"[END GAME HANDLER EXTENDED] Showing interstitial.");
			AdvManager.Instance.showInterstitial(InterstitialADVOK, InterstitialADVError);
			counter = counterStart;
		}
		else
		{
			counter--;
			Debug.Log((object)("[END GAME HANDLER EXTENDED] Do not show interstitial, counter at: " + counter));
		}
	}

	public void WhatchVideo()
	{
		FirebaseAnalytics.LogEvent("advertising_rewarded_request");
		// The main-menu button stays hidden while the rewarded video plays; both the success and
		// failure callbacks show it again.
		btnMainMenu.gameObject.SetActive(value: false);
		AdvManager.Instance.ShowADV(NewReward, ShowADVFailed);
	}

	public void NewReward()
	{
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest
		{
			FunctionName = "DoubleReward",
			FunctionParameter = new
			{
				RaceList = RaceHub.RaceList
			},
			RevisionSelection = CloudScriptRevisionOption.Latest
		}, delegate(ExecuteCloudScriptResult result)
		{
			// Only the displayed amount is doubled after the server call succeeds; rewCur itself
			// is unchanged.
			int num = rewCur * 2;
			pnlRewTxt.text = "+ " + num.ToString();
			pnlRewTxt.color = Color.green;
			PlayerData.updateMoney();
			doubleReward.SetActive(value: false);
			FirebaseAnalytics.LogEvent("advertising_rewarded_watched");
		}, delegate(PlayFabError error)
		{
			Debug.Log((object)error.ErrorMessage);
		});
		// Runs right after sending the request, before the server replies.
		btnMainMenu.gameObject.SetActive(value: true);
		AdvManager.Instance.RewardedVideo();
	}

	public void ShowADVFailed()
	{
		Debug.LogError((object)"AdvManager failed to load the ad. Check 'AdvManager.ShowADV' function.");
		btnMainMenu.gameObject.SetActive(value: true);
	}

	public void InterstitialADVOK()
	{
		// Both outcomes ask for the next interstitial so one is ready for a later race.
		AdvManager.Instance.RequestInterstitial();
	}

	public void InterstitialADVError()
	{
		AdvManager.Instance.RequestInterstitial();
	}

	private void UpdateStats(string stats, int value)
	{
		// Stores the counter locally, then unlocks milestone achievements at 10, 50 and 100. Each
		// "achi_" flag makes sure a milestone unlocks only once.
		PlayerPrefs.SetInt(stats, value);
		if (stats == "careerVictory" && value > 9 && PlayerPrefs.GetInt("achi_3", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_CAREER_10");
			PlayerPrefs.SetInt("achi_3", 1);
		}
		if (stats == "careerVictory" && value > 49 && PlayerPrefs.GetInt("achi_4", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_CAREER_50");
			PlayerPrefs.SetInt("achi_4", 1);
		}
		if (stats == "careerVictory" && value > 99 && PlayerPrefs.GetInt("achi_5", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_CAREER_100");
			PlayerPrefs.SetInt("achi_5", 1);
		}
		if (stats == "multyVictory" && value > 9 && PlayerPrefs.GetInt("achi_6", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_MULTI_10");
			PlayerPrefs.SetInt("achi_6", 1);
		}
		if (stats == "multyVictory" && value > 49 && PlayerPrefs.GetInt("achi_7", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_MULTI_50");
			PlayerPrefs.SetInt("achi_7", 1);
		}
		if (stats == "multyVictory" && value > 99 && PlayerPrefs.GetInt("achi_8", 0) == 0)
		{
			GlobalGooglePlayManager.instance.unlockAchivement("ACHIEVEMENT_ID_MULTI_100");
			PlayerPrefs.SetInt("achi_8", 1);
		}
	}
}
