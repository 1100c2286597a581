using UnityEngine;

// On a coin tile prefab (with its ONE / TWO / THREE sets of coins): init(cell) re-arms every coin
// of the tile when CoinsController places it on a new cell.
public class CoinSetController : MonoBehaviour
{
	private CoinController[] _coins;
	private Vector3[] _coinPlaces;
	void Awake()
	{
		findCoins();
	}

	private void findCoins()
	{
		_coins = GetComponentsInChildren<CoinController>();
		_coinPlaces = new Vector3[_coins.Length];
		for (int i = 0; i < _coins.Length; i++)
		{
			_coinPlaces[i] = _coins[i].transform.localPosition;
		}
	}

	public void init(RoadCell cell)
	{
		if (_coins == null)
			findCoins();

		for (int i = 0; i < _coins.Length; i++)
		{
			if (_coins[i] != null)
				_coins[i].rearm(_coinPlaces[i]);
		}
	}
}
