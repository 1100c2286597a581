using UnityEngine;

// Places bombs from a pool on new plain road cells by chance and takes them back when the cell is
// released. The runner dies on a bomb in its lane unless it jumps over it or is invisible/boosting
// (PlayerController decides that when it reaches the bomb).
public class BombsController : MonoBehaviour
{
	private static BombsController _Instance;

	public GameObject bombPrefab;
	public int poolInstanceCount = 6;
	public float bombChance = 0.15f;			// chance for a new plain cell to carry a bomb
	public int minCellsBetweenBombs = 3;

	private StaticModel_Pool _bombs;
	private int _cellsSinceLastBomb;

	public static BombsController GetInstance()
	{
		if (_Instance == null)
			Debug.LogError("BombsController uninitialized");

		return _Instance;
	}

	void Awake()
	{
		_Instance = this;
	}

	void Start()
	{
		_bombs = new StaticModel_Pool();
		_bombs.initialise(poolInstanceCount, bombPrefab);
	}

	public void attachbombsToCell(RoadCell cell)
	{
		if (_bombs == null || cell == null || cell.inUse == false)
			return;

		_cellsSinceLastBomb++;

		if (cell.type != RoadCell.cellType.I_Tile || cell.bombObject != null)
			return;

		if (_cellsSinceLastBomb < minCellsBetweenBombs || Random.Range(0f, 1f) > bombChance)
			return;

		StaticModel_PoolItem item = _bombs.fetch() as StaticModel_PoolItem;
		if (item == null)
			return;

		int lane = Random.Range(-1, 2);
		float across = Random.Range(0.3f, 0.7f);

		item.SetRenderers(item.prefabInstance, true);
		item.prefabInstance.transform.position = PlayerController.getLanePosition(cell, across, cell.direction, lane);
		item.prefabInstance.transform.rotation = cell.getCellProgressRotation(across, cell.direction, cell.direction);

		cell.bombObject = item.prefabInstance;
		_cellsSinceLastBomb = 0;
	}

	public void releasebombs(RoadCell cell)
	{
		if (_bombs == null || cell == null || cell.bombObject == null)
			return;

		_bombs.release(_bombs.find(cell.bombObject));
		cell.bombObject = null;
	}
}
