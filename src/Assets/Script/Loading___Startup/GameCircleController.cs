/*
 * Sends progress to GameCircle in two ways. ShowAchievements and ShowLeaderboard sign in if
 * needed, push the saved mission states or best score, and open the overlay. Completed missions
 * and new highscores are sent as their events arrive, but only while already signed in.
 * Achievement keys and the leaderboard id come from the scene settings.
 */
using UnityEngine;

// The Amazon GameCircle wrapper: the missions as achievements and the best score on the leaderboard.
public class GameCircleController : MonoBehaviour {
	
	private static GameCircleController _Instance;
	
	static public GameCircleController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
		MissionsController.OnMissionCompleted += onMissionCompleted;
		GameController.OnNewHighscore += onNewHighscore;
	}
	
	void OnDestroy()
	{
		MissionsController.OnMissionCompleted -= onMissionCompleted;
		GameController.OnNewHighscore -= onNewHighscore;
	}
	
	// Shows the missions with their achieved state.
	public void ShowAchievements()
	{
		signIn();
		// Covers each MissionList value before NONE: 100 for missions saved as done, 0 for the
		// others.
		for (int i = 0; i < (int)MissionsController.MissionList.NONE; i++)
		{
			MissionsController.MissionList mission = (MissionsController.MissionList)i;
			GameCircle.UpdateAchievementProgress(getAchievementKey(mission), PlayerData.getMission(mission) ? 100f : 0f);
		}
		GameCircle.ShowAchievementsOverlay();
	}
	
	// Shows the leaderboard with the best score.
	public void ShowLeaderboard()
	{
		signIn();
		// The saved best score is submitted before the overlay opens.
		GameCircle.SubmitScore(getLeaderboardID(), (long)PlayerData.highestScore);
		GameCircle.ShowLeaderboardsOverlay();
	}
	
	void signIn()
	{
		if (!GameCircle.IsSignedIn())
		{
			LogController.Log("GameCircle sign in");
			GameCircle.SignIn();
		}
	}
	
	string getAchievementKey(MissionsController.MissionList mission)
	{
		return GameCharSceneSetting.GetGameCharSceneSetting().getAchievementAmazonKey(mission);
	}
	
	string getLeaderboardID()
	{
		return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID;
	}
	
	void onMissionCompleted(MissionsController.MissionList mission)
	{
		if (GameCircle.IsSignedIn())
			GameCircle.UpdateAchievementProgress(getAchievementKey(mission), 100f);
	}
	
	void onNewHighscore(int score)
	{
		if (GameCircle.IsSignedIn())
			GameCircle.SubmitScore(getLeaderboardID(), (long)score);
	}
}
