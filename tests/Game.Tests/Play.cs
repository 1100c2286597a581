using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

// Drives the player's command interpreter in process on the real scene, with its own data folder and a fixed seed.
public sealed class Play
{
	readonly StringWriter _out = new StringWriter();
	public readonly GamePlayer Player;
	public readonly string Data;

	// CULTURE is this machine's language (the device language the game reads); numbers and dates stay invariant.
	public Play(string data = null, int seed = 1, string scene = "Game_Kitty", string culture = "en-US")
	{
		CultureInfo.CurrentUICulture = new CultureInfo(culture);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Passing another game's folder lets a second game start from the first one's saved data.
		Data = data ?? NewData();
		Player = new GamePlayer(_out);
		Player.Start(scene, seed, Data);
	}

	public static string NewData()
	{
		// A fresh folder per game keeps tests from sharing saves.
		return Path.Combine(Path.GetTempPath(), "kitty-tests", Guid.NewGuid().ToString("N"));
	}

	public string Output { get { return _out.ToString(); } }

	// Runs the commands and answers what they printed.
	public string Run(params string[] commands)
	{
		// Earlier output stays in Output; only what these commands print is returned.
		int start = _out.GetStringBuilder().Length;
		foreach (string c in commands)
			Player.Run(c);
		return _out.ToString().Substring(start);
	}

	// Runs the game until DONE holds of what it printed meanwhile, for at most ten seconds: a WWW answers in real
	// time, not in game time.
	public string RunUntil(Func<string, bool> done)
	{
		int start = _out.GetStringBuilder().Length;
		Stopwatch clock = Stopwatch.StartNew();
		// DONE is tested before any wait, and the limit is wall time; on timeout this returns
		// without failing, so callers must assert.
		while (!done(_out.ToString().Substring(start)) && clock.Elapsed.TotalSeconds < 10) {
			Player.Run("wait 0.1");
			Thread.Sleep(20);
		}
		return _out.ToString().Substring(start);
	}

	public void NoErrors()
	{
		Assert.DoesNotContain("error:", Output);
	}
}
