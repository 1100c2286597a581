/*
 * Pops up a floating "+N" gem label for each mission completed during a run, unless rewards are
 * saved non-progressively. Completion events queue the reward's gem count. Update instantiates
 * rewardPrefab under this transform for the last queued amount, at most one per second, and
 * destroys each popup after 3 seconds. The opening state clears the queue and the timer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds the reward data for one mission and is serializable for the inspector; the shown reward
/// code reads only gemQuantity.
/// </summary>
[System.Serializable]
public class MissionReward
{
	public bool hasGems = false;
	public int gemQuantity = 0;
	public bool hasCoins = false;
	public int coinQuantity = 0;
}

public class MissionRewardController : MonoBehaviour {
	
	public Object rewardPrefab;
	
	List<MissionsController.MissionList> completed = new List<MissionsController.MissionList>();
	List<int> rewardGems = new List<int>();
	
	int totalGems;
	
	bool displayingNotification;
	float timeout;

	void Awake () {
		MissionsController.OnMissionCompleted += HandleMissionsControllerOnMissionCompleted;
		
		GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;
	}

	void HandleGameControllerOnGameStateChanged (GameController.gameState arg1, GameController.gameState arg2)
	{
		if (arg2 == GameController.gameState.opening)
		{
			rewardGems.Clear();
			timeout = 0;
		}
	}

	void Update () {
		if (timeout > 0) 
		{
			timeout -= Time.deltaTime;
			timeout = timeout < 0 ? 0 : timeout;
		}
		
		if (rewardGems.Count > 0 && timeout <= 0)
		{
			GameObject rew = (GameObject)Instantiate(rewardPrefab);
			// Amounts below 10 get a leading space instead of a zero: 5 shows "+ 5" and 12 shows
			// "+12".
			rew.GetComponentInChildren<UILabel>().text = "+" + (rewardGems[rewardGems.Count-1] >= 10 ? "" + rewardGems[rewardGems.Count-1] : " " + rewardGems[rewardGems.Count-1]);
			rew.transform.parent = transform;
			rew.transform.localScale = new Vector3(1,1,1);
			rew.transform.localPosition = Vector3.zero;
			Destroy(rew, 3);
			// Entries are taken from the end of the list, so popups appear newest first.
			rewardGems.RemoveAt(rewardGems.Count-1);
			timeout = 1;
		}
	}
	
	void OnEnable()
	{
		
	}
	
	void OnDestroy () {
		MissionsController.OnMissionCompleted -= HandleMissionsControllerOnMissionCompleted;
		GameController.OnGameStateChanged -= HandleGameControllerOnGameStateChanged;
	}

	void HandleMissionsControllerOnMissionCompleted(MissionsController.MissionList type)
	{
		if (GlobalSettings.GetInstance().saveMissionRewardsNonProgressively)
		{
			return;
		}
		
		MissionReward mReward = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().missionAchievementList.Find(item=>item.missionKey == type).missionReward;
		
		rewardGems.Add(mReward.gemQuantity);
		
	}
}
