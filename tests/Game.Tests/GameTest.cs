using System;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine and an empty persistent-data folder for each test, and the log lines it printed.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly List<string> logs = new List<string>();
	protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		Application.SetPersistentDataPath(dataDir);
		Engine.Reset();
		Application.logMessageReceived += OnLog;
	}

	void OnLog(string message, string stack, LogType type)
	{
		logs.Add((type == LogType.Log ? "" : type + ": ") + message + (type == LogType.Exception ? "\n" + stack : ""));
	}

	protected IEnumerable<string> Errors => logs.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"));

	/// <summary>Nothing the game logged was an error or an exception.</summary>
	protected void NoErrors() => Assert.True(!logs.Exists(l => l.StartsWith("Exception") || l.StartsWith("Error")), string.Join("\n", Errors));

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}

/// <summary>
/// A test that runs the game from the host's scenes: Start loads first, and a guest login reaches the main menu.
/// </summary>
public abstract class SessionTest : GameTest
{
	protected readonly System.IO.StringWriter output = new System.IO.StringWriter();

	protected SessionTest()
	{
		// What a new process would start with: no cards owned, no statistics, no results screen left half shown, no menu
		// panel asked for.
		Card.objectList = null;
		PlayerData.StatsPlayfab = new Dictionary<string, int>();
		NavigationDataManager.OverrideNavigation = false;
		typeof(EndGameManager).GetField("actionQueue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, new Queue<Action>());
		Scenes.Register();
	}

	protected static string SceneName => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

	/// <summary>Where the guest's `tutorial` statistic stands when a session's first main menu opens, as for a player who
	/// went that far before: by default past the last step (the tutorial done); null leaves the server's (a new player's 0).</summary>
	protected int? tutorialStep = int.MaxValue;

	protected void Boot()
	{
		bool set = false;
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += (scene, mode) =>
		{
			if (set || scene.name != "MainMenu" || tutorialStep == null) return;
			set = true;
			PlayerData.SetStatistic("tutorial", Math.Min(tutorialStep.Value, TutorialManager.Instance.tutorials.Count));
		};
		Engine.Boot("Start");
		Engine.Frame();
	}

	/// <summary>Logs in as a guest from a fresh Start scene and waits for the main menu.</summary>
	protected void LoginAsGuest()
	{
		Boot();
		UnityEngine.Object.FindObjectOfType<StartManager>().OnLoginGuestClick();
		Assert.True(Engine.RunUntil(() => SceneName == "MainMenu", 60), "the main menu did not open");
		Engine.RunSeconds(1);
	}

	/// <summary>A typed command of the host, as a player enters it.</summary>
	protected string Run(string command)
	{
		output.GetStringBuilder().Clear();
		Program.Run(command, output);
		return output.ToString();
	}

	/// <summary>The server's end of a won career race, as the race's end screen asks for it (its answer returned); then the
	/// menu reloads the slots.</summary>
	protected string WinRace(string raceId)
	{
		string answer = null;
		PlayFabClientAPI.ExecuteCloudScript(new ExecuteCloudScriptRequest { FunctionName = "EndGame", FunctionParameter = new { race_id = raceId, result_game = true } },
			r => answer = r.FunctionResult.ToString(), e => throw new Exception(e.ErrorMessage));
		LootboxHandler.Init();
		Engine.RunSeconds(0.2f);
		return answer;
	}

	protected T Find<T>() where T : UnityEngine.Object => (T)Program.Live(typeof(T));
}
