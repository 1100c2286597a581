using UnityEngine;

// The game's tuning values, set in the inspector. Speeds are world units per second; a road cell is
// 6 units long (RoadCell), so the run starts at 2.5 cells a second and tops out at 5.
public class GlobalSettings : MonoBehaviour
{
	static private GlobalSettings _Instance;

	// Player speed (PlayerController; AudioController pitches the music between the two).
	public float playerSpeedStart = 15.0f;
	public float playerSpeedMax = 30.0f;

	// Stamina: a full bar, drained each second of running, a share of the full bar lost on each stumble,
	// the stamina a pickup gives and the countdown (RoadController counts 1/speed per road cell) between pickups.
	// That countdown runs down about an eighth a second, so in a run without stumbles the first drink (countdown
	// 10) comes after some 70 to 85 s and one every 40 s after it. A 60 bar drained 0.3 a second lasts 200 s: the
	// first drink is reached with two thirds of the bar left, and each drink (20) gives more than the 12 drained
	// until the next, so a careful runner keeps going; stumbles (6 each) and missed drinks still wear it down.
	public float staminaPerGame = 60.0f;
	public float staminaDrainPerSecond = 0.3f;
	public float staminaPenaltyOnStumble = 0.1f;
	public float staminaPerPowerup = 20.0f;
	public float staminaSpawnTime = 5.0f;

	// Road: cells between theme switches; the weights of each RoadCell.cellType, from the start of a run
	// towards the end, lerped at difficultyLerp.
	public int numCellsToSwitchTheme = 60;
	public bool hasIncreasingDifficulty = true;
	public float[] startDifficulty = new float[] {
		8f,		// I_Tile
		2f,		// I_Tile_Jump
		2f,		// I_Tile_Duck
		1.5f,	// L_Tile
		1f,		// I_Tile_Switch
		0.5f,	// I_Tile_JumpDuck
		0.5f,	// I_Tile_Broken
		0.5f,	// I_Tile_Half_L
		0.5f,	// I_Tile_Half_R
		0.3f,	// I_Tile_Half_Front_L
		0.3f,	// I_Tile_Half_Rear_R
		0.3f,	// I_Tile_Half_Rear_L
		0.3f,	// I_Tile_Half_Front_R
		0.2f,	// I_Tile_Half_Both_L
		0.2f,	// I_Tile_Half_Both_R
		0.2f,	// I_Tile_Half_Wide_L
		0.2f,	// I_Tile_Half_Wide_R
		0f,		// I_Tile_Tunnel
		0f,		// I_Tile_TunnelInterior
		0f,		// T_Tile
		0f,		// ERROR
		0f		// Opening_Tile
	};
	public float[] endDifficulty = new float[] {
		3f,		// I_Tile
		2f,		// I_Tile_Jump
		2f,		// I_Tile_Duck
		1.5f,	// L_Tile
		1.5f,	// I_Tile_Switch
		1.5f,	// I_Tile_JumpDuck
		1.5f,	// I_Tile_Broken
		1f,		// I_Tile_Half_L
		1f,		// I_Tile_Half_R
		1f,		// I_Tile_Half_Front_L
		1f,		// I_Tile_Half_Rear_R
		1f,		// I_Tile_Half_Rear_L
		1f,		// I_Tile_Half_Front_R
		1f,		// I_Tile_Half_Both_L
		1f,		// I_Tile_Half_Both_R
		1f,		// I_Tile_Half_Wide_L
		1f,		// I_Tile_Half_Wide_R
		0f,		// I_Tile_Tunnel
		0f,		// I_Tile_TunnelInterior
		0f,		// T_Tile
		0f,		// ERROR
		0f		// Opening_Tile
	};
	public float difficultyLerp = 10.0f;

	// Saving: the run's figures when quitting from the pause menu; mission rewards kept back until the run
	// ends (no reward popups during the run) instead of paid as each mission is achieved.
	public bool saveStatsAtQuit = true;
	public bool saveMissionRewardsNonProgressively = false;

	static public GlobalSettings GetInstance()
	{
		return _Instance;
	}

	void Awake()
	{
		_Instance = this;
	}
}
