// Stand-in for the Unity player: starts the game's scene and reads the player's commands from standard input.
using System;
using System.IO;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Game_Kitty";
		int seed = 1;
		string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game_kitty");
		for (int i = 0; i + 1 < args.Length; i += 2) {
			switch (args[i]) {
			case "--scene": scene = args[i + 1]; break;
			case "--seed": seed = int.Parse(args[i + 1]); break;
			case "--data": data = args[i + 1]; break;
			default: Console.Error.WriteLine("unknown option " + args[i]); return 2;
			}
		}
		GamePlayer player = new GamePlayer(Console.Out);
		player.Start(scene, seed, data);
		string line;
		while (!player.Quit && (line = Console.ReadLine()) != null) {
			player.Run(line);
		}
		return 0;
	}
}
