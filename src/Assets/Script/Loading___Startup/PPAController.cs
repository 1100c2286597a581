using UnityEngine;

// Pay-per-action milestones of a run (GameController creates it): each time the run's distance
// passes one of distanceMilestones, OnPPACompleted(milestone) is raised once for that run
// (MunerisController reports it).
public class PPAController : MonoBehaviour
{
	static public event System.Action<string> OnPPACompleted;

	public int[] distanceMilestones = new int[] { 500, 1000, 2500, 5000, 10000 };

	private int _nextMilestone;

	void Awake()
	{
		GameController.OnGameStarted += onGameStarted;
		GameController.OnDistanceChanged += onDistanceChanged;
	}

	void OnDestroy()
	{
		GameController.OnGameStarted -= onGameStarted;
		GameController.OnDistanceChanged -= onDistanceChanged;
	}

	private void onGameStarted()
	{
		_nextMilestone = 0;
	}

	private void onDistanceChanged(int distance)
	{
		while (distanceMilestones != null && _nextMilestone < distanceMilestones.Length && distance >= distanceMilestones[_nextMilestone])
		{
			string milestone = distanceMilestones[_nextMilestone].ToString();
			_nextMilestone++;

			if (OnPPACompleted != null)
				OnPPACompleted(milestone);
		}
	}
}
