using UnityEngine;

// The missions: goals of one run or of all runs, told by GameController's figures. During a run it watches
// GameController; the first time a goal is reached the mission is saved (PlayerData.setMission), its reward
// gems from the scene's missionAchievementList are paid and OnMissionUnlocked / OnMissionCompleted are raised.
// With GlobalSettings.saveMissionRewardsNonProgressively the run's rewards are paid together when it ends.
// The missions screen's Mission items are filled when the screen opens.
public class MissionsController : MonoBehaviour {
	
	public enum MissionList
	{
		// one run
		Distance500,
		Distance1000,
		Distance2500,
		Distance5000,
		Coins100,
		Coins250,
		Coins500,
		Coins1000,
		Score5000,
		Score25000,
		Score100000,
		Powerups3,
		Powerups10,
		StarLevel1,
		StarLevel3,
		NoStumble1000,
		Stumbles3,
		UseAhead,
		UseResurrect,
		// all runs
		Games5,
		Games25,
		TotalDistance10000,
		TotalDistance100000,
		TotalCoins10000,
		NONE
	}
	
	enum Figure
	{
		Distance,
		Coins,
		Score,
		Powerups,
		StarLevel,
		DistanceNoStumble,
		Stumbles,
		AheadUsed,
		ResurrectUsed,
		TotalGames,
		TotalDistance,
		TotalCoins
	}
	
	// The figure and the goal of each mission, in MissionList order.
	static readonly Figure[] _figures = new Figure[] {
		Figure.Distance, Figure.Distance, Figure.Distance, Figure.Distance,
		Figure.Coins, Figure.Coins, Figure.Coins, Figure.Coins,
		Figure.Score, Figure.Score, Figure.Score,
		Figure.Powerups, Figure.Powerups,
		Figure.StarLevel, Figure.StarLevel,
		Figure.DistanceNoStumble,
		Figure.Stumbles,
		Figure.AheadUsed,
		Figure.ResurrectUsed,
		Figure.TotalGames, Figure.TotalGames,
		Figure.TotalDistance, Figure.TotalDistance,
		Figure.TotalCoins
	};
	static readonly int[] _goals = new int[] {
		500, 1000, 2500, 5000,
		100, 250, 500, 1000,
		5000, 25000, 100000,
		3, 10,
		1, 3,
		1000,
		3,
		1,
		1,
		5, 25,
		10000, 100000,
		10000
	};
	
	static public event System.Action<MissionList> OnMissionUnlocked;
	static public event System.Action<MissionList> OnMissionCompleted;
	
	// the missions screen's items, filled in MissionList order when the screen opens
	public Mission[] missionItems;
	
	private bool[] _achieved;
	private bool _runActive;
	private int _distance;
	private int _starLevel;
	private int _pendingRewardGems;
	
	static public string getMissionName(MissionList mission)
	{
		return "mission_name_" + mission.ToString();
	}
	
	static public string getMissionInfo(MissionList mission)
	{
		return "mission_info_" + mission.ToString();
	}
	
	void Awake()
	{
		GameController.OnGameStateChanged += onGameStateChanged;
		GameController.OnPrepareRun += onPrepareRun;
		GameController.OnGameFinishedDistance += onGameFinishedDistance;
		GameController.OnDistanceChanged += onDistanceChanged;
		GameController.OnStarSegmentLevelChanged += onStarSegmentLevelChanged;
	}
	
	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
		GameController.OnPrepareRun -= onPrepareRun;
		GameController.OnGameFinishedDistance -= onGameFinishedDistance;
		GameController.OnDistanceChanged -= onDistanceChanged;
		GameController.OnStarSegmentLevelChanged -= onStarSegmentLevelChanged;
	}
	
	void Update()
	{
		if (_runActive && GameController.GetCurrentGameState() == GameController.gameState.playing)
		{
			checkMissions(false);
		}
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		if (thisState == GameController.gameState.missions)
		{
			for (int i = 0; i < missionItems.Length; i++)
			{
				missionItems[i].gameObject.SetActive(true);
				missionItems[i].init((MissionList)i);
			}
		}
		else if (thisState == GameController.gameState.startMenu && _runActive)
		{
			// the run was left from the pause menu: its missions stay achieved, their rewards are paid
			_runActive = false;
			payPendingRewards();
		}
	}
	
	// A new run: the saved state of each mission, the run's figures from zero.
	void onPrepareRun()
	{
		_achieved = new bool[(int)MissionList.NONE];
		for (int i = 0; i < _achieved.Length; i++)
		{
			_achieved[i] = PlayerData.getMission((MissionList)i);
		}
		_runActive = true;
		_distance = 0;
		_starLevel = 0;
	}
	
	void onDistanceChanged(int distance)
	{
		_distance = distance;
	}
	
	void onStarSegmentLevelChanged(int level)
	{
		_starLevel = level;
	}
	
	// The run is over: its last figures and the all-runs missions, then the rewards kept back.
	void onGameFinishedDistance(int distance)
	{
		if (!_runActive)
			return;
		
		_distance = distance;
		checkMissions(true);
		_runActive = false;
		payPendingRewards();
	}
	
	void payPendingRewards()
	{
		if (_pendingRewardGems > 0)
			PlayerData.gems += _pendingRewardGems;
		_pendingRewardGems = 0;
	}
	
	// Completes each mission not yet achieved whose figure has reached its goal; the all-runs figures only
	// at the run's end, with this run counted in (the stats are saved after OnGameFinishedDistance).
	void checkMissions(bool runEnded)
	{
		GameController gc = GameController.GetInstance();
		for (int i = 0; i < (int)MissionList.NONE; i++)
		{
			if (_achieved[i])
				continue;
			
			int value;
			switch (_figures[i])
			{
				case Figure.Distance: value = _distance; break;
				case Figure.Coins: value = gc.currentCoins; break;
				case Figure.Score: value = gc.currentScore; break;
				case Figure.Powerups: value = gc.numPowerupsCollected; break;
				case Figure.StarLevel: value = _starLevel; break;
				case Figure.DistanceNoStumble: value = gc.numStumbles == 0 ? _distance : 0; break;
				case Figure.Stumbles: value = gc.numStumbles; break;
				case Figure.AheadUsed: value = gc.isAheadUsed ? 1 : 0; break;
				case Figure.ResurrectUsed: value = gc.numResurrectUsed; break;
				case Figure.TotalGames: value = runEnded ? PlayerData.totalGames + 1 : 0; break;
				case Figure.TotalDistance: value = runEnded ? PlayerData.totalDistance + _distance : 0; break;
				default: value = runEnded ? PlayerData.totalCoins + gc.currentCoins : 0; break;
			}
			
			if (value >= _goals[i])
				completeMission((MissionList)i);
		}
	}
	
	void completeMission(MissionList mission)
	{
		_achieved[(int)mission] = true;
		PlayerData.setMission(mission, true);
		
		MissionReward reward = GameCharSceneSetting.GetGameCharSceneSetting().getMissionReward(mission);
		if (GlobalSettings.GetInstance().saveMissionRewardsNonProgressively)
			_pendingRewardGems += reward.gemQuantity;
		else
			PlayerData.gems += reward.gemQuantity;
		
		FlurryController.LogEvent("Mission " + mission.ToString());
		
		if (OnMissionUnlocked != null) OnMissionUnlocked(mission);
		if (OnMissionCompleted != null) OnMissionCompleted(mission);
	}
}
