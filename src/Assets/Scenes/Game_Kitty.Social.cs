// The scene Game_Kitty, social: the referral screens, the Facebook ranking, the Google Play buttons, the
// free-coin offer and the promotion. Controllers that listen from the start of the game sit on objects of their
// own (a view's children wake only when the view first shows); their widgets sit in the views.
using UnityEngine;

public static partial class Game_Kitty
{
	static partial void SocialScene()
	{
		Referral(_views[UIViewType.Referral]);
		ReferralFriend(_views[UIViewType.Referral_friend]);
		FacebookRanking(_views[UIViewType.FacebookList]);
		// On its own object, so it listens before the ranking view first shows.
		Object(null, "FBLeaderboardController").AddComponent<FBLeaderboardController>();

		GameObject title = _views[UIViewType.Title];
		// One button per GoogleGameBtnType value. For example, a value X gives "GoogleGameX".
		foreach (GoogleGameBtnType t in System.Enum.GetValues(typeof(GoogleGameBtnType)))
			Object(title, "GoogleGame" + t).AddComponent<GoogleGameBtn>().googleGameBtnType = t;

		Object(null, "PromotionController").AddComponent<PromotionController>();
	}

	// The referral screen: this device's code, the code to enter, the share button and a tick per friends' reward.
	static void Referral(GameObject view)
	{
		ReferralController referral = view.AddComponent<ReferralController>();
		referral.uil_referralCode = Label(view, "ReferralCode", "");
		referral.uil_fdNum = Label(view, "FriendCount", "0");
		referral.codeEnterSet = Object(view, "CodeEnterSet");
		referral.inputLabel = Label(referral.codeEnterSet, "ReferralInput", "");
		referral.nonCodeEnterSet = Object(view, "CodeEnteredSet");
		Sprite(referral.nonCodeEnterSet, "CodeEntered", "referral_code_entered");
		UIButtonMessage share = Object(view, "shareFB").AddComponent<UIButtonMessage>();
		// Sends "shareFB" to the view, where ReferralController sits.
		share.target = view;
		share.functionName = "shareFB";

		referral.panel = Object(view, "RewardPanel").AddComponent<UIDraggablePanel>();
		// onTweens[0] is the opening scale made by View. "endAnimation" reaches the view when it
		// finishes.
		UITweener opening = view.GetComponent<UIViewComponent>().onTweens[0].tween;
		opening.eventReceiver = view;
		opening.callWhenFinished = "endAnimation";
		// Reward i is ReferralReward value i and needs friends[i] friends. Its tick is named by
		// that count, for example "RewardStatus10".
		int[] friends = { 1, 3, 5, 10, 20 };
		referral.rewards = new ReferralRewardInfo[friends.Length];
		referral.rewardStatus = new GameObject[friends.Length];
		for (int i = 0; i < friends.Length; i++) {
			referral.rewards[i] = new ReferralRewardInfo { reward = (ReferralReward)i, friends = friends[i] };
			referral.rewardStatus[i] = Sprite(referral.panel.gameObject, "RewardStatus" + friends[i], "referral_tick").gameObject;
		}
	}

	// What the day's new friends brought: their number and the last reward, placed lower when there is a reward.
	static void ReferralFriend(GameObject view)
	{
		// On its own object, so it listens while the referral view is closed.
		ReferralFriendController friend = Object(null, "ReferralFriendController").AddComponent<ReferralFriendController>();
		friend.notif = Object(view, "Notif");
		friend.uis_num = Label(friend.notif, "NewFriends", "");
		friend.reward = Object(view, "Reward");
		friend.uis_reward = Sprite(friend.reward, "RewardPic", "");
		friend.desc = Label(friend.reward, "RewardDesc", "");
		friend.noRewardNotifPos = Object(view, "NoRewardNotifPos").transform;
		friend.hasRewardNotifPos = Object(view, "HasRewardNotifPos").transform;
		// The reward position is 120 units above its parent's origin.
		friend.hasRewardNotifPos.localPosition = new Vector3(0f, 120f, 0f);
	}

	// The friends' ranking: the login button, the loading label and the rows made from a row prefab.
	static void FacebookRanking(GameObject view)
	{
		FacebookRankingController ranking = Object(null, "FacebookRankingController").AddComponent<FacebookRankingController>();
		ranking.facebookLoginBtn = Sprite(view, "FacebookLogin", "btn_facebook_login").gameObject;
		ranking.uiLabel_Loading = Label(view, "Loading", "Loading...");
		ranking.tc_Loading = ranking.uiLabel_Loading.gameObject.AddComponent<TweenColor>();
		// PingPong toward transparent white makes the loading label blink. It starts disabled.
		ranking.tc_Loading.to = new Color(1f, 1f, 1f, 0f);
		ranking.tc_Loading.style = UITweener.Style.PingPong;
		ranking.tc_Loading.enabled = false;
		ranking.facebookBtnGenTran = Object(view, "FriendList").transform;
		ranking.uiDragCam = Object(view, "FriendListCamera").AddComponent<UIDraggableCamera>();
		ranking.userMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
		ranking.userMaterial.name = "UserPic";

		GameObject row = Prefab("FacebookFriendRow");
		row.AddComponent<UIDragCamera>();
		FacebookBtnInfo info = row.AddComponent<FacebookBtnInfo>();
		info.uiLabel_Rank = Label(row, "Rank", "");
		info.uiLabel_UserName = Label(row, "UserName", "");
		info.uiLabel_Score = Label(row, "Score", "");
		info.uiTexture_UserPic = Object(row, "UserPic").AddComponent<UITexture>();
		// The picture stays hidden until one is set.
		info.uiTexture_UserPic.gameObject.SetActive(false);
		info.uiss_BackGround = Object(row, "BackGround").AddComponent<UISlicedSprite>();
		ranking.go_FacebookBtn = row;
	}
}
