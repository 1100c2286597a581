/*
 * Acts only on entering the dailyBonus state. If canCollect allows it, collect pays the next
 * reward and moves the stamp count and next time forward, showReward fills the labels, and a
 * coroutine raises the finish event after showRewardSeconds. Otherwise it only shows the time
 * left. The next time is saved as a round-trip "o" string and read back with RoundtripKind.
 */
using UnityEngine;
using System;
using System.Collections;

// The daily bonus: entering its screen once a day gives the next reward of
// GameCharSceneInfo.dailyRewardMappings (in turn, PlayerData.numCollectedStamp), shows it for a moment and
// raises OnFinishGetBonusGift; until the next day (PlayerData.nextCollectStampTime) it gives nothing.
public class DailyBonusController : MonoBehaviour {
	
	static public event System.Action OnFinishGetBonusGift;
	
	public float showRewardSeconds = 2f;
	
	public UILabel uiLabel_Reward;
	public UILabel uiLabel_NextTime;
	
	void Awake()
	{
		GameController.OnGameStateChanged += onGameStateChanged;
	}
	
	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		if (thisState == GameController.gameState.dailyBonus)
		{
			if (canCollect())
			{
				string reward = collect();
				showReward(reward);
				StartCoroutine(finishGetBonusGift());
			}
			else
			{
				showReward(null);
			}
		}
	}
	
	bool canCollect()
	{
		// An empty reward list never gives a bonus, which also keeps the modulo in collect off
		// zero.
		if (GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().dailyRewardMappings.Length == 0)
			return false;
		
		DateTime next;
		// A missing or unreadable saved time counts as due, so the first visit pays.
		if (string.IsNullOrEmpty(PlayerData.nextCollectStampTime) || !DateTime.TryParse(PlayerData.nextCollectStampTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out next))
			return true;
		
		return TimeManager.GetCurrentDateTime() >= next;
	}
	
	// Gives today's reward; the next one comes at midnight.
	string collect()
	{
		DailyRewardMapping[] rewards = GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().dailyRewardMappings;
		int stamp = PlayerData.numCollectedStamp;
		// Rewards cycle by stamp count: with 3 rewards and stamp 4, index 4 % 3 = 1 is given.
		string reward = rewards[stamp % rewards.Length].reward;
		
		// Only names of StoreUtil.UtilityType members (case-sensitive) are counted. An unknown
		// name is logged, but it still uses up the stamp and the day.
		if (reward != null && Enum.IsDefined(typeof(StoreUtil.UtilityType), reward))
		{
			switch ((StoreUtil.UtilityType)Enum.Parse(typeof(StoreUtil.UtilityType), reward))
			{
				case StoreUtil.UtilityType.Ahead1000:
					PlayerData.utilsAhead1000++;
					break;
				case StoreUtil.UtilityType.Ahead2500:
					PlayerData.utilsAhead2500++;
					break;
				case StoreUtil.UtilityType.Resurrect:
					PlayerData.utilsResurrect++;
					break;
			}
		}
		else
		{
			Debug.LogWarning("DailyBonusController: unknown reward " + reward);
		}
		
		PlayerData.numCollectedStamp = stamp + 1;
		// Today's local midnight plus one day: collecting at 15:00 makes the next bonus due at
		// 00:00 tomorrow.
		PlayerData.nextCollectStampTime = TimeManager.GetCurrentDateTime().Date.AddDays(1).ToString("o");
		
		FlurryController.LogEvent("Daily Bonus " + reward);
		return reward;
	}
	
	void showReward(string reward)
	{
		Localization loc = Localization.instance;
		
		if (uiLabel_Reward != null)
			uiLabel_Reward.text = reward == null ? string.Empty : (loc != null ? loc.Get(reward) : reward);
		
		if (uiLabel_NextTime != null)
		{
			if (reward != null)
			{
				uiLabel_NextTime.text = string.Empty;
			}
			else
			{
				DateTime next;
				// Reached when nothing is given, normally with a saved time still ahead.
				DateTime.TryParse(PlayerData.nextCollectStampTime, null, System.Globalization.DateTimeStyles.RoundtripKind, out next);
				TimeSpan left = next - TimeManager.GetCurrentDateTime();
				string text = loc != null ? loc.Get("Next bonus in") : "Next bonus in";
				// Whole hours, not the hours field, so more than a day reads as, e.g., "25:05"; 3
				// h 7 m 40 s left shows "03:07".
				uiLabel_NextTime.text = text + " " + ((int)left.TotalHours).ToString("00") + ":" + left.Minutes.ToString("00");
			}
		}
	}
	
	IEnumerator finishGetBonusGift()
	{
		yield return new WaitForSeconds(showRewardSeconds);
		
		// Leaving the screen before the wait ends skips the event.
		if (GameController.GetCurrentGameState() == GameController.gameState.dailyBonus)
		{
			if (OnFinishGetBonusGift != null) OnFinishGetBonusGift();
		}
	}
}
