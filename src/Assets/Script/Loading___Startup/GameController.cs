/*
 * Runs the game loop and menu flow for an endless-runner scene through one scene-wide
 * GameController instance, which Awake stores in a static field. Input arrives through events from
 * coins, power-ups, the player, purchases and menus, and through guiEvent calls from the UI. These
 * events update per-run counters, and each counter's private setter re-broadcasts its new value
 * through a static event for the UI to read. guiEvent moves currentGameState between menu, store
 * and play states. A run starts with TapToStart, which launches the prepareRun coroutine to reset
 * all run counters. It ends through playerEvent with a continue offer or toMissionReport, which
 * writes the results into PlayerData.
 */
using UnityEngine;
using Muneris;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

public class GameController : MonoBehaviour {
    /// <summary>
    /// The game states that currentGameState can hold. guiEvent, checkBackBtnClicked and the IAP
    /// return stack all switch on these values.
    /// </summary>
    public enum gameState {
        startMenu = 0,
        resumeCountDown = 1,
        pauseMenu = 2,
        playing = 3,
        options = 4,
        missions = 5,
        store = 6,
        missionReport = 7,
        gameOver = 8,
        stats = 9,
        IAP = 10,
        characterStore = 11,
        leaderboard = 12,
        facebookList = 13,
        opening = 14,
        dailyBonus = 15,
        notEnoughCoins = 16,
        askForContinue = 17,
        notEnoughGems = 18
    };

    /// <summary>
    /// Raised when the IAP view is opened while the character store is showing, before the state
    /// changes to IAP.
    /// </summary>
    static public event Action OnInPurchaseDialogFromCharStore;
    /// <summary>
    /// Raised with the current state just before a not-enough-coins or not-enough-gems view is
    /// pushed.
    /// </summary>
    static public event Action<gameState> OnInPurchaseDialog;

    /// <summary>
    /// Raised by toMissionReport with the distance of the run that just ended.
    /// </summary>
    static public event System.Action<int> OnGameFinishedDistance;
    /// <summary>
    /// Receives the previous state and then the new state. It fires on every changeGameState call,
    /// even when the state does not change.
    /// </summary>
    static public event System.Action<gameState, gameState> OnGameStateChanged;
    static public event System.Action OnPrepareRun;
    static public event System.Action OnGameStarted;
    static public event System.Action<int> OnNewHighscore;
    static public event System.Action<float> OnComboBonusRequirementChanged;
    
    /// <summary>
    /// The instance set in Awake. Every static accessor and static handler reads through it, so
    /// they need Awake to have run first.
    /// </summary>
    private static GameController _Instance;
    [HideInInspector]
    public PlayerController playerController;
    /// <summary>
    /// The character object built by createCharacter. It is destroyed and rebuilt each time the
    /// main menu is entered.
    /// </summary>
    private GameObject _playerObject;

    public ChaserController chaserController;

    public GameObject[] characters;
    public GuiEventVideoSet guiEventVideoSet;
    public PopUpBtn	UIPopUpbtn;
    public Camera ui_GAME_Camera;
    public GameObject floor;
    public gameState currentGameState;
    
    /// <summary>
    /// Set once initialise has reset the player and subscribed playerEvent. It is never cleared, so
    /// this setup runs only once per controller.
    /// </summary>
    private bool _playerInitialised;
    /// <summary>
    /// True while the prepareRun coroutine is running. TapToStart checks it so that a second tap
    /// cannot start a second run.
    /// </summary>
    private bool _isPreparingRun;

    /// <summary>
    /// Counts how many times prepareRun has started. GetGamesPlayed returns it.
    /// </summary>
    private int _numGamesPlayed;
    
    public UILabel gameoverDeathReason;
    public UISprite gameOverDeathPic;
    private UILocalizeWithFont _UILocalizeWithFont_gameoverReason;
    
    public UISprite puMagnet;
    public UISprite puInvis;
    public UISprite puBoost;
    public TweenColor tc_Magnet;
    public TweenColor tc_Invis;
    public TweenColor tc_Boost;
    public List<UISprite> flyOffCoins;
    public List<TweenColor> flyOffCoinsTweenColor;
    public List<UIButtonTween> flyOffCoinsButtonTween;
    public Transform flyOffPos;

    public GameObject missionButton;
    public GameObject p_openingEffect;

    /// <summary>
    /// Sum of coin values from coin pickups in this run. UpdateScore gives 500 points for each full
    /// 100 of it.
    /// </summary>
    private int _normalCoinsCollected;

    /// <summary>
    /// Countdown timers for showing the head-start buttons. setupUtils sets them to 1 and
    /// updateUtils lowers them by 0.2 per second, which hides the buttons after about five seconds.
    /// </summary>
    private float _ahead1000Visible;
    private float _ahead2500Visible;
    
    private bool _isShowingAD;

    //GAME DATA
    
    private int _currentDistanceRun;
    /// <summary>
    /// Backing fields for the run counters. Write them through the capitalised private properties
    /// so that listeners get the change events.
    /// </summary>
    private int _currentScore;
    private int _currentCoins;
    private int _currentGems;
    /// <summary>
    /// Coins gathered toward the next star level. coinEvent sets it to 0 on each level-up, and a
    /// stumble also sets it to 0.
    /// </summary>
    private int _coinsToNextStarSegment;
    /// <summary>
    /// Star level from 0 to 3. It picks which entry of comboBonusRequirement must be reached next.
    /// </summary>
    private int _starSegmentLevel;
    /// <summary>
    /// The star level seen at the end of the previous coin event. It starts at -1, so the first
    /// coin of a session always announces the combo requirement.
    /// </summary>
    private int _lastStarSegmentLevel = -1;
    /// <summary>
    /// Count of times each star level was reached in this run. UpdateScore multiplies each count by
    /// the matching comboGetBonusScore entry.
    /// </summary>
    private int _starLevel1Count;
    private int _starLevel2Count;
    private int _starLevel3Count;
    /// <summary>
    /// Remaining stamina. Update drains it while checkStamina is on, and the player is killed once
    /// it drops below zero.
    /// </summary>
    private float _currentStamina;
    private string _cellMessage;
    /// <summary>
    /// Fade value set to 1 by a cell message event. Update lowers it by 0.25 per second until it is
    /// no longer positive.
    /// </summary>
    private float _cellMessageFade;
    private AudioSource _music;
    /// <summary>
    /// Localization key shown as the game-over reason. toMissionReport replaces it with a randomly
    /// chosen key.
    /// </summary>
    private string _deathMessageKey = "gameover_generic_1";
    /// <summary>
    /// Number of coin pickup events, not coin value, since the last theme change.
    /// onThemeChangeCompleted copies it into numCoinsUsedLastRound.
    /// </summary>
    private int _numCoinsUsedInThisRound;
    public int numCoinsUsedLastRound;

    //power ups
    public static int PowerupMagnet = 0; 
	/// <summary>
	/// Power-up levels copied from PlayerData by UpdateSnapshotPowerups when each run starts.
	/// coinEvent and powerupEvent read these copies, not PlayerData, so they hold until the next
	/// snapshot.
	/// </summary>
	public static int PowerupMagaCoin = 0;
	public static int PowerupInvisibility = 0;
	public static int PowerupBoost = 0;
	public static int PowerupCoinsValue = 0;
	/// <summary>
	/// Icon scales saved in Start before any animation changes them, so other code can restore the
	/// original sizes.
	/// </summary>
	private Vector3 _puMagnetScale;
	private Vector3 _puInvisScale;
	private Vector3 _puBoostScale;
    
    /// <summary>
    /// Position in the fly-off coin ring. It is moved forward before use and wraps to 0 at
    /// flyOffCoins.Count.
    /// </summary>
    private int _flyOffCoinIndex = 0;
    
    //mission
    private Mission _mission;
    /// <summary>
    /// Missions achieved in the current run, which UpdateScore uses as the score multiplier.
    /// prepareRun sets it from currentMultiplier, and unlockMission raises it during the run.
    /// </summary>
    private float _missionDisplayTimeOut;
    private int _achievedMissionCount;
    private MissionsController.MissionList _lastAchievedMission = MissionsController.MissionList.NONE;

    //Slider Bar Effect
    public ParticleSystem ps_SliderBarStar, ps_SliderBarStarLayout;
    /// <summary>
    /// Seconds left of slider-bar star particles. Each coin event sets it to 0.5 and
    /// sliderBarEffChecking counts it down.
    /// </summary>
    private float coinSliderBarEffTimeRemain = 0;

    public Transform tran_StarUpgrade;
    public GameObject[] go_StarUpgradeEff;
    /// <summary>
    /// Both arrays are read only at indexes 1 to 3, one per star level, so each needs at least four
    /// entries. comboGetBonusScore holds the bonus points for reaching a level, and
    /// comboBonusRequirement holds the coins needed to reach it.
    /// </summary>
    public int[] comboGetBonusScore;
    public int[] comboBonusRequirement;
    
    public UIButtonTween uibt_ComboScoreAdd;
    public TweenColor tc_ComboScoreAdd;
    public TweenTransform tt_ComboScoreAdd;
    public TweenScale ts_ComboScoreAdd;
    public UILabel uiLabel_ComboSoreAdd;

    /// <summary>
    /// Set by the GameOver event. The back-to-menu events clear it, and TapToStart also clears it.
    /// </summary>
    public bool isRestartingGame = false;
    
    // preparing new map
    private string _nextThemeName = string.Empty;
    /// <summary>
    /// Reset at the start of each run. This controller does not read them anywhere.
    /// </summary>
    private bool _isFadingOutMusic = false;
    private bool _isFadingInMusic = false;
    
    /// <summary>
    /// Holds how many games to play before a takeover is shown. This controller does not read it.
    /// </summary>
    public int numOfGameToShowTakeOver = 1;
    
    /// <summary>
    /// Counts theme changes in the current run, which go into the "Map change" analytics event. The
    /// per-session run count rises with each prepareRun and returns to 0 when the app comes back
    /// from pause.
    /// </summary>
    private int _numOfThemePerGame = 0;
    private int _numOfRunPerSession = 0;
    
    // usable things
    private int _continuousTimes = 0;
    /// <summary>
    /// Currency charged to continue a run after death. getContinuePrice uses it to work out the
    /// price.
    /// </summary>
    public CurrencyType continueCurrencyType = CurrencyType.Coin;
    /// <summary>
    /// Base price for a coin continue, and the flat amount for an IAP continue.
    /// </summary>
    public int continuePrice = 100;
    /// <summary>
    /// When true, canContinue always allows the continue offer, and clickedContinue then sends a
    /// player who cannot pay to a not-enough view.
    /// </summary>
    public bool alwaysContinue = false;

    /// <summary>
    /// Chooses whether Resume goes through resumeCountDown or straight to playing. d_setPauseMode
    /// can switch it.
    /// </summary>
    public bool hasResumeCountdown;
    public UITweener d_resumeTween;
    /// <summary>
    /// Turns on the energy cost of TapToStart and the stamina drain in Update and on stumbles.
    /// </summary>
    public bool checkEnergy;
    public bool checkStamina;
    public GameController gameController;
    public BackButtonVideo backButtonVideo;
    public bool blockBackBtn;
    /// <summary>
    /// Stack of the states from which the IAP view was opened. ToPreviousState reads its last entry
    /// to go back and then removes it.
    /// </summary>
    private List<gameState> _previousIAPRoutineState = new List<gameState>();
    /// <summary>
    /// Allows the product-package queries in Update.
    /// </summary>
    public static bool switchCheck = true;
    
	public bool isUtilButtonPressed { get; set;}

    /// <summary>
    /// Read-only views of private state, for other components.
    /// </summary>
    public bool playerInitialised {
        get { return _playerInitialised; }
    }

    public Vector3 puMagnetScale {
        get { return _puMagnetScale; }
    }
    public Vector3 puInvisScale {
        get { return _puInvisScale; }
    }
    public Vector3 puBoostScale {
        get { return _puBoostScale; }
    }

    public int currentCoins {
        get { return _CurrentCoins; }
    }
    public int currentScore {
        get { return _CurrentScore; }
    }
    public int starSegmentLevel {
        get { return _StarSegmentLevel; }
    }

    /// <summary>
    /// Base multiplier for a new run: one plus the missions that PlayerData records as achieved.
    /// For example, 2 achieved missions give 3.
    /// </summary>
    public int currentMultiplier {
        get { return 1+PlayerData.getAchievedMissionCount(); }
    }

    /// <summary>
    /// Set by boost1000 and boost2500, and cleared by setupUtils at the start of each run.
    /// </summary>
    public bool ahead1000Active { get; set; }
    public bool ahead2500Active { get; set; }

    //Helmet
    private float healthHelm;
    /// <summary>
    /// Helmet durability. setupUtils sets it from the number of helmets owned, and each set fires
    /// OnHealthHelmChanged with the new value.
    /// </summary>
    public float HealthHelm
    {
        get { return healthHelm; }
        set
        {
            healthHelm = value;
            if (OnHealthHelmChanged != null)
            {
                OnHealthHelmChanged(healthHelm);
            }
        }
    }

    //Shield
    private float healthShield;
    public float HealthShield
    {
        get { return healthShield; }
        set
        {
            healthShield = value;
            if (OnHealthShieldChanged != null)
            {
                OnHealthShieldChanged(healthShield);
            }
        }
    }

    //Boots
    private float healthBoots;
    public float HealthBoots
    {
        get { return healthBoots; }
        set
        {
            healthBoots = value;
            if (OnHealthBootsChanged != null)
            {
                OnHealthBootsChanged(healthBoots);
            }
        }
    }

    public bool isAheadUsed{get;set;}
    public int numResurrectUsed{get;set;}
    public int numStumbles { get; set; }
    public int numPowerupsCollected { get; set; }

    // status changes when in game
    // fire off status change event when set
    static public event Action<int> OnCoinsToNextStarSegmentChanged;
    /// <summary>
    /// Setter properties for the run counters. Each one stores the value and then notifies its
    /// static event on every write, even when the value is unchanged.
    /// </summary>
    private int _CoinsToNextStarSegment {
        get { return _coinsToNextStarSegment; }
        set {
            _coinsToNextStarSegment = value;
            if (OnCoinsToNextStarSegmentChanged != null) OnCoinsToNextStarSegmentChanged(_coinsToNextStarSegment);
        }
    }
    static public event Action<int> OnCoinsChanged;
    private int _CurrentCoins {
        get { return _currentCoins; }
        set {
            _currentCoins = value;
            if (OnCoinsChanged != null) OnCoinsChanged(_currentCoins);
        }
    }
    static public event Action<int> OnGemsChanged;
    private int _CurrentGems {
        get { return _currentGems; }
        set {
            _currentGems = value;
            if (OnGemsChanged != null) OnGemsChanged(_currentGems);
        }
    }
    static public event Action<int> OnScoreChanged;
    /// <summary>
    /// Unlike the other counters, the score event fires only when the value actually changes, and
    /// it fires before the new value is stored.
    /// </summary>
    private int _CurrentScore {
        get { return _currentScore; }
        set {
            if (OnScoreChanged != null && _currentScore != value) OnScoreChanged(value);
            _currentScore = value;
        }
    }
    static public event Action<int> OnAchievedMissionsChanged;
    /// <summary>
    /// Public read of the run's mission multiplier. Only the private property below raises
    /// OnAchievedMissionsChanged.
    /// </summary>
    public int AchievedMissionsCount {
        get { return _achievedMissionCount; }
    }
    private int _AchievedMissionCount {
        get { return _achievedMissionCount; }
        set {
            _achievedMissionCount = value;
            if (OnAchievedMissionsChanged != null) OnAchievedMissionsChanged(_achievedMissionCount);
        }
    }
    static public event Action<int> OnDistanceChanged;
    private int _CurrentDistanceRun {
        get { return _currentDistanceRun; }
        set {
            _currentDistanceRun = value;
            if (OnDistanceChanged != null) OnDistanceChanged(_currentDistanceRun);
        }
    }
    static public event Action<int> OnStarSegmentLevelChanged;
    private int _StarSegmentLevel {
        get { return _starSegmentLevel; }
        set {
            _starSegmentLevel = value;
            if (OnStarSegmentLevelChanged != null) OnStarSegmentLevelChanged(_starSegmentLevel);
        }
    }
    static public event Action<int> OnNormalCoinsCollectedChanged;
    private int _NormalCoinsCollected {
        get { return _normalCoinsCollected; }
        set {
            _normalCoinsCollected = value;
            if (OnNormalCoinsCollectedChanged != null) OnNormalCoinsCollectedChanged(_normalCoinsCollected);
        }
    }
    static public event Action<int> OnNumCoinsUsedInThisRoundChanged;
    private int _NumCoinsUsedInThisRound {
        get { return _numCoinsUsedInThisRound; }
        set {
            _numCoinsUsedInThisRound = value;
            if (OnNumCoinsUsedInThisRoundChanged != null) OnNumCoinsUsedInThisRoundChanged(_numCoinsUsedInThisRound);
        }
    }
    static public event Action<float> OnHealthHelmChanged;
    static public event Action<float> OnHealthShieldChanged;
    static public event Action<float> OnHealthBootsChanged;
    static public event Action<bool> OnAhead1000Visible;
    static public event Action<bool> OnAhead2500Visible;
    static public event Action<bool> OnResurrectVisible;
    static public event Action<float> OnStaminaChanged;
    static public event Action OnGameInit;
    /// <summary>
    /// Public setter that broadcasts stamina on every write, including the refills at run start and
    /// on continue.
    /// </summary>
    public float _CurrentStamina {
        get { return _currentStamina; }
        set {
            _currentStamina = value;
            if (OnStaminaChanged != null) OnStaminaChanged(value);
        }
    }

	/// <summary>
	/// Editor-only context-menu commands for wiping saves and granting currency while testing.
	/// </summary>
	[ContextMenu ("Delete All Saves")]
	private void ResetAll () {
		PlayerPrefs.DeleteAll ();
	}

	 [ContextMenu ("Add Coins")]
	private void addCoins () {
		PlayerData.currency += 50000;
	}

	[ContextMenu ("Add 10 Gems")]
	private void addGems10 () {
		PlayerData.gems += 10;
	}

	[ContextMenu ("Add 100 Gems")]
	private void addGems100 () {
		PlayerData.gems += 100;
	}

    /// <summary>
    /// When the app is paused during play or the resume countdown, the game moves to the pause menu
    /// and the power-up icons are synced again. When the app resumes, the per-session run counter
    /// starts again from 0.
    /// </summary>
    void OnApplicationPause(bool b)
    {
        if (b)
        {
            if (currentGameState == gameState.playing || currentGameState == gameState.resumeCountDown)
            {
                changeGameState(gameState.pauseMenu);
            }
            SetGUIStates();
        }
        else
        {
            _numOfRunPerSession = 0;
        }
    } 
    /// <summary>
    /// Gaining focus during play or the countdown also sends the game to the pause menu.
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == true)
        {
            if (currentGameState == gameState.playing || currentGameState == gameState.resumeCountDown)
            {
                changeGameState(gameState.pauseMenu);
            }
            SetGUIStates();
        }
    }
    
    /// <summary>
    /// Stores the instance and subscribes to outside events here, before any Start runs.
    /// </summary>
    private void Awake () {
        _Instance = this;
        
        addListener();
    }

    /// <summary>
    /// Unsubscribes every handler, including the playerEvent that initialise added. Without this,
    /// static events would keep calling a destroyed controller.
    /// </summary>
    private void OnDestroy () {
        removeListener();
    }

    /// <summary>
    /// Adds an AudioController and a PPAController child if they are missing, marks the scene's own
    /// character as unlocked, and builds the player. It saves the icon scales before OnGameInit
    /// tells listeners the controller is ready.
    /// </summary>
    private void Start() 
    {
        Localization localization = Localization.instance;
        SetGUIStates();
        _numOfThemePerGame = 0;
        if (GetComponentInChildren<AudioController>()==null) 
        {
            gameObject.AddComponent<AudioController>();
        }

        string currentCharacter = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().ownedChar;
        PlayerData.setCharacterUnlocked(currentCharacter, true);
        createCharacter();
       
		_puBoostScale = puBoost.transform.localScale;
		_puInvisScale = puInvis.transform.localScale;
		_puMagnetScale = puMagnet.transform.localScale;

        if(GetComponentInChildren<PPAController>() == null)
        {
            GameObject ppaK = new GameObject("PPAController");
            ppaK.AddComponent<PPAController>();
            ppaK.transform.parent = this.transform;
        }

        if (OnGameInit != null)
        {
            OnGameInit();
        }

        counter = 0;

    }

    /// <summary>
    /// Runs the (empty) score share only when login succeeds while the game-over screen is up.
    /// </summary>
    private void loginSucceededEvent () {
        if (currentGameState == gameState.gameOver) {
            shareScoreToFB();
        }
    }
    
    private void shareScoreToFB() {
    }

    /// <summary>
    /// Per-frame order: the one-time player setup first, then the cell message fade, GUI, score,
    /// the head-start timers, the back button, and the theme colours. Power-up package queries and
    /// stamina drain come last.
    /// </summary>
    private void Update () {
        initialise();
        if (_cellMessageFade > 0f) {
            _cellMessageFade -= Time.deltaTime * 0.25f;
        }
        UpdateGUI();
        UpdateScore();
        updateUtils();
        checkBackBtnClicked();
        updateThemeChange();

        // In the Game_Kitty scene on Android or iOS, the package query runs once per frame for at
        // most five frames. The counter is set to 0 in Start.
        if (Application.loadedLevelName.Equals("Game_Kitty"))
        {
            if(switchCheck && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
            {
                if(counter < 5)
                {
                    Muneris.VirtualStore.VirtualStore.QueryProductPackages(new string[0]);
                    counter++;
                    Debug.Log("SVS Called the QueryProductPackages :: GC");
                }
            }
        }

        // Stamina drains at staminaPerGame units per second only during play, outside tunnel
        // cells, and while stamina is not yet negative. The first frame that takes it below zero
        // kills the player with noStamina, and after that the drain stops.
        if (checkStamina && currentGameState == gameState.playing)
        {
            if (_currentStamina >= 0.0f && (playerController.currentCell.type != RoadCell.cellType.I_Tile_TunnelInterior && playerController.currentCell.type != RoadCell.cellType.I_Tile_Tunnel))
            {
                _CurrentStamina -= Time.deltaTime * GlobalSettings.GetInstance().staminaDrainPerSecond;
                if (_CurrentStamina < 0f) playerController.killPlayer(PlayerController.playerCollisionResult.noStamina);
            }
        }
    }

    public int GetGamesPlayed() {
        return _numGamesPlayed;
    }

    /// <summary>
    /// Adds to the run's gem or coin total through the setters, so UI listeners get the new value.
    /// </summary>
    public void AddCurrentGems(int i) {
        _CurrentGems += i;
    }

    public void AddCurrentCoins(int i) {
        _CurrentCoins += i;
    }

    // Update powerups at snapshot for that run
	public static void UpdateSnapshotPowerups () {
		// Copies each power-up level from PlayerData into the static fields that coinEvent and
		// powerupEvent read during the run.
		PowerupMagnet = PlayerData.powerupMagnet;
		PowerupMagaCoin = PlayerData.powerupMegaCoin;
		PowerupBoost = PlayerData.powerupBoost;
		PowerupCoinsValue = PlayerData.powerupCoinValues;
		PowerupInvisibility = PlayerData.powerupInvisibility;
	}

	/// <summary>
	/// Handler for MissionsController.OnMissionUnlocked. It raises the run's multiplier by one
	/// immediately and clears the sent-achievement flag, while the mission argument is not used.
	/// </summary>
	public void unlockMission (MissionsController.MissionList mission) {
        PlayerData.lastTimeHaveSentAchievement = false;
        _AchievedMissionCount++;
	}

    /// <summary>
    /// Uses one 1000 head-start item: it hides both head-start buttons, starts the boost and plays
    /// the pickup sound. It calls pickPowerup directly rather than powerupEvent, so it does not
    /// count toward numPowerupsCollected.
    /// </summary>
    public void boost1000 () {
        ahead1000Active = true;
        isAheadUsed = true;
        if (OnAhead1000Visible != null) OnAhead1000Visible(false);
        if (OnAhead2500Visible != null) OnAhead2500Visible(false);
        
        
        puBoost.gameObject.SetActive(true);
        playerController.startBoost();
        PlayerData.utilsAhead1000--;

        playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_consumable"));
        
        playerController.pickPowerup(PowerupsController.PowerupType.Boost);
    }
    
    /// <summary>
    /// Same as boost1000, but it sets ahead2500Active and uses a 2500 head-start item.
    /// </summary>
    public void boost2500 () {
        ahead2500Active = true;
        isAheadUsed = true;
        if (OnAhead2500Visible != null) OnAhead2500Visible(false);
        if (OnAhead1000Visible != null) OnAhead1000Visible(false);
        
        puBoost.gameObject.SetActive(true);
        playerController.startBoost();
        PlayerData.utilsAhead2500--;
        playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_consumable"));
        
        playerController.pickPowerup(PowerupsController.PowerupType.Boost);
    }
    
    /// <summary>
    /// Uses one resurrect item: it enables wings on the player and counts the use for this run. The
    /// button is hidden and resurrectCanUse cleared only when OnResurrectVisible has a subscriber.
    /// </summary>
    public void resurrect () {
        if (OnResurrectVisible != null) {
            playerController.resurrectCanUse = false;
            OnResurrectVisible(false);
        }
        
        playerController.enableWings(true);

        playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_consumable"));

        PlayerData.utilsResurrect--;
        numResurrectUsed++;
    }

    /// <summary>
    /// Number of product-package queries already sent. Update stops sending them at five.
    /// </summary>
    int counter = 0;


	/// <summary>
	/// Stores the pressed state of the utility button for other components to read.
	/// </summary>
	public void utilButtonPressed (bool isPressed) 
	{
		isUtilButtonPressed = isPressed;
	}

	/// <summary>
	/// Handler for the native dialog. It compares the chosen option with the localized quit-confirm
	/// text and quits only while the start menu is showing. Other options and other states do
	/// nothing.
	/// </summary>
	public static void onDialogClicked (string option) {
		Localization localization = Localization.instance;
		if (option == localization.Get(AppConfigController.GetCurrentAppConfig().quitAppConfirmText)) 
		{
			switch (_Instance.currentGameState) 
			{
				case gameState.startMenu: 
					Application.Quit();
					break;
			}
		}
	}

	/// <summary>
	/// needPopUp is cleared after an IAP coin purchase shows its thank-you popup. haveDiscount
	/// keeps the buy-one-get-one flag from the most recent coin grant.
	/// </summary>
	public static bool needPopUp = true;
    public static bool haveDiscount = false;

    /// <summary>
    /// Grants purchased or rewarded coins. It first checks the server cargo for a truthy
    /// Discount.buy1_get1 flag, then picks the popup text from the source and the discount flag.
    /// The coins are added whatever the source is.
    /// </summary>
    private static void onIAPMoneyReceived (int amount, string msg, string _source) {
        haveDiscount = false;
        
        Localization localization = Localization.instance;
        Hashtable cargo = Muneris.Muneris.GetCargo();
        // A missing cargo or a missing Discount entry leaves haveDiscount false, so the plain
        // thank-you text is used.
        if (cargo != null && cargo["Discount"] != null)
        {
            Hashtable DisObj = (Hashtable)cargo["Discount"];
            if (DisObj["buy1_get1"] != null && Convert.ToBoolean(DisObj["buy1_get1"]))
            {
                haveDiscount = true;
            }
        }

        if (_source == "iap")
        {
            if (haveDiscount)
                MenuController.ShowPopUP(localization.Get("Thank you for your purchase! You have just received 100% more Points!"));
            else
                MenuController.ShowPopUP(localization.Get("Thank you for your purchase!") + amount + " " + localization.Get("Coins received") + "!");

            needPopUp = false;
        }
        else
        {
            MenuController.ShowPopUP(localization.Get(amount + " " + localization.Get("Coins received") + "!"));
        }
		
        // The amount is added as given. Any discount is expected to be part of the amount already,
        // since this code does not double it.
        PlayerData.currency += amount;
    }

	/// <summary>
	/// Adds the gems and shows a popup. It uses the singular word only when the amount is 1 or
	/// less, and adds msg on a new line when msg is not empty.
	/// </summary>
	public static void onIAPGemReceived (int amount, string msg) {
		Debug.Log ("Gems recieved " + amount);
		PlayerData.gems += amount;
		Localization localization = Localization.instance;
		MenuController.ShowPopUP(localization.Get("You've received") + " " + amount + " " + (amount > 1 ? localization.Get("Gems") : localization.Get("Gem")) + "!" + ((string.IsNullOrEmpty(msg)) ? string.Empty : "\n" + msg));
	}
    
    /// <summary>
    /// Every frame, moves the camera background and the fog colour a step of deltaTime toward the
    /// current road theme's background colour, so a theme change blends in over a few seconds
    /// instead of switching at once.
    /// </summary>
    private void updateThemeChange () {
        Camera.mainCamera.backgroundColor = Color.Lerp(Camera.mainCamera.backgroundColor,  
        RoadController.GetInstance().roadThemes[RoadController.GetInstance().roadThemesIndex].backGroundColor, Time.deltaTime);
        
        RenderSettings.fogColor = Color.Lerp(RenderSettings.fogColor, RoadController.GetInstance().roadThemes[RoadController.GetInstance().roadThemesIndex].backGroundColor, Time.deltaTime);
        
    }
    
    /// <summary>
    /// Detaches and drops the old controller and destroys its object before creating
    /// PlayerData.currentCharacter. It then gives the new controller a back-reference to this
    /// controller and lets it apply its owned upgrades.
    /// </summary>
    private void createCharacter () {
        if (playerController != null) {
            playerController.UnHook();
            playerController = null;
        }
        
        if (_playerObject != null) {
            Destroy(_playerObject);
        }
        
        _playerObject = instantiateCharacter(PlayerData.currentCharacter);
        playerController = (PlayerController)_playerObject.transform.GetComponent(typeof(PlayerController));
        playerController.gameController = this;
        playerController.checkAndEnableUpgrades();
    }
    
    /// <summary>
    /// Creates the first prefab whose PlayerController.playerCharacter matches the name exactly. If
    /// none matches, it creates the first prefab in the array, and an empty array is logged as an
    /// error before that index is read.
    /// </summary>
    private GameObject instantiateCharacter (string character)
    {
        GameSeries gameType = GameCharSceneSetting.GetGameCharSceneSetting().getGameSeriesType();
        
        foreach (GameObject go in characters)
        {
            if (go.GetComponent<PlayerController>().playerCharacter == character)
            {
                return (GameObject)Instantiate(go);
            }
        }

        if (characters.Length == 0)
        {
            Debug.LogError("GameController does not contain any characters");
        }
        return (GameObject)Instantiate(characters[0]);
    }
    
    /// <summary>
    /// Polled from Update until the road reports that it is initialized. It then resets the player
    /// and subscribes playerEvent once, since _playerInitialised keeps the step from running again.
    /// </summary>
    private void initialise () {
        if (playerController != null && !_playerInitialised) {
            if (RoadController.GetInstance().initialized) {
                playerController.reset();
                PlayerController.PlayerEvent += playerEvent;
                _playerInitialised = true;
            }
        }
    }

    /// <summary>
    /// During play it runs the slider particles and pulls every fly-off coin toward flyOffPos, or
    /// toward a fixed local point when flyOffPos is not set. Each coin also shrinks toward zero
    /// scale, so recycled coins fade out of view on their own.
    /// </summary>
    private void UpdateGUI () {

        if (currentGameState == gameState.playing)
        {
            sliderBarEffChecking();

            for (int i = 0; i < flyOffCoins.Count; i++)
            {
                if(flyOffPos!=null)
                    flyOffCoins[i].transform.position = Vector3.Slerp(flyOffCoins[i].transform.position, flyOffPos.position, Time.deltaTime * 5);
                else 
                    flyOffCoins[i].transform.localPosition = Vector3.Slerp(flyOffCoins[i].transform.localPosition, new Vector3(35f, 375, -1), Time.deltaTime * 5);
                // Scale eases at half the speed of the movement, so a coin is still visible as it
                // reaches the counter.
                flyOffCoins[i].transform.localScale = Vector3.Slerp(flyOffCoins[i].transform.localScale, Vector3.zero , Time.deltaTime * 2.5f);
            }
        }
        
        // The death reason label is localized again each frame while on the game-over screen.
        if (currentGameState == gameState.gameOver) {
            Localization localization = Localization.instance;
            gameoverDeathReason.text = localization.Get(_deathMessageKey);
        }
    }

    /// <summary>
    /// Star particles emit at a rate of 5 while the 0.5-second window from the last coin is open,
    /// and at 0 after it ends.
    /// </summary>
    private void sliderBarEffChecking()
    {
        if (coinSliderBarEffTimeRemain > 0)
        {
            coinSliderBarEffTimeRemain -= Time.deltaTime;
            ps_SliderBarStarLayout.emissionRate = 5;
            ps_SliderBarStar.emissionRate = 5;
        }
        else
        {
            ps_SliderBarStarLayout.emissionRate = 0;
            ps_SliderBarStar.emissionRate = 0;
        }
    }

    /// <summary>
    /// Run-start setup for consumables. It clears head-start use, removes the wings, shows the
    /// head-start and resurrect buttons for items the player owns, and turns on each piece of
    /// equipment that is both owned and equipped.
    /// </summary>
    private void setupUtils()
    {
        ahead1000Active = false;
        ahead2500Active = false;
        playerController.enableWings(false);
        // Owning an item starts its five-second button timer at 1, and updateUtils hides the
        // button when the timer runs out.
        if (PlayerData.utilsAhead2500 > 0)
        {
            _ahead2500Visible = 1f;
            if (OnAhead2500Visible != null) OnAhead2500Visible(true);
        }
            
        if (PlayerData.utilsAhead1000 > 0)
        {
            _ahead1000Visible = 1f;
            if (OnAhead1000Visible != null) OnAhead1000Visible(true);
        }
        if (PlayerData.utilsResurrect > 0) if (OnResurrectVisible != null) OnResurrectVisible(true);

        playerController.enableHelmet(false);
        playerController.enableShield(false);
        playerController.enableBoots(false);
        // Durability equals the number of items owned. For example, 3 helmets give HealthHelm 3.0,
        // while an unequipped helmet or none at all gives 0 and keeps the helmet off.
        if (PlayerData.utilsHelmet > 0 && PlayerData.isUtilsHelmetEquipied)
        {
            HealthHelm = 1.0f * PlayerData.utilsHelmet;
            playerController.enableHelmet(true);
        }
        else HealthHelm = 0;

        if (PlayerData.utilsShield > 0 && PlayerData.isUtilsShieldEquipied)
        {
            HealthShield = 1.0f * PlayerData.utilsShield;
            playerController.enableShield(true);
        }
        else HealthShield = 0;

        if (PlayerData.utilsBoots > 0 && PlayerData.isUtilsBootsEquipied)
        {
            HealthBoots = 1.0f * PlayerData.utilsBoots;
            playerController.enableBoots(true);
        }
        else HealthBoots = 0;
    }

    /// <summary>
    /// Counts down the head-start button timers at 0.2 per second. Each timer fires its hide event
    /// once, on the frame it crosses zero.
    /// </summary>
    private void updateUtils () {
        if (_ahead1000Visible > 0) {
            _ahead1000Visible -= Time.deltaTime*0.2f;
            if (_ahead1000Visible <= 0f) {
                if (OnAhead1000Visible != null) OnAhead1000Visible(false);
            }
        }
        if (_ahead2500Visible > 0) {
            _ahead2500Visible -= Time.deltaTime*0.2f;
            if (_ahead2500Visible <= 0f) {
                if (OnAhead2500Visible != null) OnAhead2500Visible(false);
            }
        }
    }

    /// <summary>
    /// Recomputes the score every frame during play, but stops once the player is dying or dead, so
    /// the final value holds for the report.
    /// </summary>
    private void UpdateScore()
    {
        if (currentGameState == gameState.playing && 
            playerController.currentAction != PlayerController.playerAction.dead && 
            playerController.currentAction != PlayerController.playerAction.dying) 
        {
            // Worked example: multiplier 2, distance 300, 40 coins, 250 normal coins (group bonus
            // 2), 3 power-ups and no star levels give 2 * (300 + 200 + 1000 + 75) = 3150.
            int _score_multiplier = _AchievedMissionCount;
            int _distance = _CurrentDistanceRun;
            int _coins = _CurrentCoins;
            
            int _coinBonusLevel1 = _starLevel1Count;
            int _coinBonusLevel2 = _starLevel2Count;
            int _coinBonusLevel3 = _starLevel3Count;

            // Integer division, so only whole groups of 100 normal coins count. For example, 250
            // gives 2.
            int _coinGroupBonus = _NormalCoinsCollected / 100;
            int _powerUpBonus = numPowerupsCollected;
            
            _CurrentScore = _score_multiplier * ((_distance) + 5 * _coins + comboGetBonusScore[1] * _coinBonusLevel1 + comboGetBonusScore[2] * _coinBonusLevel2 + comboGetBonusScore[3] * _coinBonusLevel3 + 500 * _coinGroupBonus + 25 * _powerUpBonus);
        }
    }

    /// <summary>
    /// Handles the Escape or Android back key only when no UI view is stacked on top, or when the
    /// top view is Update. An open video screen or popup button takes the press first. Otherwise
    /// the action depends on the current state, and any state not listed goes back to the main
    /// menu.
    /// </summary>
    private void checkBackBtnClicked() {
        if(blockBackBtn) return;
        if (MenuController.GetInstance().GetTopView() != UIViewType.None && MenuController.GetInstance().GetTopView() != UIViewType.Update) {
            return;
        }

        if (Input.GetKeyDown (KeyCode.Escape))
        {
            if (guiEventVideoSet.VideoScreen.gameObject.activeSelf)
            {
                guiEventVideoSet.dupOnClick();
            }
            else if (UIPopUpbtn.thisButtonObj.gameObject.activeSelf)
            {
                UIPopUpbtn.DupOnClick();
            }
            else
            {
                // askForContinue deliberately does nothing, so back cannot skip the continue
                // offer.
                switch (_Instance.currentGameState)
                {
                    case gameState.characterStore:
                        {
                            if (!CharacterShopController.GetInstance().inTutorial)
                            {
                                CharacterShopController.GetInstance().enableShop(false);
                                _Instance.guiEvent(GuiEvents.GuiEventType.BackMenuFromCharacterStore);
                            }
                    }
                        break;
                    case gameState.stats:
                        {
                            _Instance.guiEvent(GuiEvents.GuiEventType.Options);
                    }
                        break;
                    case gameState.pauseMenu:
                        {
                            _Instance.guiEvent(GuiEvents.GuiEventType.Resume);
                    }
                        break;
                    case gameState.startMenu:
                        {
                            Debug.Log("pressed escape");
                            Localization localization = Localization.instance;
                            // Seconds between now and the first login date stored in PlayerData.
                            // DateTime.Parse throws if that stored string cannot be parsed.
                            float secondsSinceFirstLogin = (float)(TimeManager.GetCurrentDateTime() - DateTime.Parse(PlayerData.firstTimeLoginDate)).TotalSeconds;
                            // The first quit description is used only while the elapsed time is
                            // between 0 and 177280 seconds. Any other value, including a negative
                            // one, uses the second description.
                            if (secondsSinceFirstLogin > 0f && secondsSinceFirstLogin < 177280f)
                            {
                                EtceteraAndroid.showAlert2(localization.Get(AppConfigController.GetCurrentAppConfig().quitAppTitle),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppDesc1),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppConfirmText),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppCancelText));
                            }
                            else
                            {
                                EtceteraAndroid.showAlert2(localization.Get(AppConfigController.GetCurrentAppConfig().quitAppTitle),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppDesc2),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppConfirmText),
                                    localization.Get(AppConfigController.GetCurrentAppConfig().quitAppCancelText));
                            }
                    }
                        break;
                    case gameState.askForContinue:
                        break;
                    case gameState.missionReport:
                        {
                            _Instance.guiEvent(GuiEvents.GuiEventType.Restart);
                    }
                        break;
                    case gameState.playing:
                        {
                            _Instance.guiEvent(GuiEvents.GuiEventType.Pause);
                    }
                        break;
                    case gameState.resumeCountDown:
                        {
                            _Instance.guiEvent(GuiEvents.GuiEventType.Pause);
                    }
                        break;
                    case gameState.IAP:
                        {
                            backButtonVideo.CheckVideoEnable();
                    }
                        break;
                    default:
                        _Instance.guiEvent(GuiEvents.GuiEventType.MainMenu);
                        break;
                }
            }
        }
    }

	/// <summary>
	/// Handles a coin pickup. It converts the coin to a value of 1 to 3, applies the magnet
	/// multiplier, adds the value to the run totals, starts a fly-off icon from the coin's screen
	/// position, and advances the star meter. A coin value outside One to Three adds 0 but still
	/// counts as a pickup.
	/// </summary>
	public void coinEvent (CoinController.CoinValue coinValue, Vector3 worldPos) {
        int _coinValue = 0;
        if (coinValue == CoinController.CoinValue.One)
            _coinValue = 1;
        if (coinValue == CoinController.CoinValue.Two)
            _coinValue = 2;
        if (coinValue == CoinController.CoinValue.Three)
            _coinValue = 3;
        // The magnet multiplies only while it is active. At the maximum level the value is
        // tripled, and at level 3 or higher below the maximum it is doubled. For example, a Two
        // coin at level 3 below the maximum is worth 4, and at lower levels it is worth 2.
        if (playerController.magnetActive == true) 
        {
            if (PowerupMagnet == StoreUtil.MaxPowerupLevel) 
            {
					_coinValue *= 3;
            } 
            else if (PowerupMagnet >= 3) 
            {
                _coinValue *= 2;
            }
        }
		_CurrentCoins += _coinValue;

        _NormalCoinsCollected += _coinValue;
        // Counts pickup events, not coin value. onThemeChangeCompleted reads and clears it.
        _NumCoinsUsedInThisRound++;
        // Converts the world position to screen pixels, sets z to 0, and then converts to the UI
        // camera's world space so the icon appears over the coin.
        Vector3 _flyOffCoinScreenPos = Camera.main.WorldToScreenPoint(worldPos);
        _flyOffCoinScreenPos.z = 0;
        Vector3 _flyOffCoinScreenPos_nGUI= ui_GAME_Camera.ScreenToWorldPoint(_flyOffCoinScreenPos);
        // The index advances before use, so after a reset the first coin uses slot 1. Slots are
        // reused in a ring of flyOffCoins.Count entries.
        _flyOffCoinIndex++;
        if (_flyOffCoinIndex == flyOffCoins.Count) _flyOffCoinIndex = 0;
        flyOffCoins[_flyOffCoinIndex].transform.position = _flyOffCoinScreenPos_nGUI;
        if (coinValue == CoinController.CoinValue.One) {
            flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l";
            flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(60, 60 , 1);
        }
        if (coinValue == CoinController.CoinValue.Two) {
            flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l2";
            flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100, 80 , 1);
        }
        if (coinValue == CoinController.CoinValue.Three) {
            flyOffCoins[_flyOffCoinIndex].spriteName = "UI_icon_l3";
            flyOffCoins[_flyOffCoinIndex].transform.localScale = new Vector3(100, 80 , 1);
        }
        flyOffCoinsTweenColor[_flyOffCoinIndex].Reset();
        flyOffCoinsButtonTween[_flyOffCoinIndex].Play(true);		
        		
        // Star meter. Level 0 needs comboBonusRequirement[1] coins, level 1 needs [2], and level 2
        // needs [3] to reach level 3. At level 3, every further [3] coins only adds another
        // level-3 bonus. At most one step is taken per coin, and the extra coins above the target
        // are dropped when the meter resets to 0.
        _CoinsToNextStarSegment += _coinValue;

        //Upgrade!!!!
        if (_CoinsToNextStarSegment >= comboBonusRequirement[3] && _StarSegmentLevel == 3 )
        {
            // The level-3 branch is checked first so that a maxed meter keeps paying out without
            // raising the level again.
            _CoinsToNextStarSegment = 0;
            _starLevel3Count += 1;
            starUpgradeEff();
            playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
        }
        else if (_CoinsToNextStarSegment >= comboBonusRequirement[3] && _StarSegmentLevel == 2 )
        {
            _CoinsToNextStarSegment = 0;
            _StarSegmentLevel = 3;
            _starLevel3Count += 1;
            starUpgradeEff();
            playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
        }
        else if (_CoinsToNextStarSegment >= comboBonusRequirement[2] && _StarSegmentLevel == 1 )
        {
            _CoinsToNextStarSegment = 0;
            _StarSegmentLevel = 2;
            _starLevel2Count += 1;
            starUpgradeEff();
            playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_cool"));
        }else if (_CoinsToNextStarSegment >= comboBonusRequirement[1] && _StarSegmentLevel == 0 )
        {
            _CoinsToNextStarSegment = 0;
            _StarSegmentLevel = 1;
            _starLevel1Count += 1;
            starUpgradeEff();
            playerController.audio.PlayOneShot(AudioContainer.getAudioClip("ui_wow"));
        }
        
        
        float _segmentTargetCoins = 100f;
        if (_StarSegmentLevel == 0) _segmentTargetCoins = comboBonusRequirement[1];
        if (_StarSegmentLevel == 1) _segmentTargetCoins = comboBonusRequirement[2];
        if (_StarSegmentLevel >= 2) _segmentTargetCoins = comboBonusRequirement[3];
        
        // Each coin restarts the half-second star particle window.
        coinSliderBarEffTimeRemain = 0.5f;
        // The next requirement is announced only when the level has changed since the last coin.
        // For example, moving from level 0 to 1 sends comboBonusRequirement[2], and at level 3 it
        // stays at [3].
        if (_lastStarSegmentLevel != _StarSegmentLevel) if(OnComboBonusRequirementChanged!=null) OnComboBonusRequirementChanged(_StarSegmentLevel > 2 ? (float)comboBonusRequirement[3]:(float)comboBonusRequirement[_StarSegmentLevel+1]);
        if (OnCoinsToNextStarSegmentChanged != null) OnCoinsToNextStarSegmentChanged(_CoinsToNextStarSegment);
        _lastStarSegmentLevel = _StarSegmentLevel;
    }

    /// <summary>
    /// Shows the level-up effect and the bonus label for the current star level. It returns early
    /// at level 0, and it skips the effect object when that level's prefab slot is empty.
    /// </summary>
    private void starUpgradeEff()
    {
        // Level 0 has no bonus entry, and a stumble's reset to 0 must not trigger an effect.
        if (_StarSegmentLevel <= 0) return;
        if (go_StarUpgradeEff[_StarSegmentLevel] != null)
        {
            GameObject _star = (GameObject)Instantiate(go_StarUpgradeEff[_StarSegmentLevel]);
            _star.transform.parent = tran_StarUpgrade;
            _star.transform.localPosition = Vector3.zero;
            
        }
        
        uiLabel_ComboSoreAdd.color = new Color(1, 1, 1, 1);
        uiLabel_ComboSoreAdd.text = "+"+comboGetBonusScore[_StarSegmentLevel].ToString();
        tc_ComboScoreAdd.Reset();
        tt_ComboScoreAdd.Reset();
        ts_ComboScoreAdd.StopAllCoroutines();
        ts_ComboScoreAdd.Reset();
        uibt_ComboScoreAdd.Play(true);
    }

	/// <summary>
	/// Handles a power-up pickup. It counts the power-up for the score bonus, lets the player apply
	/// it, and then does the extra work for its type: MegaCoin coins, the icon shown with its timer
	/// reset, or stamina.
	/// </summary>
	public void powerupEvent (PowerupsController.PowerupType powerupType, Vector3 worldPos, float value) {
        numPowerupsCollected++;
		playerController.pickPowerup(powerupType);
        // MegaCoin pays by snapshot level: 50, 75, 100, 125 or 150 coins for levels 1 to 5. Level
        // 0, or any level outside 1 to 5, adds nothing.
        if (powerupType == PowerupsController.PowerupType.MegaCoin) 
        {
            if (PowerupMagaCoin == 1){
					_CurrentCoins += 50;
			}
            if (PowerupMagaCoin == 2){
					_CurrentCoins += 75;
			}
            if (PowerupMagaCoin == 3){
					_CurrentCoins += 100;
			}
            if (PowerupMagaCoin == 4){
					_CurrentCoins += 125;
			}
            if (PowerupMagaCoin == 5){
					_CurrentCoins += 150;
			}
        }
        if (powerupType == PowerupsController.PowerupType.Invisible) 
        {
            playerController.makeInvisible(true);
            puInvis.gameObject.SetActive(true);
            resetInvi();
        }
		if (powerupType == PowerupsController.PowerupType.ShortInvisible) 
		{
			playerController.makeInvisible(false);
            puInvis.gameObject.SetActive(true);
            resetInvi();
		}
        if (powerupType == PowerupsController.PowerupType.Boost)
        {
            playerController.startBoost();
            puBoost.gameObject.SetActive(true);
            resetBoost();
        }
        if (powerupType == PowerupsController.PowerupType.Magnet) 
        {
            playerController.startMagnet();
            puMagnet.gameObject.SetActive(true);
            resetMagnet();
        }
        if (powerupType == PowerupsController.PowerupType.Stamina) {
            Debug.LogWarning("added stamina: " + value);
            // The clamp's lower bound is the current stamina and its upper bound is the per-game
            // maximum. A pickup can therefore never lower stamina, and with a maximum of 100, a
            // current value of 90 and a pickup of 20, the result is 100.
            _CurrentStamina = Mathf.Clamp(_currentStamina + value, _currentStamina, GlobalSettings.GetInstance().staminaPerGame);
        }
    }

    /// <summary>
    /// Handler for PlayerController.PlayerEvent, subscribed by initialise. Death sends the game to
    /// the continue offer when the scene allows one, and to the mission report otherwise. Distance
    /// is copied from the player only on state-change events, so the shown distance moves in steps.
    /// </summary>
    public void playerEvent (PlayerController.playerEventType eventType, PlayerController player) {
        if (eventType == PlayerController.playerEventType.DeathAnimationFinished) 
        {
            if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canContinue) 
            {
                    changeGameState(gameState.askForContinue);
            }
            else 
            {
                toMissionReport();
            }
            SetGUIStates();
        }
        if (eventType == PlayerController.playerEventType.CellMessage) {
            _cellMessage = playerController.currentCell.cellMessage;
            _cellMessageFade = 1f;
        }
        // The distance counter takes the player's travelled distance only here.
        if (eventType == PlayerController.playerEventType.stateChange) {
            _CurrentDistanceRun = playerController.distanceTravelled;
        }
        
        // starMeter should reset when player stumbles
        if (eventType == PlayerController.playerEventType.playerStumbled) {
            // Zeroing the level here makes the next coin event announce the level-1 requirement
            // again, because _lastStarSegmentLevel still holds the old level.
            _CoinsToNextStarSegment = 0;
            _StarSegmentLevel = 0;
            numStumbles++;
            if (checkStamina) {
                // Removes a fixed share of the per-game maximum without going below 0. For
                // example, a maximum of 100 with a penalty of 0.1 takes away 10.
                _CurrentStamina = Mathf.Clamp(_CurrentStamina - GlobalSettings.GetInstance().staminaPerGame * GlobalSettings.GetInstance().staminaPenaltyOnStumble, 0, _CurrentStamina);
            }
        }
    }

    /// <summary>
    /// The single point where the state changes. It captures the previous state so listeners get
    /// both values.
    /// </summary>
    public void changeGameState (gameState gs) {
        gameState previous_gs = currentGameState;
        currentGameState = gs;
        if (OnGameStateChanged != null) OnGameStateChanged(previous_gs, currentGameState);
    }
    
    /// <summary>
    /// Run start coroutine. The code before the first yield runs inside StartCoroutine, so the
    /// games-played count and the preparing guard are set at once. After one second in total it
    /// resets the actors and every run counter, enters playing, and sets up consumables. Two
    /// seconds later it triggers the first tutorial.
    /// </summary>
    private IEnumerator prepareRun () {
        _numGamesPlayed++;
        _isPreparingRun = true;

        missionButton.transform.localPosition = new Vector3(-300, 115, 0);

        // The two waits let the opening effect play before the reset. The state meanwhile stays at
        // opening, which TapToStart set.
        yield return new WaitForSeconds(0.2f);

        Instantiate(p_openingEffect, playerController.transform.position, playerController.transform.rotation);

        yield return new WaitForSeconds(0.8f);
        
        if (OnPrepareRun != null) OnPrepareRun();
        
		// Power-up levels are fixed here, so upgrades bought later apply to the next run.
		UpdateSnapshotPowerups ();

        RoadTutorialController.SaveTutorialsDone ();

        playerController.reset();
        chaserController.reset();

        playerController.playRandomAnimation(playerController.clipsRun); 

		// The multiplier must be set before the score is set to 0, because UpdateScore multiplies
		// by it once playing begins.
		_AchievedMissionCount = currentMultiplier;
		_CurrentCoins = 0;
        _CurrentGems = 0;
		_CurrentScore = 0;
        _CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;

        _CurrentDistanceRun = 0;
        _NormalCoinsCollected = 0;
        _CoinsToNextStarSegment = 0;
        _StarSegmentLevel = 0;
        _starLevel1Count = 0;
        _starLevel2Count = 0;
        _starLevel3Count = 0;
        _ahead1000Visible = 0;
        _ahead2500Visible = 0;

        // counters and attributes to keep track of current status.
        isAheadUsed = false;
        numResurrectUsed = 0;
        numStumbles = 0;
        numPowerupsCollected = 0;
        _NumCoinsUsedInThisRound = 0;
        _isFadingInMusic = false;
        _isFadingOutMusic = false;
        _numOfThemePerGame = 0;
        _numOfRunPerSession++;

        uiLabel_ComboSoreAdd.text = string.Empty;

        // Playing is entered before the icons are reset and setupUtils runs. Both steps happen in
        // the same frame, so no frame is rendered in between.
        changeGameState(gameState.playing);
        SetGUIStates();
        
		resetMagnet ();
		resetInvi ();
		resetBoost ();
		puBoost.gameObject.SetActive (false);
		puInvis.gameObject.SetActive (false);
		puMagnet.gameObject.SetActive (false);
        // Moves all fly-off coins to a point off screen so that none show at the start of the run.
        for (int i = 0; i < flyOffCoins.Count; i++)
        {
            flyOffCoins[i].transform.localPosition = new Vector3(50, 750, 1);
        }
        
        setupUtils();
        Debug.Log("ispreparerun false");
        _isPreparingRun = false;
		// A character with the Magnet skill shows the magnet icon, even though no magnet power-up
		// was picked up.
		if(playerController.skill == PlayerSkill.Magnet)
		{
			puMagnet.gameObject.SetActive(true);
		}
        //Sleep before we enable tut control
        yield return new WaitForSeconds(2.0f);
        // Runs after _isPreparingRun is cleared, so a new tap during these two seconds can start
        // preparing another run.
        RoadTutorialController.TriggerTutorialIfNotShownYet ( 0,RoadCell.cellDirection.north );
    }

	/// <summary>
	/// Central menu and UI router. Every event is ignored while a popup, the rating popup or an ad
	/// is showing. Each case usually calls changeGameState and then SetGUIStates so the icons match
	/// the new state. Several cases call guiEvent again, so the same popup and ad checks apply to
	/// those inner calls.
	/// </summary>
	public void guiEvent (GuiEvents.GuiEventType guiEventType) {
        if (MenuController.GetInstance()._isPopUp)
        {
            return;
        }

        if (MenuController.GetInstance()._isRatePopUp)
        {
            return;
        }

        if (MunerisController.GetInstance().isShowingAD) {
            return;
        }

        // The AddEnergy view opens only when energy is at or below EnergyController.MaxEnergy.
        switch (guiEventType)
        {
        	case GuiEvents.GuiEventType.AddEnergy: 
                    {
                        if (PlayerData.energy <= EnergyController.MaxEnergy) 
                        {
                            MenuController.GetInstance().AddView(UIViewType.AddEnergy);
                        }
                        break;
                    }
                    // Restart runs MainMenu first, which rebuilds the character and may save
                    // stats, and then GameOver, which sets the game-over state.
                    case GuiEvents.GuiEventType.Restart:
                    {
                        guiEvent (GuiEvents.GuiEventType.MainMenu);
                        guiEvent (GuiEvents.GuiEventType.GameOver);
                    break;
                    }
                    
                    case GuiEvents.GuiEventType.TapToStart:
                    {
                        // Ignored while a run is already being prepared. Without no energy, the
                        // AddEnergy view opens instead and nothing else happens.
                        if (_isPreparingRun) break;

                        if (checkEnergy) 
                        {
                            if (PlayerData.energy <= 0) 
                            {
                                MenuController.GetInstance().AddView(UIViewType.AddEnergy);
                                break;
                            }
                            // Energy is used only after the empty check passes, and only when
                            // checkEnergy is on.
                            EnergyController.GetInstance().consumeEnergy();
                        }
                        
                        MunerisController.GetInstance().PayPerAction("RunOneRace");
                        FlurryController.LogEvent("Run Start");
                        FlurryController.LogEvent("Run With Character " + PlayerData.currentCharacter.ToString());

                        Debug.Log("tap start");
                        if (!_isPreparingRun) 
                        {
                            Debug.Log("game start");
                            playerController.playAnimation("active_0");
                            chaserController.animation.CrossFade("active_0");

                            // Delegate game started event.
                            if (OnGameStarted != null) OnGameStarted();
                            // The coroutine sets playing later. The code below sets opening right
                            // away, and the continue counter resets so the next continue is priced
                            // at its base again.
                            StartCoroutine(prepareRun());
                        }

                        _continuousTimes = 0;
                        
                    isRestartingGame = false;
                        changeGameState(gameState.opening);
                        SetGUIStates();
                        break;
                    }
                    case GuiEvents.GuiEventType.Continue: 
                    {
                        clickedContinue();
                        break;
                    }
                    case GuiEvents.GuiEventType.MissionReport:
                    {
                        toMissionReport();
                        break;
                    }
				
				// Goes to the main menu first so the character is rebuilt before the run starts.
				case GuiEvents.GuiEventType.CharStoreToStart: 
				{
					guiEvent (GuiEvents.GuiEventType.MainMenu);
					guiEvent (GuiEvents.GuiEventType.TapToStart);

					break;
				}
				// Rebuilds the character, resets the player and the chaser, and puts the chaser
				// into standby. Stats are saved only when the player quits from the pause menu and
				// saveStatsAtQuit is on. A run that ends normally saves its stats in
				// toMissionReport.
				case GuiEvents.GuiEventType.MainMenu: 
				{
                        createCharacter();
                        playerController.reset();
                        chaserController.reset();
                        chaserController.animation.Stop();
                        chaserController.animation.CrossFade("standby_0");
 

                        if (GlobalSettings.GetInstance().saveStatsAtQuit == true && currentGameState == gameState.pauseMenu) 
						{
                            updateStats();
                        }

						changeGameState (gameState.startMenu);

						SetGUIStates ();
 			
						break;
				}
				case GuiEvents.GuiEventType.Pause: 
                {
					if (playerController.currentAction != PlayerController.playerAction.dying && playerController.currentAction != PlayerController.playerAction.dead) 
                    {
						changeGameState (gameState.pauseMenu);
						
						SetGUIStates ();
					} 
					break;
				}
					
				// With hasResumeCountdown on, play goes through resumeCountDown, which the
				// countdown UI then ends. Otherwise play resumes at once.
				case GuiEvents.GuiEventType.Resume: 
                {
                        if (!hasResumeCountdown)
                        {
                            changeGameState(gameState.playing);
                        }
                        else
                        {
                            changeGameState(gameState.resumeCountDown);
                        }
						SetGUIStates ();
						break;
				}
					
				case	GuiEvents.GuiEventType.Unpause:
					changeGameState(gameState.playing);
					
					SetGUIStates();
					
					break;

				case GuiEvents.GuiEventType.Options: 
                {
						changeGameState (gameState.options);
						SetGUIStates ();
						break;
				}
					
				case GuiEvents.GuiEventType.Mission: 
                {
						if (AppConfigController.GetCurrentAppConfig().platform == Platform.AmazonMarket)
                        {
							changeGameState (gameState.missions);
							SetGUIStates ();
						}
                        else if (AppConfigController.GetCurrentAppConfig().platform == Platform.Android)
                        {
                            if (AppConfigController.GetCurrentAppConfig().platform == Platform.Android)
							{
                                GameCircleController.GetInstance().ShowAchievements();
                            }
							else{
                                changeGameState(gameState.missions);
                                SetGUIStates();
                            }
						}
                        else
                        {
							changeGameState (gameState.missions);
							SetGUIStates ();
						}
						break;
				}
                        
				case GuiEvents.GuiEventType.Privacy: 
                {
					Debug.Log(AppConfigController.GetCurrentAppConfig().privacyPolicyLink);
					Application.OpenURL(AppConfigController.GetCurrentAppConfig().privacyPolicyLink);
					break;
				}
                        
				case GuiEvents.GuiEventType.Store: 
                {
						FlurryController.LogEvent("Go to Store page");
						changeGameState (gameState.store);
						SetGUIStates ();
						break;
				}
					
				// Records where the IAP view was opened from, so ToPreviousState can return there.
				// Duplicate states and the not-enough states are not recorded.
				case GuiEvents.GuiEventType.IAP: 
                {
						if (!_previousIAPRoutineState.Contains (currentGameState) 
						&& currentGameState != gameState.notEnoughCoins 
						&& currentGameState != gameState.notEnoughGems) 
                        {
							_previousIAPRoutineState.Add (currentGameState);
						}
						if (currentGameState == gameState.characterStore) {
						    if (OnInPurchaseDialogFromCharStore != null) OnInPurchaseDialogFromCharStore();
						}
						FlurryController.LogEvent ("Go to IAP page");
						changeGameState (gameState.IAP);
						SetGUIStates ();
						break;
				}
					
				case GuiEvents.GuiEventType.GameOver: 
                {
						FlurryController.LogEvent ("Game Over");
						
					    isRestartingGame = true;
                        
						changeGameState (gameState.gameOver);
						
						MunerisController.GetInstance().ShowFeatured();

						SetGUIStates ();
						break;
				}
                        
				case GuiEvents.GuiEventType.Stats: 
                {
						changeGameState (gameState.stats);
						
						SetGUIStates ();
						break;
				}
					
				case GuiEvents.GuiEventType.PostScoreFB: 
                {
						break;
				}
					
				case GuiEvents.GuiEventType.CharacterStore:

					changeGameState(gameState.characterStore);

					SetGUIStates();
					break;
					
				case GuiEvents.GuiEventType.LeaderBoard: 

						changeGameState(gameState.leaderboard);

					SetGUIStates();
					break;


				case GuiEvents.GuiEventType.Ranking:
					{
                        if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canGooglePlayServices)
                        {
                            GoogleGameController.GetInstance().clickedBtn(GoogleGameBtnType.LeaderBoard);
                        }
                        else if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().hasAmazonGameCircle)
                        {
                            GameCircleController.GetInstance().ShowLeaderboard();
                        }
                        else if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().hasFacebook)
                        {
                            changeGameState(gameState.facebookList);
                            SetGUIStates();
                        }

						break;
				}
				
					
				case GuiEvents.GuiEventType.FBRanking:
					{
						changeGameState(gameState.facebookList);
						
						SetGUIStates();
						break;
				}
					
				// Returns to the state recorded last by the IAP case and removes that record. Only
				// startMenu, store, characterStore and gameOver are handled, and any other record
				// stays on the stack. The list needs at least one entry, because the last-index
				// read throws on an empty list.
				case GuiEvents.GuiEventType.ToPreviousState:
					if (_previousIAPRoutineState[_previousIAPRoutineState.Count - 1] == gameState.startMenu) 
                    {
						FlurryController.LogEvent ("Quit IAP page");
						
						guiEvent (GuiEvents.GuiEventType.MainMenu);
						_previousIAPRoutineState.RemoveAt (Mathf.Max (_previousIAPRoutineState.Count-1, 0));
					} 
                    else if (_previousIAPRoutineState[_previousIAPRoutineState.Count - 1] == gameState.store) 
                    {
						FlurryController.LogEvent ("Quit IAP page");
						guiEvent (GuiEvents.GuiEventType.Store);
						_previousIAPRoutineState.RemoveAt (Mathf.Max (_previousIAPRoutineState.Count-1, 0));
					} 
                    else if (_previousIAPRoutineState[_previousIAPRoutineState.Count - 1] == gameState.characterStore) 
                    {
						FlurryController.LogEvent ("Quit IAP page");
						guiEvent (GuiEvents.GuiEventType.CharacterStore);
						_previousIAPRoutineState.RemoveAt (Mathf.Max (_previousIAPRoutineState.Count-1, 0));
					} 
                    else if(_previousIAPRoutineState[_previousIAPRoutineState.Count - 1] == gameState.gameOver)
                    {
                        FlurryController.LogEvent ("Quit IAP page");
						guiEvent (GuiEvents.GuiEventType.GameOver);
						_previousIAPRoutineState.RemoveAt (Mathf.Max (_previousIAPRoutineState.Count-1, 0));
                    }
					break;
					
				case GuiEvents.GuiEventType.DailyBonus: 
                {
					changeGameState (gameState.dailyBonus);
					
					SetGUIStates ();
					
						break;
				}
				
				case GuiEvents.GuiEventType.BackMenuFromCharacterStore: 
                {
						if (isRestartingGame) 
						{
							isRestartingGame = false;
						}
				
						
						guiEvent (GuiEvents.GuiEventType.MainMenu);
						
						break;
				}
					case GuiEvents.GuiEventType.BackMenuFromGameOver: 
                    {
					
						if (isRestartingGame) 
						{
							isRestartingGame = false;
						}
				
						guiEvent (GuiEvents.GuiEventType.MainMenu);
						
						break;
				}
				
					case GuiEvents.GuiEventType.LikeFacebook:

						Application.OpenURL(AppConfigController.GetCurrentAppConfig().facebookPageLink);
						break;
					
					case GuiEvents.GuiEventType.Referral:
						MenuController.GetInstance().AddView (UIViewType.Referral);
						break;
					
					
				case GuiEvents.GuiEventType.RemoveView:
					MenuController.GetInstance().PopView();
					break;
					
					case GuiEvents.GuiEventType.IAPPopup:
					MenuController.GetInstance().PopView();
					MenuController.GetInstance().AddView(UIViewType.IAP);
					break;
				
					// If the IAP view is on top of the view stack, it is removed. Otherwise the
					// IAP screen was a game state, so control goes back to the recorded state.
					case GuiEvents.GuiEventType.IAPPop:
						
						if(MenuController.GetInstance().GetTopView() == UIViewType.IAP)
						{
						guiEvent(GuiEvents.GuiEventType.RemoveView);
						}
						else
						{
							guiEvent(GuiEvents.GuiEventType.ToPreviousState);
						}
					break;
					
					case GuiEvents.GuiEventType.Poke:
						if (currentGameState == gameState.startMenu)
						{
							CageController.GetInstance().playIdleAlternate();
						}
						else if (currentGameState == gameState.characterStore)
						{
							CharacterShopController.GetInstance().playCharacterRandomIdle();
						}
						break;
		}
	}

	/// <summary>
	/// Sets the power-up icons to match the player's active magnet, invisibility and boost. The
	/// resurrect button is refreshed only while the player can still resurrect, and it shows only
	/// when resurrect items remain.
	/// </summary>
	private void SetGUIStates () {
        if (playerController) {
            puMagnet.transform.gameObject.SetActive(playerController.magnetActive);
            puInvis.transform.gameObject.SetActive(playerController.isInvisible);
            puBoost.transform.gameObject.SetActive(playerController.isBoosting);
            
            if (OnResurrectVisible != null && playerController.resurrectCanUse)
                OnResurrectVisible(PlayerData.utilsResurrect > 0);
        }
	}

	/// <summary>
	/// Adds the run to the saved totals. Coins and gems are banked, and the high score, the most
	/// coins, the longest run and the highest multiplier records are raised when beaten.
	/// OnNewHighscore fires only for a new best score.
	/// </summary>
	private void updateStats () {
        PlayerData.totalGames++;
		PlayerData.currency += _CurrentCoins;
		PlayerData.totalCoins += _CurrentCoins;
        PlayerData.gems += _currentGems;
		if (_CurrentCoins > PlayerData.mostCoins) {
			PlayerData.mostCoins = _CurrentCoins;
		}
        
		if (_CurrentScore > PlayerData.highestScore) {
			PlayerData.highestScore = _CurrentScore;
            if (OnNewHighscore != null) OnNewHighscore(_CurrentScore);
		}
        
		if (_CurrentDistanceRun > PlayerData.longestRun) {
			PlayerData.longestRun = _CurrentDistanceRun;
		}
        
        PlayerData.totalDistance += _CurrentDistanceRun;
		PlayerData.lastRun = _CurrentDistanceRun;
		
		if (_AchievedMissionCount > PlayerData.highestMultiplier) {
			PlayerData.highestMultiplier = _AchievedMissionCount;
		}
	}
	
	/// <summary>
	/// Picks a random game-over key for the player's death reason. Each listed reason has four
	/// variants. Any other reason, such as noStamina, gets the generic key.
	/// </summary>
	private string getDeathReasonDescriptionKey () {
		// The integer overload leaves out the maximum, so r is always 1 to 4 and every listed case
		// returns one variant.
		int r = UnityEngine.Random.Range(1, 5);
		switch (playerController.deathReason) {
			case (PlayerController.playerCollisionResult.hitBomb):
				if (r == 1) return "Bang! and the bird is gone.";
				if (r == 2) return "My legs! I can't feel my legs!";
				if (r == 3) return "Ouch.";
				if (r == 4) return "Jump or lean to avoid bombs!";
				break;
			case (PlayerController.playerCollisionResult.noDuck):
				if (r == 1) return "gameover_noDuck_1";
				if (r == 2) return "gameover_noDuck_2";
				if (r == 3) return "gameover_noDuck_3";
				if (r == 4) return "gameover_noDuck_4";
				break;
			case (PlayerController.playerCollisionResult.noJumpGap):
				if (r == 1) return "gameover_noJumpGap_1";
				if (r == 2) return "gameover_noJumpGap_2";
				if (r == 3) return "gameover_noJumpGap_3";
				if (r == 4) return "gameover_noJumpGap_4";
				break;
			case (PlayerController.playerCollisionResult.noJumpGapAlmost):
				if (r == 1) return "gameover_noJumpGapAlmost_1";
				if (r == 2) return "gameover_noJumpGapAlmost_2";
				if (r == 3) return "gameover_noJumpGapAlmost_3";
				if (r == 4) return "gameover_noJumpGapAlmost_4";
				break;
			case (PlayerController.playerCollisionResult.noJumpObstacle):
				if (r == 1) return "gameover_noJumpObstacle_1";
				if (r == 2) return "gameover_noJumpObstacle_2";
				if (r == 3) return "gameover_noJumpObstacle_3";
				if (r == 4) return "gameover_noJumpObstacle_4";
				break;
			case (PlayerController.playerCollisionResult.noLean):
				if (r == 1) return "gameover_noLean_1";
				if (r == 2) return "gameover_noLean_2";
				if (r == 3) return "gameover_noLean_3";
				if (r == 4) return "gameover_noLean_4";
				break;
			case (PlayerController.playerCollisionResult.noTurn):
				if (r == 1) return "gameover_noTurn_1";
				if (r == 2) return "gameover_noTurn_2";
				if (r == 3) return "gameover_noTurn_3";
				if (r == 4) return "gameover_noTurn_4";
				break;
		}

		return "gameover_generic_1";
	}

	/// <summary>
	/// Random.Range(0, 2) gives 0 or 1, which picks one of the two game-over pictures and resizes
	/// the sprite to its pixel size.
	/// </summary>
	private void getRandomDeathPic () {

		int temp = UnityEngine.Random.Range(0, 2);

		if(temp == 0)
		{
			gameOverDeathPic.spriteName = "UI_gameover_pic_19_color";
			gameOverDeathPic.MakePixelPerfect();
		}
		else if(temp == 1)
		{
			gameOverDeathPic.spriteName = "UI_gameover_pic_20_color";
			gameOverDeathPic.MakePixelPerfect();
		}
	}

	private void onPurchaseCharNotEnoughCoins () {
		showNotEnoughCoins();
	}

	private void onPurchaseUpgradeNotEnoughCoins () {
        showNotEnoughCoins();
	}

	private void onPurchaseStoreNotEnoughCoins () {
        showNotEnoughCoins();
	}

	private void onPurchasePowerUpNotEnoughCoins () {
		showNotEnoughCoins();
	}

	private void onPurchaseNotEnoughGems () {
        showNotEnoughGems ();
	}
    
    /// <summary>
    /// Subscriptions to purchase, theme, bonus, rating, mission, coin, power-up and dialog events.
    /// removeListener must mirror this list, and it also drops the PlayerEvent subscription that
    /// initialise adds.
    /// </summary>
    private void addListener () {
        PurchaseController.OnMoneyReceived += onIAPMoneyReceived;
		PurchaseController.OnGemReceived += onIAPGemReceived;
        RoadController.OnThemeChangeCompleted += onThemeChangeCompleted;
        DailyBonusController.OnFinishGetBonusGift += onFinishGetBonusGift;
        PurchaseController.OnPurchasedCharNotEnoughCoins += onPurchaseCharNotEnoughCoins;
        PurchaseController.OnPurchaseUpgradeNotEnoughCoins += onPurchaseUpgradeNotEnoughCoins;
        PurchaseController.OnPurchaseStoreNotEnoughCoins += onPurchaseStoreNotEnoughCoins;
        PurchaseController.OnPurchasePowerUpNotEnoughCoins += onPurchasePowerUpNotEnoughCoins;
        PurchaseController.OnPurchaseUpgradeNotEnoughGems += onPurchaseNotEnoughGems;
        PurchaseController.OnPurchaseStoreNotEnoughGems += onPurchaseNotEnoughGems;
        PurchaseController.OnPurchasePowerUpNotEnoughGems += onPurchaseNotEnoughGems;
        PurchaseController.OnPurchasedCharNotEnoughGems += onPurchaseNotEnoughGems;
        RatePopUpBtn.OnAskForReviewOpenMarket += askForReviewOpenMarket;
        RatePopUpBtn.OnAskForReviewDontAskAgain += askForReviewDontAskAgain;
        RatePopUpBtn.OnAskForReviewRemindLater += askForReviewRemindLater;
        MissionsController.OnMissionUnlocked += unlockMission;
        CoinController.CoinEvent += coinEvent;
        PowerupsController.PowerupEvent += powerupEvent;
        DialogController.OnDialogClicked += onDialogClicked;
    }

	private void removeListener () {
        PurchaseController.OnMoneyReceived -= onIAPMoneyReceived;
        PurchaseController.OnGemReceived -= onIAPGemReceived;
        RoadController.OnThemeChangeCompleted -= onThemeChangeCompleted;
        DailyBonusController.OnFinishGetBonusGift -= onFinishGetBonusGift;
        PurchaseController.OnPurchasedCharNotEnoughCoins -= onPurchaseCharNotEnoughCoins;
        PurchaseController.OnPurchaseUpgradeNotEnoughCoins -= onPurchaseUpgradeNotEnoughCoins;
        PurchaseController.OnPurchaseStoreNotEnoughCoins -= onPurchaseStoreNotEnoughCoins;
        PurchaseController.OnPurchasePowerUpNotEnoughCoins -= onPurchasePowerUpNotEnoughCoins;
        PurchaseController.OnPurchaseUpgradeNotEnoughGems -= onPurchaseNotEnoughGems;
        PurchaseController.OnPurchaseStoreNotEnoughGems -= onPurchaseNotEnoughGems;
        PurchaseController.OnPurchasePowerUpNotEnoughGems -= onPurchaseNotEnoughGems;
        PurchaseController.OnPurchasedCharNotEnoughGems -= onPurchaseNotEnoughGems;
        RatePopUpBtn.OnAskForReviewOpenMarket -= askForReviewOpenMarket;
        RatePopUpBtn.OnAskForReviewDontAskAgain -= askForReviewDontAskAgain;
        RatePopUpBtn.OnAskForReviewRemindLater -= askForReviewRemindLater;
        MissionsController.OnMissionUnlocked -= unlockMission;
        CoinController.CoinEvent -= coinEvent;
        PlayerController.PlayerEvent -= playerEvent;
        PowerupsController.PowerupEvent -= powerupEvent;
        DialogController.OnDialogClicked -= onDialogClicked;
    }

    /// <summary>
    /// Each finished theme change stores the next theme's name, counts toward the run's theme
    /// total, and moves the coin-pickup count into numCoinsUsedLastRound.
    /// </summary>
    private void onThemeChangeCompleted (RoadTheme rt) {
        _nextThemeName = rt.themeName;
        _numOfThemePerGame++;

        numCoinsUsedLastRound = _numCoinsUsedInThisRound;
        // Written to the field directly, so OnNumCoinsUsedInThisRoundChanged does not fire for
        // this reset.
        _numCoinsUsedInThisRound = 0;
    }

    /// <summary>
    /// Returns to the main menu once the daily bonus gift has been collected.
    /// </summary>
    private void onFinishGetBonusGift () {
        guiEvent(GuiEvents.GuiEventType.MainMenu);
    }

	/// <summary>
	/// Static shortcuts through the instance stored in Awake. They throw if called before Awake has
	/// run.
	/// </summary>
	static public GameController.gameState GetCurrentGameState () 
	{
		return _Instance.currentGameState;
	}

	static public GameController GetInstance () {
		return _Instance;
	}

	/// <summary>
	/// Each countDown method enables its icon's colour tween only if it is off, so repeated calls
	/// do not restart it. The matching reset methods turn the icon white again and stop the tween.
	/// </summary>
	public void countDownMagnet () {
		if (!tc_Magnet.enabled) {
			tc_Magnet.enabled = true;
		}
	}
		
	public void countDownInvi () {
		if (!tc_Invis.enabled) {
			tc_Invis.enabled = true;
		}
	}
		
	public void countDownBoost () {
		if (!tc_Boost.enabled) {
			tc_Boost.enabled = true;
		}
	}
		
	public void resetMagnet () {
		puMagnet.color = new Color (1, 1, 1, 1);
		tc_Magnet.enabled = false;
	}
		
	public void resetInvi () {
		puInvis.color = new Color (1, 1, 1, 1);
		tc_Invis.enabled = false;
	}
		
	public void resetBoost () {
		puBoost.color = new Color (1, 1, 1, 1);
		tc_Boost.enabled = false;
	}

	/// <summary>
	/// Returns the label of the score bucket for analytics. For example, 73000 falls in the band
	/// from 50000 up to 100000 and returns "50000". Scores under 50000 return "10000".
	/// </summary>
	private string getScoreRate () {
		if (_CurrentScore < 50000) {
			return "10000";
		} else if (_CurrentScore < 100000) {
			return "50000";
		} else if (_CurrentScore < 200000) {
			return "100000";
		} else if (_CurrentScore < 500000) {
			return "200000";
		} else {
			return "500000";
		}
	}

	/// <summary>
	/// Coin bucket labels work the same way. For example, 350 coins return "100", and anything of
	/// 10000 or more returns "10000".
	/// </summary>
	private string getCoinRate () {
		if (_CurrentCoins < 100) {
			return "50";
		} else if (_CurrentCoins < 500) {
			return "100";
		} else if (_CurrentCoins < 1000) {
			return "500";
		} else if (_CurrentCoins < 2000) {
			return "1000";
		} else if (_CurrentCoins < 5000) {
			return "2000";
		} else if (_CurrentCoins < 10000) {
			return "5000";
		} else {
			return "10000";
		}
	}

	/// <summary>
	/// Distance bucket labels. For example, 1500 returns "1000", and anything under 1000 returns
	/// "500".
	/// </summary>
	private string getDistanceRate () {
		if (_CurrentDistanceRun < 1000) {
			return "500";
		} else if (_CurrentDistanceRun < 2000) {
			return "1000";
		} else if (_CurrentDistanceRun < 5000) {
			return "2000";
		} else if (_CurrentDistanceRun < 10000) {
			return "5000";
		} else {
			return "10000";
		}
	}

    private void askForReviewDontAskAgain () {
        neverRemind();
    }

    private void askForReviewRemindLater () {
        remindLater();
    }

    private void askForReviewOpenMarket () {
        reviewed();   
    }

	/// <summary>
	/// Both "never" and "reviewed" set isReviewed, which stops askForRanking from prompting again.
	/// Only reviewed shows a thank-you popup, and only on Android or iOS.
	/// </summary>
	private void neverRemind () {
		PlayerData.isReviewed = true;
	}

	private void reviewed () {
		PlayerData.isReviewed = true;
		Localization localization = Localization.instance;
		if (Application.platform == RuntimePlatform.Android)
			MenuController.ShowPopUP(localization.Get("Thank you for your support!"));
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			MenuController.ShowPopUP(localization.Get("Thank you for your support!"));
	}

	private void remindLater () {
        // Sets the next prompt time 28800 seconds (8 * 60 * 60) from now.
        PlayerData.nextReviewTime = TimeManager.GetTargetDateTime(8*60*60).ToString();
	}

	/// <summary>
	/// Asks for a rating only after at least 5 total games, when the player has not reviewed yet
	/// and the remind-later time has passed. An empty next-review time is set to now first, so the
	/// first eligible check does not wait. The popup appears only on Android.
	/// </summary>
	static public void askForRanking () {
        Debug.Log("PlayerData.totalGames :" + PlayerData.totalGames);
        if (PlayerData.totalGames < 5)
            return;
        if (PlayerData.nextReviewTime == string.Empty)
            PlayerData.nextReviewTime = System.DateTime.Now.ToString();
		Localization localization = Localization.instance;
		if (!PlayerData.isReviewed 
            && TimeManager.GetRemainingTime(System.DateTime.Parse(PlayerData.nextReviewTime)) <= 0
            ) {
            if (Application.platform == RuntimePlatform.Android) {
                MenuController.ShowRatingPopUP(localization.Get(AppConfigController.GetCurrentAppConfig().reviewAppDesc),
                    AppConfigController.GetCurrentAppConfig().googlePlayStoreLink);
            }
        }
	}

	/// <summary>
	/// Tells listeners the current state, then pushes the matching not-enough view on top without
	/// changing the game state.
	/// </summary>
	private void showNotEnoughCoins () {
        if (OnInPurchaseDialog != null) OnInPurchaseDialog(currentGameState);
		MenuController.GetInstance().AddView(UIViewType.NotEnoughCoins);
	}
		
	private void showNotEnoughGems () {
        if (OnInPurchaseDialog != null) OnInPurchaseDialog(currentGameState);
		MenuController.GetInstance().AddView(UIViewType.NotEnoughGems);
	}

    /// <summary>
    /// Coin price grows by the base price with each continue already used in the run. With a base
    /// of 100, the first continue costs 100 and the third costs 300. Gem price is 1, then 2, then 3
    /// for every later continue. The IAP price is always the base price.
    /// </summary>
    public int getContinuePrice () {
        switch (continueCurrencyType) {
            case CurrencyType.Coin:
                    return continuePrice + _continuousTimes * continuePrice;
            case CurrencyType.Gem:
                    return Mathf.Clamp(_continuousTimes + 1, 1, 3);
            case CurrencyType.IAP:
                    return continuePrice;
        }

        return 0;
    }

    /// <summary>
    /// alwaysContinue allows the offer even when the player cannot pay. hasEnoughToContinue returns
    /// false for IAP, so an IAP continue is allowed only through alwaysContinue.
    /// </summary>
    public bool canContinue () {
        if (alwaysContinue) return true;
        return hasEnoughToContinue();
    }

    public bool hasEnoughToContinue () {
        switch (continueCurrencyType) {
            case CurrencyType.Coin:
                return PlayerData.currency >= getContinuePrice();
            case CurrencyType.Gem:
                return PlayerData.gems >= getContinuePrice();
            default:
                return false;
        }
    }

    /// <summary>
    /// Picks the purchase offer for the shortfall. For coins, it takes the first pack from 1 to 5
    /// whose size covers the missing amount, and falls back to Pack5. For gems, it takes the first
    /// gem mapping with a large enough quantity. If no mapping qualifies, the loop leaves _temp on
    /// the last mapping it examined, whatever its type.
    /// </summary>
    public void setContinueIAPBtn (IAPBtn btn) {
        if (continueCurrencyType == CurrencyType.Coin) {
            // The shortfall is negative when the player already has enough, and that value selects
            // Pack1.
            int _missingCoinsCount = getContinuePrice() - PlayerData.currency;
            if (_missingCoinsCount <= PurchaseController.GetInstance().getPackage(0)) {
                btn.iapType = IAPBtn.IAPType.Pack1;
            }
            else if (_missingCoinsCount <= PurchaseController.GetInstance().getPackage(1)) {
                btn.iapType = IAPBtn.IAPType.Pack2;
            }
            else if (_missingCoinsCount <= PurchaseController.GetInstance().getPackage(2)) {
                btn.iapType = IAPBtn.IAPType.Pack3;
            }
            else if (_missingCoinsCount <= PurchaseController.GetInstance().getPackage(3)) {
                btn.iapType = IAPBtn.IAPType.Pack4;
            }
            else if (_missingCoinsCount <= PurchaseController.GetInstance().getPackage(4)) {
                btn.iapType = IAPBtn.IAPType.Pack5;
            }
            else {
                btn.iapType = IAPBtn.IAPType.Pack5;
            }
        }
        else if (continueCurrencyType == CurrencyType.Gem) {
            btn.iapType = IAPBtn.IAPType.Package;
            int _missingGemCount = getContinuePrice() - PlayerData.gems;
            ConsumablePackageMapping _temp = null;
            for (int i = 0; i < GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().consumablePackageMappings.Length; i++) 
            {
                _temp = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().consumablePackageMappings[i];
                if (_temp.type == CurrencyType.Gem) 
                {
                    if (_temp.quantity >= _missingGemCount) 
                    {
                        break;
                    }
                }
            }
            if (_temp != null)
                btn.packageName = _temp.packageName;

        }
    }
	
	public void toMissionReport () {
		FlurryController.LogEvent("Mission Report");
        if (OnGameFinishedDistance != null) OnGameFinishedDistance(_CurrentDistanceRun);

        updateStats();
		
		_deathMessageKey = getDeathReasonDescriptionKey();
		
		getRandomDeathPic ();
		
		changeGameState(gameState.missionReport);

		SetGUIStates();
		
		askForRanking();
		
		if (_CurrentScore > 1000) {
			FlurryController.LogEvent(getScoreRate() + " Score");
		}
		
		if (_CurrentCoins > 50) {
			FlurryController.LogEvent(getCoinRate() + " Coins collected");
		}
		
		if (_CurrentDistanceRun > 500) {
			FlurryController.LogEvent(getDistanceRate() + " Distance");
		}
		
		FlurryController.LogEvent("Map change" + _numOfThemePerGame.ToString() + "times");
	}

	/// <summary>
	/// Charges for a continue and resumes the run. A player allowed only by alwaysContinue who
	/// still cannot pay is sent to the not-enough view without being charged. IAP-type continues
	/// are not charged here.
	/// </summary>
	private void clickedContinue () {
        if (!canContinue()) {
    		return;
        }
        if (continueCurrencyType == CurrencyType.Coin) {
            if (alwaysContinue && !hasEnoughToContinue()) {
                MenuController.GetInstance().AddView(UIViewType.NotEnoughCoins);
                return;
            }
            PlayerData.currency -= getContinuePrice();
        }
        else if (continueCurrencyType == CurrencyType.Gem) {
            if (alwaysContinue && !hasEnoughToContinue()) {
                MenuController.GetInstance().AddView(UIViewType.NotEnoughGems);
                return;
            }
            PlayerData.gems -= getContinuePrice();
        }

        continueGame();
	}

    /// <summary>
    /// Raising the continue count makes the next continue cost more. The run resumes with full
    /// stamina, the player resurrected and invisibility started.
    /// </summary>
    public void continueGame () {
        _continuousTimes++;
        _CurrentStamina = GlobalSettings.GetInstance().staminaPerGame;
        playerController.makeInvisible(false);
        playerController.resurrect();
        changeGameState(gameState.playing);
        SetGUIStates();
    }

    public int getContinueTimes () {
        return _continuousTimes;
    }

    /// <summary>
    /// Returns the MD5 of the UTF-8 bytes as 32 lowercase hex characters, two per byte from the x2
    /// format.
    /// </summary>
    public static string GetMd5Hash(string input)
    {
        MD5 md5Hash = MD5.Create();
        byte[] data = md5Hash.ComputeHash(Encoding.UTF8.GetBytes(input));
        StringBuilder sBuilder = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            sBuilder.Append(data[i].ToString("x2"));
        }

        return sBuilder.ToString();
    }

    /// <summary>
    /// Hashes the input again and compares it with the given hash, ignoring case, so uppercase hex
    /// also matches.
    /// </summary>
    public static bool VerifyMd5Hash(string input, string hash)
    {
        string hashOfInput = GetMd5Hash(input);
        StringComparer comparer = StringComparer.OrdinalIgnoreCase;

        if (comparer.Compare(hashOfInput, hash) == 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Debug hooks that call the currency grant handlers directly. Their source string is not
    /// "iap", so the coin grant uses the plain received-coins popup.
    /// </summary>
    static public void d_OnVenderPointsReceived (int amount) {
        onIAPMoneyReceived(amount, "debug", "Debiug");
    }

    static public void d_OnGemReceived (int amount) {
        onIAPGemReceived(amount, "debug");
    }

	/// <summary>
	/// Debug switch for the pause mode. Mode 1 turns the resume countdown off and makes its tween
	/// almost instant. Mode 2 turns the countdown on with a 0.25-second tween. Any other value
	/// changes nothing.
	/// </summary>
	static public void d_setPauseMode (int mode) 
    {
        switch (mode)
        {
            case 1:
                _Instance.d_resumeTween.duration = 0.001f;
                _Instance.hasResumeCountdown = false;
                break;
            case 2:
                _Instance.d_resumeTween.duration = 0.25f;
                _Instance.hasResumeCountdown = true;
                break;
        }
    }
}
