using System;
using System.Collections.Generic;
using System.IO;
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
		logs.Add((type == LogType.Log ? "" : type + ": ") + message);
	}

	protected IEnumerable<string> Errors => logs.FindAll(l => l.StartsWith("Exception") || l.StartsWith("Error"));

	public virtual void Dispose()
	{
		Application.logMessageReceived -= OnLog;
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
