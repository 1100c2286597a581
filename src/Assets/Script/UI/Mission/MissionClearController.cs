/*
 * Runs the mission-clear reward screen. During a run, each completed mission's gem reward is
 * queued and added to a total. On entering the missionReport state with a positive total,
 * initAnimation prepares the counters and the MissionClear view is added. AddViewFinished starts
 * Update's two phases: first one queued reward is revealed per clearTweenInterval with tweens and
 * sound, then the pending amount is counted into the shown gem total one gem per addGemInterval,
 * and the view is removed at zero. Escape jumps to the final numbers, and the opening state resets
 * the baseline and the queue.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionClearController : MonoBehaviour {
	
	public UITweener[] clearTween;
	public float clearTweenInterval;
	
	float clearTimer;
	bool startClearTween;
	int currentRewardIndex;
	int gems;
	
	int totalRewardGems;
	int currentRewardGems;
	
	
	List<int> rewardGems = new List<int>();
	
	bool startAddGems;
	
	public float addGemInterval;
	float addGemTimer;
	
	public UILabel rewardLabel;
	public UILabel gemLabel;
	
	/// <summary>
	/// This is the gem balance used as the baseline. It is taken at the opening state, and taken
	/// again when the distance-finished event fires if rewards are saved non-progressively.
	/// </summary>
	int startGems;
	
	public string missionClearSFX = "game_invis";
	public string gemAddSFX = "ui_on_off_items";

	void Awake () {
		GameController.OnGameStateChanged += HandleGameControllerOnGameStateChanged;
		GameController.OnGameFinishedDistance += HandleGameControllerOnGameFinishedDistance;
		MissionsController.OnMissionCompleted += HandleMissionsControllerOnMissionCompleted;
	}
	
	void OnDestroy () {
		GameController.OnGameStateChanged -= HandleGameControllerOnGameStateChanged;
		GameController.OnGameFinishedDistance -= HandleGameControllerOnGameFinishedDistance;
		MissionsController.OnMissionCompleted -= HandleMissionsControllerOnMissionCompleted;
	}

	void HandleMissionsControllerOnMissionCompleted(MissionsController.MissionList type)
	{
		
		// The reward is looked up by mission key in the achievement list of the current scene
		// setting.
		MissionReward mReward = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().missionAchievementList.Find(item=>item.missionKey == type).missionReward;
		
		totalRewardGems += mReward.gemQuantity;
		rewardGems.Add(mReward.gemQuantity);
				
	}

	void HandleGameControllerOnGameStateChanged (GameController.gameState arg1, GameController.gameState arg2)
	{
		if (arg2 == GameController.gameState.missionReport)
		{
			// With no reward gems earned in the run, the screen is never shown.
			if (totalRewardGems > 0)
			{
				initAnimation();
				MenuController.GetInstance().AddView(UIViewType.MissionClear);
			}
		}
		else if (arg2 == GameController.gameState.opening)
		{
			reset();
		}
	}

	void HandleGameControllerOnGameFinishedDistance (int obj)
	{
		if (GlobalSettings.GetInstance().saveMissionRewardsNonProgressively)
		{
			startGems = PlayerData.gems;
		}
	}


	
	void Update () {
		
		
		if (startClearTween)
		{
			clearTimer -= Time.deltaTime;
			
			if (clearTimer <= 0)
			{
				
				// The timer is reset before the index check, so reveals are spaced by
				// clearTweenInterval; initAnimation zeroes the timer, so the first reveal comes on
				// the first active frame.
				clearTimer = clearTweenInterval;
				
				if (currentRewardIndex < rewardGems.Count)
				{
					
					currentRewardGems += rewardGems[currentRewardIndex++];
					
					// Negative amounts show "- " plus the two-digit magnitude: -3 gives "- 03" and
					// 7 gives "+07".
					rewardLabel.text = (currentRewardGems >= 0 ? "+" : "- ") + Mathf.Abs(currentRewardGems).ToString("D2");
										
					AudioController.GetInstance().audio.PlayOneShot(AudioContainer.getAudioClip(gemAddSFX));
										
					for (int i = 0 ; i < clearTween.Length ; i++)
					{
						clearTween[i].gameObject.SetActive(true);
						clearTween[i].Reset();
						clearTween[i].Play(true);
					}
					AudioController.GetInstance().audio.PlayOneShot(AudioContainer.getAudioClip(missionClearSFX));
					
				}
				else
				{
					// Once every queued reward is shown, counting starts; startClearTween stays
					// true, so this branch keeps setting the flag until the end.
					startAddGems = true;
				}
			}
			
		}
		
		
		
		if (startAddGems)
		{
			
			addGemTimer -= Time.deltaTime;

			if (addGemTimer <= 0)
			{
				
				addGemTimer = addGemInterval;
				
				// Each tick moves one gem between the pending amount and the shown total, in
				// whichever direction brings the pending amount back to zero.
				if (currentRewardGems > 0)
				{
					currentRewardGems--;
					gems++;
					rewardLabel.text = (currentRewardGems >= 0 ? "+" : "- ") + Mathf.Abs(currentRewardGems).ToString("D2");
					gemLabel.text = gems.ToString("D3");
					AudioController.GetInstance().audio.PlayOneShot(AudioContainer.getAudioClip(gemAddSFX));
				}
				else if (currentRewardGems < 0)
				{
					currentRewardGems++;
					gems--;
					rewardLabel.text = (currentRewardGems >= 0 ? "+" : "- ") + Mathf.Abs(currentRewardGems).ToString("D2");
					gemLabel.text = gems.ToString("D3");
					AudioController.GetInstance().audio.PlayOneShot(AudioContainer.getAudioClip(gemAddSFX));
				}
				else
				{
					MenuController.GetInstance().RemoveView(UIViewType.MissionClear);
					startAddGems = false;
					startClearTween = false;
				}
				
			}
			
		}
		
		
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Skip();
		}
		
	}
	
	void initAnimation()
	{
		for (int i = 0 ; i < clearTween.Length ; i++)
		{
			clearTween[i].gameObject.SetActive(false);
			clearTween[i].enabled = false;
		}
		
		startClearTween = false;
		clearTimer = 0;
		currentRewardIndex = 0;
		
		startAddGems = false;
		addGemTimer = 0;
		
		gems = startGems;
		// The pending amount starts as the gems gained apart from the queued rewards. For example,
		// with a start of 100, rewards totalling 5 and a balance of 112, it starts at 7 and rises
		// to 12 after the reveals. Counting then ends with the label at 112, the real balance.
		currentRewardGems = PlayerData.gems - (startGems + totalRewardGems);

		
		rewardLabel.text = (currentRewardGems >= 0 ? "+" : "- ") + Mathf.Abs(currentRewardGems).ToString("D2");
		gemLabel.text = gems.ToString("D3");
		
	}
	
	void reset()
	{
		startGems = PlayerData.gems;
		
		totalRewardGems = 0;
		rewardGems.Clear();
	}
	
	void AddViewFinished()
	{
		startClearTween = true;
	}
	
	/// <summary>
	/// Shows the end state at once, with pending "+00" and the real balance. Update calls this on
	/// any Escape press, even when no animation is running.
	/// </summary>
	void Skip()
	{
		rewardLabel.text = "+" + 0.ToString("D2");
		gemLabel.text = PlayerData.gems.ToString("D3");
		
		if (MenuController.GetInstance().ContainsView(UIViewType.MissionClear))
		{
			MenuController.GetInstance().RemoveView(UIViewType.MissionClear);
		}
		
		for (int i = 0 ; i < clearTween.Length ; i++)
		{
			clearTween[i].gameObject.SetActive(false);
		}
		
		startAddGems = false;
		startClearTween = false;
	}
	
	/// <summary>
	/// Editor test: queues five random rewards of 1 to 3 gems (the int upper bound of Random.Range
	/// is exclusive) and opens the view.
	/// </summary>
	[ContextMenu("test open")]
	void d_open()
	{
		
		reset();
		
		for (int i = 0 ; i < 5 ; i++)
		{
			int r = Random.Range(1,4);
			totalRewardGems += r;
			rewardGems.Add(r);
		}
		
		initAnimation();
		MenuController.GetInstance().AddView(UIViewType.MissionClear);
	}
	
}
