using UnityEngine;

// The missions: goals of one run or of all runs, told by the game's own figures. During a run it watches
// GameController; the first time a goal is reached the mission is saved (PlayerData.setMission), its reward
// from the scene's missionAchievementList is paid and OnMissionUnlocked / OnMissionCompleted are raised.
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
		Distance10000,
		Coins100,
		Coins250,
		Coins500,
		Coins1000,
		Coins2000,
		Score10000,
		Score25000,
		Score50000,
		Score100000,
		Score250000,
		Powerups3,
		Powerups5,
		Powerups10,
		StarLevel1,
		StarLevel2,
		StarLevel3,
		NoStumble1000,
		Stumbles3,
		UseAhead,
		UseResurrect,
		// all runs
		Games5,
		Games10,
		Games25,
		Games50,
		TotalDistance10000,
		TotalDistance50000,
		TotalDistance100000,
		TotalCoins10000,
		TotalCoins50000,
		NONE
	}
	
	enum Figure
	{
		RunDistance,
		RunCoins,
		RunScore,
		RunPowerups,
		RunStarLevel,
		RunDistanceNoStumble,
		RunStumbles,
		RunAheadUsed,
		RunResurrectUsed,
		TotalGames,
		TotalDistance,
		TotalCoins
	}
	
	// The figure and the goal of each mission, in MissionList order.
	static readonly Figure[] _figures = new Figure[] {
		Figure.RunDistance, Figure.RunDistance, Figure.RunDistance, Figure.RunDistance, Figure.RunDistance,
		Figure.RunCoins, Figure.RunCoins, Figure.RunCoins, Figure.RunCoins, Figure.RunCoins,
		Figure.RunScore, Figure.RunScore, Figure.RunScore, Figure.RunScore, Figure.RunScore,
		Figure.RunPowerups, Figure.RunPowerups, Figure.RunPowerups,
		Figure.RunStarLevel, Figure.RunStarLevel, Figure.RunStarLevel,
		Figure.RunDistanceNoStumble,
		Figure.RunStumbles,
		Figure.RunAheadUsed,
		Figure.RunResurrectUsed,
		Figure.TotalGames, Figure.TotalGames, Figure.TotalGames, Figure.TotalGames,
		Figure.TotalDistance, Figure.TotalDistance, Figure.TotalDistance,
		Figure.TotalCoins, Figure.TotalCoins
	};
	static readonly int[] _goals = new int[] {
		500, 1000, 2500, 5000, 10000,
		100, 250, 500, 1000, 2000,
		10000, 25000, 50000, 100000, 250000,
		3, 5, 10,
		1, 2, 3,
		1000,
		3,
		1,
		1,
		5, 10, 25, 50,
		10000, 50000, 100000,
		10000, 50000
	};
	
	static public event System.Action<MissionList> OnMissionUnlocked;
	static public event System.Action<MissionList> OnMissionCompleted;
	
	// the missions screen's items, filled in MissionList order when the screen opens
	public Mission[] missionItems;
	
	private bool[] _achieved;
	private bool _runActive;
	
	private int _distance;
	private int _coins;
	private int _score;
	private int _starLevel;
	
	private int _pendingRewardGems;
	private int _pendingRewardCoins;
	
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
		GameController.OnCoinsChanged += onCoinsChanged;
		GameController.OnScoreChanged += onScoreChanged;
		GameController.OnStarSegmentLevelChanged += onStarSegmentLevelChanged;
	}
	
	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
		GameController.OnPrepareRun -= onPrepareRun;
		GameController.OnGameFinishedDistance -= onGameFinishedDistance;
		GameController.OnDistanceChanged -= onDistanceChanged;
		GameController.OnCoinsChanged -= onCoinsChanged;
		GameController.OnScoreChanged -= onScoreChanged;
		GameController.OnStarSegmentLevelChanged -= onStarSegmentLevelChanged;
	}
	
	void Update()
	{
		if (_runActive && GameController.GetCurrentGameState() == GameController.gameState.playing)
		{
			checkRunMissions();
		}
	}
	
	// The saved state of each mission, read at the start of each run.
	void loadAchieved()
	{
		_achieved = new bool[(int)MissionList.NONE];
		for (int i = 0; i < _achieved.Length; i++)
		{
			_achieved[i] = PlayerData.getMission((MissionList)i);
		}
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		if (thisState == GameController.gameState.missions)
		{
			initMissionItems();
		}
		else if (thisState == GameController.gameState.startMenu && _runActive)
		{
			// the run was left from the pause menu: its missions stay achieved, their rewards are paid
			_runActive = false;
			payPendingRewards();
		}
	}
	
	void initMissionItems()
	{
		for (int i = 0; i < missionItems.Length; i++)
		{
			if (missionItems[i] == null)
				continue;
			
			if (i < (int)MissionList.NONE)
			{
				missionItems[i].gameObject.SetActive(true);
				missionItems[i].init((MissionList)i);
			}
			else
			{
				missionItems[i].gameObject.SetActive(false);
			}
		}
	}
	
	void onPrepareRun()
	{
		loadAchieved();
		_runActive = true;
		_distance = 0;
		_coins = 0;
		_score = 0;
		_starLevel = 0;
		_pendingRewardGems = 0;
		_pendingRewardCoins = 0;
	}
	
	void onDistanceChanged(int distance)
	{
		_distance = distance;
	}
	
	void onCoinsChanged(int coins)
	{
		_coins = coins;
	}
	
	void onScoreChanged(int score)
	{
		_score = score;
	}
	
	void onStarSegmentLevelChanged(int level)
	{
		_starLevel = level;
	}
	
	// The run is over: its last figures, the all-runs missions (the run counted in), then the rewards kept back.
	void onGameFinishedDistance(int distance)
	{
		if (!_runActive)
			return;
		
		_distance = distance;
		checkRunMissions();
		checkTotalMissions();
		_runActive = false;
		payPendingRewards();
	}
	
	// The rewards kept back for the end of the run (saveMissionRewardsNonProgressively).
	void payPendingRewards()
	{
		if (_pendingRewardGems > 0)
			PlayerData.gems += _pendingRewardGems;
		if (_pendingRewardCoins > 0)
			PlayerData.currency += _pendingRewardCoins;
		_pendingRewardGems = 0;
		_pendingRewardCoins = 0;
	}
	
	void checkRunMissions()
	{
		GameController gc = GameController.GetInstance();
		if (gc == null)
			return;
		
		for (int i = 0; i < (int)MissionList.NONE; i++)
		{
			if (_achieved[i])
				continue;
			
			int value;
			switch (_figures[i])
			{
				case Figure.RunDistance: value = _distance; break;
				case Figure.RunCoins: value = _coins; break;
				case Figure.RunScore: value = _score; break;
				case Figure.RunPowerups: value = gc.numPowerupsCollected; break;
				case Figure.RunStarLevel: value = _starLevel; break;
				case Figure.RunDistanceNoStumble: value = gc.numStumbles == 0 ? _distance : 0; break;
				case Figure.RunStumbles: value = gc.numStumbles; break;
				case Figure.RunAheadUsed: value = gc.isAheadUsed ? 1 : 0; break;
				case Figure.RunResurrectUsed: value = gc.numResurrectUsed; break;
				default: continue;
			}
			
			if (value >= _goals[i])
				completeMission((MissionList)i);
		}
	}
	
	void checkTotalMissions()
	{
		GameController gc = GameController.GetInstance();
		
		// the stats are saved after this event: count this run in
		int games = PlayerData.totalGames + 1;
		int distance = PlayerData.totalDistance + _distance;
		int coins = PlayerData.totalCoins + (gc != null ? gc.currentCoins : _coins);
		
		for (int i = 0; i < (int)MissionList.NONE; i++)
		{
			if (_achieved[i])
				continue;
			
			int value;
			switch (_figures[i])
			{
				case Figure.TotalGames: value = games; break;
				case Figure.TotalDistance: value = distance; break;
				case Figure.TotalCoins: value = coins; break;
				default: continue;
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
		if (reward != null)
		{
			int coins = reward.hasCoins ? reward.coinQuantity : 0;
			if (GlobalSettings.GetInstance() != null && GlobalSettings.GetInstance().saveMissionRewardsNonProgressively)
			{
				_pendingRewardGems += reward.gemQuantity;
				_pendingRewardCoins += coins;
			}
			else
			{
				if (reward.gemQuantity > 0)
					PlayerData.gems += reward.gemQuantity;
				if (coins > 0)
					PlayerData.currency += coins;
			}
		}
		
		FlurryController.LogEvent("Mission " + mission.ToString());
		
		if (OnMissionUnlocked != null) OnMissionUnlocked(mission);
		if (OnMissionCompleted != null) OnMissionCompleted(mission);
	}
}
