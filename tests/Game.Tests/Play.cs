using System;
using System.Globalization;
using System.IO;
using Xunit;

// Drives the player's command interpreter in process on the real scene, with its own data folder and a fixed seed.
public sealed class Play
{
	readonly StringWriter _out = new StringWriter();
	public readonly GamePlayer Player;
	public readonly string Data;

	public Play(string data = null, int seed = 1)
	{
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Data = data ?? NewData();
		Player = new GamePlayer(_out);
		Player.Start("Game_Kitty", seed, Data);
	}

	public static string NewData()
	{
		return Path.Combine(Path.GetTempPath(), "kitty-tests", Guid.NewGuid().ToString("N"));
	}

	public string Output { get { return _out.ToString(); } }

	// Runs the commands and answers what they printed.
	public string Run(params string[] commands)
	{
		int start = _out.GetStringBuilder().Length;
		foreach (string c in commands)
			Player.Run(c);
		return _out.ToString().Substring(start);
	}

	public void NoErrors()
	{
		Assert.DoesNotContain("error:", Output);
	}
}
