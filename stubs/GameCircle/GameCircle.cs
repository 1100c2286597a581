// Stand-in for Amazon GameCircle (Amazon's game service: player sign-in, achievements, leaderboards). Not the real SDK: a local player signs in at once, achievements and best scores are kept in memory, and the show calls print them through Engine.Output.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameCircle
{
	static bool s_SignedIn;
	static readonly List<string> s_AchievementIds = new List<string>();
	static readonly Dictionary<string, float> s_AchievementProgress = new Dictionary<string, float>();
	static readonly List<string> s_LeaderboardIds = new List<string>();
	static readonly Dictionary<string, long> s_BestScores = new Dictionary<string, long>();

	public const string LocalPlayerAlias = "Local Player";

	public static bool IsSignedIn()
	{
		return s_SignedIn;
	}

	// Signs the local player in.
	public static void SignIn()
	{
		if (s_SignedIn)
			return;
		s_SignedIn = true;
		Console.Error.WriteLine("GameCircle: signed in as " + LocalPlayerAlias);
	}

	// Sets an achievement's progress (0 to 100; 100 is achieved). Progress never goes back.
	public static void UpdateAchievementProgress(string achievementId, float percent)
	{
		if (!s_SignedIn || string.IsNullOrEmpty(achievementId))
			return;
		float old;
		if (!s_AchievementProgress.TryGetValue(achievementId, out old))
		{
			s_AchievementIds.Add(achievementId);
			old = 0f;
		}
		s_AchievementProgress[achievementId] = Math.Min(100f, Math.Max(0f, Math.Max(old, percent)));
	}

	// Keeps the best score submitted to a leaderboard.
	public static void SubmitScore(string leaderboardId, long score)
	{
		if (!s_SignedIn || string.IsNullOrEmpty(leaderboardId))
			return;
		long best;
		if (!s_BestScores.TryGetValue(leaderboardId, out best))
		{
			s_LeaderboardIds.Add(leaderboardId);
			s_BestScores[leaderboardId] = score;
		}
		else if (score > best)
		{
			s_BestScores[leaderboardId] = score;
		}
	}

	// Prints every achievement with its state.
	public static void ShowAchievementsOverlay()
	{
		if (!s_SignedIn)
		{
			Print("gamecircle: not signed in");
			return;
		}
		int achieved = 0;
		foreach (string id in s_AchievementIds)
			if (s_AchievementProgress[id] >= 100f)
				achieved++;
		Print("gamecircle achievements: " + achieved + "/" + s_AchievementIds.Count + " achieved");
		foreach (string id in s_AchievementIds)
			Print("gamecircle achievement: " + id + " " + (s_AchievementProgress[id] >= 100f ? "achieved" : "not achieved"));
	}

	// Prints every leaderboard with the local player's best score.
	public static void ShowLeaderboardsOverlay()
	{
		if (!s_SignedIn)
		{
			Print("gamecircle: not signed in");
			return;
		}
		if (s_LeaderboardIds.Count == 0)
			Print("gamecircle leaderboards: none");
		foreach (string id in s_LeaderboardIds)
			Print("gamecircle leaderboard: " + id + " 1. " + LocalPlayerAlias + " " + s_BestScores[id]);
	}

	// A new start of the player: nobody signed in, nothing kept.
	public static void ResetStandIn()
	{
		s_SignedIn = false;
		s_AchievementIds.Clear();
		s_AchievementProgress.Clear();
		s_LeaderboardIds.Clear();
		s_BestScores.Clear();
	}

	static void Print(string line)
	{
		if (Engine.Output != null)
			Engine.Output(line);
	}
}
