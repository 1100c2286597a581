using UnityEngine;

// One coin of a coin tile (a child of its ONE, TWO or THREE set). When the runner comes within
// reach it raises CoinEvent(value, position) once and hides; with the magnet on, coins within the
// magnet's reach fly to the runner first. CoinSetController.init re-arms it.
public class CoinController : MonoBehaviour
{
	public enum CoinValue
	{
		One = 1,
		Two = 2,
		Three = 3
	}

	static public event System.Action<CoinValue, Vector3> CoinEvent;

	public CoinValue coinValue = CoinValue.One;
	public float reach = 1.0f;				// distance at which the runner takes the coin
	public float magnetReach = 10.0f;		// distance at which the magnet pulls the coin
	public float flySpeed = 30.0f;			// speed of a pulled coin
	public float height = 0.5f;				// height of the runner's body the coin aims for

	private bool _collected = false;
	private bool _flying = false;

	// Makes the coin takeable again, back at its place in the tile.
	public void rearm(Vector3 localPosition)
	{
		_collected = false;
		_flying = false;
		transform.localPosition = localPosition;
		setVisible(true);
	}

	void Update()
	{
		if (_collected)
			return;

		GameController gameController = GameController.GetInstance();
		if (gameController == null || gameController.playerController == null)
			return;

		if (GameController.GetCurrentGameState() != GameController.gameState.playing)
			return;

		PlayerController player = gameController.playerController;
		if (player.currentAction == PlayerController.playerAction.dying || player.currentAction == PlayerController.playerAction.dead)
			return;

		Vector3 target = player.transform.position + Vector3.up * height;
		float distance = Vector3.Distance(transform.position, target);

		if (player.magnetActive && distance <= magnetReach)
			_flying = true;

		if (_flying)
		{
			transform.position = Vector3.MoveTowards(transform.position, target, flySpeed * Time.deltaTime);
			distance = Vector3.Distance(transform.position, target);
		}

		if (distance <= reach)
			collect();
	}

	private void collect()
	{
		_collected = true;
		_flying = false;
		setVisible(false);

		if (CoinEvent != null)
			CoinEvent(coinValue, transform.position);
	}

	private void setVisible(bool visible)
	{
		Renderer[] renderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = visible;
		}
	}
}
