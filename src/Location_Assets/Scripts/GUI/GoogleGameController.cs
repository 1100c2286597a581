using UnityEngine;

public class GoogleGameController : MonoBehaviour
{
	private static GoogleGameController _Instance;

	private bool _isAuthenticated, _pendingLeaderBoard, _isLoggingIn;
	private float logInTimeOut = 5.0f;
	static string d_msg = string.Empty;
	void Awake()
	{
		if(AppConfigController.GetCurrentAppConfig().platform != Platform.Android && AppConfigController.GetCurrentAppConfig().platform != Platform.AmazonAndroid)
		{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_Instance = this;
		addListener();
	}

	public static GoogleGameController GetInstance()
	{
		return _Instance;
	}

	void Update()
	{
		if(_isLoggingIn)
		{
			logInTimeOut -= Time.deltaTime;
			if(logInTimeOut<0.0f)
			{
				_isLoggingIn = false;
			}
		}
		else
		{
			logInTimeOut = 5.0f;
		}
	}
	
	void addListener()
	{
		GPGManager.authenticationSucceededEvent += authenticationSucceeded;
		GPGManager.authenticationFailedEvent += authenticationFailed;
		
		GameController.OnNewHighscore+=onNewHighestScore;
		GameController.OnGameFinishedDistance+=onGameFinishedDistance;
	}
	
	void removeListener()
	{
		GPGManager.authenticationSucceededEvent -= authenticationSucceeded;
		GPGManager.authenticationFailedEvent -= authenticationFailed;
		
		GameController.OnNewHighscore-=onNewHighestScore;
		GameController.OnGameFinishedDistance-=onGameFinishedDistance;
	}
	
	void OnDestroy()
	{
		removeListener();
	}

	void authenticationSucceeded(string s)
	{
		_isLoggingIn = false;
		LogController.Log("Authentication succeeded");
		_isAuthenticated = true;
		if(!PlayerData.lastTimeHaveSentAchievement)
		{
			for(int i=0;i<34;++i)
			{
				if(PlayerData.getMission((MissionsController.MissionList)i))
				{
					PlayGameServices.unlockAchievement(GameCharSceneSetting.GetGameCharSceneSetting().getAchievementGoogleKey((MissionsController.MissionList)i), false);
				}
			}
		}
		if(_pendingLeaderBoard)
		{
			_pendingLeaderBoard = false;
			PlayGameServices.showLeaderboard(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID, GPGLeaderboardTimeScope.AllTime);
		}
	}

	void authenticationFailed(string s)
	{
		_isLoggingIn = false;
		LogController.Log("Authentication fail :"+s);
		_isAuthenticated = false;
		if(_pendingLeaderBoard)
		{
			_pendingLeaderBoard = false;
		}
	}
	
	void onNewHighestScore(int score)
	{
		if(!string.IsNullOrEmpty(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID))
		{
			LogController.Log("submit score: "+GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID+", "+PlayerData.highestScore);
			#if PLATFORM_ANDROID_AMAZON
			#else
			if(PlayGameServices.isSignedIn())
				PlayGameServices.submitScore(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID, (long)PlayerData.highestScore);
			#endif
		}
	}
	
	void onGameFinishedDistance(int distance)
	{
		if(!string.IsNullOrEmpty(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().distanceLeaderboardID))
		{
			#if PLATFORM_ANDROID_AMAZON
			#else
			if(PlayGameServices.isSignedIn())
				PlayGameServices.submitScore(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().distanceLeaderboardID, (long)distance);
			#endif
		}
	}

	public bool isAuthenticated()
	{
		return _isAuthenticated;
	}
	
	public void clickedBtn(GoogleGameBtnType ggbt)
	{
		switch(ggbt)
		{
		case GoogleGameBtnType.Login:
			loginGooglePlus();
			break;
		case GoogleGameBtnType.LeaderBoard:
			clickLeaderBoard();
			break;
		case GoogleGameBtnType.Achievement:
			clickAchiecement();
			break;
		}
	}
	
	void clickLeaderBoard()
	{
		#if PLATFORM_ANDROID_AMAZON
		#else
		if(PlayGameServices.isSignedIn())
		{
			LogController.Log("showLeaderboard: "+ GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID);
			PlayGameServices.showLeaderboard(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().scoreLeaderboardID, GPGLeaderboardTimeScope.AllTime);
		}
		else
		{
			_pendingLeaderBoard = true;
			LogController.Log("init: "+AppConfigController.GetCurrentAppConfig().googleGameServicesID);
			PlayGameServices.init(AppConfigController.GetCurrentAppConfig().googleGameServicesID, false, true, true);
			LogController.Log("authenicate");
			PlayGameServices.authenticate();
			Debug.Log("clicked rank but not authenticated");
		}
		#endif
	}
	
	void clickAchiecement()
	{
		#if PLATFORM_ANDROID_AMAZON
		#else
		if(PlayGameServices.isSignedIn())
		{
			LogController.Log("show achievements");
			PlayGameServices.showAchievements();
		}
		#endif
	}
	
	void loginGooglePlus()
	{
		#if PLATFORM_ANDROID_AMAZON
		#else
		if(!PlayGameServices.isSignedIn())
		{
			if(!_isLoggingIn)
			{
				_isLoggingIn = true;
				PlayGameServices.init(AppConfigController.GetCurrentAppConfig().googleGameServicesID, false, true, true);
				PlayGameServices.authenticate();
				
			}
		}
		else
		{
			PlayGameServices.showLeaderboards();
		}
		#endif
	}

	void logoutGooglePlus()
	{
		#if PLATFORM_ANDROID_AMAZON
		#else
		if(PlayGameServices.isSignedIn())
		{
			PlayGameServices.signOut();
			_isAuthenticated = false;
			_isLoggingIn = false;
		}
		
		#endif
	}
}
