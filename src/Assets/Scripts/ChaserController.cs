using UnityEngine;
using System.Collections.Generic;

// The chaser runs behind the runner along the runner's own path. It keeps followDistance behind,
// comes up to closeDistance for a while after each stumble and when the runner falls.
// GameController plays its animations (active_0 / standby_0) and calls reset() for each run.
public class ChaserController : MonoBehaviour
{
	public float followDistance = 8.0f;
	public float closeDistance = 2.5f;
	public float closeTime = 3.0f;			// how long it stays close after a stumble
	public float gapChangeSpeed = 4.0f;		// how fast it closes in or falls back

	private struct TrailPoint
	{
		public float distance;
		public Vector3 position;
		public Quaternion rotation;
	}

	private List<TrailPoint> _trail = new List<TrailPoint>();
	private float _pathLength;
	private float _gap;
	private float _closeTimer;

	void Awake()
	{
		PlayerController.PlayerEvent += onPlayerEvent;
	}

	void OnDestroy()
	{
		PlayerController.PlayerEvent -= onPlayerEvent;
	}

	private void onPlayerEvent(PlayerController.playerEventType eventType, PlayerController player)
	{
		if (eventType == PlayerController.playerEventType.playerStumbled)
			_closeTimer = closeTime;
	}

	private PlayerController getPlayer()
	{
		GameController gameController = GameController.GetInstance();
		return gameController == null ? null : gameController.playerController;
	}

	// Stands behind the runner, ready for a new run.
	public void reset()
	{
		_trail.Clear();
		_pathLength = 0f;
		_gap = followDistance;
		_closeTimer = 0f;

		PlayerController player = getPlayer();
		if (player == null)
			return;

		Vector3 ground = player.transform.position;
		ground.y = 0f;
		Vector3 forward = player.transform.rotation * Vector3.forward;

		// a straight trail up to the runner, so the chaser follows from behind
		addTrailPoint(ground - forward * followDistance, player.transform.rotation, 0f);
		addTrailPoint(ground, player.transform.rotation, followDistance);
		_pathLength = followDistance;

		transform.position = ground - forward * followDistance;
		transform.rotation = player.transform.rotation;
	}

	private void addTrailPoint(Vector3 position, Quaternion rotation, float distance)
	{
		TrailPoint point = new TrailPoint();
		point.position = position;
		point.rotation = rotation;
		point.distance = distance;
		_trail.Add(point);
	}

	void Update()
	{
		if (GameController.GetInstance() == null || GameController.GetCurrentGameState() != GameController.gameState.playing)
			return;

		PlayerController player = getPlayer();
		if (player == null)
			return;

		if (_trail.Count == 0)
			reset();

		// record the runner's path on the ground
		Vector3 ground = player.transform.position;
		ground.y = 0f;
		TrailPoint last = _trail[_trail.Count - 1];
		float step = Vector3.Distance(last.position, ground);
		if (step > 0.01f)
		{
			_pathLength += step;
			addTrailPoint(ground, player.transform.rotation, _pathLength);
		}

		// close in after a stumble or when the runner falls, else fall back
		bool close = _closeTimer > 0f
			|| player.currentAction == PlayerController.playerAction.dying
			|| player.currentAction == PlayerController.playerAction.dead;
		if (_closeTimer > 0f)
			_closeTimer -= Time.deltaTime;

		_gap = Mathf.MoveTowards(_gap, close ? closeDistance : followDistance, gapChangeSpeed * Time.deltaTime);

		placeOnTrail(_pathLength - _gap);
	}

	private void placeOnTrail(float distance)
	{
		// forget the trail the chaser has passed (keep one point behind it)
		while (_trail.Count > 2 && _trail[1].distance <= distance)
		{
			_trail.RemoveAt(0);
		}

		TrailPoint a = _trail[0];
		if (_trail.Count == 1 || distance <= a.distance)
		{
			transform.position = a.position;
			transform.rotation = a.rotation;
			return;
		}

		TrailPoint b = _trail[1];
		float t = (b.distance - a.distance) > 0f ? (distance - a.distance) / (b.distance - a.distance) : 1f;
		transform.position = Vector3.Lerp(a.position, b.position, Mathf.Clamp01(t));
		transform.rotation = Quaternion.Slerp(a.rotation, b.rotation, Mathf.Clamp01(t));
	}
}
