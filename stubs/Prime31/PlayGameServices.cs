// Stand-in for the Prime31 Google Play Game Services plugin: a local sign-in, scores and achievements kept in memory, the show calls printed. Not the real plugin.
using System;
using System.Collections.Generic;

public enum GPGLeaderboardTimeScope
{
	AllTime
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	internal static void RaiseAuthenticationSucceeded(string playerId)
	{
		if (authenticationSucceededEvent != null)
			authenticationSucceededEvent(playerId);
	}

	internal static void RaiseAuthenticationFailed(string error)
	{
		if (authenticationFailedEvent != null)
			authenticationFailedEvent(error);
	}
}

public static class PlayGameServices
{
	const string LocalPlayer = "local player";

	static string clientId;
	static bool signedIn;
	static readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();
	static readonly List<string> unlockedAchievements = new List<string>();

	public static void init(string clientId, bool requestAppStateScope, bool fetchMetadataAfterAuthentication, bool pauseUnityWhileShowingFullScreenViews)
	{
		PlayGameServices.clientId = clientId;
	}

	// Signs the local player in (authenticationSucceededEvent); before init it fails (authenticationFailedEvent).
	public static void authenticate()
	{
		if (clientId == null)
		{
			GPGManager.RaiseAuthenticationFailed("not initialised: call init first");
			return;
		}
		signedIn = true;
		GPGManager.RaiseAuthenticationSucceeded(LocalPlayer);
	}

	public static bool isSignedIn()
	{
		return signedIn;
	}

	public static void signOut()
	{
		signedIn = false;
	}

	// Keeps the best score of each leaderboard.
	public static void submitScore(string leaderboardId, long score)
	{
		if (!signedIn || string.IsNullOrEmpty(leaderboardId))
			return;
		long best;
		if (!bestScores.TryGetValue(leaderboardId, out best) || score > best)
			bestScores[leaderboardId] = score;
	}

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		if (!signedIn || string.IsNullOrEmpty(achievementId) || unlockedAchievements.Contains(achievementId))
			return;
		unlockedAchievements.Add(achievementId);
		if (showsCompletionNotification)
			Print("achievement unlocked: " + achievementId);
	}

	// Prints "leaderboard: ID (SCOPE): local player SCORE" (or "no score").
	public static void showLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope)
	{
		long best;
		Print("leaderboard: " + leaderboardId + " (" + timeScope + "): " +
			(bestScores.TryGetValue(leaderboardId ?? string.Empty, out best) ? LocalPlayer + " " + best : "no score"));
	}

	public static void showLeaderboards()
	{
		if (bestScores.Count == 0)
			Print("leaderboards: none");
		foreach (KeyValuePair<string, long> board in bestScores)
			Print("leaderboard: " + board.Key + ": " + LocalPlayer + " " + board.Value);
	}

	public static void showAchievements()
	{
		Print("achievements: " + (unlockedAchievements.Count == 0 ? "none" : string.Join(", ", unlockedAchievements.ToArray())));
	}

	// Signs out and forgets scores and achievements (between tests).
	public static void ResetStandIn()
	{
		clientId = null;
		signedIn = false;
		bestScores.Clear();
		unlockedAchievements.Clear();
	}

	static void Print(string line)
	{
		if (UnityEngine.Engine.Output != null)
			UnityEngine.Engine.Output(line);
	}
}
