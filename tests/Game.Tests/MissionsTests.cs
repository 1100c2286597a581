/*
 * Checks missions through Play's printed lines, such as the "multiplier:", "purse:" and label
 * lines, and through PlayerData. Mission flags are set in PlayerData after a Play is constructed.
 * The theory at the end shows that the multiplier is 1 plus the number of achieved missions. For
 * example, all missions but UseAhead give 24, and UseAhead then raises it to 25. RunWithAhead is
 * the shared way to achieve UseAhead, and Number reads integers out of the output. Tests that
 * change shared settings, such as the platform or event handlers, restore them in finally.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using M = MissionsController.MissionList;

// Missions achieved in a run, their rewards, the missions screen, persistence and the multiplier,
// GameCircle on Android and the mission-clear editor menu.
public class MissionsTests
{
	// Starts a run and uses a bought Ahead 1000, which achieves UseAhead (2 gems) at once.
	static string RunWithAhead(Play p)
	{
		// Grants one Ahead 1000 so that the boost1000 click has something to use. Only the output
		// of these commands is returned.
		PlayerData.utilsAhead1000 = 1;
		return p.Run("wait 2", "click TapToStart", "wait 2", "click boost1000", "wait 0.5", "show");
	}

	static int Number(string shown, string label)
	{
		// Matches the label, then ": ", an optional "+" and digits. A missing label leaves the
		// group empty, and int.Parse then throws.
		return int.Parse(Regex.Match(shown, Regex.Escape(label) + @": \+?(\d+)").Groups[1].Value);
	}

	[Fact]
	public void AchievingAMissionSlidesTheButtonInAndRaisesTheMultiplier()
	{
		Play p = new Play();
		// Walks the enum from 0 up to NONE, so every value before NONE is a mission.
		for (M m = 0; m < M.NONE; m++)
			if (m != M.UseAhead)
				PlayerData.setMission(m, true);
		PlayerData.utilsAhead1000 = 1;
		Assert.Contains("multiplier: 24", p.Run("wait 2", "click TapToStart", "wait 2", "show"));
		string shown = p.Run("click boost1000", "wait 0.5", "show");
		Assert.Contains("label UI Root/PlayingView/MissionButton/Name: Head Start", shown);
		Assert.Contains("label UI Root/PlayingView/MissionButton/Info: Use a boost ahead", shown);
		Assert.Contains("multiplier: 25", shown);
		// At this point the score is a whole multiple of the multiplier, 25.
		Assert.Equal(0, Number(shown, "score") % 25);
		Transform button = GameController.GetInstance().missionButton.transform;
		// The mission button slides in, reaching x above 150 after 3 s. It has left past -250
		// after 5 s more.
		p.Run("wait 3");
		Assert.True(button.localPosition.x > 150f);
		p.Run("wait 5");
		Assert.True(button.localPosition.x < -250f);
		p.NoErrors();
	}

	[Fact]
	public void RewardsPopUpInTheRunAndAreCountedAtTheReport()
	{
		Play p = new Play();
		string shown = RunWithAhead(p);
		Assert.Contains("purse: coins 0 gems 2", shown);
		Assert.Contains("label UI Root/PlayingView/MissionReward/MissionRewardPopup(Clone)/Gems: + 2", shown);
		// Same polling as DetailsTests.RunUntil, but in one-second steps and without a final
		// assertion.
		for (int i = 0; i < 120 && GameController.GetCurrentGameState() != GameController.gameState.askForContinue; i++)
			p.Run("wait 1");
		shown = p.Run("click MissionReport", "show");
		Assert.Contains("top view: MissionClear", shown);
		Assert.Contains("label UI Root/MissionClearView/Gems: 000", shown);
		int gems = PlayerData.gems, counted = 0;
		// The gem count animates up from 000. Polling every half second for up to 20 s, the first
		// non-zero value must lie strictly below the final total, and the next poll is higher.
		// Escape skips to the total, padded to three digits, so 2 shows as "002".
		for (int i = 0; i < 40 && counted == 0; i++)
			counted = Number(p.Run("wait 0.5", "show"), "label UI Root/MissionClearView/Gems");
		Assert.InRange(counted, 1, gems - 1);
		Assert.True(Number(p.Run("wait 0.5", "show"), "label UI Root/MissionClearView/Gems") > counted);
		shown = p.Run("key Escape", "show");
		Assert.Contains("label UI Root/MissionClearView/Gems: " + gems.ToString("D3"), shown);
		Assert.Contains("label UI Root/MissionClearView/Reward: +00", shown);
		Assert.Contains("state: missionReport", p.Run("wait 1", "show"));
		Assert.Equal(UIViewType.None, MenuController.GetInstance().GetTopView());
	}

	[Fact]
	public void TheMissionsScreenShowsEachMissionDoneOrNot()
	{
		AppConfig config = AppConfigController.GetCurrentAppConfig();
		try {
			// The platform is global config, so it is set to Android again in finally. On Android
			// the Mission button opens GameCircle instead of this view, as
			// OnAndroidTheMissionAndRankingButtonsShowGameCircle shows.
			config.platform = Platform.AmazonMarket;
			Play p = new Play();
			PlayerData.setMission(M.Coins100, true);
			string shown = p.Run("wait 2", "click Mission", "wait 1", "show");
			Assert.Contains("view: Missions", shown);
			Assert.Contains("label UI Root/MissionsView/Distance500/Name: Warm-up", shown);
			Assert.Contains("label UI Root/MissionsView/Distance500/Info: Run 500 m in one run", shown);
			Assert.Contains("sprite UI Root/MissionsView/Distance500/NotDone: mission_notdone", shown);
			Assert.Contains("sprite UI Root/MissionsView/Coins100/Done: mission_done", shown);
			Assert.Contains("label UI Root/MissionsView/TotalCoins10000/Info: Collect 10000 coins in all", shown);
			// One Name label appears per mission, NONE in all.
			Assert.Equal((int)M.NONE, Regex.Matches(shown, @"MissionsView/\w+/Name: ").Count);
			p.Run("click MainMenu", "wait 1");
			RunWithAhead(p);
			shown = p.Run("click Pause", "click MainMenu", "wait 1", "click Mission", "wait 1", "show");
			Assert.Contains("sprite UI Root/MissionsView/UseAhead/Done: mission_done", shown);
			p.NoErrors();
		} finally {
			config.platform = Platform.Android;
		}
	}

	[Fact]
	public void AchievedMissionsLastAndRaiseTheNextRunsMultiplier()
	{
		Play first = new Play();
		RunWithAhead(first);
		first.Run("quit");
		// The second Play reuses the first one's data folder, so the mission saved before quitting
		// is loaded. One achieved mission makes the multiplier 2.
		Play second = new Play(first.Data);
		Assert.True(PlayerData.getMission(M.UseAhead));
		Assert.Equal(M.Distance500, PlayerData.getNextMission());
		Assert.Contains("multiplier: 2", second.Run("wait 2", "click TapToStart", "wait 2", "show"));
	}

	[Fact]
	public void OnAndroidTheMissionAndRankingButtonsShowGameCircle()
	{
		Play p = new Play();
		PlayerData.setMission(M.UseAhead, true);
		PlayerData.highestScore = 1234;
		// With Google Play services turned off, the Mission and Ranking buttons report through
		// GameCircle, and the game stays in startMenu.
		GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().canGooglePlayServices = false;
		string shown = p.Run("wait 2", "click Mission", "click Ranking");
		Assert.Contains("gamecircle achievements: 1/" + (int)M.NONE + " achieved", shown);
		Assert.Contains("gamecircle achievement: UseAhead achieved", shown);
		Assert.Contains("gamecircle achievement: Distance500 not achieved", shown);
		Assert.Contains("gamecircle leaderboard: score 1. Local Player 1234", shown);
		Assert.Contains("state: startMenu", p.Run("show"));
	}

	[Fact]
	public void TheEditorMenuOpensTheCountWithFiveRandomRewards()
	{
		Play p = new Play();
		string shown = p.Run("wait 2", "menu MissionClear test open", "show");
		Assert.Contains("top view: MissionClear", shown);
		// The five rewards sum to between 5 and 15. After 2.6 s the count has run down to +00, and
		// a second later the view has closed.
		int sum = int.Parse(Regex.Match(shown, @"MissionClearView/Reward: - (\d+)").Groups[1].Value);
		Assert.InRange(sum, 5, 15);
		Assert.Contains("label UI Root/MissionClearView/Reward: +00", p.Run("wait 2.6", "show"));
		Assert.Contains("top view: None", p.Run("wait 1", "show"));
		p.NoErrors();
	}

	[Fact]
	public void AMissionCompletesOnceOnly()
	{
		Play p = new Play();
		int completed = 0;
		// Only UseAhead completions are counted. The second run uses Ahead 2500 and Ahead 1000
		// again, but the mission still completes only once and the gems stay at 2.
		Action<M> count = m => { if (m == M.UseAhead) completed++; };
		MissionsController.OnMissionCompleted += count;
		try {
			RunWithAhead(p);
			PlayerData.utilsAhead2500 = 1;
			p.Run("click boost2500", "wait 0.5", "click Pause", "click MainMenu", "wait 1");
			RunWithAhead(p);
		} finally {
			MissionsController.OnMissionCompleted -= count;
		}
		Assert.Equal(1, completed);
		Assert.Equal(2, PlayerData.gems);
	}

	[Fact]
	public void EveryMissionHasItsReward()
	{
		new Play();
		GameCharSceneSetting setting = GameCharSceneSetting.GetGameCharSceneSetting();
		for (int i = 0; i < (int)M.NONE; i++)
			Assert.True(setting.getMissionReward((M)i).gemQuantity > 0);
		Assert.Equal(2, setting.getMissionReward(M.Distance500).gemQuantity);
		Assert.Equal(10, setting.getMissionReward(M.Score100000).gemQuantity);
		Assert.Equal(15, setting.getMissionReward(M.TotalDistance100000).gemQuantity);
		// NONE is not a mission and has no reward.
		Assert.Null(setting.getMissionReward(M.NONE));
	}

	[Fact]
	public void NonProgressiveRewardsArePaidWhenTheRunEnds()
	{
		Play p = new Play();
		// With this setting on, the run shows no gems and no popup. The 2 gems appear only after
		// the run is left through Pause and MainMenu.
		GlobalSettings.GetInstance().saveMissionRewardsNonProgressively = true;
		string shown = RunWithAhead(p);
		Assert.True(PlayerData.getMission(M.UseAhead));
		Assert.Contains("purse: coins 0 gems 0", shown);
		Assert.DoesNotContain("MissionRewardPopup", shown);
		Assert.Contains("purse: coins 0 gems 2", p.Run("click Pause", "click MainMenu", "wait 1", "show"));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(3)]
	[InlineData((int)M.NONE)]
	public void TheAchievedCountSetsTheMultiplierAndTheNextMission(int achieved)
	{
		new Play();
		// Marks the first ACHIEVED missions in enum order. For example, 3 gives a multiplier of 4
		// and makes mission 3 the next one. With all of them achieved, the next mission is NONE.
		for (int i = 0; i < achieved; i++)
			PlayerData.setMission((M)i, true);
		Assert.Equal(achieved, PlayerData.getAchievedMissionCount());
		Assert.Equal(1 + achieved, GameController.GetInstance().currentMultiplier);
		Assert.Equal((M)achieved, PlayerData.getNextMission());
	}
}
