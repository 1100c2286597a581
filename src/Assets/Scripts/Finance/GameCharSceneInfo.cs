using UnityEngine;
using System.Collections.Generic;

// The settings of one build of the game (one bundle ID): characters and their prices, store mappings,
// achievements, leaderboards, controls and services. GameCharSceneSetting keeps one per bundle ID.
[System.Serializable]
public class GameCharSceneInfo
{
	public string bundleID;
	public GameSeries gameSeries;
	public TextAsset[] language;

	public string ownedChar;
	public List<CharPricingInfo> charPricing = new List<CharPricingInfo>();

	public ConsumablePackageMapping[] consumablePackageMappings = new ConsumablePackageMapping[0];
	public PowerupMapping[] powerupMappings = new PowerupMapping[0];
	public UtilMapping[] utilMappings = new UtilMapping[0];
	public DailyRewardMapping[] dailyRewardMappings = new DailyRewardMapping[0];

	public List<MissionAchievement> missionAchievementList = new List<MissionAchievement>();

	public string scoreLeaderboardID;
	public string distanceLeaderboardID;

	public GameControlType gameControlType;

	public bool canContinue;
	public bool canGooglePlayServices;
	public bool hasAmazonGameCircle;
	public bool hasFacebook;
}
