using UnityEngine;
using System.Collections;

// The road's tutorial: steps 0..LastTutorialIndex (0 lanes, 1 jump, 2 duck, 3 turn, 4 coins and
// power-ups), each shown once as an on-screen hint when RoadController (or GameController) triggers
// it. The highest step shown is LatestTutorialTriggered; SaveTutorialsDone keeps it in
// PlayerData.currentRoadTutorialProgress so later runs skip the steps already shown. Until the last
// step is shown the road only adds new obstacle types one at a time.
public class RoadTutorialController : MonoBehaviour
{
	public const int LastTutorialIndex = 4;

	private static RoadTutorialController _Instance;
	private static int _latestTutorialTriggered = -1;
	private static bool _loaded = false;

	public GameObject hintRoot;			// shown while a hint is on screen (optional)
	public UILabel hintLabel;
	public float hintTime = 4.0f;
	public string[] hintTexts = new string[]
	{
		"SWIPE LEFT OR RIGHT TO CHANGE LANES!",
		"SWIPE UP TO JUMP!",
		"SWIPE DOWN TO SLIDE UNDER OBSTACLES!",
		"SWIPE LEFT OR RIGHT TO MAKE A TURN!",
		"COLLECT COINS AND POWER-UPS!"
	};
	public string hintTurnLeft = "SWIPE LEFT TO MAKE A TURN!";
	public string hintTurnRight = "SWIPE RIGHT TO MAKE A TURN!";

	private float _hintTimer;

	public static int LatestTutorialTriggered
	{
		get
		{
			if (_loaded == false)
				load();
			return _latestTutorialTriggered;
		}
	}

	private static void load()
	{
		_latestTutorialTriggered = PlayerData.currentRoadTutorialProgress;
		_loaded = true;
	}

	void Awake()
	{
		_Instance = this;
		load();
		showHint(string.Empty);
	}

	void OnDestroy()
	{
		if (_Instance == this)
			_Instance = null;
	}

	void Update()
	{
		if (_hintTimer > 0f)
		{
			_hintTimer -= Time.deltaTime;
			if (_hintTimer <= 0f)
				showHint(string.Empty);
		}
	}

	// Shows step index unless it (or a later step) was shown already; true when shown now.
	public static bool TriggerTutorialIfNotShownYet(int index, RoadCell.cellDirection dir)
	{
		if (index <= LatestTutorialTriggered || index > LastTutorialIndex)
			return false;

		_latestTutorialTriggered = index;

		if (_Instance != null)
			_Instance.showHint(_Instance.getHintText(index, dir));

		return true;
	}

	// The same after a delay, if a run is still going on then.
	public static IEnumerator TriggerTutorialIfNotShowYetDelayed(int index, RoadCell.cellDirection dir, float delay)
	{
		yield return new WaitForSeconds(delay);

		if (GameController.GetInstance() == null || GameController.GetCurrentGameState() == GameController.gameState.playing)
			TriggerTutorialIfNotShownYet(index, dir);
	}

	public static void SaveTutorialsDone()
	{
		if (LatestTutorialTriggered > PlayerData.currentRoadTutorialProgress)
			PlayerData.currentRoadTutorialProgress = LatestTutorialTriggered;
	}

	private string getHintText(int index, RoadCell.cellDirection dir)
	{
		if (index == 3)
		{
			if (dir == RoadCell.cellDirection.north_west || dir == RoadCell.cellDirection.east_north
				|| dir == RoadCell.cellDirection.south_east || dir == RoadCell.cellDirection.west_south)
				return hintTurnLeft;

			if (dir == RoadCell.cellDirection.north_east || dir == RoadCell.cellDirection.east_south
				|| dir == RoadCell.cellDirection.south_west || dir == RoadCell.cellDirection.west_north)
				return hintTurnRight;
		}

		if (hintTexts != null && index >= 0 && index < hintTexts.Length)
			return hintTexts[index];

		return string.Empty;
	}

	private void showHint(string text)
	{
		bool show = string.IsNullOrEmpty(text) == false;
		_hintTimer = show ? hintTime : 0f;

		if (hintLabel != null)
			hintLabel.text = show ? Localization.instance.Get(text) : string.Empty;

		if (hintRoot != null)
			hintRoot.SetActive(show);
	}
}
