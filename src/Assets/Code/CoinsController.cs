/*
 * Hands out pooled coin-layout prefabs to road cells and takes them back when cells are released,
 * choosing the pool by cell type and sometimes an alternate layout pool. Start builds every pool
 * through createPools, then subscribes to coin pickups and sound-volume changes. attachCoinsToCell
 * fetches a tile, places it on the cell mesh, picks which child coin group is visible, and raises
 * CoinControllerEvent. releaseCoins finds the pool item by its instance and returns it. Each
 * pickup raises the audio pitch, and Update drops it back to 1 after a quiet spell.
 */
using UnityEngine;
public class CoinsController : MonoBehaviour
{
	/// <summary>
	/// Signature for the static notification raised each time a coin tile is attached to a cell; it
	/// has no arguments.
	/// </summary>
	public delegate void CoinControllerEventHandler();
	/// <summary>
	/// Static, so listeners can subscribe without a reference to this component; attachCoinsToCell
	/// checks it for null before invoking.
	/// </summary>
	public static CoinControllerEventHandler CoinControllerEvent;

	/// <summary>
	/// Read by SetupCoinPrefab for playerController.distanceTravelled, so it must be assigned
	/// before any coins are attached.
	/// </summary>
	public GameController gameController;

	/// <summary>
	/// Set in Awake; if several instances exist, the one that ran Awake last is what GetInstance
	/// returns.
	/// </summary>
	private static CoinsController _instance;

	public GameObject effect_coin;

	/// <summary>
	/// Whatever is assigned here is replaced in Start by the clip loaded from AudioContainer.
	/// </summary>
	public AudioClip audioCoin;

	/// <summary>
	/// Passed unchanged to every pool's initialise call in createPools, primary and alternate
	/// alike.
	/// </summary>
	public int poolInstanceCount;
	/// <summary>
	/// Primary layout prefabs, one per pool; createPools initialises each of these without a null
	/// check, so all must be assigned.
	/// </summary>
	public GameObject coinTile_Switch;
	public GameObject coinTile_I;
	public GameObject coinTile_I_Half;
	public GameObject coinTile_I_Half_Front;
	public GameObject coinTile_I_Half_Rear;
	public GameObject coinTile_I_Half_Both;
	public GameObject coinTile_I_Half_Wide;
	public GameObject coinTile_I_Broken;
	public GameObject coinTile_I_Jump;
	public GameObject coinTile_I_JumpDuck;
	public GameObject coinTile_I_Duck;
	public GameObject coinTile_L;
	public GameObject coinTile_T;

	/// <summary>
	/// Alternate layout prefabs are optional: a null entry leaves the matching pool null, and that
	/// cell type then always uses its primary layout.
	/// </summary>
	public GameObject coinTile_Switch_2;
	public GameObject coinTile_I_2;
	public GameObject coinTile_I_Half_2;
	public GameObject coinTile_I_Half_Front_2;
	public GameObject coinTile_I_Half_Rear_2;
	public GameObject coinTile_I_Half_Both_2;
	public GameObject coinTile_I_Half_Wide_2;
	public GameObject coinTile_I_Broken_2;
	public GameObject coinTile_I_Jump_2;
	public GameObject coinTile_I_JumpDuck_2;
	public GameObject coinTile_I_Duck_2;
	public GameObject coinTile_L_2;
	public GameObject coinTile_T_2;

	/// <summary>
	/// Primary pools, filled by createPools and selected per cell type in getPool.
	/// </summary>
	private StaticModel_Pool _coinTiles_Switch;
	private StaticModel_Pool _coinTiles_I;
	private StaticModel_Pool _coinTiles_I_Half;
	private StaticModel_Pool _coinTiles_I_Half_Front;
	private StaticModel_Pool _coinTiles_I_Half_Rear;
	private StaticModel_Pool _coinTiles_I_Half_Both;
	private StaticModel_Pool _coinTiles_I_Half_Wide;
	private StaticModel_Pool _coinTiles_I_Broken;
	private StaticModel_Pool _coinTiles_I_Jump;
	private StaticModel_Pool _coinTiles_I_JumpDuck;
	private StaticModel_Pool _coinTiles_I_Duck;
	private StaticModel_Pool _coinTiles_L;
	private StaticModel_Pool _coinTiles_T;

	/// <summary>
	/// Alternate pools; these stay null unless the matching prefab above is assigned.
	/// </summary>
	private StaticModel_Pool _coinTiles_Switch_2;
	private StaticModel_Pool _coinTiles_I_2;
	private StaticModel_Pool _coinTiles_I_Half_2;
	private StaticModel_Pool _coinTiles_I_Half_Front_2;
	private StaticModel_Pool _coinTiles_I_Half_Rear_2;
	private StaticModel_Pool _coinTiles_I_Half_Both_2;
	private StaticModel_Pool _coinTiles_I_Half_Wide_2;
	private StaticModel_Pool _coinTiles_I_Broken_2;
	private StaticModel_Pool _coinTiles_I_Jump_2;
	private StaticModel_Pool _coinTiles_I_JumpDuck_2;
	private StaticModel_Pool _coinTiles_I_Duck_2;
	private StaticModel_Pool _coinTiles_L_2;
	private StaticModel_Pool _coinTiles_T_2;

	/// <summary>
	/// Seconds left before the coin pitch is reset to 1; set to 0.7 on each pickup and counted down
	/// in Update.
	/// </summary>
	private float _coinPitchReset = 0;

	#region properties

	/// <summary>
	/// Read-only access to the pools; getPool and getPoolAlternate go through these rather than the
	/// fields.
	/// </summary>
	public StaticModel_Pool coinTiles_Switch       { get { return _coinTiles_Switch; } }
	public StaticModel_Pool coinTiles_I            { get { return _coinTiles_I; } }
	public StaticModel_Pool coinTiles_I_Half       { get { return _coinTiles_I_Half; } }
	public StaticModel_Pool coinTiles_I_Half_Front { get { return _coinTiles_I_Half_Front; } }
	public StaticModel_Pool coinTiles_I_Half_Rear  { get { return _coinTiles_I_Half_Rear; } }
	public StaticModel_Pool coinTiles_I_Half_Both  { get { return _coinTiles_I_Half_Both; } }
	public StaticModel_Pool coinTiles_I_Half_Wide  { get { return _coinTiles_I_Half_Wide; } }
	public StaticModel_Pool coinTiles_I_Broken     { get { return _coinTiles_I_Broken; } }
	public StaticModel_Pool coinTiles_I_Jump       { get { return _coinTiles_I_Jump; } }
	public StaticModel_Pool coinTiles_I_JumpDuck   { get { return _coinTiles_I_JumpDuck; } }
	public StaticModel_Pool coinTiles_I_Duck       { get { return _coinTiles_I_Duck; } }
	public StaticModel_Pool coinTiles_L            { get { return _coinTiles_L; } }
	public StaticModel_Pool coinTiles_T            { get { return _coinTiles_T; } }

	public StaticModel_Pool coinTiles_Switch_2       { get { return _coinTiles_Switch_2; } }
	public StaticModel_Pool coinTiles_I_2            { get { return _coinTiles_I_2; } }
	public StaticModel_Pool coinTiles_I_Half_2       { get { return _coinTiles_I_Half_2; } }
	public StaticModel_Pool coinTiles_I_Half_Front_2 { get { return _coinTiles_I_Half_Front_2; } }
	public StaticModel_Pool coinTiles_I_Half_Rear_2  { get { return _coinTiles_I_Half_Rear_2; } }
	public StaticModel_Pool coinTiles_I_Half_Both_2  { get { return _coinTiles_I_Half_Both_2; } }
	public StaticModel_Pool coinTiles_I_Half_Wide_2  { get { return _coinTiles_I_Half_Wide_2; } }
	public StaticModel_Pool coinTiles_I_Broken_2     { get { return _coinTiles_I_Broken_2; } }
	public StaticModel_Pool coinTiles_I_Jump_2       { get { return _coinTiles_I_Jump_2; } }
	public StaticModel_Pool coinTiles_I_JumpDuck_2   { get { return _coinTiles_I_JumpDuck_2; } }
	public StaticModel_Pool coinTiles_I_Duck_2       { get { return _coinTiles_I_Duck_2; } }
	public StaticModel_Pool coinTiles_L_2            { get { return _coinTiles_L_2; } }
	public StaticModel_Pool coinTiles_T_2            { get { return _coinTiles_T_2; } }

	#endregion properties

	/// <summary>
	/// Logs an error when Awake has not run yet, but still returns the null, so callers must handle
	/// it themselves.
	/// </summary>
	public static CoinsController GetInstance()
	{
		if (_instance == null)
			Debug.LogError("CoinsController uninitialized");

		return _instance;
	}

	#region Monobehavior Events
	/// <summary>
	/// Awake runs before any Start, so other scripts can call GetInstance from their own Start.
	/// </summary>
	void Awake ()
	{
		_instance = this;
	}

	void Start()
	{
		audioCoin = AudioContainer.getAudioClip("game_get_coin");

		// Pools are built before the pickup subscription, and before any cell can request a tile
		// from this component.
		createPools();
		CoinController.CoinEvent += coinEvent;

		PlayerData.OnSoundVolumeChanged += onSoundVolumeChanged;
		// Takes the current setting once; later changes arrive through onSoundVolumeChanged.
		audio.volume = PlayerData.settingsSoundVolume;
	}

	void OnDestroy()
	{
		// Both events are static, so without unsubscribing they would keep calling into this
		// destroyed component.
		CoinController.CoinEvent -= coinEvent;
		PlayerData.OnSoundVolumeChanged -= onSoundVolumeChanged;
	}

	void onSoundVolumeChanged(float v) {
		audio.volume = v;
	}

	/// <summary>
	/// Resets pitch only once, on the frame the countdown crosses from above zero to zero or below.
	/// For example, a pickup sets 0.7, and at about 60 fps the pitch returns to 1 after roughly 42
	/// frames without another pickup.
	/// </summary>
	void Update()
	{
		if (_coinPitchReset > 0) {
			_coinPitchReset -= Time.deltaTime;
			if (_coinPitchReset <= 0)
				audio.pitch = 1;
		}
	}
	#endregion Monobehavior Events

	/// <summary>
	/// Puts coins on a cell only about 55% of the time, because Random.Range(0f,1f) must exceed
	/// 0.45.
	/// </summary>
	public void attachCoinsToCell(RoadCell cell)
	{
		if (Random.Range(0f,1f) > 0.45f) {

			bool alternateLayout = false;
			StaticModel_PoolItem coinTile = null;
			// The warning is logged on every call for a cell type without an alternate pool, and
			// the code then falls back to the primary layout.
			if (getPoolAlternate(cell.type) == null) {
				Debug.LogWarning("alternate null, " + cell.type);
			}

			// When an alternate pool exists, each layout is picked with even odds; alternateLayout
			// records the choice for the sideways shift below.
			if (getPoolAlternate(cell.type) != null) {
				// fetch alternate or regular tile layouts
				if (Random.value < 0.5f)
				{
					coinTile = fetchTile(cell.type);
				}
				else
				{
					coinTile = fetchTileAlternate(cell.type);
					alternateLayout = true;
				}
			} else {
				// This is reached when there is no alternate pool; fetchTile returns null for cell
				// types that getPool does not map.
				coinTile = fetchTile(cell.type);
			}

			// A null tile means nothing is attached and CoinControllerEvent is not raised.
			if (coinTile != null)
			{
				// Turns the instance's renderers back on, since pooled instances may be hidden.
				coinTile.SetRenderers(coinTile.prefabInstance, true);
				// Storing the instance on the cell is what lets releaseCoins find the pool item
				// again by reference.
				cell.coinObject = coinTile.prefabInstance;
				coinTile.prefabInstance.transform.position = cell.mesh.transform.position;
				// Orientation comes from the same RoadCell helper, using the cell's direction,
				// type and theme subset.
				coinTile.prefabInstance.transform.rotation = RoadCell.GetMeshOrientation(cell.direction, cell.type, cell.roadThemeSubSet);

				CoinSetController coinSetController = coinTile.prefabInstance.GetComponent<CoinSetController>();
				// The CoinSetController component is required on every layout prefab; GetComponent
				// returns null without it and init would throw.
				coinSetController.init (cell);

				// Must run after the tile is positioned, because the child coin groups are placed
				// relative to the tile's world position.
				SetupCoinPrefab(coinTile.prefabInstance);

				if (CoinControllerEvent != null)
				{
					CoinControllerEvent();
				}

				// randomize coin tile positioning
				if (cell.type == RoadCell.cellType.I_Tile && !alternateLayout && Random.Range(0f, 1f) > 0.5f) {

					if (Random.Range(0f, 1f)>0.5f) {

						coinTile.prefabInstance.transform.Translate(Vector3.left*0.35f);
					} else {
						coinTile.prefabInstance.transform.Translate(Vector3.right*0.35f);
					}

				}


			}

		}

	}

	/// <summary>
	/// Searches the primary pool for this cell type first, then the alternate pool, matching on
	/// cell.coinObject by reference. pool is reassigned so the item goes back to the pool it came
	/// from. If neither pool holds it, nothing is released.
	/// </summary>
	public void releaseCoins(RoadCell cell)
	{
		StaticModel_Pool pool = getPool(cell.type);

		// Get coins in the same cell
		IPoolItem item = pool.items.Find(i=>i.prefabInstance==cell.coinObject);

		// Check alternate pools
		if(item == null)
		{
			pool = getPoolAlternate(cell.type);
			if(pool!=null)
				item = pool.items.Find(i=>i.prefabInstance==cell.coinObject);
		}

		// If item found - relase it
		if(item!=null)
			pool.release(item);
	}

	/// <summary>
	/// Primary pools are created unconditionally; alternate pools are created only for assigned
	/// prefabs. Calling this again replaces every pool with a new one.
	/// </summary>
	public void createPools()
	{
		_coinTiles_Switch = new StaticModel_Pool();
		_coinTiles_Switch.initialise(poolInstanceCount, coinTile_Switch);

		_coinTiles_I = new StaticModel_Pool();
		_coinTiles_I.initialise(poolInstanceCount, coinTile_I);

		_coinTiles_I_Half = new StaticModel_Pool();
		_coinTiles_I_Half.initialise(poolInstanceCount, coinTile_I_Half);

		_coinTiles_I_Half_Front = new StaticModel_Pool();
		_coinTiles_I_Half_Front.initialise(poolInstanceCount, coinTile_I_Half_Front);

		_coinTiles_I_Half_Rear = new StaticModel_Pool();
		_coinTiles_I_Half_Rear.initialise(poolInstanceCount, coinTile_I_Half_Rear);

		_coinTiles_I_Half_Both = new StaticModel_Pool();
		_coinTiles_I_Half_Both.initialise(poolInstanceCount, coinTile_I_Half_Both);

		_coinTiles_I_Half_Wide = new StaticModel_Pool();
		_coinTiles_I_Half_Wide.initialise(poolInstanceCount, coinTile_I_Half_Wide);

		_coinTiles_I_Broken = new StaticModel_Pool();
		_coinTiles_I_Broken.initialise(poolInstanceCount, coinTile_I_Broken);

		_coinTiles_I_Jump = new StaticModel_Pool();
		_coinTiles_I_Jump.initialise(poolInstanceCount, coinTile_I_Jump);

		_coinTiles_I_JumpDuck = new StaticModel_Pool();
		_coinTiles_I_JumpDuck.initialise(poolInstanceCount, coinTile_I_JumpDuck);

		_coinTiles_I_Duck = new StaticModel_Pool();
		_coinTiles_I_Duck.initialise(poolInstanceCount, coinTile_I_Duck);

		_coinTiles_L = new StaticModel_Pool();
		_coinTiles_L.initialise(poolInstanceCount, coinTile_L);

		_coinTiles_T = new StaticModel_Pool();
		_coinTiles_T.initialise(poolInstanceCount, coinTile_T);



		// ALTERNATE

		if (coinTile_Switch_2 != null)
		{
			_coinTiles_Switch_2 = new StaticModel_Pool();
			_coinTiles_Switch_2.initialise(poolInstanceCount, coinTile_Switch_2);
		}
		if (coinTile_I_2 != null)
		{
			// Logs a warning whenever the I-tile alternate prefab is assigned.
			Debug.LogWarning ("I_2");
			_coinTiles_I_2 = new StaticModel_Pool();
			_coinTiles_I_2.initialise(poolInstanceCount, coinTile_I_2);
		}
		if (coinTile_I_Half_2 != null)
		{
			_coinTiles_I_Half_2 = new StaticModel_Pool();
			_coinTiles_I_Half_2.initialise(poolInstanceCount, coinTile_I_Half_2);
		}
		if (coinTile_I_Half_Front_2 != null)
		{
			_coinTiles_I_Half_Front_2 = new StaticModel_Pool();
			_coinTiles_I_Half_Front_2.initialise(poolInstanceCount, coinTile_I_Half_Front_2);
		}
		if (coinTile_I_Half_Rear_2 != null)
		{
			_coinTiles_I_Half_Rear_2 = new StaticModel_Pool();
			_coinTiles_I_Half_Rear_2.initialise(poolInstanceCount, coinTile_I_Half_Rear_2);
		}
		if (coinTile_I_Half_Both_2 != null)
		{
			_coinTiles_I_Half_Both_2 = new StaticModel_Pool();
			_coinTiles_I_Half_Both_2.initialise(poolInstanceCount, coinTile_I_Half_Both_2);
		}
		if (coinTile_I_Half_Wide_2 != null)
		{
			_coinTiles_I_Half_Wide_2 = new StaticModel_Pool();
			_coinTiles_I_Half_Wide_2.initialise(poolInstanceCount, coinTile_I_Half_Wide_2);
		}
		if (coinTile_I_Broken_2 != null)
		{
			_coinTiles_I_Broken_2 = new StaticModel_Pool();
			_coinTiles_I_Broken_2.initialise(poolInstanceCount, coinTile_I_Broken_2);
		}
		if (coinTile_I_Jump_2 != null)
		{
			_coinTiles_I_Jump_2 = new StaticModel_Pool();
			_coinTiles_I_Jump_2.initialise(poolInstanceCount, coinTile_I_Jump_2);
		}
		if (coinTile_I_JumpDuck_2 != null)
		{
			_coinTiles_I_JumpDuck_2 = new StaticModel_Pool();
			_coinTiles_I_JumpDuck_2.initialise(poolInstanceCount, coinTile_I_JumpDuck_2);
		}
		if (coinTile_I_Duck_2 != null)
		{
			_coinTiles_I_Duck_2 = new StaticModel_Pool();
			_coinTiles_I_Duck_2.initialise(poolInstanceCount, coinTile_I_Duck_2);
		}
		if (coinTile_L_2 != null)
		{
			_coinTiles_L_2 = new StaticModel_Pool();
			_coinTiles_L_2.initialise(poolInstanceCount, coinTile_L_2);
		}
		if (coinTile_T_2 != null)
		{
			_coinTiles_T_2 = new StaticModel_Pool();
			_coinTiles_T_2.initialise(poolInstanceCount, coinTile_T_2);
		}

	}

	/// <summary>
	/// Logs a warning and returns null for cell types with no pool. Otherwise the result of
	/// pool.fetch() is cast, so the pool must hand out StaticModel_PoolItem objects.
	/// </summary>
	public StaticModel_PoolItem fetchTile(RoadCell.cellType cellType)
	{
		StaticModel_Pool pool = getPool(cellType);
		if (pool == null) {
			Debug.LogWarning("CANNOT FETCH POOL: " + cellType);
			return null;
		}
		StaticModel_PoolItem item = (StaticModel_PoolItem)pool.fetch();
		return item;
	}

	/// <summary>
	/// Unlike fetchTile, this returns null silently when the cell type has no alternate pool.
	/// </summary>
	public StaticModel_PoolItem fetchTileAlternate(RoadCell.cellType cellType)
	{
		StaticModel_Pool pool = getPoolAlternate(cellType);
		if (pool == null)
			return null;
		StaticModel_PoolItem item = (StaticModel_PoolItem)pool.fetch();
		return item;
	}

	/// <summary>
	/// Left and right variants (_L/_R) of each half-tile type share one pool. Any type not listed
	/// here gets null.
	/// </summary>
	private StaticModel_Pool getPool(RoadCell.cellType cellType)
	{
		switch (cellType)
		{
		case RoadCell.cellType.I_Tile_Switch:
			return coinTiles_Switch;
		case RoadCell.cellType.I_Tile:
			return coinTiles_I;
		case RoadCell.cellType.I_Tile_Half_L:
			return coinTiles_I_Half;
		case RoadCell.cellType.I_Tile_Half_R:
			return coinTiles_I_Half;
		case RoadCell.cellType.I_Tile_Half_Front_L:
			return coinTiles_I_Half_Front;
		case RoadCell.cellType.I_Tile_Half_Front_R:
			return coinTiles_I_Half_Front;
		case RoadCell.cellType.I_Tile_Half_Rear_L:
			return coinTiles_I_Half_Rear;
		case RoadCell.cellType.I_Tile_Half_Rear_R:
			return coinTiles_I_Half_Rear;
		case RoadCell.cellType.I_Tile_Half_Both_L:
			return coinTiles_I_Half_Both;
		case RoadCell.cellType.I_Tile_Half_Both_R:
			return coinTiles_I_Half_Both;
		case RoadCell.cellType.I_Tile_Half_Wide_L:
			return coinTiles_I_Half_Wide;
		case RoadCell.cellType.I_Tile_Half_Wide_R:
			return coinTiles_I_Half_Wide;
		case RoadCell.cellType.I_Tile_Broken:
			return coinTiles_I_Broken;
		case RoadCell.cellType.I_Tile_Jump:
			return coinTiles_I_Jump;
		case RoadCell.cellType.I_Tile_JumpDuck:
			return coinTiles_I_JumpDuck;
		case RoadCell.cellType.I_Tile_Duck:
			return coinTiles_I_Duck;
		case RoadCell.cellType.L_Tile:
			return coinTiles_L;
		case RoadCell.cellType.T_Tile:
			return coinTiles_T;
		default:
			return null;
		}
	}

	/// <summary>
	/// Mirrors getPool case for case, but returns the alternate pools, any of which may be null.
	/// </summary>
	private StaticModel_Pool getPoolAlternate(RoadCell.cellType cellType)
	{
		switch (cellType)
		{
		case RoadCell.cellType.I_Tile_Switch:
			return coinTiles_Switch_2;
		case RoadCell.cellType.I_Tile:
			return coinTiles_I_2;
		case RoadCell.cellType.I_Tile_Half_L:
			return coinTiles_I_Half_2;
		case RoadCell.cellType.I_Tile_Half_R:
			return coinTiles_I_Half_2;
		case RoadCell.cellType.I_Tile_Half_Front_L:
			return coinTiles_I_Half_Front_2;
		case RoadCell.cellType.I_Tile_Half_Front_R:
			return coinTiles_I_Half_Front_2;
		case RoadCell.cellType.I_Tile_Half_Rear_L:
			return coinTiles_I_Half_Rear_2;
		case RoadCell.cellType.I_Tile_Half_Rear_R:
			return coinTiles_I_Half_Rear_2;
		case RoadCell.cellType.I_Tile_Half_Both_L:
			return coinTiles_I_Half_Both_2;
		case RoadCell.cellType.I_Tile_Half_Both_R:
			return coinTiles_I_Half_Both_2;
		case RoadCell.cellType.I_Tile_Half_Wide_L:
			return coinTiles_I_Half_Wide_2;
		case RoadCell.cellType.I_Tile_Half_Wide_R:
			return coinTiles_I_Half_Wide_2;
		case RoadCell.cellType.I_Tile_Broken:
			return coinTiles_I_Broken_2;
		case RoadCell.cellType.I_Tile_Jump:
			return coinTiles_I_Jump_2;
		case RoadCell.cellType.I_Tile_JumpDuck:
			return coinTiles_I_JumpDuck_2;
		case RoadCell.cellType.I_Tile_Duck:
			return coinTiles_I_Duck_2;
		case RoadCell.cellType.L_Tile:
			return coinTiles_L_2;
		case RoadCell.cellType.T_Tile:
			return coinTiles_T_2;
		default:
			return null;
		}
	}

	/// <summary>
	/// Expects child objects named ONE, TWO and THREE and shows exactly one of them. The chosen
	/// group is placed at the tile's position and the other two are moved 100 units below it. A
	/// PowerupCoinsValue outside 0–5 leaves the children where they were.
	/// </summary>
	private void SetupCoinPrefab(GameObject coinObject) {

		GameObject ONE = coinObject.transform.FindChild ("ONE").gameObject;
		GameObject TWO = coinObject.transform.FindChild ("TWO").gameObject;
		GameObject THREE = coinObject.transform.FindChild ("THREE").gameObject;

		// Each powerup level unlocks the higher coin groups at set distances. For example, value 3
		// at distance 1200 passes the 1000 test but not the 3000 test, so TWO is shown.
		switch(GameController.PowerupCoinsValue) {
		case 0: // 1x1

			ONE.transform.position = coinObject.transform.position;
			TWO.transform.position = coinObject.transform.position + Vector3.down*100;
			THREE.transform.position = coinObject.transform.position + Vector3.down*100;

			break;

		case 1: // 1x2
			// Level 1 switches from ONE to TWO at 1500 distance and never shows THREE.
			if (gameController.playerController.distanceTravelled >= 1500) {
				// use 2
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			} else {
				// use 1
				ONE.transform.position = coinObject.transform.position;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			}
			break;

		case 2: // 2x1
			// Level 2 switches from ONE to TWO earlier, at 1000 distance, and also never shows
			// THREE.
			if (gameController.playerController.distanceTravelled >= 1000) {
				// use 2
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			} else {
				// use 1
				ONE.transform.position = coinObject.transform.position;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			}
			break;

		case 3: // 1x3
			// Level 3 shows ONE below 1000, TWO from 1000, and THREE from 3000.
			if (gameController.playerController.distanceTravelled >= 3000) {
				// use 3
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position;

			} else if (gameController.playerController.distanceTravelled >= 1000) {
				// use 2
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;

			} else {
				// use 1
				ONE.transform.position = coinObject.transform.position;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			}
			break;
		case 4: // 3x1
			// Level 4 moves to THREE sooner than level 3, at 2500.
			if (gameController.playerController.distanceTravelled >= 2500) {
				// use 3
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position;

			} else if (gameController.playerController.distanceTravelled >= 1000) {
				// use 2
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;

			} else {
				// use 1
				ONE.transform.position = coinObject.transform.position;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			}
			break;
		case 5: // 2x3

			// Level 5 moves to THREE sooner still, at 2000, and keeps the same 1000 step to TWO.
			if (gameController.playerController.distanceTravelled >= 2000) {
				// use 3
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position;

			} else if (gameController.playerController.distanceTravelled >= 1000) {
				// use 2
				ONE.transform.position = coinObject.transform.position + Vector3.down*100;
				TWO.transform.position = coinObject.transform.position;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;

			} else {
				// use 1
				ONE.transform.position = coinObject.transform.position;
				TWO.transform.position = coinObject.transform.position + Vector3.down*100;
				THREE.transform.position = coinObject.transform.position + Vector3.down*100;
			}

			break;
		}
	}

	/// <summary>
	/// Each pickup restarts the 0.7-second reset countdown and raises the pitch by 0.05 while it is
	/// below 3. For example, ten quick pickups starting from 1 reach a pitch of 1.5. PlayOneShot
	/// then plays the clip at the current pitch.
	/// </summary>
	public void coinEvent(CoinController.CoinValue coinValue, Vector3 worldPos)
	{
		_coinPitchReset = 0.7f;

		audio.clip = audioCoin; // container uses PlayClipAtPoint, cant set pitch
		if (audio.pitch < 3)
			audio.pitch += 0.05f;
		audio.PlayOneShot(audioCoin);
	}
}
