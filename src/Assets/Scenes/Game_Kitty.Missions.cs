// The scene Game_Kitty, missions: the mission-clear count, the missions controller and screen, the
// in-run mission button and reward popups, and each mission's achievement and reward.
using UnityEngine;
using M = MissionsController.MissionList;

public static partial class Game_Kitty
{
	// Each mission's reward gems, in MissionList order.
	static readonly int[] _missionGems = { 2, 3, 5, 8, 2, 3, 5, 8, 2, 5, 10, 2, 5, 2, 5, 5, 2, 2, 3, 3, 10, 5, 15, 5 };

	static partial void MissionsScene()
	{
		// The count's controller stays awake while its view is closed (it opens the view itself); its own
		// UIViewComponent, added after it, makes it one of the view's objects, so it hears AddViewFinished.
		GameObject clearView = _views[UIViewType.MissionClear];
		GameObject clear = Object(_uiRoot, "MissionClear");
		MissionClearController mcc = clear.AddComponent<MissionClearController>();
		clear.AddComponent<UIViewComponent>().belongsView.Add(UIViewType.MissionClear);
		// These labels sit on the view, not on the controller's own object.
		mcc.rewardLabel = Label(clearView, "Reward", "");
		mcc.gemLabel = Label(clearView, "Gems", "");
		TweenScale star = Sprite(clearView, "ClearStar", "mission_clear").gameObject.AddComponent<TweenScale>();
		star.duration = 0.3f;
		mcc.clearTween = new UITweener[] { star };
		mcc.clearTweenInterval = 0.5f;
		mcc.addGemInterval = 0.1f;

		MissionsController mc = Object(null, "MissionsController").AddComponent<MissionsController>();
		// One item per MissionList value below NONE, so NONE must stay last. Item i is mission
		// (M)i and is named after it.
		mc.missionItems = new Mission[(int)M.NONE];
		for (int i = 0; i < mc.missionItems.Length; i++) {
			GameObject item = Object(_views[UIViewType.Missions], ((M)i).ToString());
			Mission m = item.AddComponent<Mission>();
			m.missionName = Label(item, "Name", "");
			m.missionInfo = Label(item, "Info", "");
			m.spriteDone = Sprite(item, "Done", "mission_done");
			m.spriteNotDone = Sprite(item, "NotDone", "mission_notdone");
			mc.missionItems[i] = m;
		}

		GameObject button = _gc.missionButton;
		IngameMissionBtn b = button.AddComponent<IngameMissionBtn>();
		b.missionName = Label(button, "Name", "");
		b.missionInfo = Label(button, "Info", "");
		b.spriteDone = Sprite(button, "Done", "mission_done");
		b.spriteNotDone = Sprite(button, "NotDone", "mission_notdone");

		GameObject popup = Prefab("MissionRewardPopup");
		Label(popup, "Gems", "");
		Object(_views[UIViewType.Playing], "MissionReward").AddComponent<MissionRewardController>().rewardPrefab = popup;
	}

	// Every mission's Google Play achievement and reward; the GameCircle service, which shows the achievements.
	static void MissionsInfo(GameCharSceneInfo info)
	{
		info.hasAmazonGameCircle = true;
		// Entry i of _missionGems is the reward of mission (M)i. The count of achievements follows
		// the array's length (24 here), not the enum's.
		for (int i = 0; i < _missionGems.Length; i++) {
			MissionAchievement a = new MissionAchievement();
			a.missionKey = (M)i;
			// The key is built from the enum name, so renaming a mission changes its Google key.
			a.missionGoogleKey = "achievement_" + a.missionKey;
			a.missionReward = new MissionReward();
			a.missionReward.hasGems = true;
			a.missionReward.gemQuantity = _missionGems[i];
			info.missionAchievementList.Add(a);
		}
	}
}
