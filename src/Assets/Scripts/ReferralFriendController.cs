/*
 * Shows the result of a referral check. It subscribes to ReferralController's static events in
 * Awake and unsubscribes in OnDestroy. A reward list moves the notification and fills in the
 * reward panel, and a new-friend count opens the Referral_friend view.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReferralFriendController : MonoBehaviour
{
	public UILabel desc;
	public GameObject notif;
	public GameObject reward;

	public Transform noRewardNotifPos;
	public Transform hasRewardNotifPos;

	public UISprite uis_reward;
	public UILabel uis_num;

	public ReferralFriendController ()
	{
	}

	void Awake(){
		ReferralController.OnReferralReward += onReferralReward;
		ReferralController.OnNewFriends += onNewFriends;
	}

	void OnDestroy(){
		ReferralController.OnReferralReward -= onReferralReward;
		ReferralController.OnNewFriends -= onNewFriends;
	}
	
	void onReferralReward(List<ReferralReward> rrs){
		string s = string.Empty;
		if (rrs.Count > 0) {
			
			// Only the last reward in the list sets the label and sprite. The list follows the
			// order of ReferralController.rewards.
			switch(rrs[rrs.Count-1])
			{
				case ReferralReward.Gem_1:{
					s = "1 "+Localization.instance.Get("Gem");
					uis_reward.spriteName= "popup_mission_clear_gem";
				break;
				}
				case ReferralReward.Gem_5:{
					s ="5 "+ Localization.instance.Get("Gems");	
					uis_reward.spriteName= "popup_mission_clear_gem";
				break;
				}
				case ReferralReward.cha_7:{
					s =Localization.instance.Get("Lucky");
					uis_reward.spriteName= "referral_char_1";
				break;
				}
				case ReferralReward.cha_6:{
					s =Localization.instance.Get("Cloudy");	
					uis_reward.spriteName= "referral_char_2";
				break;
				}
				case ReferralReward.cha_cos_3:{
						s = Localization.instance.Get("Bee");	
					uis_reward.spriteName= "referral_char_3";
				break;
				}
				
			}

			// When more than one reward arrived, a localized "& Others" suffix is added.
			if(rrs.Count>1){
				s=s+" "+Localization.instance.Get("& Others");
			}

			desc.text = s;

			notif.transform.position = hasRewardNotifPos.position;
			reward.SetActive(true);
		} else {
			notif.transform.position = noRewardNotifPos.position;
			reward.SetActive(false);
		}
	}

	/// <summary>
	/// checkReferral raises the reward event before this one, so the panel is already set when the
	/// view opens.
	/// </summary>
	void onNewFriends(int num){
		Debug.LogWarning ("on add fd");
		uis_num.text = num.ToString ();
		MenuController.GetInstance().AddView(UIViewType.Referral_friend);
	}
}
