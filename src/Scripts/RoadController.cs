/*
 * Builds and recycles an endless road out of a fixed ring of 30 reusable RoadCell slots, each
 * filled with a tile taken from the current RoadTheme's pools. Each call to createRandomCell or
 * createCell adds one cell in front of the last one, and releaseCells hands tiles from visited
 * cells back to their pools. Shared counters decide which tile types are allowed: a new type is
 * unlocked every few cells, and plain straight tiles are forced between obstacles and after
 * corners. A small state machine driven from Update swaps the theme behind a tunnel, moving
 * through entrance, interior, switch and exit. T-junctions build both side branches at once, and
 * markBranchVisited drops the branch the player did not take.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that owns the road cells, the tunnel-interior pool and the theme rotation;
/// GameController's events reset it for each run.
/// </summary>
public class RoadController : MonoBehaviour
{
	/// <summary>
	/// Stages of a theme change, stepped by updateThemeChange, createRandomCell and
	/// finishThemeChange in the order they are declared; NONE means normal generation.
	/// </summary>
	public enum themeChangeStates
	{
		NONE = 0,
		createTunnelEntrance,
		createTunnelInterior,
		switchThemes,
		createTunnelExit
	}

	/// <summary>
	/// Size of the RoadCell slot list; createCell takes the first slot whose inUse is false, so at
	/// most this many cells can exist at once.
	/// </summary>
	private const int _MAXCELLS = 30;

	/// <summary>
	/// Raised by finishThemeChange with the newly active theme once the switch inside the tunnel is
	/// done.
	/// </summary>
	public static event System.Action<RoadTheme> OnThemeChangeCompleted;
	/// <summary>
	/// Raised by updateThemeChange right before switchThemes, once only tunnel-interior cells are
	/// still in use.
	/// </summary>
	public static event System.Action OnSwitchThemeBegin;

	private static RoadController _instance;
	public bool debug = false;

	public bool initialized = false;

	public GameController gameController;
	/// <summary>
	/// Cells between unlocks: once _createdCells reaches this, createCell raises _maxCellType by
	/// one and forces that type; the two cells before it are forced straight.
	/// </summary>
	public int numCellsPassedToAddCellType = 8;
	/// <summary>
	/// When set, any cell after a non-straight, non-half tile is forced to a plain I_Tile, unless a
	/// T-junction is open.
	/// </summary>
	public bool alwaysITilesBetweenObstacles = true;
	public List<RoadTheme> roadThemes;

	public int roadThemesIndex = 0;


	public GameObject tileTunnelInterior;
	/// <summary>
	/// Separate pool for tunnel-interior meshes; switchTunnelCells rebuilds it from the theme's
	/// mesh, and releases send interior cells back here.
	/// </summary>
	private StaticModel_Pool _tilesTunnelInterior;
	/// <summary>
	/// False until the theme has been switched; while false, interior cells come only from
	/// _tilesTunnelInterior instead of the theme.
	/// </summary>
	private bool _useThemeTunnelInterior;

	public bool tutorialEnabled = false;

	public themeChangeStates themeChangeState = themeChangeStates.NONE;

	/// <summary>
	/// Reused RoadCell slots, allocated once in Start; reset() on a slot frees it for createCell.
	/// </summary>
	private List<RoadCell> _roadCells;
	private RoadCell _lastCreatedCell = null;

	/// <summary>
	/// True while a T-junction's branches exist; createRandomCell does nothing, and T, L and switch
	/// tiles are refused, until markBranchVisited clears it.
	/// </summary>
	private bool _hasTCell;

	private int _totalCreatedCells = 0;
	/// <summary>
	/// Counter for type unlocks and tutorial messages; it restarts at 0 after each unlock and at
	/// -25 when the tutorial is on, which leaves room for the messages at -20, -10 and -2.
	/// </summary>
	private int _createdCells = 0;
	private int _createdCellsSinceLastCorner = 0;
	/// <summary>
	/// Number of cell types the random picker may use, as an exclusive upper bound on the type
	/// index; it is also the next type to unlock.
	/// </summary>
	private int _maxCellType = 0;
	private int _totalCellsSinceLastThemeChange;
	private int _numThemesChanged;

	private StaticModel_PoolItem _newArch;
	private StaticModel_PoolItem _newDeco;
	private StaticModel_PoolItem _pI;
	private RoadCell _newCell;

	/// <summary>
	/// Count of upcoming cells forced to a straight I_Tile in the last cell's direction; set to 10
	/// after a tunnel exit.
	/// </summary>
	private int _newThemeRespite;
	/// <summary>
	/// Count of upcoming obstacle-range cells turned into plain I_Tiles; it is set after corners
	/// and ducks, and stamina is placed only while it is 0.
	/// </summary>
	private int _numITileConvert;
	
	/// <summary>
	/// Starting cells still to build in reset; createCell only runs its type overrides once this is
	/// 0.
	/// </summary>
	private int numCellsToGen = 4;

	/// <summary>
	/// One weight per cell-type index, used by the weighted pick in getRandomCellType and lerped
	/// toward endDifficulty while playing.
	/// </summary>
	public float[] currentDifficulty = new float[] { 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f };

	public System.Collections.Generic.List<RoadCell> roadCells
	{
		get
		{
			return _roadCells;
		}
	}

	public RoadCell lastCreatedCell
	{
		get
		{
			return _lastCreatedCell;
		}
	}

	public bool hasTCell
	{
		get { return _hasTCell; }
		set { _hasTCell = value; }
	}

	/// <summary>
	/// Reports whether the current theme says it is ready; Update waits for this before the first
	/// reset.
	/// </summary>
	public bool themeReady { get
		{
			return roadThemes[roadThemesIndex].themeReady;
		}
	}

	public int totalCellsSinceLastThemeChange { get {
			return _totalCellsSinceLastThemeChange;
		} }

	/// <summary>
	/// Returns the last RoadController that ran Awake; before that it logs an error and returns
	/// null.
	/// </summary>
	public static RoadController GetInstance ()
	{
		if (_instance == null)
			Debug.LogError("RoadController not yet initialized");
        return _instance;
    }

    // -----------------------
    // GAME ROUTINES
    // -----------------------
    void Awake ()
	{
		// Set in Awake so that other scripts' Start methods can already reach the singleton.
		_instance = this;
		addListeners();
	}

	void OnDestroy()
	{
		// The GameController events are static, so without unsubscribing they would keep this
		// destroyed object referenced.
		removeListeners();
	}

    void Start ()
	{
		// All slots are created here and never replaced; the rest of the class only toggles their
		// state.
		_roadCells = new List<RoadCell>(_MAXCELLS);
		for (int i = 0; i < _MAXCELLS; i++)
		{
			_roadCells.Add(new RoadCell());
		}

        initRoads();
		initTunnels();
		// Builds pools for the first theme; actual cells are laid later by reset, once themeReady
		// is true.
		roadThemes[roadThemesIndex].createPools(false);
	}

	void OnDrawGizmos ()
	{
		// Debug colours: yellow marks the newest cell, red marks visited and in use, cyan marks
		// visited and free, green marks in use but not yet visited.
		if (_roadCells != null && debug)
		{
			foreach (RoadCell cell in _roadCells)
			{
				if (cell == _lastCreatedCell)
				{
					Gizmos.color = Color.yellow;
					Gizmos.DrawWireSphere(cell.position, 5);
				}

				if (cell.visited == true && cell.inUse == true)
				{
					Gizmos.color = Color.red;
					Gizmos.DrawWireSphere(cell.position, 2.5f);
				}
				if (cell.visited == true && cell.inUse == false)
				{ 
					Gizmos.color = Color.cyan;
					Gizmos.DrawWireSphere(cell.position, 2.5f);
				}
				if (cell.visited == false && cell.inUse == true)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawWireSphere(cell.position, 2.5f);
				}
			}
		}
	}

	void Update()
	{
		// Runs every frame so the tunnel and theme state machine and the difficulty lerp move
		// forward during play.
		updateThemeChange();

		// Delays the first road build until the theme pools report ready, then runs reset only
		// once.
		if (this.themeReady && initialized == false)
        {
			reset();
			initialized = true;
        }    
	}

	private void addListeners()
	{
		GameController.OnPrepareRun += onPrepareRun;
		GameController.OnGameStateChanged += onGameStateChanged;
	}

	private void removeListeners()
	{
		GameController.OnPrepareRun -= onPrepareRun;
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	void onPrepareRun()
	{
		reset();
	}

	void onGameStateChanged (GameController.gameState gs_old, GameController.gameState gs)
	{
		// Going back to the start menu rebuilds the road so that the menu shows a fresh start.
		if (gs == GameController.gameState.startMenu)
        {
			_newThemeRespite = 0;
			reset();
        }
	}

	/// <summary>
	/// Returns the road to its run-start state: first theme, zeroed counters, all cells released, a
	/// fresh straight run ahead, and difficulty weights reloaded.
	/// </summary>
	private void reset()
	{
		_numThemesChanged = 0;
		themeChangeState = themeChangeStates.NONE;

		// Only when another theme is active does it clean that theme up and restore theme 0's
		// pools and floor, because Start already built theme 0.
		if (roadThemesIndex != 0)
        {
			roadThemes[roadThemesIndex].cleanUp();
			roadThemesIndex = 0;
			roadThemes[roadThemesIndex].createPools(false);

			if (roadThemes[roadThemesIndex].needShowFloor)
			{
				gameController.floor.SetActive(true);
				gameController.floor.renderer.sharedMaterial = roadThemes[roadThemesIndex].floorMaterial;
			}
			else
			{
				gameController.floor.SetActive(false);
			}
		}

		_totalCreatedCells = 0;
		_totalCellsSinceLastThemeChange = 0;
		// A tutorial run starts the counter at -25, so the first unlock comes later and
		// handleMessageCreation can place messages at negative counts.
		_createdCells = tutorialEnabled ? -25 : 0;
		_createdCellsSinceLastCorner = 0;
		_maxCellType = 0;
		_newThemeRespite = 0;

		// The old cells must be freed before _lastCreatedCell is cleared, so the first new cell is
		// placed at the origin.
		releaseAllCells();
		_lastCreatedCell = null;
		_hasTCell = false;

		#region Set up beginning cells
		if (_numThemesChanged > 0)
        {
			createCell(RoadCell.cellType.I_Tile_Tunnel, RoadCell.cellDirection.north);
			numCellsToGen = 5;
		}
        else
        {
			createCell(RoadCell.cellType.Opening_Tile, RoadCell.cellDirection.north);
			numCellsToGen = 10;
		}
		
		// numCellsToGen is non-zero during each of these calls, so createCell skips its unlock and
		// straight-tile overrides for the starting run.
		while (numCellsToGen > 0)
		{
			createCell(RoadCell.cellType.I_Tile, RoadCell.cellDirection.north);
			numCellsToGen--;
		}
		#endregion

		//update our difficulty
		if (GlobalSettings.GetInstance().hasIncreasingDifficulty)
        {
			_currentLevel = 0.0f;
			
            //Initialise the difficulty from the start
			for (int i = 0; i < currentDifficulty.Length; i++)
            {
				currentDifficulty[i] = GlobalSettings.GetInstance().startDifficulty[i];
            }
			// Types up to 17 are unlocked at once if the last tutorial has already been triggered;
			// otherwise the value is -1, and getRandomCellType returns I_Tile until the tutorial
			// finishes.
			_maxCellType = (RoadTutorialController.LatestTutorialTriggered == RoadTutorialController.LastTutorialIndex) ? 17 : -1;
		}
		else
		{
			for (int i = 0; i < currentDifficulty.Length; i++)
			{
				currentDifficulty[i] = 1.0f;
			}
		}
	}

	#region Init Methods
	private void initTunnels()
	{
		_tilesTunnelInterior = new StaticModel_Pool();
		// Ten interior tiles are pooled up front from the inspector prefab; switchTunnelCells can
		// later swap in the theme's own mesh.
		_tilesTunnelInterior.initialise(10, tileTunnelInterior);
	}

	private void initRoads()
	{
		if (Application.genuineCheckAvailable && !Application.genuine)
        {
			//Do this to throw null reference exceptions when the build isn't real :p
			Object obj = null;
			obj.name = string.Empty;
        }
	}
	#endregion

	#region Room Rotations
	/// <summary>
	/// Swaps the active theme in place while the road is inside the tunnel: the old pools are
	/// cleaned, the index moves on and wraps to 0 after the last theme, and the new pools and floor
	/// are set up.
	/// </summary>
	private void switchThemes()
	{
		themeChangeState = themeChangeStates.switchThemes;

		roadThemes[roadThemesIndex].cleanUp();
		roadThemesIndex++;

		if (roadThemesIndex >= roadThemes.Count)
			roadThemesIndex = 0;

		// The new theme's pools are created with true here, while reset and Start pass false.
		roadThemes[roadThemesIndex].createPools(true);

		if (roadThemes[roadThemesIndex].needShowFloor)
		{
			gameController.floor.SetActive(true);
			gameController.floor.renderer.sharedMaterial = roadThemes[roadThemesIndex].floorMaterial;
		}
		else
		{
			gameController.floor.SetActive(false);
		}

		// Restarting this count means the next tunnel is triggered only after another
		// numCellsToSwitchTheme cells.
		_totalCellsSinceLastThemeChange = 0;
	}

	/// <summary>
	/// Coroutine started from outside: only in the switchThemes state does it announce the new
	/// theme, wait 2 seconds, then let createRandomCell build the tunnel exit. In any other state
	/// it just yields once.
	/// </summary>
	public IEnumerator finishThemeChange()
    {
		if (themeChangeState == themeChangeStates.switchThemes)
        {
			if (OnThemeChangeCompleted != null)
				OnThemeChangeCompleted(roadThemes[roadThemesIndex]);

			yield return new WaitForSeconds(2.0f);

			themeChangeState = themeChangeStates.createTunnelExit;
		}
        
		yield return null;
	}

	/// <summary>
	/// True when every in-use slot is a tunnel-interior cell, and also when none are in use;
	/// updateThemeChange uses it to switch themes only once the old theme's tiles are all released.
	/// </summary>
	public bool hasOnlyTunnelCells()
	{
		for (int i = 0; i < roadCells.Count; i++)
		{
			if (roadCells[i].inUse == true)
			{
				if (roadCells[i].isTunnelInterior == true)
					continue;

				return false;
			}
		}

		return true;
	}
	#endregion

	#region CreateCell
	/// <summary>
	/// Adds the next cell ahead. During a theme change it builds the tunnel piece for the current
	/// stage; otherwise it picks a random allowed type, works out its direction from the previous
	/// cell, adds decoration, pickups and stamina, and is blocked while a T-junction is open.
	/// </summary>
	public void createRandomCell()
	{
		if (hasTCell)
			return;

		//Checks to see if the game should start switching themes
		if (themeChangeState == themeChangeStates.createTunnelEntrance)
		{
			// After a corner the heading is the corner's exit side, found by
			// getDirectionAfterCorner, rather than the corner's compound direction.
			RoadCell.cellDirection dir = _lastCreatedCell.direction;
			if (_lastCreatedCell.type == RoadCell.cellType.L_Tile)
			{
				dir = getDirectionAfterCorner();
			}
            // The entrance tile is created facing the opposite way, and the stored direction is
            // then reset to the real heading, so the following interior cells continue forward.
            createCell(RoadCell.cellType.I_Tile_Tunnel, RoadCell.getOppositeDirection(dir));

			_lastCreatedCell.direction = dir;
			themeChangeState = themeChangeStates.createTunnelInterior;
		}
		else if (themeChangeState == themeChangeStates.createTunnelInterior || themeChangeState == themeChangeStates.switchThemes)
		{
			createTunnelInteriorCell();
		}
		else if (themeChangeState == themeChangeStates.createTunnelExit)
		{
			RoadCell.cellDirection dir = _lastCreatedCell.direction;
			if (_lastCreatedCell.type == RoadCell.cellType.L_Tile)
			{
				dir = getDirectionAfterCorner();
			}

			createCell(RoadCell.cellType.I_Tile_Tunnel, dir);
			themeChangeState = themeChangeStates.NONE;

			// The ten cells after the exit become straight tiles through the respite in
			// createCell.
			_newThemeRespite = 10;
		}
		else
		{
			// Create Cell
			RoadCell.cellType type = getRandomCellType();
			if (type == RoadCell.cellType.ERROR)
				return;

			RoadCell.cellDirection dir = _lastCreatedCell.direction;

			// A corner picks a compound turn direction, and a cell right after a corner takes the
			// corner's exit side; a T-junction or a cell after one then overrides that choice.
			if (type == RoadCell.cellType.L_Tile)
			{
				dir = getDirectionForCorner();
			}
			else if (_lastCreatedCell.type == RoadCell.cellType.L_Tile)
			{
				dir = getDirectionAfterCorner();
			}

			if (type == RoadCell.cellType.T_Tile)
			{
				dir = getDirectionForTBranch();
			}
			else if (_lastCreatedCell.type == RoadCell.cellType.T_Tile)
			{
				dir = getDirectionAfterT_Random(_lastCreatedCell);
			}

			if (type == RoadCell.cellType.I_Tile && dir != RoadCell.cellDirection.north && dir != RoadCell.cellDirection.south && dir != RoadCell.cellDirection.east && dir != RoadCell.cellDirection.west)
            {
				Debug.LogWarning("CELLS HAVE GONE BAD...");
            }

			createCell(type, dir, true);

			// The first ten cells of a run stay empty of coins, bombs and powerups.
			if (_totalCreatedCells > 10)
			{
				CoinsController.GetInstance().attachCoinsToCell(_lastCreatedCell);
				BombsController.GetInstance().attachbombsToCell(_lastCreatedCell);
				PowerupsController.GetInstance().attachPowerupToCell(_lastCreatedCell);
			}

			// Counts down by 1/playerSpeed for each cell, so faster play spaces stamina over more
			// cells; at speed 20 each cell removes 0.05, and 10.0 lasts 200 cells.
			_placeStaminaCountdown -= 1.0f / GameController.GetInstance().playerController.playerSpeed;
			if (gameController.checkStamina && _numITileConvert == 0 && _placeStaminaCountdown <= 0.0f)
			{
				// The countdown has gone to zero or below, so the overshoot is added to the time
				// given: with staminaPerPowerup 5 and a countdown of -0.03, the stamina gets 5.03.
				float floorStaminaTime = GlobalSettings.GetInstance().staminaPerPowerup - _placeStaminaCountdown;
				_placeStaminaCountdown = GlobalSettings.GetInstance().staminaSpawnTime;
				PowerupsController.GetInstance().attachStaminaToCell(_lastCreatedCell, floorStaminaTime);
			}
		}
	}

	private float _placeStaminaCountdown = 10.0f;
	
	/// <summary>
	/// Returns the type index for the next random cell; it is always I_Tile until the last tutorial
	/// has triggered, and otherwise is drawn from the first _maxCellType types and falls back to
	/// type 0 when the draw cannot be built.
	/// </summary>
	public RoadCell.cellType getRandomCellType()
	{
		int cellIndex = 0;

		if (RoadTutorialController.LatestTutorialTriggered != RoadTutorialController.LastTutorialIndex)
		{
			return RoadCell.cellType.I_Tile;
		}

		if (!GlobalSettings.GetInstance().hasIncreasingDifficulty)
		{
			// The integer Random.Range excludes its upper bound, so with _maxCellType 4 this
			// yields 0 to 3; with 0 it yields 0.
			cellIndex = Random.Range(0, _maxCellType);
		}
		else
        {
			//We need to first sum weights 
			float weightSum = 0f;
			// Weighted draw: with weights 1, 2 and 1 and _maxCellType 3 the sum is 4; a val of 2.5
			// passes 1, then reaches 3 at index 1, so type 1 is chosen.
			for (int i = 0; i < _maxCellType; i++)
            {
				weightSum += currentDifficulty[i];
				
            }

			float val = Random.Range(0f, weightSum);
			float currSum = 0f;
			for (int i = 0; i < _maxCellType; i++)
			{
				currSum += currentDifficulty[i];
				if (val <= currSum)
				{
					cellIndex = i;
					break;
				}
			}
		}

		

		// look to see if the type exists, etc 
		float invalid_counter = 0;
		// Falls back to type 0; the loop is bounded by twice _maxCellType plus one tries, so it
		// ends even when type 0 also cannot be built.
		while (canCreateCell((RoadCell.cellType)cellIndex) == false && invalid_counter <= _maxCellType * 2)
		{
			//Fall back to the basic tile
			cellIndex = 0;

			++invalid_counter;
		}

		if (canCreateCell((RoadCell.cellType)cellIndex) == false)
		{
			Debug.LogWarning("NO VALID CELL TYPE CAN BE CREATED!!");
		}
		return (RoadCell.cellType)cellIndex;
	}

	/// <summary>
	/// Checks whether a type can be placed now: the theme must have a tile, a free slot must exist,
	/// corners and T-junctions need at least 5 non-corner cells since the last corner and no open
	/// junction, a switch tile needs no open junction, and a T-junction needs the theme to confirm
	/// it has enough cells.
	/// </summary>
	public bool canCreateCell (RoadCell.cellType cellType)
	{
		if (roadThemes[roadThemesIndex].canFetchTile(cellType) == false)
		{
			Debug.LogError ("!roadThemes[roadThemesIndex].canFetchTile(cellType)");
			return false;
		}

		if (_roadCells.Find(delegate(RoadCell obj) {return obj.inUse == false;}) == null)
		{
			Debug.LogError ("_roadCells.Find( delegate(RoadCell obj) {  return obj.inUse == false; }) == null");
			return false;
		}

		if (cellType == RoadCell.cellType.T_Tile || cellType == RoadCell.cellType.L_Tile)
		{
			if (_createdCellsSinceLastCorner < 5)
				return false;

			if (_hasTCell == true)
				return false;
		}

		if (cellType == RoadCell.cellType.I_Tile_Switch)
        {
			if (_hasTCell == true)
				return false;
        }

		if (cellType == RoadCell.cellType.T_Tile)
		{
			if (roadThemes[roadThemesIndex].hasEnoughCellsForTJunction(_maxCellType) == false)
			{
				Debug.LogError("Cannot create T-Junction - not enough free cells.");
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Builds the cell through the two-argument overload, then decorates it with one roll: up to
	/// 0.2 it gets an arch (never on corners or T-junctions), above 0.2 it gets side decoration
	/// (never on duck tiles).
	/// </summary>
	public void createCell (RoadCell.cellType cellType, RoadCell.cellDirection cellDir, bool createDeco)
	{
		createCell(cellType, cellDir);

		if (createDeco == true)
		{
			//Create Arches
			float roll = Random.Range(0f, 1f);

			if (roll <= 0.2f)
            {
				if (_lastCreatedCell.type != RoadCell.cellType.L_Tile && _lastCreatedCell.type != RoadCell.cellType.T_Tile && roadThemes[_lastCreatedCell.roadThemesIndex].canFetchArch())
				{
					_newArch = roadThemes[_lastCreatedCell.roadThemesIndex].fetchArch();
					if (_newArch != null)
					{
						_lastCreatedCell.decoArch = _newArch.prefabInstance;

						_newArch.prefabInstance.transform.position = _lastCreatedCell.mesh.transform.position;
						// The arch takes the cell's mesh position and a rotation from the cell's
						// progress rotation at 0.1, using its own direction as both start and end.
						_newArch.prefabInstance.transform.rotation = _lastCreatedCell.getCellProgressRotation(0.1f, _lastCreatedCell.direction, _lastCreatedCell.direction);
					}
				}
			}

			if (roll > 0.2f && _lastCreatedCell.type != RoadCell.cellType.I_Tile_Duck)
            {
				//There's a chance to create Deco
				int decoIndex = roadThemes[_lastCreatedCell.roadThemesIndex].getRandomDecoPoolIndex();

				_newDeco = roadThemes[_lastCreatedCell.roadThemesIndex].fetchDeco(decoIndex);

				if (_newDeco != null)
				{
					_lastCreatedCell.decoObject.Add(_newDeco.prefabInstance);

					//Check if this cell can even be safely added 
					Vector3 validOffsetDir = RoadCell.getValidDecoDirection(_lastCreatedCell);

					_newDeco.prefabInstance.transform.position = _lastCreatedCell.position + (validOffsetDir * 4.5f);
					_newDeco.prefabInstance.transform.rotation = Quaternion.Euler(0.0f, Random.Range(0, 2) * 90.0f, 0.0f);

					if (_lastCreatedCell.type != RoadCell.cellType.L_Tile && _lastCreatedCell.type != RoadCell.cellType.T_Tile)
					{
						// On a straight cell whose offset is left or right, a second object from
						// the same deco pool is placed 4.5 units on the opposite side, framing the
						// road on both sides.
						if (validOffsetDir == Vector3.left || validOffsetDir == Vector3.right)
						{
							_newDeco = roadThemes[_lastCreatedCell.roadThemesIndex].fetchDeco(decoIndex);

							if (_newDeco != null)
							{
								_lastCreatedCell.decoObject.Add(_newDeco.prefabInstance);
								_newDeco.prefabInstance.transform.position = _lastCreatedCell.position + ((validOffsetDir == Vector3.left ? Vector3.right : Vector3.left) * 4.5f);
								_newDeco.prefabInstance.transform.rotation = Quaternion.Euler(0.0f, Random.Range(0, 2) * 90.0f, 0.0f);
							}
						}						
					}
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Core cell builder: counts the cell, applies overrides (respite, unlocks, forced straights,
	/// post-corner conversion), fetches a tile from the current theme, puts it in the first free
	/// slot linked to the previous cell, and then updates tutorial, corner, T-junction and subset
	/// state. If the tile fetch fails, the counters have already moved but no cell is added.
	/// </summary>
	public void createCell (RoadCell.cellType cellType, RoadCell.cellDirection cellDir)
	{
		++_createdCells;
		++_totalCreatedCells;
		++_totalCellsSinceLastThemeChange;

        #region Theme Respite
        if (_newThemeRespite > 0)
		{
			--_newThemeRespite;
			cellType = RoadCell.cellType.I_Tile;
			// Reads the previous cell's direction, so a respite needs a cell to already exist.
			cellDir = _lastCreatedCell.direction;
		}
		#endregion

		#region Basic Override Logic
		if (cellType != RoadCell.cellType.I_Tile_Tunnel && cellType != RoadCell.cellType.Opening_Tile)
		{
            if (_newThemeRespite == 0 && numCellsToGen == 0)
            {
				//So here we create special cells 
				if (_createdCells == (numCellsPassedToAddCellType - 2) || (_createdCells == (numCellsPassedToAddCellType - 1) && _maxCellType <= (numCellsPassedToAddCellType - 3)))
				{
					cellType = RoadCell.cellType.I_Tile;
					cellDir = GetNextCellDirection(cellType);
				}

				if (alwaysITilesBetweenObstacles && _lastCreatedCell != null)
				{
					if (_lastCreatedCell.type != RoadCell.cellType.I_Tile &&
						hasTCell == false &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Both_L &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Both_R &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Front_L &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Front_R &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_L &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_R &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Rear_L &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Rear_R &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Wide_L &&
						_lastCreatedCell.type != RoadCell.cellType.I_Tile_Half_Wide_R
						)
					{
						cellType = RoadCell.cellType.I_Tile;
						cellDir = GetNextCellDirection(cellType);
					}
				}

				// Unlock step: after 11 starting cells the counter is 11, so the next cell sets it
				// to 0, raises _maxCellType to 1 and is forced to type 1; no more types unlock
				// once _maxCellType reaches 16.
				if (_createdCells >= numCellsPassedToAddCellType && _maxCellType < 16)
				{
					_createdCells = 0;
					++_maxCellType;

					cellType = (RoadCell.cellType)_maxCellType;
					cellDir = GetNextCellDirection(cellType);
				}
			}
		}
		#endregion

		#region Handle Convert
		// Relies on enum order: every type from I_Tile to I_Tile_Half_Wide_R, other than L_Tile,
		// counts as convertible, and other types use up the counter without being changed.
		if (cellType >= RoadCell.cellType.I_Tile &&
			cellType <= RoadCell.cellType.I_Tile_Half_Wide_R &&
			cellType != RoadCell.cellType.L_Tile)
		{
			if (_numITileConvert > 0)
			{
				--_numITileConvert;
				cellType = RoadCell.cellType.I_Tile;
			}
		}
		else
		{
			if (_numITileConvert > 0)
				--_numITileConvert;
		}
		#endregion


		//Fetch New Tile Cell
		_pI = roadThemes[roadThemesIndex].fetchTile(cellType);
		if (_pI == null)
		{
			Debug.LogWarning("Can Create Tile?" + canCreateCell(cellType));
			Debug.LogError("CreateCell FAIL: cannot fetch poolItem - " + cellType);
			return;
		}

		// create the cell
		Vector3 position = Vector3.zero;

		// The first cell of a run sits at the origin; later cells are placed from the previous
		// cell, and cells after a T-junction take the position for the branch side given by
		// cellDir.
		if (_lastCreatedCell != null)
		{
			position = RoadCell.GetRelativeMeshPosition(_lastCreatedCell);
			if (_lastCreatedCell.type == RoadCell.cellType.T_Tile)
			{
				position = RoadCell.GetRelativeMeshPositionT(_lastCreatedCell, cellDir);
			}
		}

		// Assumes a free slot exists; canCreateCell checks this for random picks, but this direct
		// path does not.
		_newCell = roadCells.Find(delegate(RoadCell obj) {return obj.inUse == false; });

		_newCell.initialise(_pI.prefabInstance, position, cellDir, cellType, roadThemes[roadThemesIndex].subSet, _lastCreatedCell, roadThemesIndex);
		_lastCreatedCell = _newCell;

		#region Tutorial
        switch (_lastCreatedCell.type)
        {
            case RoadCell.cellType.I_Tile_Jump:
				RoadTutorialController.TriggerTutorialIfNotShownYet(1, RoadCell.cellDirection.north);
				break;
			case RoadCell.cellType.I_Tile_Duck:
				RoadTutorialController.TriggerTutorialIfNotShownYet(2, RoadCell.cellDirection.north);
				break;
			case RoadCell.cellType.L_Tile:
				// The first corner may trigger tutorial 3; with increasing difficulty, types up to
				// 17 are then unlocked at once.
				if (RoadTutorialController.TriggerTutorialIfNotShownYet(3, cellDir) == true && GlobalSettings.GetInstance().hasIncreasingDifficulty)
                {
					_maxCellType = 17;
                }

				if (RoadTutorialController.LastTutorialIndex != 3)
                {
					_numITileConvert += 20;
					StartCoroutine(RoadTutorialController.TriggerTutorialIfNotShowYetDelayed(4, RoadCell.cellDirection.north, 10f));
				}

				break;
		}
		
		#endregion
		handleMessageCreation();

		if (cellType != RoadCell.cellType.L_Tile && cellType != RoadCell.cellType.T_Tile)
		{
			++_createdCellsSinceLastCorner;
		}
		else
		{
			// After a corner or T-junction, there is a numITileConvertChance (0.9) chance that the
			// next numITileConvert (3) convertible cells become straight; the corner counter
			// restarts.
			if (Random.Range(0f, 1f) < numITileConvertChance)
			{
				_numITileConvert = numITileConvert;
			}

			_createdCellsSinceLastCorner = 0;
		}

		if (cellType == RoadCell.cellType.I_Tile_Duck)
		{
			if (bufferAfterDuck)
			{
				_numITileConvert = numITileBufferDuck;
			}
		}

		// create T junction side cells immediately
		if (cellType == RoadCell.cellType.T_Tile)
		{
			setupTJunction(_newCell); //create T ends 
			Debug.Log("CREATED T JUNCTION");
		}

		if (cellType == RoadCell.cellType.I_Tile_Switch)
		{
			// A switch tile flips the current theme between subsets A and B, and the cells after
			// it are built from the new subset.
			roadThemes[roadThemesIndex].subSet = (roadThemes[roadThemesIndex].subSet == RoadTheme.roadThemeSubSet.A ? RoadTheme.roadThemeSubSet.B : RoadTheme.roadThemeSubSet.A);				
		}
	}

	#region Release Methods
	/// <summary>
	/// Frees every in-use, visited cell other than current and its neighbours, returning the mesh
	/// and any coins, stamina, bombs and powerup to their owners; cells the player has not reached
	/// yet are kept.
	/// </summary>
	public void releaseCells (RoadCell current)
	{
		for (int i = 0; i < _MAXCELLS; i++)
		{
			bool release = false;

			// do not remove ourself or our neighbours
			if (roadCells[i] == current)
				release = true;

			if (roadCells[i].isNeighbourOf(current) == true)
				release = true;

			if (release == false && roadCells[i].current == false && roadCells[i].visited == true && roadCells[i].inUse == true)
			{
				if (roadCells[i].isTunnelInterior == true)
				{
					// Tunnel-interior cells go back to the interior pool, found by matching the
					// mesh, and their pickups are not checked.
					IPoolItem item = _tilesTunnelInterior.items.Find(delegate(IPoolItem j) {return j.prefabInstance == roadCells[i].mesh;});
					if (item == null)
						roadThemes[roadThemesIndex].releaseTile(roadCells[i]);
					_tilesTunnelInterior.release(item);
				}
				else
				{
					if (roadCells[i].mesh != null)
					{
						//Mesh obj is cleaned up here
						roadThemes[roadCells[i].roadThemesIndex].releaseTile(roadCells[i]);
					}
                    

					if (roadCells[i].coinObject != null)
					{
						CoinsController.GetInstance().releaseCoins(roadCells[i]);
					}

					if (roadCells[i].staminaObject != null)
					{
						PowerupsController.GetInstance().releaseStamina(roadCells[i]);
					}

					if (roadCells[i].bombObject != null)
					{
						BombsController.GetInstance().releasebombs(roadCells[i]);
					}

					if (roadCells[i].powerupType != PowerupsController.PowerupType.NONE)
					{
						PowerupsController.GetInstance().resetPowerup(roadCells[i].powerupType);
						roadCells[i].powerupType = PowerupsController.PowerupType.NONE;
					}
				}

				// Clears the slot so that createCell's free-slot search can reuse it.
				roadCells[i].reset();
			}
		}
	}

	/// <summary>
	/// Frees every slot whatever its state; reset uses it to rebuild the road from nothing.
	/// </summary>
	public void releaseAllCells()
	{
		#region Release Pool Item Refs
		// Hands all tiles of the active theme back first, then each slot is cleaned one by one.
		roadThemes[roadThemesIndex].releaseAllTiles();
		#endregion

		//Now also loop the cells to clean it up 
		for (int i = 0; i < _MAXCELLS; i++)
		{
			if (roadCells[i].isTunnelInterior == true)
			{
				IPoolItem item = _tilesTunnelInterior.items.Find(delegate (IPoolItem j) { return j.prefabInstance == roadCells[i].mesh; });
				_tilesTunnelInterior.release(item);
			}
			else
			{
				if (roadCells[i].mesh != null)
				{
					roadThemes[roadCells[i].roadThemesIndex].releaseTile(roadCells[i]);
				}

				if (roadCells[i].coinObject != null)
				{
					CoinsController.GetInstance().releaseCoins(roadCells[i]);
				}

				if (roadCells[i].staminaObject != null)
				{
					PowerupsController.GetInstance().releaseStamina(roadCells[i]);
				}

				if (roadCells[i].bombObject != null)
				{
					BombsController.GetInstance().releasebombs(roadCells[i]);
				}

				if (roadCells[i].powerupType != PowerupsController.PowerupType.NONE)
				{
					PowerupsController.GetInstance().resetPowerup(roadCells[i].powerupType);
					roadCells[i].powerupType = PowerupsController.PowerupType.NONE;
				}
			}

			roadCells[i].reset();
		}
	}
	#endregion

	#region Find Last Cell
	/// <summary>
	/// Called when the player picks a side at a T-junction: the chosen branch's far end becomes
	/// _lastCreatedCell so that generation continues from there, and the other branch is marked
	/// visited so that releaseCells can free it.
	/// </summary>
	public void markBranchVisited (RoadCell Tcell, RoadCell.cellDirection dir)
	{
		_hasTCell = false;
		
		// find last cell first
		// find cells that havent been visited, and mark them visited
		if (dir == RoadCell.cellDirection.north)
		{
			// Each walk starts at the junction's neighbour on that side and is told where it came
			// from, so it never walks back into the junction.
			traverseFindLast(Tcell.neighbourN, RoadCell.cellDirection.south);
		}
		if (dir == RoadCell.cellDirection.south)
		{
			traverseFindLast(Tcell.neighbourS, RoadCell.cellDirection.north);
		}
		if (dir == RoadCell.cellDirection.east)
		{
			traverseFindLast(Tcell.neighbourE, RoadCell.cellDirection.west);
		}
		if (dir == RoadCell.cellDirection.west)
		{
			traverseFindLast(Tcell.neighbourW, RoadCell.cellDirection.east);
		}

		// mark visited
		RoadCell.cellDirection otherDir = RoadCell.getOppositeDirection(dir);
		if (otherDir == RoadCell.cellDirection.north)
		{
			traverseVisitCells(Tcell.neighbourN, RoadCell.cellDirection.south);
		}
		if (otherDir == RoadCell.cellDirection.south)
		{
			traverseVisitCells(Tcell.neighbourS, RoadCell.cellDirection.north);
		}
		if (otherDir == RoadCell.cellDirection.east)
		{
			traverseVisitCells(Tcell.neighbourE, RoadCell.cellDirection.west);
		}
		if (otherDir == RoadCell.cellDirection.west)
		{
			traverseVisitCells(Tcell.neighbourW, RoadCell.cellDirection.east);
		}
	}

	/// <summary>
	/// Depth-first walk along the neighbour links that never goes back the way it came; each cell
	/// overwrites _lastCreatedCell, so the last cell reached wins, which on a single chain of
	/// branch cells is its far end.
	/// </summary>
	private void traverseFindLast (RoadCell cell, RoadCell.cellDirection fromDir)
	{
		if (cell == null)
			return;

		_lastCreatedCell = cell;

		if (fromDir != RoadCell.cellDirection.north)
			traverseFindLast(cell.neighbourN, RoadCell.cellDirection.south);

		if (fromDir != RoadCell.cellDirection.south)
			traverseFindLast(cell.neighbourS, RoadCell.cellDirection.north);

		if (fromDir != RoadCell.cellDirection.east)
			traverseFindLast(cell.neighbourE, RoadCell.cellDirection.west);

		if (fromDir != RoadCell.cellDirection.west)
			traverseFindLast(cell.neighbourW, RoadCell.cellDirection.east);
	}

	/// <summary>
	/// Same walk as traverseFindLast, but it marks each reached cell visited, which lets
	/// releaseCells free it once the player has moved on.
	/// </summary>
	private void traverseVisitCells (RoadCell cell, RoadCell.cellDirection fromDir)
	{
		if (cell == null)
			return;

		cell.visited = true;

		if (fromDir != RoadCell.cellDirection.north)
			traverseVisitCells(cell.neighbourN, RoadCell.cellDirection.south);

		if (fromDir != RoadCell.cellDirection.south)
			traverseVisitCells(cell.neighbourS, RoadCell.cellDirection.north);

		if (fromDir != RoadCell.cellDirection.east)
			traverseVisitCells(cell.neighbourE, RoadCell.cellDirection.west);

		if (fromDir != RoadCell.cellDirection.west)
			traverseVisitCells(cell.neighbourW, RoadCell.cellDirection.east);
	}
	#endregion

	#region Create T Branch
	/// <summary>
	/// Builds both branches of a T-junction, 5 cells each, starting from the junction each time,
	/// and sets _hasTCell so that random generation pauses until markBranchVisited. Because
	/// _hasTCell is set, no corner, T or switch tile can appear in a branch.
	/// </summary>
	private void setupTJunction (RoadCell junction)
	{
		_hasTCell = true;
		_lastCreatedCell = junction;

		// Both branch directions are read while _lastCreatedCell is the junction, because the
		// helpers look at its X_T direction.
		RoadCell.cellDirection dir = getDirectionAfterT_Left();
		RoadCell.cellDirection dir2 = getDirectionAfterT_Right();

		_lastCreatedCell = junction;		
		for (int i = 0; i < 5; i++)
		{
			// The first cell of each branch is straight when possible; it is the cell that gets
			// linked to the junction.
			if (canCreateCell(RoadCell.cellType.I_Tile) && i == 0)
			{
				createCell(RoadCell.cellType.I_Tile, dir, Random.Range(0f, 1f) > 0.5f ? true : false);
			}
			else
			{
				createCell(getRandomCellType(), dir, Random.Range(0f, 1f) > 0.5f ? true : false);
			}

			if (i == 0)
			{
				// Links the junction and the first branch cell both ways, so the traversals in
				// markBranchVisited can reach the branch.
				setTCellExit(junction, _lastCreatedCell, dir);
			}
			CoinsController.GetInstance().attachCoinsToCell(_lastCreatedCell);
		}
		
		_lastCreatedCell = junction;		
		for (int i = 0; i < 5; i++)
		{
			if (canCreateCell(RoadCell.cellType.I_Tile) && i == 0)
			{
				createCell(RoadCell.cellType.I_Tile, dir2, Random.Range(0f, 1f) > 0.5f ? true : false);
			}
			else
			{
				createCell(getRandomCellType(), dir2, Random.Range(0f, 1f) > 0.5f ? true : false);
			}

			if (i == 0)
			{
				setTCellExit(junction, _lastCreatedCell, dir2);
			}
			CoinsController.GetInstance().attachCoinsToCell(_lastCreatedCell);
		}
		// Left on the junction so that createCell and GetNextCellDirection keep working from it
		// until a branch is chosen.
		_lastCreatedCell = junction;
	}

	/// <summary>
	/// Sets the two-way neighbour link on the junction side given by dir; a north or south junction
	/// only takes east or west, an east or west junction only north or south, and any other pair
	/// leaves both cells untouched.
	/// </summary>
	private void setTCellExit (RoadCell junction, RoadCell neighbour, RoadCell.cellDirection dir)
	{
		switch (junction.direction)
		{
			case RoadCell.cellDirection.north_T:
				if (dir == RoadCell.cellDirection.east)
				{
					junction.neighbourE = neighbour;
					neighbour.neighbourW = junction;
				}

				if (dir == RoadCell.cellDirection.west)
				{
					junction.neighbourW = neighbour;
					neighbour.neighbourE = junction;
				}
				break;
			case RoadCell.cellDirection.south_T:
				if (dir == RoadCell.cellDirection.east)
				{
					junction.neighbourE = neighbour;
					neighbour.neighbourW = junction;
				}

				if (dir == RoadCell.cellDirection.west)
				{
					junction.neighbourW = neighbour;
					neighbour.neighbourE = junction;
				}
				break;
			case RoadCell.cellDirection.east_T:
				if (dir == RoadCell.cellDirection.north)
				{
					junction.neighbourN = neighbour;
					neighbour.neighbourS = junction;
				}

				if (dir == RoadCell.cellDirection.south)
				{
					junction.neighbourS = neighbour;
					neighbour.neighbourN = junction;
				}
				break;
			case RoadCell.cellDirection.west_T:
				if (dir == RoadCell.cellDirection.north)
				{
					junction.neighbourN = neighbour;
					neighbour.neighbourS = junction;
				}

				if (dir == RoadCell.cellDirection.south)
				{
					junction.neighbourS = neighbour;
					neighbour.neighbourN = junction;
				}
				break;
		}
	}
	#endregion

	/// <summary>
	/// Direction for a cell whose type was forced in createCell, using the same corner and
	/// T-junction rules as createRandomCell.
	/// </summary>
	private RoadCell.cellDirection GetNextCellDirection (RoadCell.cellType cellType)
	{
		RoadCell.cellDirection newDir = _lastCreatedCell.direction;

		//Corners
		if (cellType == RoadCell.cellType.L_Tile)
		{
			newDir = getDirectionForCorner();
		}
		else if (_lastCreatedCell.type == RoadCell.cellType.L_Tile)
		{
			newDir = getDirectionAfterCorner();
		}

		//T-Junctions
		if (cellType == RoadCell.cellType.T_Tile)
		{
			newDir = getDirectionForTBranch();
		}
		else if (_lastCreatedCell.type == RoadCell.cellType.T_Tile)
		{
			newDir = getDirectionAfterT_Random(_lastCreatedCell);
		}

		return newDir;
	}

	#region Calculate Direction based on Random
	// SPECIAL
	public float numITileConvertChance = 0.9f;
	/// <summary>
	/// Number of convertible cells forced straight after a corner when the numITileConvertChance
	/// roll succeeds.
	/// </summary>
	public int numITileConvert = 3;

	/// <summary>
	/// Chooses a 90-degree turn at random with even odds; the result names the heading in and then
	/// the heading out, so heading north gives north_west or north_east. A last cell with none of
	/// the listed directions gives north.
	/// </summary>
	private RoadCell.cellDirection getDirectionForCorner()
	{
		float rollSpecial = Random.Range(0.0f, 1.0f);

		RoadCell.cellDirection dir = RoadCell.cellDirection.north;

		if (rollSpecial < 0.5f)
		{
 			// The listed compound directions are corners whose exit heading is the same as the
 			// plain one, so a corner right after a corner still turns from the correct heading.
 			if (_lastCreatedCell.direction == RoadCell.cellDirection.north || _lastCreatedCell.direction == RoadCell.cellDirection.east_north || _lastCreatedCell.direction == RoadCell.cellDirection.west_north)
			{
				dir = RoadCell.cellDirection.north_west;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.east || _lastCreatedCell.direction == RoadCell.cellDirection.north_east || _lastCreatedCell.direction == RoadCell.cellDirection.south_east)
			{
				dir = RoadCell.cellDirection.east_north;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.south || _lastCreatedCell.direction == RoadCell.cellDirection.east_south || _lastCreatedCell.direction == RoadCell.cellDirection.west_south)
			{
				dir = RoadCell.cellDirection.south_east;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.west || _lastCreatedCell.direction == RoadCell.cellDirection.north_west || _lastCreatedCell.direction == RoadCell.cellDirection.south_west)
			{
				dir = RoadCell.cellDirection.west_south;
			}
		}
		else
		{
			if (_lastCreatedCell.direction == RoadCell.cellDirection.north || _lastCreatedCell.direction == RoadCell.cellDirection.east_north || _lastCreatedCell.direction == RoadCell.cellDirection.west_north)
			{
				dir = RoadCell.cellDirection.north_east;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.east || _lastCreatedCell.direction == RoadCell.cellDirection.north_east || _lastCreatedCell.direction == RoadCell.cellDirection.south_east)
			{
				dir = RoadCell.cellDirection.east_south;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.south || _lastCreatedCell.direction == RoadCell.cellDirection.east_south || _lastCreatedCell.direction == RoadCell.cellDirection.west_south)
			{
				dir = RoadCell.cellDirection.south_west;
			}
			if (_lastCreatedCell.direction == RoadCell.cellDirection.west || _lastCreatedCell.direction == RoadCell.cellDirection.north_west || _lastCreatedCell.direction == RoadCell.cellDirection.south_west)
			{
				dir = RoadCell.cellDirection.west_north;
			}
		}

		return dir;
	}

	/// <summary>
	/// When set, every duck tile sets _numITileConvert to numITileBufferDuck, making that many
	/// following convertible cells straight.
	/// </summary>
	public bool bufferAfterDuck = false;
	public int numITileBufferDuck = 1;

	/// <summary>
	/// Maps a corner's compound direction to its exit heading, the second part of the name:
	/// east_north and west_north give north. A non-corner direction gives north.
	/// </summary>
	private RoadCell.cellDirection getDirectionAfterCorner()
	{
		RoadCell.cellDirection dir = RoadCell.cellDirection.north;

		if (_lastCreatedCell.direction == RoadCell.cellDirection.east_north || _lastCreatedCell.direction == RoadCell.cellDirection.west_north)
		{
			dir = RoadCell.cellDirection.north;
		}
		
		if (_lastCreatedCell.direction == RoadCell.cellDirection.east_south || _lastCreatedCell.direction == RoadCell.cellDirection.west_south)
		{
			dir = RoadCell.cellDirection.south;
		}
		
		if (_lastCreatedCell.direction == RoadCell.cellDirection.north_east || _lastCreatedCell.direction == RoadCell.cellDirection.south_east)
		{
			dir = RoadCell.cellDirection.east;
		}

		if (_lastCreatedCell.direction == RoadCell.cellDirection.north_west || _lastCreatedCell.direction == RoadCell.cellDirection.south_west)
		{
			dir = RoadCell.cellDirection.west;
		}		

		return dir;	
	}

	/// <summary>
	/// Turns the current heading, plain or after a corner, into the matching X_T junction
	/// direction; north_T is the default.
	/// </summary>
	private RoadCell.cellDirection getDirectionForTBranch()
	{
		RoadCell.cellDirection dir = RoadCell.cellDirection.north_T;

		if (_lastCreatedCell.direction == RoadCell.cellDirection.north || _lastCreatedCell.direction == RoadCell.cellDirection.east_north || _lastCreatedCell.direction == RoadCell.cellDirection.west_north)
		{
			dir = RoadCell.cellDirection.north_T;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.east || _lastCreatedCell.direction == RoadCell.cellDirection.north_east || _lastCreatedCell.direction == RoadCell.cellDirection.south_east)
		{
			dir = RoadCell.cellDirection.east_T;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.south || _lastCreatedCell.direction == RoadCell.cellDirection.east_south || _lastCreatedCell.direction == RoadCell.cellDirection.west_south)
		{
			dir = RoadCell.cellDirection.south_T;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.west || _lastCreatedCell.direction == RoadCell.cellDirection.north_west || _lastCreatedCell.direction == RoadCell.cellDirection.south_west)
		{
			dir = RoadCell.cellDirection.west_T;
		}

		return dir;
	}

	/// <summary>
	/// Picks one side of a T-junction with even odds; for a north_T junction, east or west.
	/// </summary>
	public RoadCell.cellDirection getDirectionAfterT_Random(RoadCell cell)
	{
		float roll = Random.Range(0.0f, 1.0f);
		RoadCell.cellDirection dir = RoadCell.cellDirection.north;

		if (cell.direction == RoadCell.cellDirection.north_T)
		{
			dir = roll < 0.5f ? RoadCell.cellDirection.east : RoadCell.cellDirection.west;
		}
		else if (cell.direction == RoadCell.cellDirection.south_T)
		{
			dir = roll < 0.5f ? RoadCell.cellDirection.west : RoadCell.cellDirection.east;
		}
		else if (cell.direction == RoadCell.cellDirection.east_T)
		{
			dir = roll < 0.5f ? RoadCell.cellDirection.north : RoadCell.cellDirection.south;
		}
		else if (cell.direction == RoadCell.cellDirection.west_T)
		{
			dir = roll < 0.5f ? RoadCell.cellDirection.south : RoadCell.cellDirection.north;
		}

		return dir;
	}
	
	/// <summary>
	/// Left side of the junction relative to its heading: north_T gives west and east_T gives
	/// north; getDirectionAfterT_Right gives the other side.
	/// </summary>
	private RoadCell.cellDirection getDirectionAfterT_Left()
	{
		RoadCell.cellDirection dir = RoadCell.cellDirection.north;
		
		if (_lastCreatedCell.direction == RoadCell.cellDirection.north_T)
		{
			dir = RoadCell.cellDirection.west;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.south_T)
		{
			dir = RoadCell.cellDirection.east;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.east_T)
		{
			dir = RoadCell.cellDirection.north;
		}
		if (_lastCreatedCell.direction == RoadCell.cellDirection.west_T)
		{
			dir = RoadCell.cellDirection.south;
		}		
		
		return dir;		
	}
	
	private RoadCell.cellDirection getDirectionAfterT_Right()
	{
		RoadCell.cellDirection dir = RoadCell.cellDirection.north;
		
		if (_lastCreatedCell.direction == RoadCell.cellDirection.north_T)
		{
			dir = RoadCell.cellDirection.east;
		}

		if (_lastCreatedCell.direction == RoadCell.cellDirection.south_T)
		{
			dir = RoadCell.cellDirection.west;
		}

		if (_lastCreatedCell.direction == RoadCell.cellDirection.east_T)
		{
			dir = RoadCell.cellDirection.south;
		}
		
		if (_lastCreatedCell.direction == RoadCell.cellDirection.west_T)
		{
			dir = RoadCell.cellDirection.north;
		}
		
		return dir;		
	}
	#endregion

	/// <summary>
	/// Puts tutorial text on the newest cell at fixed values of _createdCells; the checks at 18
	/// read _maxCellType + 1, so they match the cell built 18 cells after the unlock that raised
	/// _maxCellType to one below the tested value.
	/// </summary>
	private void handleMessageCreation()
	{
		if (tutorialEnabled == true)
        {
			if (_createdCells == -20)
			{
				_lastCreatedCell.cellMessage = "TILT LEFT AND RIGHT TO COLLECT COINS!";
			}

			if (_createdCells == -10)
			{
				_lastCreatedCell.cellMessage = "TILT LEFT AND RIGHT AVOID BOMBS!";
			}

			if (_createdCells == -2)
            {
				_lastCreatedCell.cellMessage = "SWIPE UP TO JUMP OVER BOMBS!";
            }			

			if (_createdCells == 18 && _maxCellType + 1 == 6)
			{
				_lastCreatedCell.cellMessage = "SWIPE UP TO JUMP OVER GAPS!";
			}

            if (_createdCells == 18 && _maxCellType + 1 == 2)
            {
                _lastCreatedCell.cellMessage = "SWIPE DOWN TO SLIDE UNDER OBSTACLES!";
            }

			if (_createdCells == 18 && _maxCellType + 1 == 3)
			{
				// The wording depends on whether the corner turns north_east or another way.
				_lastCreatedCell.cellMessage = (_lastCreatedCell.direction == RoadCell.cellDirection.north_east ? "SWIPE LEFT TO MAKE A TURN!" : "SWIPE RIGHT TO MAKE A TURN!");
			}

			if (_createdCells == 18 && _maxCellType + 1 == 19)
			{
				_lastCreatedCell.cellMessage = "SWIPE LEFT OR RIGHT TO MAKE A TURN!";
			}			
		}
	}


	#region Tunnels
	/// <summary>
	/// Adds one plain interior cell straight ahead. After the switch it tries the new theme's
	/// interior tile and falls back to the interior pool, and if both are empty no cell is added
	/// this time.
	/// </summary>
	private void createTunnelInteriorCell()
	{
		if (_useThemeTunnelInterior == true)
		{
			_pI = roadThemes[roadThemesIndex].fetchTile(RoadCell.cellType.I_Tile_TunnelInterior);
			if (_pI == null)
			{
				 Debug.LogWarning("fetched null");
				_pI = _tilesTunnelInterior.fetch() as StaticModel_PoolItem;
			}
		}
		else
		{
			_pI = _tilesTunnelInterior.fetch() as StaticModel_PoolItem;
		}

		if (_pI == null)
			return;

		Vector3 position = RoadCell.GetRelativeMeshPosition(_lastCreatedCell);
		_newCell = roadCells.Find(delegate(RoadCell obj) {return obj.inUse == false; });

		// A theme index of -1 and the isTunnelInterior flag send these cells to the interior pool
		// on release and keep them out of any theme's pools.
		_newCell.initialise(_pI.prefabInstance, position, _lastCreatedCell.direction, RoadCell.cellType.I_Tile_TunnelInterior, RoadTheme.roadThemeSubSet.A, _lastCreatedCell, -1);
		_newCell.isTunnelInterior = true;

		_lastCreatedCell = _newCell;
	}
	#endregion

	#region Theme and Tunnel Handling
	/// <summary>
	/// Drives the theme change while playing: once enough cells have passed it starts the tunnel,
	/// and once only interior cells remain it switches the theme. With increasing difficulty it
	/// also moves the weights toward endDifficulty.
	/// </summary>
	private void updateThemeChange()
	{
		if (GameController.GetCurrentGameState() == GameController.gameState.playing)
		{
			if (themeChangeState == themeChangeStates.NONE &&
				totalCellsSinceLastThemeChange >= GlobalSettings.GetInstance().numCellsToSwitchTheme)
			{
				themeChangeState = themeChangeStates.createTunnelEntrance;
				switchTunnelCells();
			}

			if (themeChangeState == themeChangeStates.createTunnelInterior && hasOnlyTunnelCells())
			{
				if (OnSwitchThemeBegin != null)
					OnSwitchThemeBegin();

				switchThemes();
				_useThemeTunnelInterior = true;
			}

			//Also handle lerping of difficulty if needed
			if (GlobalSettings.GetInstance().hasIncreasingDifficulty)
			{
				for (int i = 0; i < currentDifficulty.Length; i++)
				{
					// The lerp factor is tiny: with difficultyLerp 1 at 60 frames per second it is
					// about 0.0000167 per frame, so each weight closes that fraction of its gap to
					// endDifficulty.
					currentDifficulty[i] = Mathf.Lerp(currentDifficulty[i], GlobalSettings.GetInstance().endDifficulty[i], GlobalSettings.GetInstance().difficultyLerp * Time.deltaTime * 0.001f);
				}
			}
		}
	}

	/// <summary>
	/// Resets interior tiles for the coming tunnel to the pool; if the current theme has its own
	/// interior mesh, the pool is rebuilt with 10 of those, otherwise the previous pool stays as it
	/// is.
	/// </summary>
	private void switchTunnelCells()
	{
		_useThemeTunnelInterior = false;

		GameObject meshObj = roadThemes[roadThemesIndex].tileTunnelInterior;
		if (meshObj != null)
		{
			_tilesTunnelInterior.destroy();
			_tilesTunnelInterior.initialise(10, meshObj);
		}
	}
	#endregion


	//Cheats stuff
	public RoadCell.cellType _diffType;
	/// <summary>
	/// Debug helpers: pick a cell type here, then the calls below write its live, start or end
	/// weight, or the global lerp rate.
	/// </summary>
	public void c_setDiffType(RoadCell.cellType type)
	{
		_diffType = type;
    }
	public void c_setDiffVal(int i)
    {
		currentDifficulty[(int)_diffType] = i;
    }

	public void c_setDiffStartVal(int i)
	{
		GlobalSettings.GetInstance().startDifficulty[(int)_diffType] = i;
	}

	public void c_setDiffEndVal(int i)
	{
		GlobalSettings.GetInstance().endDifficulty[(int)_diffType] = i;
	}

	public void c_setDiffLerp(float lerp)
    {
		GlobalSettings.GetInstance().difficultyLerp = lerp;
    }

	public float _currentLevel = 0.0f;

}
