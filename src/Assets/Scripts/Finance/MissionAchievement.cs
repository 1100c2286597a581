// A mission, the achievement it unlocks on Google Play Games and the reward it gives.
[System.Serializable]
public class MissionAchievement
{
	public MissionsController.MissionList missionKey;
	public string missionGoogleKey;
	public MissionReward missionReward;
}
