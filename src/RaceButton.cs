/*
 * Fills one career race button from a RaceList entry: localized name, race-type icon, difficulty
 * colour and label, goal line and rush icon. A click logs a Firebase level-start event named
 * single_ plus the race id, stores the button index for the career menu, and loads the race
 * through RaceHub with the stored game type.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class RaceButton : MonoBehaviour
{
	public Text raceName;

	public Image icon;

	public Image rushIcon;

	public Image dificultyIcon;

	public Text infoTxt01;

	public Text infoTxt02;

	[Header("REFERENCE")]
	public Color difficulty_0;

	public Color difficulty_1;

	public Color difficulty_2;

	public Color difficulty_3;

	public Color difficulty_4;

	[HideInInspector]
	public int myIndex;

	private RaceList _race;

	private GameType gameType;

	public void SetButton(RaceList race, GameType gameType, int index)
	{
		base.transform.localScale = Vector3.one;
		_race = race;
		raceName.text = race.DisplayNameLocalized();
		// Clearing listeners first stops a reused button from also loading the race it showed
		// before.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(delegate
		{
			GoToRace();
		});
		icon.sprite = UtilClass.RaceTypeSprite(race.type);
		dificultyIcon.color = GetDificultyColor();
		// GoalText also sets the rush icon, so set 2 loads UI/Rush_Little_2.
		infoTxt01.text = GoalText();
		infoTxt02.text = LocalizedString.GetText("lbl_dificulty_" + race.difficulty);
		this.gameType = gameType;
		myIndex = index;
	}

	public void GoToRace()
	{
		Parameter[] parameters = new Parameter[1]
		{
			new Parameter(FirebaseAnalytics.ParameterLevelName, "single_" + _race.id)
		};
		FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelStart, parameters);
		CareerMenuHandler.playingRaceIndex = myIndex;
		RaceHub.LoadRaceWithCheckLootbox(_race.id, gameType);
	}

	private string GoalText()
	{
		string result;
		switch (_race.type)
		{
		// Unhandled race types log an error and show placeholder text instead of throwing.
		default:
			Debug.LogError("[RACE BUTTON] TODO RaceType case: " + _race.type);
			result = "TODO: " + _race.type;
			break;
		case RaceType.Distance:
			result = _race.GoalText();
			break;
		case RaceType.Endurance:
			result = _race.GoalText();
			break;
		case RaceType.OneOnOne:
			// For example, 3 laps shows "3 " followed by the localized lbl_laps text.
			result = _race.laps + " " + LocalizedString.GetText("lbl_laps");
			break;
		case RaceType.TimeAttack:
			result = _race.GoalText();
			break;
		case RaceType.Trick:
			result = _race.GoalText();
			break;
		case RaceType.TrickDuel:
			result = _race.GoalText();
			break;
		}
		rushIcon.sprite = Resources.Load<Sprite>("UI/Rush_Little_" + _race.set);
		return result;
	}

	private Color GetDificultyColor()
	{
		// Difficulties outside 0 to 4 stay white.
		Color result = Color.white;
		switch (_race.difficulty)
		{
		case 0:
			result = difficulty_0;
			break;
		case 1:
			result = difficulty_1;
			break;
		case 2:
			result = difficulty_2;
			break;
		case 3:
			result = difficulty_3;
			break;
		case 4:
			result = difficulty_4;
			break;
		}
		return result;
	}
}
