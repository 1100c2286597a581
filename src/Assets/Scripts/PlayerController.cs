/*
 * Each playing frame, Update ticks the action timers and eases the speed toward
 * GlobalSettings.playerSpeedMax. Then run cuts the frame's travel into slices that end at cell
 * boundaries, tests each slice against the obstacle points of the current cell, and enters the
 * next cell when a slice reaches its end. Running into a cell hands the cells behind back to
 * RoadController and tops the road up, which keeps road and runner in step. Crashes found by the
 * obstacle and bomb checks go through collide, which spends equipment health held in
 * GameController, then wings, and only then kills. reset must run before each run because it also
 * restores speed, lane and power-up state.
 */
using UnityEngine;
using System.Collections;

// The runner (on each character prefab; GameController instantiates the one named playerCharacter).
// While the game is playing it runs along RoadController's cells at playerSpeed, asks the road for
// new cells ahead and gives back the ones behind, obeys InputController's swipes (up jumps, down
// ducks, left/right turn at L and T tiles and change lane elsewhere) and dies at an obstacle it did
// not clear, unless gear, wings, invisibility or a boost saves it.
public class PlayerController : MonoBehaviour
{
	public enum playerEventType
	{
		stateChange = 0,			// distanceTravelled grew
		CellMessage,				// the runner entered a cell with a cellMessage
		/// <summary>
		/// Raised for every stumble, including a crash that equipment turned into a stumble;
		/// ChaserController closes in on it.
		/// </summary>
		playerStumbled,
		/// <summary>
		/// Raised once, on the frame the dying timer runs out and the runner becomes dead.
		/// </summary>
		DeathAnimationFinished
	}

	/// <summary>
	/// idle lasts only until the first playing frame; jumping and ducking return to running when
	/// _actionTimer runs out; dying turns to dead after deathAnimationTime.
	/// </summary>
	public enum playerAction
	{
		idle = 0,
		running,
		jumping,
		ducking,
		dying,
		dead
	}

	/// <summary>
	/// Kept as deathReason. useEquipment picks the piece that can absorb each result, and noStamina
	/// is never absorbed.
	/// </summary>
	public enum playerCollisionResult
	{
		none = 0,
		noJumpObstacle,
		noJumpGap,
		/// <summary>
		/// A swipe up that comes after the runner has run over a gap's edge (see onInput).
		/// </summary>
		noJumpGapAlmost,
		noDuck,
		noTurn,
		noLean,
		hitBomb,
		noStamina
	}

	/// <summary>
	/// Static, so listeners subscribe once and receive the runner as the second argument.
	/// </summary>
	static public event System.Action<playerEventType, PlayerController> PlayerEvent;
	static public event System.Action<string> OnStartAnimation;

	public const float LANE_WIDTH = 1.2f;		// sideways distance between two lanes
	private const float _CELL_LENGTH = 6.0f;	// length of the path across one cell

	// where the obstacles of a tile lie across the cell (0..1)
	private const float _POINT_CENTRE = 0.5f;
	private const float _POINT_FRONT = 0.25f;
	private const float _POINT_REAR = 0.75f;
	/// <summary>
	/// On a broken tile, a runner still on the ground past this point is already falling.
	/// </summary>
	private const float _POINT_GAP_EDGE = 0.35f;
	private const float _POINT_JUMPDUCK_JUMP = 0.3f;
	private const float _POINT_JUMPDUCK_DUCK = 0.7f;
	/// <summary>
	/// Measured in world units on the ground plane, not as a fraction of the cell.
	/// </summary>
	private const float _BOMB_REACH = 0.8f;

	public string playerCharacter;
	public PlayerSkill skill;
	[HideInInspector]
	public GameController gameController;
	/// <summary>
	/// reset sets this back to true for each run.
	/// </summary>
	[HideInInspector]
	public bool resurrectCanUse = true;

	// animations
	public AnimationClip clipStandby;
	/// <summary>
	/// One is picked at random each time running resumes.
	/// </summary>
	public AnimationClip[] clipsRun;
	public AnimationClip clipJump;
	public AnimationClip clipDuck;
	public AnimationClip clipStumble;
	public AnimationClip clipDeath;

	// equipment shown on the character
	public GameObject helmet;
	public GameObject shield;
	public GameObject boots;
	public GameObject wings;

	// moves
	public float acceleration = 0.2f;			// speed gained per second, up to GlobalSettings.playerSpeedMax
	/// <summary>
	/// A jump lasts jumpTime seconds, and placeOnRoad lifts the runner along half a sine wave of
	/// height jumpHeight over that time.
	/// </summary>
	public float jumpTime = 0.65f;
	public float jumpHeight = 1.5f;
	public float duckTime = 0.65f;
	public float laneChangeSpeed = 8.0f;
	public float turnBufferTime = 0.5f;			// a turn swiped this long before its corner still counts
	public float stumbleTime = 0.5f;
	public float stumbleSpeedFactor = 0.7f;
	public float deathAnimationTime = 1.5f;
	public int cellsAhead = 6;					// the road is kept this many cells ahead of the runner

	// power-ups: duration = time + timePerLevel * (upgrade level - 1)
	public float magnetTime = 8.0f;
	public float magnetTimePerLevel = 2.0f;
	public float invisibleTime = 6.0f;
	public float invisibleTimePerLevel = 2.0f;
	/// <summary>
	/// Used by makeInvisible(false) and not scaled by upgrade level.
	/// </summary>
	public float shortInvisibleTime = 3.0f;
	public float boostTime = 4.0f;
	public float boostTimePerLevel = 1.0f;
	/// <summary>
	/// Multiplies the current speed while boosting.
	/// </summary>
	public float boostSpeedFactor = 3.0f;
	public float powerupWarningTime = 2.0f;		// the icon blinks (GameController.countDown*) this long before the end
	public float graceTime = 1.0f;				// after a boost, a save or a resurrect, obstacles are passed this long

	private RoadCell _currentCell;
	private float _progress;					// 0..1 across the current cell
	private RoadCell.cellDirection _branchDir = RoadCell.cellDirection.invalid;	// the branch taken at a T
	/// <summary>
	/// Set once the corner of the current cell is turned, by a swipe or by autoTurn; enterCell
	/// clears it.
	/// </summary>
	private bool _turnTaken;
	private bool _cellCleared;					// a save or resurrect cleared the rest of this cell
	private bool _gapFalling;					// ran over the edge of a gap without jumping
	/// <summary>
	/// A turn swiped just before a corner, tried again on entering the corner while
	/// _queuedTurnTimer is positive.
	/// </summary>
	private RoadCell.cellDirection _queuedTurn = RoadCell.cellDirection.invalid;
	private float _queuedTurnTimer;

	private int _lane;							// -1 left, 0 middle, 1 right
	/// <summary>
	/// The lane the runner is drawn at, eased toward _lane in updateActions; obstacle tests use
	/// _lane, not this.
	/// </summary>
	private float _laneOffset;

	private playerAction _currentAction = playerAction.idle;
	/// <summary>
	/// Time left of the current jump or duck.
	/// </summary>
	private float _actionTimer;
	private float _stumbleTimer;
	private float _deathTimer;
	private playerCollisionResult _deathReason = playerCollisionResult.none;

	private float _speed;
	private float _distance;
	/// <summary>
	/// The whole units last announced by stateChange, so the event fires once per unit rather than
	/// once per frame.
	/// </summary>
	private int _reportedDistance;

	private bool _magnetActive;
	private bool _isInvisible;
	private bool _isBoosting;
	private float _magnetTimer;
	private float _invisibleTimer;
	private float _boostTimer;
	/// <summary>
	/// The distance at which an Ahead boost ends; -1 for a timed boost or for no boost.
	/// </summary>
	private float _boostDistanceTarget = -1f;
	private float _graceTimer;

	private bool _helmetOn;
	private bool _shieldOn;
	private bool _bootsOn;
	private bool _wingsOn;

	/// <summary>
	/// Makes sure finishThemeChange is started only once per theme switch.
	/// </summary>
	private bool _finishingThemeChange;
	/// <summary>
	/// Lets UnHook remove the listeners only once.
	/// </summary>
	private bool _hooked;

	#region Properties
	public RoadCell currentCell
	{
		get { return _currentCell; }
	}

	public playerAction currentAction
	{
		get { return _currentAction; }
	}

	public playerCollisionResult deathReason
	{
		get { return _deathReason; }
	}

	public float playerSpeed
	{
		get { return _speed; }
	}

	public int distanceTravelled
	{
		// Truncates, so 9.99 units reads as 9.
		get { return (int)_distance; }
	}

	public bool magnetActive
	{
		get { return _magnetActive; }
	}

	public bool isInvisible
	{
		get { return _isInvisible; }
	}

	public bool isBoosting
	{
		get { return _isBoosting; }
	}
	#endregion

	#region MonoBehaviour
	void Awake()
	{
		InputController.InputEvent += onInput;
		GameController.OnGameStateChanged += onGameStateChanged;
		_hooked = true;
	}

	void OnDestroy()
	{
		UnHook();
	}

	void Update()
	{
		// Does nothing until GameController has set itself here and the road exists.
		if (gameController == null || RoadController.GetInstance() == null || RoadController.GetInstance().roadCells == null)
			return;

		// A cell that RoadController has taken back (inUse false) means the road was rebuilt, so
		// the runner stands at its new start.
		if (_currentCell == null || _currentCell.inUse == false)
		{
			findStartCell();
			placeOnRoad();
		}

		// Outside the playing state the runner is only placed, never moved.
		if (GameController.GetCurrentGameState() != GameController.gameState.playing || _currentCell == null)
			return;

		float dt = Time.deltaTime;

		// While dying only the death timer runs: no movement, obstacle tests or power-up timers.
		if (_currentAction == playerAction.dying)
		{
			_deathTimer -= dt;
			if (_deathTimer <= 0f)
			{
				_currentAction = playerAction.dead;
				raiseEvent(playerEventType.DeathAnimationFinished);
			}
			return;
		}

		if (_currentAction == playerAction.dead)
			return;

		if (_currentAction == playerAction.idle)
			_currentAction = playerAction.running;

		// Actions tick before run, so a jump that ends this frame is no longer airborne at this
		// frame's obstacle checks.
		updateActions(dt);
		// acceleration is per second: at 0.2, the speed rises by 12 a minute until it reaches the
		// maximum.
		_speed = Mathf.MoveTowards(_speed, GlobalSettings.GetInstance().playerSpeedMax, acceleration * dt);
		run(dt);
		updatePowerups(dt);
		updateThemeChange();
	}
	#endregion

	#region Run
	// Readies the runner for a new run at the start of the road.
	public void reset()
	{
		_currentAction = playerAction.idle;
		_deathReason = playerCollisionResult.none;
		_actionTimer = 0f;
		_stumbleTimer = 0f;
		_deathTimer = 0f;

		_speed = GlobalSettings.GetInstance().playerSpeedStart;
		_distance = 0f;
		_reportedDistance = 0;

		_lane = 0;
		_laneOffset = 0f;
		_queuedTurn = RoadCell.cellDirection.invalid;
		_queuedTurnTimer = 0f;

		// With the Magnet skill the magnet stays on for the whole run.
		_magnetActive = skill == PlayerSkill.Magnet;
		_isInvisible = false;
		_isBoosting = false;
		_magnetTimer = 0f;
		_invisibleTimer = 0f;
		_boostTimer = 0f;
		_boostDistanceTarget = -1f;
		_graceTimer = 0f;

		resurrectCanUse = true;
		_finishingThemeChange = false;

		// Needs RoadController's road already laid; if no start is found _currentCell stays null
		// and Update tries again.
		findStartCell();
		placeOnRoad();
	}

	// Drops the listeners of this runner (before GameController replaces it).
	public void UnHook()
	{
		if (_hooked)
		{
			InputController.InputEvent -= onInput;
			GameController.OnGameStateChanged -= onGameStateChanged;
			_hooked = false;
		}
	}

	// Back at the menu RoadController has laid a new road: stand at its start.
	private void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	{
		// Only a runner that GameController has taken up (gameController set) is moved.
		if (newState == GameController.gameState.startMenu && gameController != null)
		{
			findStartCell();
			placeOnRoad();
		}
	}

	/// <summary>
	/// The Opening_Tile in use wins; failing that, the first used cell with no previous cell in its
	/// direction. T tiles are never a start.
	/// </summary>
	private void findStartCell()
	{
		RoadController road = RoadController.GetInstance();
		_currentCell = null;
		if (road == null || road.roadCells == null)
			return;

		RoadCell start = null;
		for (int i = 0; i < road.roadCells.Count; i++)
		{
			RoadCell cell = road.roadCells[i];
			if (cell.inUse == false || cell.type == RoadCell.cellType.T_Tile)
				continue;

			if (cell.type == RoadCell.cellType.Opening_Tile)
			{
				start = cell;
				break;
			}

			if (start == null && cell.getPrevious(cell.direction) == null)
				start = cell;
		}

		// Entered with fromRun false, so no cells are released and the road is not topped up.
		if (start != null)
			enterCell(start, false);
	}

	/// <summary>
	/// The new cell is marked visited straight away, so countCellsAhead stops counting it. On a T
	/// tile the exit is unknown until a turn, so _branchDir starts invalid.
	/// </summary>
	private void enterCell(RoadCell cell, bool fromRun)
	{
		if (_currentCell != null)
		{
			_currentCell.current = false;
			_currentCell.visited = true;
		}

		_currentCell = cell;
		_currentCell.current = true;
		_currentCell.visited = true;
		_progress = 0f;
		_branchDir = cell.type == RoadCell.cellType.T_Tile ? RoadCell.cellDirection.invalid : cell.direction;
		_turnTaken = false;
		_cellCleared = false;
		_gapFalling = false;

		if (fromRun == false)
			return;

		// Only running into a cell releases the cells behind and tops up the road ahead.
		RoadController.GetInstance().releaseCells(cell);
		fillRoadAhead();

		if (string.IsNullOrEmpty(cell.cellMessage) == false)
			raiseEvent(playerEventType.CellMessage);

		// A turn swiped just before this corner is applied now if its buffer time has not run out.
		if (_queuedTurnTimer > 0f && tryTurn(_queuedTurn))
		{
			_queuedTurn = RoadCell.cellDirection.invalid;
			_queuedTurnTimer = 0f;
		}
	}

	// Asks the road for new cells until enough lie ahead of the runner.
	private void fillRoadAhead()
	{
		RoadController road = RoadController.GetInstance();
		// At most three new cells per call, so a road that cannot grow does not stall the frame;
		// the shortfall is retried on the next cell entered.
		for (int attempt = 0; attempt < 3 && countCellsAhead() < cellsAhead; attempt++)
		{
			road.createRandomCell();
		}
	}

	/// <summary>
	/// Counts every cell in use that has not been visited, wherever it lies on the road.
	/// </summary>
	private int countCellsAhead()
	{
		RoadController road = RoadController.GetInstance();
		int ahead = 0;
		for (int i = 0; i < road.roadCells.Count; i++)
		{
			if (road.roadCells[i].inUse && road.roadCells[i].visited == false)
				ahead++;
		}
		return ahead;
	}

	private void run(float dt)
	{
		// For example, speed 10 while boosting becomes 30, and stumbling at the same time makes it
		// 30 × 0.7 = 21.
		float speed = _speed;
		if (_isBoosting)
			speed *= boostSpeedFactor;
		if (_stumbleTimer > 0f)
			speed *= stumbleSpeedFactor;

		// Travel is measured in cells: at 12 units/s over 0.05 s, remaining = 12 × 0.05 / 6 = 0.1
		// of a cell.
		float remaining = speed * dt / _CELL_LENGTH;
		// Each pass moves at most to the end of the cell, so an obstacle test never spans two
		// cells. For example, from 0.95 with 0.1 to go, the first pass runs 0.05 and enters the
		// next cell, and the second pass runs the last 0.05 from 0.
		while (remaining > 0f)
		{
			float before = _progress;
			float after = Mathf.Min(1f, _progress + remaining);
			if (after <= before && before < 1f)
				break;			// too small a step to move in float precision
			remaining -= after - before;

			_progress = after;
			addDistance((after - before) * _CELL_LENGTH);
			checkObstacles(before, after);

			// Stops mid-frame on a death so the runner stays at the obstacle.
			if (_currentAction == playerAction.dying || _currentAction == playerAction.dead)
				break;

			if (_progress >= 1f)
			{
				RoadCell next = getNextCell();
				if (next == null)
					break;			// the road ends here for now: wait for it
				enterCell(next, true);
			}
		}

		// The bomb test compares world positions, so it runs after the runner is placed.
		placeOnRoad();
		checkBomb();
	}

	/// <summary>
	/// Tries again once after topping up the road; null makes the runner wait at the end of its
	/// cell.
	/// </summary>
	private RoadCell getNextCell()
	{
		RoadCell next = _currentCell.getNext(_branchDir);
		if (next == null || next.inUse == false)
		{
			fillRoadAhead();
			next = _currentCell.getNext(_branchDir);
		}

		if (next == null || next.inUse == false)
			return null;
		return next;
	}

	/// <summary>
	/// stateChange fires when the whole part changes: going from 9.8 to 10.1 fires it once. A step
	/// across several units also fires it once.
	/// </summary>
	private void addDistance(float units)
	{
		_distance += units;
		if ((int)_distance != _reportedDistance)
		{
			_reportedDistance = (int)_distance;
			raiseEvent(playerEventType.stateChange);
		}
	}

	private void placeOnRoad()
	{
		if (_currentCell == null)
			return;

		// The path direction: the chosen branch after a turn on a T, else the cell's own
		// direction.
		RoadCell.cellDirection pD = _branchDir == RoadCell.cellDirection.invalid ? _currentCell.direction : _branchDir;

		Vector3 position = getLanePosition(_currentCell, _progress, pD, _laneOffset);
		if (_currentAction == playerAction.jumping && jumpTime > 0f)
		{
			// t runs from 0 to 1 over the jump, so the height peaks halfway: with jumpTime 0.65,
			// at 0.325 s left t = 0.5 and sin(π/2) = 1, giving the full jumpHeight.
			float t = 1f - _actionTimer / jumpTime;
			position += Vector3.up * (jumpHeight * Mathf.Sin(Mathf.PI * Mathf.Clamp01(t)));
		}

		transform.position = position;
		// The rotation follows the path only; a lane offset does not turn the runner.
		transform.rotation = _currentCell.getCellProgressRotation(_progress, _currentCell.direction, pD);
	}

	// A point across a cell, moved sideways into a lane (-1 left .. 1 right, fractions between lanes).
	public static Vector3 getLanePosition(RoadCell cell, float across, RoadCell.cellDirection pD, float lane)
	{
		Vector3 position = cell.getCellProgressPosition(across, cell.direction, pD);
		Quaternion rotation = cell.getCellProgressRotation(across, cell.direction, pD);
		// Lane 1 lies 1.2 to the right of the path and lane 0.5 lies 0.6 to the right, both
		// measured along the path's own right.
		return position + (rotation * Vector3.right) * (lane * LANE_WIDTH);
	}

	private void updateActions(float dt)
	{
		if (_actionTimer > 0f)
		{
			_actionTimer -= dt;
			if (_actionTimer <= 0f)
			{
				_actionTimer = 0f;
				// Only a jump or a duck goes back to running here; a stumble has its own timer and
				// never changes the action.
				if (_currentAction == playerAction.jumping || _currentAction == playerAction.ducking)
				{
					_currentAction = playerAction.running;
					playRandomAnimation(clipsRun);
				}
			}
		}

		if (_stumbleTimer > 0f)
			_stumbleTimer -= dt;

		if (_queuedTurnTimer > 0f)
			_queuedTurnTimer -= dt;

		if (_graceTimer > 0f)
			_graceTimer -= dt;

		// At laneChangeSpeed 8 and width 1.2 the offset moves about 6.7 lanes a second, so one
		// lane takes about 0.15 s.
		_laneOffset = Mathf.MoveTowards(_laneOffset, _lane, laneChangeSpeed / LANE_WIDTH * dt);
	}

	// Starts the closing of a theme change once the new theme is ready (RoadController then builds the tunnel exit).
	private void updateThemeChange()
	{
		RoadController road = RoadController.GetInstance();
		if (road.themeChangeState == RoadController.themeChangeStates.switchThemes)
		{
			if (_finishingThemeChange == false && road.themeReady)
			{
				_finishingThemeChange = true;
				road.StartCoroutine(road.finishThemeChange());
			}
		}
		else
		{
			// Cleared as soon as the switch state ends, ready for the next theme change.
			_finishingThemeChange = false;
		}
	}
	#endregion

	#region Obstacles
	private bool passesObstacles
	{
		// Independent of _cellCleared, which only applies to the current cell.
		get { return _isInvisible || _isBoosting || _graceTimer > 0f; }
	}

	private bool isAirborne
	{
		get { return _currentAction == playerAction.jumping; }
	}

	private static bool crosses(float before, float after, float point)
	{
		// Open at before and closed at after, so a point falls in exactly one slice: a slice
		// ending on 0.5 hits it, and the next slice starting at 0.5 does not.
		return before < point && after >= point;
	}

	// Decides the obstacles of the current cell that lie between two points of the run across it.
	private void checkObstacles(float before, float after)
	{
		RoadCell cell = _currentCell;

		// Corners only test the turn at their centre; stumbles and other obstacles are not checked
		// there.
		if (cell.type == RoadCell.cellType.L_Tile || cell.type == RoadCell.cellType.T_Tile)
		{
			if (crosses(before, after, _POINT_CENTRE))
			{
				if (_turnTaken == false)
				{
					if (passesObstacles || _cellCleared)
						autoTurn();
					else
						collide(playerCollisionResult.noTurn);
				}
				// The lane snaps to the middle at a corner's centre whether or not the turn was
				// taken.
				_lane = 0;
				_laneOffset = 0f;
			}
			return;
		}

		if (_cellCleared)
			return;

		checkStumble(cell.cellCollider, before, after);

		switch (cell.type)
		{
			case RoadCell.cellType.I_Tile_Jump:
				// A jump covers the centre only if it is still running when the centre is crossed;
				// a jump started 0.7 s earlier with jumpTime 0.65 has already landed.
				if (crosses(before, after, _POINT_CENTRE) && isAirborne == false)
					collide(playerCollisionResult.noJumpObstacle);
				break;

			case RoadCell.cellType.I_Tile_Duck:
				if (crosses(before, after, _POINT_CENTRE) && _currentAction != playerAction.ducking)
					collide(playerCollisionResult.noDuck);
				break;

			case RoadCell.cellType.I_Tile_JumpDuck:
				if (crosses(before, after, _POINT_JUMPDUCK_JUMP) && isAirborne == false)
					collide(playerCollisionResult.noJumpObstacle);
				else if (crosses(before, after, _POINT_JUMPDUCK_DUCK) && _currentAction != playerAction.ducking)
					collide(playerCollisionResult.noDuck);
				break;

			case RoadCell.cellType.I_Tile_Broken:
				// Passing the centre kills the runner unless a jump had begun before the edge. A
				// swipe up between 0.35 and 0.5 goes through onInput as noJumpGapAlmost. A crash
				// collide has already handled does not come back, because it clears the cell and
				// the check returns early.
				if (crosses(before, after, _POINT_GAP_EDGE) && isAirborne == false && passesObstacles == false)
					_gapFalling = true;		// over the edge: a jump now comes too late
				if (crosses(before, after, _POINT_CENTRE) && (_gapFalling || isAirborne == false))
				{
					_gapFalling = false;
					collide(playerCollisionResult.noJumpGap);
				}
				break;

			case RoadCell.cellType.I_Tile_Half_L:
				// The _L tiles leave only lane 1 free and the _R tiles only lane -1.
				checkLane(before, after, _POINT_CENTRE, 1);
				break;
			case RoadCell.cellType.I_Tile_Half_R:
				checkLane(before, after, _POINT_CENTRE, -1);
				break;
			case RoadCell.cellType.I_Tile_Half_Front_L:
				checkLane(before, after, _POINT_FRONT, 1);
				break;
			case RoadCell.cellType.I_Tile_Half_Front_R:
				checkLane(before, after, _POINT_FRONT, -1);
				break;
			case RoadCell.cellType.I_Tile_Half_Rear_L:
				checkLane(before, after, _POINT_REAR, 1);
				break;
			case RoadCell.cellType.I_Tile_Half_Rear_R:
				checkLane(before, after, _POINT_REAR, -1);
				break;
			case RoadCell.cellType.I_Tile_Half_Both_L:
				checkLane(before, after, _POINT_FRONT, 1);
				checkLane(before, after, _POINT_REAR, 1);
				break;
			case RoadCell.cellType.I_Tile_Half_Both_R:
				checkLane(before, after, _POINT_FRONT, -1);
				checkLane(before, after, _POINT_REAR, -1);
				break;
			case RoadCell.cellType.I_Tile_Half_Wide_L:		// nothing in the right lane
				checkLane(before, after, _POINT_FRONT, 1);
				checkLane(before, after, _POINT_CENTRE, 1);
				checkLane(before, after, _POINT_REAR, 1);
				break;
			case RoadCell.cellType.I_Tile_Half_Wide_R:		// nothing in the left lane
				checkLane(before, after, _POINT_FRONT, -1);
				checkLane(before, after, _POINT_CENTRE, -1);
				checkLane(before, after, _POINT_REAR, -1);
				break;
		}
	}

	// A half tile blocks every lane but freeLane at the point: the runner must have leant there.
	private void checkLane(float before, float after, float point, int freeLane)
	{
		// Checked again because an earlier call in the same slice may already have cleared the
		// cell through equipment, or killed the runner.
		if (_cellCleared || _currentAction == playerAction.dying)
			return;

		// Uses _lane, the target lane, so a swipe counts at once even while the runner is still
		// sliding across.
		if (crosses(before, after, point) && _lane != freeLane)
			collide(playerCollisionResult.noLean);
	}

	private void checkStumble(CellCollider cellCollider, float before, float after)
	{
		// Each obstacle trips the runner only on the ground and in its own lane, and only once per
		// pass through its hasStumbled flag.
		if (cellCollider == null || passesObstacles || isAirborne)
			return;

		if (cellCollider.useStumble1 && cellCollider.hasStumbled1 == false && _lane == cellCollider.stumbleLane1 && crosses(before, after, cellCollider.stumbleAcross1))
		{
			cellCollider.hasStumbled1 = true;
			stumble();
		}

		if (cellCollider.useStumble2 && cellCollider.hasStumbled2 == false && _lane == cellCollider.stumbleLane2 && crosses(before, after, cellCollider.stumbleAcross2))
		{
			cellCollider.hasStumbled2 = true;
			stumble();
		}
	}

	// A bomb in the runner's lane explodes unless the runner is in the air, invisible or boosting.
	private void checkBomb()
	{
		if (_currentAction == playerAction.dying || _currentAction == playerAction.dead)
			return;

		GameObject bomb = _currentCell.bombObject;
		if (bomb == null || bomb.activeSelf == false || isAirborne || passesObstacles || _cellCleared)
			return;

		Vector3 offset = bomb.transform.position - transform.position;
		offset.y = 0f;
		// Reach 0.8 is less than the 1.2 lane width, so a bomb in the next lane is passed once the
		// runner is fully in its own lane.
		if (offset.magnitude > _BOMB_REACH)
			return;

		// Hidden before collide so it cannot go off twice, even when equipment absorbs the hit.
		bomb.SetActive(false);
		collide(playerCollisionResult.hitBomb);
	}

	// The runner hits an obstacle: equipment turns the crash into a stumble while its health lasts,
	// wings save it once, else it dies.
	private void collide(playerCollisionResult result)
	{
		// Nothing is spent while obstacles are passed, but a missed corner is still turned so the
		// runner leaves it on a real exit.
		if (passesObstacles)
		{
			if (result == playerCollisionResult.noTurn)
				autoTurn();
			return;
		}

		// The cell is cleared first, so the rest of its obstacles are passed after the stumble.
		if (useEquipment(result))
		{
			clearCell();
			stumble();
			return;
		}

		// Wings are spent whole on the first crash equipment does not absorb; they give grace time
		// but no stumble.
		if (_wingsOn)
		{
			enableWings(false);
			clearCell();
			_graceTimer = graceTime;
			return;
		}

		killPlayer(result);
	}

	/// <summary>
	/// Each absorbed crash takes 1 from the matching health in GameController, and at 0 or below
	/// the piece comes off: with HealthShield 2 the shield absorbs two crashes and is removed on
	/// the second.
	/// </summary>
	private bool useEquipment(playerCollisionResult result)
	{
		switch (result)
		{
			case playerCollisionResult.noDuck:
				if (_helmetOn && gameController.HealthHelm > 0f)
				{
					gameController.HealthHelm -= 1f;
					if (gameController.HealthHelm <= 0f)
						enableHelmet(false);
					return true;
				}
				break;

			case playerCollisionResult.noJumpObstacle:
			case playerCollisionResult.noLean:
			case playerCollisionResult.noTurn:
			case playerCollisionResult.hitBomb:
				if (_shieldOn && gameController.HealthShield > 0f)
				{
					gameController.HealthShield -= 1f;
					if (gameController.HealthShield <= 0f)
						enableShield(false);
					return true;
				}
				break;

			case playerCollisionResult.noJumpGap:
			case playerCollisionResult.noJumpGapAlmost:
				if (_bootsOn && gameController.HealthBoots > 0f)
				{
					gameController.HealthBoots -= 1f;
					if (gameController.HealthBoots <= 0f)
						enableBoots(false);
					return true;
				}
				break;
		}
		return false;
	}

	// The rest of the current cell is passed: a corner is turned, a gap is crossed.
	private void clearCell()
	{
		// Also drops a gap fall in progress.
		_cellCleared = true;
		_gapFalling = false;
		if ((_currentCell.type == RoadCell.cellType.L_Tile || _currentCell.type == RoadCell.cellType.T_Tile) && _turnTaken == false)
			autoTurn();
	}

	// Takes the corner by itself: the corner's exit, or a random branch of a T.
	private void autoTurn()
	{
		if (_turnTaken)
			return;

		if (_currentCell.type == RoadCell.cellType.T_Tile)
		{
			// The heading a quarter of the way in is the direction of arrival. A random side is
			// picked, and if it is not an exit, the opposite side (two left turns) is used.
			RoadCell.cellDirection heading = _currentCell.getCellProgressDirection(0.25f, _currentCell.direction, _currentCell.direction);
			RoadCell.cellDirection dir = Random.Range(0, 2) == 0 ? turnLeftOf(heading) : turnRightOf(heading);
			if (_currentCell.isValidTurnDirection(dir) == false)
				dir = turnLeftOf(turnLeftOf(dir));
			takeTurn(dir);
		}
		else
		{
			// An L has one exit, followed through the cell's own direction, so only the flag needs
			// setting.
			_turnTaken = true;
		}
	}

	private void stumble()
	{
		// A new stumble restarts the slowdown rather than adding to it.
		_stumbleTimer = stumbleTime;
		if (clipStumble != null)
			playAnimation(clipStumble.name);
		raiseEvent(playerEventType.playerStumbled);
	}

	public void killPlayer(playerCollisionResult result)
	{
		// A second kill while dying or dead is ignored, which keeps the first reason.
		if (_currentAction == playerAction.dying || _currentAction == playerAction.dead)
			return;

		_deathReason = result;
		_currentAction = playerAction.dying;
		_actionTimer = 0f;
		_deathTimer = deathAnimationTime;
		_gapFalling = false;

		if (clipDeath != null)
			playAnimation(clipDeath.name);
	}

	// Puts a dead runner back on the road, running on from where it fell.
	public void resurrect()
	{
		// clearCell passes the obstacle that killed the runner, and graceTime covers whatever
		// follows.
		if (_currentAction != playerAction.dying && _currentAction != playerAction.dead)
			return;

		_currentAction = playerAction.running;
		_deathTimer = 0f;
		_actionTimer = 0f;
		_stumbleTimer = 0f;
		_graceTimer = graceTime;

		if (_currentCell != null)
			clearCell();

		playRandomAnimation(clipsRun);
		placeOnRoad();
	}
	#endregion

	#region Input
	private void onInput(InputController.inputAction action)
	{
		if (gameController == null || _currentCell == null)
			return;

		if (GameController.GetCurrentGameState() != GameController.gameState.playing)
			return;

		if (_currentAction == playerAction.dying || _currentAction == playerAction.dead)
			return;

		switch (action)
		{
			case InputController.inputAction.swipeUp:
				// A late swipe up counts as a near miss: boots may absorb it, otherwise the runner
				// dies. A runner that survives still jumps.
				if (_gapFalling)
				{
					_gapFalling = false;
					collide(playerCollisionResult.noJumpGapAlmost);
					if (_currentAction == playerAction.dying)
						return;
				}
				jump();
				break;

			case InputController.inputAction.swipeDown:
				duck();
				break;

			case InputController.inputAction.swipeLeft:
				steer(true);
				break;

			case InputController.inputAction.swipeRight:
				steer(false);
				break;
		}
	}

	private void jump()
	{
		// No double jump; a jump while ducking replaces the duck and restarts the action timer.
		if (_currentAction == playerAction.jumping)
			return;

		_currentAction = playerAction.jumping;
		_actionTimer = jumpTime;
		if (clipJump != null)
			playAnimation(clipJump.name);
	}

	private void duck()
	{
		if (_currentAction == playerAction.ducking)
			return;

		_currentAction = playerAction.ducking;
		_actionTimer = duckTime;
		if (clipDuck != null)
			playAnimation(clipDuck.name);
	}

	// Left/right: a turn on a corner (or just before one), else a change of lane.
	private void steer(bool left)
	{
		RoadCell.cellDirection pD = _branchDir == RoadCell.cellDirection.invalid ? _currentCell.direction : _branchDir;
		RoadCell.cellDirection heading = _currentCell.getCellProgressDirection(_progress, _currentCell.direction, pD);
		RoadCell.cellDirection target = left ? turnLeftOf(heading) : turnRightOf(heading);

		// Turning on the current corner takes priority over any lane change.
		if (tryTurn(target))
			return;

		RoadCell next = _currentCell.getNext(pD);
		bool cornerAhead = next != null && (next.type == RoadCell.cellType.L_Tile || next.type == RoadCell.cellType.T_Tile);
		bool onCorner = _currentCell.type == RoadCell.cellType.L_Tile || _currentCell.type == RoadCell.cellType.T_Tile;

		// Queued if the corner lies within turnBufferTime at the current speed: at speed 12 and
		// 0.5 s that is 6 units, the whole length of a cell.
		if (cornerAhead && (1f - _progress) * _CELL_LENGTH <= turnBufferTime * _speed)
		{
			_queuedTurn = target;
			_queuedTurnTimer = turnBufferTime;
			return;
		}

		// On a corner not yet turned, a swipe that is not an exit does nothing rather than change
		// lane.
		if (onCorner && _turnTaken == false)
			return;

		_lane = Mathf.Clamp(_lane + (left ? -1 : 1), -1, 1);
	}

	// Takes a turn on the current corner if the direction is one of its exits and the corner is ahead.
	private bool tryTurn(RoadCell.cellDirection dir)
	{
		if (_currentCell.type != RoadCell.cellType.L_Tile && _currentCell.type != RoadCell.cellType.T_Tile)
			return false;

		// Only before the centre; at the centre checkObstacles has already decided the corner.
		if (_turnTaken || _progress >= _POINT_CENTRE || dir == RoadCell.cellDirection.invalid)
			return false;

		if (_currentCell.isValidTurnDirection(dir) == false)
			return false;

		takeTurn(dir);
		return true;
	}

	private void takeTurn(RoadCell.cellDirection dir)
	{
		_turnTaken = true;
		if (_currentCell.type == RoadCell.cellType.T_Tile)
		{
			_branchDir = dir;
			RoadController.GetInstance().markBranchVisited(_currentCell, dir);
		}
	}

	/// <summary>
	/// Directions in clockwise order north, east, south, west; any other input gives invalid.
	/// </summary>
	private static RoadCell.cellDirection turnLeftOf(RoadCell.cellDirection dir)
	{
		switch (dir)
		{
			case RoadCell.cellDirection.north: return RoadCell.cellDirection.west;
			case RoadCell.cellDirection.west: return RoadCell.cellDirection.south;
			case RoadCell.cellDirection.south: return RoadCell.cellDirection.east;
			case RoadCell.cellDirection.east: return RoadCell.cellDirection.north;
		}
		return RoadCell.cellDirection.invalid;
	}

	private static RoadCell.cellDirection turnRightOf(RoadCell.cellDirection dir)
	{
		switch (dir)
		{
			case RoadCell.cellDirection.north: return RoadCell.cellDirection.east;
			case RoadCell.cellDirection.east: return RoadCell.cellDirection.south;
			case RoadCell.cellDirection.south: return RoadCell.cellDirection.west;
			case RoadCell.cellDirection.west: return RoadCell.cellDirection.north;
		}
		return RoadCell.cellDirection.invalid;
	}
	#endregion

	#region Powerups
	public void pickPowerup(PowerupsController.PowerupType type)
	{
		// Only plays the pickup sound; each effect is started by its own method below.
		if (audio != null)
			audio.PlayOneShot(AudioContainer.getAudioClip("game_get_powerup"));
	}

	public void startMagnet()
	{
		_magnetActive = true;
		// Max keeps the longer of the time left and a fresh full time, so a second pickup never
		// shortens the magnet. Level 3 gives 8 + 2 × 2 = 12 s.
		_magnetTimer = Mathf.Max(_magnetTimer, levelTime(magnetTime, magnetTimePerLevel, GameController.PowerupMagnet));
	}

	// Invisible for the Invisible power-up's time (longTime) or for the short time.
	public void makeInvisible(bool longTime)
	{
		_isInvisible = true;
		float time = longTime ? levelTime(invisibleTime, invisibleTimePerLevel, GameController.PowerupInvisibility) : shortInvisibleTime;
		_invisibleTimer = Mathf.Max(_invisibleTimer, time);
	}

	// Runs ahead fast past every obstacle: 1000 or 2500 further with the Ahead items, else for the Boost power-up's time.
	public void startBoost()
	{
		_isBoosting = true;
		if (_boostDistanceTarget > _distance)
		{
			return;		// an Ahead run keeps its end when a Boost is picked up on the way
		}
		if (gameController != null && gameController.ahead2500Active)
		{
			// 2500 is checked first, so it wins when both Ahead flags are set.
			_boostDistanceTarget = _distance + 2500f;
		}
		else if (gameController != null && gameController.ahead1000Active)
		{
			_boostDistanceTarget = _distance + 1000f;
		}
		else
		{
			_boostDistanceTarget = -1f;
			_boostTimer = Mathf.Max(_boostTimer, levelTime(boostTime, boostTimePerLevel, GameController.PowerupBoost));
		}
	}

	private static float levelTime(float time, float timePerLevel, int level)
	{
		// Levels 0 and 1 both give the base time.
		return time + timePerLevel * Mathf.Max(0, level - 1);
	}

	private void updatePowerups(float dt)
	{
		if (_magnetActive && _magnetTimer > 0f)
		{
			_magnetTimer -= dt;
			// countDownMagnet is called on every frame of the last powerupWarningTime seconds, not
			// just once.
			if (_magnetTimer <= powerupWarningTime && _magnetTimer > 0f)
				gameController.countDownMagnet();

			if (_magnetTimer <= 0f)
			{
				_magnetTimer = 0f;
				// The Magnet skill keeps the magnet on after the power-up ends, and then the icon
				// is left alone.
				_magnetActive = skill == PlayerSkill.Magnet;
				if (_magnetActive == false)
				{
					gameController.resetMagnet();
					gameController.puMagnet.gameObject.SetActive(false);
				}
			}
		}

		if (_isInvisible)
		{
			_invisibleTimer -= dt;
			if (_invisibleTimer <= powerupWarningTime && _invisibleTimer > 0f)
				gameController.countDownInvi();

			if (_invisibleTimer <= 0f)
			{
				_invisibleTimer = 0f;
				_isInvisible = false;
				gameController.resetInvi();
				gameController.puInvis.gameObject.SetActive(false);
			}
		}

		if (_isBoosting)
		{
			float left;
			if (_boostDistanceTarget >= 0f)
			{
				// For an Ahead boost the time left is estimated from the distance left at boost
				// speed: 500 units at 10 × 3 = 30/s is about 16.7 s. The 0.01 floor avoids
				// dividing by zero.
				float speed = Mathf.Max(0.01f, _speed * boostSpeedFactor);
				left = (_boostDistanceTarget - _distance) / speed;
			}
			else
			{
				_boostTimer -= dt;
				left = _boostTimer;
			}

			if (left <= powerupWarningTime && left > 0f)
				gameController.countDownBoost();

			if (left <= 0f)
				endBoost();
		}
	}

	private void endBoost()
	{
		_isBoosting = false;
		_boostTimer = 0f;
		_boostDistanceTarget = -1f;
		// Grace time lets the runner clear whatever obstacle it lands beside after the boost.
		_graceTimer = graceTime;

		// Clears both Ahead flags in GameController so the next boost is timed.
		gameController.ahead1000Active = false;
		gameController.ahead2500Active = false;
		gameController.resetBoost();
		gameController.puBoost.gameObject.SetActive(false);
	}
	#endregion

	#region Equipment
	// Shows the equipment the character has bought and put on.
	public void checkAndEnableUpgrades()
	{
		// Each piece is shown only when it is both owned and equipped.
		enableHelmet(PlayerData.utilsHelmet > 0 && PlayerData.isUtilsHelmetEquipied);
		enableShield(PlayerData.utilsShield > 0 && PlayerData.isUtilsShieldEquipied);
		enableBoots(PlayerData.utilsBoots > 0 && PlayerData.isUtilsBootsEquipied);
	}

	public void enableHelmet(bool b)
	{
		_helmetOn = b;
		if (helmet != null)
			helmet.SetActive(b);
	}

	public void enableShield(bool b)
	{
		_shieldOn = b;
		if (shield != null)
			shield.SetActive(b);
	}

	public void enableBoots(bool b)
	{
		_bootsOn = b;
		if (boots != null)
			boots.SetActive(b);
	}

	public void enableWings(bool b)
	{
		_wingsOn = b;
		if (wings != null)
			wings.SetActive(b);
	}
	#endregion

	#region Animation and Events
	public void playAnimation(string animationName)
	{
		// Crossfades on the legacy Animation component; listeners still get the name when there is
		// no such component.
		if (animation != null)
			animation.CrossFade(animationName);

		if (OnStartAnimation != null)
			OnStartAnimation(animationName);
	}

	public void playAnimation(string animationName, float fadeLength)
	{
		if (animation != null)
			animation.CrossFade(animationName, fadeLength);

		if (OnStartAnimation != null)
			OnStartAnimation(animationName);
	}

	public void playRandomAnimation(AnimationClip[] clips)
	{
		if (clips == null || clips.Length == 0)
			return;

		// Range with ints excludes the top value, so any index from 0 to Length - 1 can come up.
		AnimationClip clip = clips[Random.Range(0, clips.Length)];
		if (clip != null)
			playAnimation(clip.name);
	}

	private void raiseEvent(playerEventType eventType)
	{
		// Listeners are told which runner raised the event.
		if (PlayerEvent != null)
			PlayerEvent(eventType, this);
	}
	#endregion
}
