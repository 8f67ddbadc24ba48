// Plays the game through the example's scenes as a player would, and reads what the screen and the
// stand-ins print.
using System;
using System.IO;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
	static StringWriter _log;

	/// <summary>
	/// Starts the game afresh with empty prefs, up to the main menu.
	/// </summary>
	public static void Start(bool keepPrefs = false)
	{
		ObscuredPrefs.FilePath = Path.Combine(Path.GetTempPath(), "gem-stack-test-prefs.txt");
		if(!keepPrefs)
		{
			File.Delete(ObscuredPrefs.FilePath);
		}
		_log = new StringWriter();
		Console.SetOut(_log);
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Host.Start();
	}

	/// <summary>
	/// Everything printed since the start.
	/// </summary>
	public static string Log
	{
		get { return _log.ToString(); }
	}

	public static int Count(string printed)
	{
		return Regex.Matches(Log, Regex.Escape(printed)).Count;
	}

	public static string Run(params string[] commands)
	{
		string screen = null;
		foreach(string command in commands)
		{
			screen = Host.Run(command);
		}
		return screen;
	}

	/// <summary>
	/// The colour of the current gem, or null when none is in play.
	/// </summary>
	public static string Current()
	{
		Match m = Regex.Match(Host.Screen(), @"\[(\w+)\]");
		return m.Success ? m.Groups[1].Value : null;
	}

	/// <summary>
	/// The text shown under that name, or null when it is not shown.
	/// </summary>
	public static string Text(string name)
	{
		Match m = Regex.Match(Host.Screen(), "^" + name + ": (.*)$", RegexOptions.Multiline);
		return m.Success ? m.Groups[1].Value.TrimEnd() : null;
	}

	/// <summary>
	/// From the main menu into a game of the mode, ready for the first gem.
	/// </summary>
	public static void NewGame(string mode)
	{
		Run("click Play", "wait 1", "click " + mode, "wait 1");
	}

	/// <summary>
	/// Taps when the current gem shows the colour (any colour when null) until a gem is set.
	/// </summary>
	public static void Set(string colour = null)
	{
		Until("[sound] CorrectColor", () => colour == null || Current() == colour);
	}

	/// <summary>
	/// Sets the gems of a new game, the first of any colour and the rest of its colour, which is returned.
	/// </summary>
	public static string Stack(int gems)
	{
		Set();
		string chosen = Current();
		for(int i = 1; i < gems; i++)
		{
			Set(chosen);
		}
		return chosen;
	}

	/// <summary>
	/// Taps when the current gem shows another colour until the tap misses.
	/// </summary>
	public static void Miss(string colour)
	{
		Until("[sound] GemMismatch", () => Current() != null && Current() != colour);
	}

	/// <summary>
	/// Misses until the run ends: the respawn popup or the level end screen.
	/// </summary>
	public static void Lose(string colour)
	{
		while(Text("Prompt") == null && !Host.Screen().Contains("screen: LevelEnd"))
		{
			Miss(colour);
			Run("wait 4");
		}
	}

	static void Until(string printed, Func<bool> tapNow)
	{
		int before = Count(printed);
		for(int frame = 0; frame < 6000 && Count(printed) == before; frame++)
		{
			Run(tapNow() ? "tap" : "wait 0.0166");
		}
		Assert.True(Count(printed) > before, "never printed " + printed + "\n" + Log.Substring(Math.Max(0, Log.Length - 3000)) + Host.Screen());
	}
}
