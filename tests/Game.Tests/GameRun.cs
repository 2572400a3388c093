using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// One run of the game as the host starts it, with its own data folder and the log captured.
/// </summary>
public sealed class GameRun : IDisposable
{
	private readonly StringWriter _log = new StringWriter();
	private readonly TextWriter _console = Console.Out;
	public readonly string DataDir;

	public GameRun(string dataDir = null, params string[] switches)
	{
		DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Console.SetOut(_log);
		// A run starts as a new process would: the game's static pause flag cleared, the random seeded.
		GameEngine.Paused = false;
		UnityEngine.Random.InitState(1);
		Host.Start(new[] { "--data", DataDir }.Concat(switches).ToArray());
	}

	public string Log { get { return _log.ToString(); } }

	public GameRun Do(params string[] commands)
	{
		foreach (string command in commands) { Host.Execute(command); }
		return this;
	}

	public List<string> Screen() { return Host.ScreenTexts(); }

	public bool Shows(string text) { return Screen().Any(line => line.StartsWith(text + "  ")); }

	/// <summary>The colour `screen` gives the text.</summary>
	public string ColourOf(string text) { return Screen().First(line => line.StartsWith(text + "  ")).Split(' ').Last(); }

	/// <summary>Skips the intro and waits until the start menu takes keys.</summary>
	public GameRun ToStartMenu() { return Do("wait 1", "press Return", "press Return", "wait 8"); }

	/// <summary>From the start menu, New Game (the first entry without a save) and the first deer lines.</summary>
	public GameRun NewGame() { return ToStartMenu().Do("press Space", "wait 30"); }

	public T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>A data folder holding a save at the section's node, written with the game's own SaveData (structure 0).</summary>
	public static string SavedAt(ConversationKey section, TimeOfDay time, float fraction = 0f, string key = "Start", string dataDir = null)
	{
		using (GameRun first = new GameRun(dataDir))
		{
			SaveData.SetCurrentStructure(0);
			SaveData.Save(time, fraction, section, key, new Dictionary<string, string>(), 0);
			return first.DataDir;
		}
	}

	public void Dispose()
	{
		Console.SetOut(_console);
	}
}
