/*
 * Start makes one hidden instance for each power-up kind that has a prefab, and a pool for the
 * stamina pickups. attachPowerupToCell and attachStaminaToCell place them on cells, and
 * releaseStamina takes a stamina pickup back. In each frame of a running game, Update compares
 * every placed, still visible pickup with the runner's position, hides the one reached and raises
 * PowerupEvent. A power-up kind stays marked in use after it is picked up, so it is not placed
 * again until resetPowerup.
 */
using UnityEngine;
using System.Collections.Generic;

// The power-up pickups (one of each kind, placed on a new cell by chance) and the stamina pickups
// (a pool, placed by RoadController). When the runner reaches one it is taken and
// PowerupEvent(type, position, value) is raised (value: the stamina it gives).
public class PowerupsController : MonoBehaviour
{
	public enum PowerupType
	{
		NONE = 0,
		Magnet,
		Invisible,
		ShortInvisible,
		Boost,
		MegaCoin,
		CoinValue,
		Stamina
	}

	static public event System.Action<PowerupType, Vector3, float> PowerupEvent;

	private static PowerupsController _Instance;

	public GameObject magnetPrefab;
	public GameObject invisiblePrefab;
	public GameObject shortInvisiblePrefab;
	public GameObject boostPrefab;
	public GameObject megaCoinPrefab;
	public GameObject staminaPrefab;
	public int staminaPoolCount = 3;

	public float powerupChance = 0.12f;			// chance for a new plain cell to carry a power-up
	public int minCellsBetweenPowerups = 12;
	public float pickupHeight = 0.5f;
	public float pickupRadius = 1.0f;

	private Dictionary<PowerupType, GameObject> _powerups = new Dictionary<PowerupType, GameObject>();
	/// <summary>
	/// Whether the single instance of a kind is placed; only kinds with a prefab have an entry,
	/// which canPlace relies on.
	/// </summary>
	private Dictionary<PowerupType, bool> _powerupInUse = new Dictionary<PowerupType, bool>();
	private StaticModel_Pool _staminas;
	/// <summary>
	/// The stamina each placed stamina instance gives, read when it is picked up.
	/// </summary>
	private Dictionary<GameObject, float> _staminaValues = new Dictionary<GameObject, float>();
	/// <summary>
	/// Counts the in-use cells passed to attachPowerupToCell, whatever their type, since the last
	/// placement.
	/// </summary>
	private int _cellsSinceLastPowerup;

	public static PowerupsController GetInstance()
	{
		if (_Instance == null)
			Debug.LogError("PowerupsController uninitialized");

		return _Instance;
	}

	void Awake()
	{
		_Instance = this;
	}

	void Start()
	{
		createPickup(PowerupType.Magnet, magnetPrefab);
		createPickup(PowerupType.Invisible, invisiblePrefab);
		createPickup(PowerupType.ShortInvisible, shortInvisiblePrefab);
		createPickup(PowerupType.Boost, boostPrefab);
		createPickup(PowerupType.MegaCoin, megaCoinPrefab);

		_staminas = new StaticModel_Pool();
		_staminas.initialise(staminaPoolCount, staminaPrefab);
	}

	private void createPickup(PowerupType type, GameObject prefab)
	{
		if (prefab == null)
			return;

		GameObject instance = (GameObject)Instantiate(prefab);
		// Hidden until placed, so Update skips it until then.
		instance.SetActive(false);
		_powerups[type] = instance;
		_powerupInUse[type] = false;
	}

	void Update()
	{
		if (GameController.GetInstance() == null || GameController.GetCurrentGameState() != GameController.gameState.playing)
			return;

		PlayerController player = GameController.GetInstance().playerController;
		if (player == null || player.currentAction == PlayerController.playerAction.dying || player.currentAction == PlayerController.playerAction.dead)
			return;

		Vector3 playerPos = player.transform.position;

		foreach (KeyValuePair<PowerupType, GameObject> pair in _powerups)
		{
			GameObject pickup = pair.Value;
			// The instance is hidden but its kind stays in use, so it cannot be picked up twice or
			// placed again before resetPowerup.
			if (_powerupInUse[pair.Key] && pickup.activeSelf && isInReach(pickup, playerPos))
			{
				pickup.SetActive(false);
				raisePowerupEvent(pair.Key, pickup.transform.position, 0f);
			}
		}

		if (_staminas != null)
		{
			for (int i = 0; i < _staminas.items.Count; i++)
			{
				IPoolItem item = _staminas.items[i];
				if (item.inUse && item.prefabInstance.activeSelf && isInReach(item.prefabInstance, playerPos))
				{
					float value = 0f;
					// An instance without a stored value gives 0.
					_staminaValues.TryGetValue(item.prefabInstance, out value);
					item.prefabInstance.SetActive(false);
					raisePowerupEvent(PowerupType.Stamina, item.prefabInstance.transform.position, value);
				}
			}
		}
	}

	private bool isInReach(GameObject pickup, Vector3 playerPos)
	{
		// Measured from a point pickupHeight above the runner, the height pickups are placed at;
		// with the defaults, a pickup counts as reached within 1 unit of that point.
		return Vector3.Distance(pickup.transform.position, playerPos + Vector3.up * pickupHeight) <= pickupRadius;
	}

	private void raisePowerupEvent(PowerupType type, Vector3 position, float value)
	{
		if (PowerupEvent != null)
			PowerupEvent(type, position, value);
	}

	// The kinds that may be placed: those with a pickup, not on the road now, and upgraded to level 1 or more.
	private bool canPlace(PowerupType type)
	{
		bool inUse;
		if (_powerupInUse.TryGetValue(type, out inUse) == false || inUse)
			return false;

		switch (type)
		{
			case PowerupType.Magnet: return GameController.PowerupMagnet > 0;
			case PowerupType.Invisible: return GameController.PowerupInvisibility > 0;
			// The short invisibility pickup is unlocked by the same invisibility level.
			case PowerupType.ShortInvisible: return GameController.PowerupInvisibility > 0;
			case PowerupType.Boost: return GameController.PowerupBoost > 0;
			case PowerupType.MegaCoin: return GameController.PowerupMagaCoin > 0;
		}
		return false;
	}

	public void attachPowerupToCell(RoadCell cell)
	{
		if (cell == null || cell.inUse == false)
			return;

		_cellsSinceLastPowerup++;

		if (cell.type != RoadCell.cellType.I_Tile || cell.bombObject != null || cell.powerupType != PowerupType.NONE)
			return;

		// With the defaults, at least 12 cells must pass, and then each eligible cell has a 12%
		// chance.
		if (_cellsSinceLastPowerup < minCellsBetweenPowerups || Random.Range(0f, 1f) > powerupChance)
			return;

		List<PowerupType> candidates = new List<PowerupType>();
		foreach (PowerupType type in _powerups.Keys)
		{
			if (canPlace(type))
				candidates.Add(type);
		}
		if (candidates.Count == 0)
			return;

		// The int overload of Random.Range excludes its upper bound, so every candidate index can
		// be chosen; likewise, the lane below is -1, 0 or 1.
		PowerupType chosen = candidates[Random.Range(0, candidates.Count)];
		GameObject pickup = _powerups[chosen];

		pickup.transform.position = PlayerController.getLanePosition(cell, 0.5f, cell.direction, Random.Range(-1, 2)) + Vector3.up * pickupHeight;
		pickup.transform.rotation = cell.getCellProgressRotation(0.5f, cell.direction, cell.direction);
		pickup.SetActive(true);

		_powerupInUse[chosen] = true;
		cell.powerupType = chosen;
		_cellsSinceLastPowerup = 0;
	}

	// Takes the pickup of that kind back from the road.
	public void resetPowerup(PowerupType type)
	{
		GameObject pickup;
		if (_powerups.TryGetValue(type, out pickup))
		{
			pickup.SetActive(false);
			_powerupInUse[type] = false;
		}
	}

	public void attachStaminaToCell(RoadCell cell, float value)
	{
		if (_staminas == null || cell == null || cell.inUse == false || cell.staminaObject != null)
			return;

		StaticModel_PoolItem item = _staminas.fetch() as StaticModel_PoolItem;
		if (item == null)
			return;

		item.SetRenderers(item.prefabInstance, true);
		// Stamina pickups sit at the middle of the cell at pickupHeight, not on a random lane.
		item.prefabInstance.transform.position = cell.getCellProgressPosition(0.5f, cell.direction, cell.direction) + Vector3.up * pickupHeight;
		item.prefabInstance.transform.rotation = cell.getCellProgressRotation(0.5f, cell.direction, cell.direction);

		_staminaValues[item.prefabInstance] = value;
		cell.staminaObject = item.prefabInstance;
	}

	public void releaseStamina(RoadCell cell)
	{
		if (_staminas == null || cell == null || cell.staminaObject == null)
			return;

		// The value is dropped before the instance goes back to the pool, so a later placement
		// stores its own.
		_staminaValues.Remove(cell.staminaObject);
		_staminas.release(_staminas.find(cell.staminaObject));
		cell.staminaObject = null;
	}
}
