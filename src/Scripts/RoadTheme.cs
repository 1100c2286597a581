using UnityEngine;
using System.Collections;
using System.Collections.Generic;

// One look of the road (RoadController keeps a list of them and switches in tunnels):
// pools of tile prefabs per cell type for the two tile subsets A and B (an I_Tile_Switch flips
// the subset), arches and decorations, and what the scene shows with it (music, background, floor).
[System.Serializable]
public class RoadTheme
{
	public enum roadThemeSubSet
	{
		A = 0,
		B
	}

	public string themeName;
	public int themeIndex;
	public string BGM;
	public Color backGroundColor = Color.black;
	public bool needShowFloor = false;
	public Material floorMaterial;
	public GameObject tileTunnelInterior;
	public roadThemeSubSet subSet = roadThemeSubSet.A;

	// pool sizes
	public int tilePoolCount = 4;			// instances of each obstacle / corner tile
	public int iTilePoolCount = 30;			// instances of the plain I tile (most of the road)
	public int decoPoolCount = 4;			// instances of each deco
	public int archPoolCount = 3;			// instances of each arch
	public int poolsPerFrame = 4;			// createPools(true) makes this many pools a frame

	// tiles of subset A (every obstacle type the road asks for needs one)
	public GameObject tile_Opening;
	public GameObject tile_Tunnel;
	public GameObject tile_I;
	public GameObject tile_I_Jump;
	public GameObject tile_I_Duck;
	public GameObject tile_I_JumpDuck;
	public GameObject tile_I_Broken;
	public GameObject tile_I_Switch;
	public GameObject tile_I_Half;			// I_Tile_Half_L / _R
	public GameObject tile_I_Half_Front;	// I_Tile_Half_Front_L / _R
	public GameObject tile_I_Half_Rear;		// I_Tile_Half_Rear_L / _R
	public GameObject tile_I_Half_Both;		// I_Tile_Half_Both_L / _R
	public GameObject tile_I_Half_Wide;		// I_Tile_Half_Wide_L / _R
	public GameObject tile_L;
	public GameObject tile_T;

	// tiles of subset B (optional: a type without a B tile uses its A tile)
	public GameObject tile_I_B;
	public GameObject tile_I_Jump_B;
	public GameObject tile_I_Duck_B;
	public GameObject tile_I_JumpDuck_B;
	public GameObject tile_I_Broken_B;
	public GameObject tile_I_Switch_B;
	public GameObject tile_I_Half_B;
	public GameObject tile_I_Half_Front_B;
	public GameObject tile_I_Half_Rear_B;
	public GameObject tile_I_Half_Both_B;
	public GameObject tile_I_Half_Wide_B;
	public GameObject tile_L_B;
	public GameObject tile_T_B;

	public GameObject[] arches;
	public GameObject[] decos;

	private Dictionary<string, StaticModel_Pool> _tilePools;
	private List<StaticModel_Pool> _archPools;
	private List<StaticModel_Pool> _decoPools;
	private bool _themeReady = false;
	private bool _creatingPools = false;
	private int _poolGeneration = 0;			// changes with each createPools / cleanUp

	public bool themeReady
	{
		get { return _themeReady; }
	}

	#region Pools
	// Makes the pools of this theme. With spreadOverFrames the pools are made a few a frame
	// (while a run goes on in a tunnel); themeReady turns true once all of them are made.
	public void createPools(bool spreadOverFrames)
	{
		if (_themeReady || _creatingPools)
			return;

		subSet = roadThemeSubSet.A;
		_poolGeneration++;

		if (spreadOverFrames && RoadController.GetInstance() != null)
		{
			_creatingPools = true;
			RoadController.GetInstance().StartCoroutine(createPoolsRoutine(_poolGeneration));
		}
		else
		{
			IEnumerator steps = createPoolSteps();
			while (steps.MoveNext())
			{
			}
			_themeReady = true;
		}
	}

	private IEnumerator createPoolsRoutine(int generation)
	{
		IEnumerator steps = createPoolSteps();
		int made = 0;
		while (true)
		{
			if (generation != _poolGeneration)
				yield break;			// cleaned up (or made again) meanwhile

			if (steps.MoveNext() == false)
				break;

			made++;
			if (made % Mathf.Max(1, poolsPerFrame) == 0)
				yield return null;
		}

		_creatingPools = false;
		_themeReady = true;
	}

	// Each step makes one pool.
	private IEnumerator createPoolSteps()
	{
		_tilePools = new Dictionary<string, StaticModel_Pool>();
		_archPools = new List<StaticModel_Pool>();
		_decoPools = new List<StaticModel_Pool>();

		string[] names = new string[] { "Opening", "Tunnel", "TunnelInterior", "I", "I_Jump", "I_Duck", "I_JumpDuck", "I_Broken", "I_Switch", "I_Half", "I_Half_Front", "I_Half_Rear", "I_Half_Both", "I_Half_Wide", "L", "T" };

		for (int s = 0; s < 2; s++)
		{
			roadThemeSubSet set = (roadThemeSubSet)s;
			for (int i = 0; i < names.Length; i++)
			{
				GameObject prefab = getTilePrefab(names[i], set);
				if (prefab == null)
					continue;

				StaticModel_Pool pool = new StaticModel_Pool();
				pool.initialise(getPoolCount(names[i]), prefab);
				_tilePools[poolKey(names[i], set)] = pool;
				yield return pool;
			}
		}

		if (arches != null)
		{
			for (int i = 0; i < arches.Length; i++)
			{
				if (arches[i] == null)
					continue;
				StaticModel_Pool pool = new StaticModel_Pool();
				pool.initialise(archPoolCount, arches[i]);
				_archPools.Add(pool);
				yield return pool;
			}
		}

		if (decos != null)
		{
			for (int i = 0; i < decos.Length; i++)
			{
				if (decos[i] == null)
					continue;
				StaticModel_Pool pool = new StaticModel_Pool();
				pool.initialise(decoPoolCount, decos[i]);
				_decoPools.Add(pool);
				yield return pool;
			}
		}
	}

	// Destroys every instance of this theme; the theme is not ready until createPools again.
	public void cleanUp()
	{
		_poolGeneration++;
		_creatingPools = false;
		_themeReady = false;

		if (_tilePools != null)
		{
			foreach (StaticModel_Pool pool in _tilePools.Values)
				pool.destroy();
			_tilePools = null;
		}
		if (_archPools != null)
		{
			for (int i = 0; i < _archPools.Count; i++)
				_archPools[i].destroy();
			_archPools = null;
		}
		if (_decoPools != null)
		{
			for (int i = 0; i < _decoPools.Count; i++)
				_decoPools[i].destroy();
			_decoPools = null;
		}
	}

	private int getPoolCount(string tileName)
	{
		if (tileName == "I")
			return iTilePoolCount;
		if (tileName == "TunnelInterior")
			return 10;
		if (tileName == "Opening")
			return 1;
		return tilePoolCount;
	}

	private static string poolKey(string tileName, roadThemeSubSet set)
	{
		return tileName + "_" + set;
	}

	private GameObject getTilePrefab(string tileName, roadThemeSubSet set)
	{
		if (set == roadThemeSubSet.A)
		{
			switch (tileName)
			{
				case "Opening": return tile_Opening;
				case "Tunnel": return tile_Tunnel;
				case "TunnelInterior": return tileTunnelInterior;
				case "I": return tile_I;
				case "I_Jump": return tile_I_Jump;
				case "I_Duck": return tile_I_Duck;
				case "I_JumpDuck": return tile_I_JumpDuck;
				case "I_Broken": return tile_I_Broken;
				case "I_Switch": return tile_I_Switch;
				case "I_Half": return tile_I_Half;
				case "I_Half_Front": return tile_I_Half_Front;
				case "I_Half_Rear": return tile_I_Half_Rear;
				case "I_Half_Both": return tile_I_Half_Both;
				case "I_Half_Wide": return tile_I_Half_Wide;
				case "L": return tile_L;
				case "T": return tile_T;
			}
		}
		else
		{
			switch (tileName)
			{
				case "I": return tile_I_B;
				case "I_Jump": return tile_I_Jump_B;
				case "I_Duck": return tile_I_Duck_B;
				case "I_JumpDuck": return tile_I_JumpDuck_B;
				case "I_Broken": return tile_I_Broken_B;
				case "I_Switch": return tile_I_Switch_B;
				case "I_Half": return tile_I_Half_B;
				case "I_Half_Front": return tile_I_Half_Front_B;
				case "I_Half_Rear": return tile_I_Half_Rear_B;
				case "I_Half_Both": return tile_I_Half_Both_B;
				case "I_Half_Wide": return tile_I_Half_Wide_B;
				case "L": return tile_L_B;
				case "T": return tile_T_B;
			}
		}
		return null;
	}

	// The tile name of a cell type; a type with no tile of its own answers the tile it is drawn with.
	private static string getTileName(RoadCell.cellType cellType)
	{
		switch (cellType)
		{
			case RoadCell.cellType.Opening_Tile: return "Opening";
			case RoadCell.cellType.I_Tile_Tunnel: return "Tunnel";
			case RoadCell.cellType.I_Tile_TunnelInterior: return "TunnelInterior";
			case RoadCell.cellType.I_Tile: return "I";
			case RoadCell.cellType.I_Tile_Jump: return "I_Jump";
			case RoadCell.cellType.I_Tile_Duck: return "I_Duck";
			case RoadCell.cellType.I_Tile_JumpDuck: return "I_JumpDuck";
			case RoadCell.cellType.I_Tile_Broken: return "I_Broken";
			case RoadCell.cellType.I_Tile_Switch: return "I_Switch";
			case RoadCell.cellType.I_Tile_Half_L:
			case RoadCell.cellType.I_Tile_Half_R: return "I_Half";
			case RoadCell.cellType.I_Tile_Half_Front_L:
			case RoadCell.cellType.I_Tile_Half_Front_R: return "I_Half_Front";
			case RoadCell.cellType.I_Tile_Half_Rear_L:
			case RoadCell.cellType.I_Tile_Half_Rear_R: return "I_Half_Rear";
			case RoadCell.cellType.I_Tile_Half_Both_L:
			case RoadCell.cellType.I_Tile_Half_Both_R: return "I_Half_Both";
			case RoadCell.cellType.I_Tile_Half_Wide_L:
			case RoadCell.cellType.I_Tile_Half_Wide_R: return "I_Half_Wide";
			case RoadCell.cellType.L_Tile: return "L";
			case RoadCell.cellType.T_Tile: return "T";
		}
		return null;
	}

	// The pool a cell type is fetched from in the current subset (B falls back to A).
	// The opening and tunnel tiles fall back to the plain I tile when the theme has none.
	private StaticModel_Pool getPool(RoadCell.cellType cellType)
	{
		if (_tilePools == null)
			return null;

		string tileName = getTileName(cellType);
		if (tileName == null)
			return null;

		StaticModel_Pool pool;
		if (subSet == roadThemeSubSet.B && _tilePools.TryGetValue(poolKey(tileName, roadThemeSubSet.B), out pool))
			return pool;
		if (_tilePools.TryGetValue(poolKey(tileName, roadThemeSubSet.A), out pool))
			return pool;

		if (cellType == RoadCell.cellType.Opening_Tile || cellType == RoadCell.cellType.I_Tile_Tunnel)
			return getPool(RoadCell.cellType.I_Tile);

		return null;
	}
	#endregion

	#region Tiles
	public bool canFetchTile(RoadCell.cellType cellType)
	{
		StaticModel_Pool pool = getPool(cellType);
		return pool != null && pool.itemsFree > 0;
	}

	// A tile of that type, while its pool and the road both have room for it (null else).
	public StaticModel_PoolItem fetchTile(RoadCell.cellType cellType)
	{
		StaticModel_Pool pool = getPool(cellType);
		if (pool == null || countFreeCells() == 0)
			return null;

		StaticModel_PoolItem item = pool.fetch() as StaticModel_PoolItem;
		if (item != null)
			item.SetRenderers(item.prefabInstance, true);
		return item;
	}

	// A T junction takes the T tile and two branches of five cells, which fall back to I tiles:
	// it needs a free T tile, ten free I tiles and eleven free road cells.
	public bool hasEnoughCellsForTJunction(int maxCellType)
	{
		if (canFetchTile(RoadCell.cellType.T_Tile) == false)
			return false;

		StaticModel_Pool iPool = getPool(RoadCell.cellType.I_Tile);
		if (iPool == null || iPool.itemsFree < 10)
			return false;

		return countFreeCells() >= 11;
	}

	private static int countFreeCells()
	{
		RoadController road = RoadController.GetInstance();
		int freeCells = 0;
		for (int i = 0; i < road.roadCells.Count; i++)
		{
			if (road.roadCells[i].inUse == false)
				freeCells++;
		}
		return freeCells;
	}

	// Gives back the tile of a cell with its arch and decos.
	public void releaseTile(RoadCell cell)
	{
		if (cell == null)
			return;

		releaseObject(_tilePools == null ? null : _tilePools.Values, cell.mesh);
		releaseObject(_archPools, cell.decoArch);

		if (cell.decoObject != null)
		{
			for (int i = 0; i < cell.decoObject.Count; i++)
			{
				releaseObject(_decoPools, cell.decoObject[i]);
			}
		}
	}

	public void releaseAllTiles()
	{
		if (_tilePools != null)
		{
			foreach (StaticModel_Pool pool in _tilePools.Values)
				pool.releaseAll();
		}
		if (_archPools != null)
		{
			for (int i = 0; i < _archPools.Count; i++)
				_archPools[i].releaseAll();
		}
		if (_decoPools != null)
		{
			for (int i = 0; i < _decoPools.Count; i++)
				_decoPools[i].releaseAll();
		}
	}

	private static void releaseObject(IEnumerable<StaticModel_Pool> pools, GameObject obj)
	{
		if (pools == null || obj == null)
			return;

		foreach (StaticModel_Pool pool in pools)
		{
			IPoolItem item = pool.find(obj);
			if (item != null)
			{
				pool.release(item);
				return;
			}
		}
	}
	#endregion

	#region Arches and Decos
	public bool canFetchArch()
	{
		if (_archPools == null)
			return false;

		for (int i = 0; i < _archPools.Count; i++)
		{
			if (_archPools[i].itemsFree > 0)
				return true;
		}
		return false;
	}

	public StaticModel_PoolItem fetchArch()
	{
		if (_archPools == null || _archPools.Count == 0)
			return null;

		int start = Random.Range(0, _archPools.Count);
		for (int i = 0; i < _archPools.Count; i++)
		{
			StaticModel_Pool pool = _archPools[(start + i) % _archPools.Count];
			if (pool.itemsFree > 0)
				return pool.fetch() as StaticModel_PoolItem;
		}
		return null;
	}

	// A random deco pool, -1 when the theme has no decos.
	public int getRandomDecoPoolIndex()
	{
		if (_decoPools == null || _decoPools.Count == 0)
			return -1;

		return Random.Range(0, _decoPools.Count);
	}

	public StaticModel_PoolItem fetchDeco(int index)
	{
		if (_decoPools == null || index < 0 || index >= _decoPools.Count)
			return null;

		return _decoPools[index].fetch() as StaticModel_PoolItem;
	}
	#endregion
}
