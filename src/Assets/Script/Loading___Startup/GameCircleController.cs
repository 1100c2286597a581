using UnityEngine;

// The Amazon GameCircle wrapper: the missions as achievements and the best score on the leaderboard.
public class GameCircleController : MonoBehaviour {
	
	private static GameCircleController _Instance;
	
	// the leaderboard used when the scene's GameCharSceneInfo names none
	public string defaultLeaderboardID = "score";
	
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
		if (_Instance == this) _Instance = null;
	}
	
	// Shows the missions with their achieved state.
	public void ShowAchievements()
	{
		signIn();
		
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
		if (GameCharSceneSetting.GetGameCharSceneSetting() != null)
			return GameCharSceneSetting.GetGameCharSceneSetting().getAchievementAmazonKey(mission);
		return mission.ToString();
	}
	
	string getLeaderboardID()
	{
		if (GameCharSceneSetting.GetGameCharSceneSetting() != null
			&& GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo() != null
			&& !string.IsNullOrEmpty(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID))
		{
			return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID;
		}
		return defaultLeaderboardID;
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
