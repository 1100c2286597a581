/*
 * Creates this player's referral code and checks codes typed in by others using a checksum digit.
 * Once the code has been shared on Facebook and the device is online, it simulates friends
 * joining, one random roll per elapsed day. Rewards are granted as friend-count thresholds are
 * crossed, and listeners are told through static events. The TestConnection coroutine polls
 * connectivity every 10 seconds. Update triggers a check on an offline-to-online change while in
 * the start menu, and resuming the app also triggers one.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Muneris.Facebook;

/// <summary>
/// Pairs a reward with the friend count that unlocks it. rewards[i] lines up with rewardStatus[i].
/// </summary>
[System.Serializable]
public class ReferralRewardInfo{
	public ReferralReward reward;
	public int friends;
}

public class ReferralController : MonoBehaviour , Muneris.IMunerisCallback , IFacebookDialogCallback{
	public static System.Action OnVerificationFailed;
	public static System.Action OnVerificationSucceeded;

	public static System.Action<List<ReferralReward>> OnReferralReward;
	public static System.Action<int> OnNewFriends;

	/// <summary>
	/// These are weights indexed by the number of friends added in one daily roll: index i adds i
	/// friends, so index 0 adds none. checkReferral divides by their total, so they need not sum to
	/// 1.
	/// </summary>
	public float[] chanceReferral = {0.35f,0.35f,0.2f,0.08f,0.02f};


	public UILabel uil_referralCode;
	public ReferralRewardInfo[] rewards;
	public GameObject[] rewardStatus;
	public GameObject codeEnterSet;
	public GameObject nonCodeEnterSet;

	public UILabel inputLabel;
	public UILabel uil_fdNum;

	private Hashtable fbParams = new Hashtable();

	/// <summary>
	/// Written by TestConnection. WasThereConnection keeps the previous frame's value so Update can
	/// detect the change to online.
	/// </summary>
	private bool IsThereConnection = false;
	private bool WasThereConnection = false;

	public UIDraggablePanel panel;

	//debug
	private bool d_test = false;
	private int d_fdNum = 0;

	private bool d_shared = false;


	private static ReferralController _instance ; 
	/// <summary>
	/// Returns the instance whose Awake ran most recently.
	/// </summary>
	public static ReferralController GetInstance(){
		return _instance;
	}

	void Awake(){
		_instance = this;

		StartCoroutine(TestConnection());
	}

	void OnDestroy(){
		Muneris.Muneris.RemoveCallback (this);
	}

	// Use this for initialization
	void Start () {
		Muneris.Muneris.AddCallback (this);

		// The code is generated once and then persisted.
		if (PlayerData.referralCode == string.Empty) {
			PlayerData.referralCode = generateReferralCode();
		} 
		uil_referralCode.text=PlayerData.referralCode;

		updateReferralStatus ();

		//try get the referral reward
		checkReferral ();


		// This is built after the code is known so that the post text contains it. Hashtable.Add
		// throws on a duplicate key, so it must run only once per instance.
		fbParams.Add("app_id", AppConfigController.GetCurrentAppConfig().facebookID);
		fbParams.Add("description", "Let's play together! Add my referral code to get 5 FREE gems! My Referral Code is "+PlayerData.referralCode+".");
		fbParams.Add("name", AppConfigController.GetCurrentAppConfig().facebookPostName);
		fbParams.Add("picture", AppConfigController.GetCurrentAppConfig().facebookPostPicPath);
		fbParams.Add("link", AppConfigController.GetCurrentAppConfig().googlePlayStoreLink);

	}
	// Update is called once per frame
	void Update () {
		// && binds tighter than ||, so this reads (just came online) or d_test. In test mode the
		// check runs every frame while in the start menu.
		if (!WasThereConnection && IsThereConnection || d_test) {
			if (GameController.GetInstance().currentGameState == GameController.gameState.startMenu ){
				checkReferral ();
			}
		}
		WasThereConnection = IsThereConnection;
	}

	void OnApplicationPause(bool b){
		if (!b) {
			checkReferral ();
		}
	}

	/// <summary>
	/// Takes the first five install-ID characters, sums their hex values and inserts sum mod 16 as
	/// the second character. For example, "1A2B3" sums to 1+10+2+11+3=27, 27%16=11 gives "B", and
	/// the result is "1BA2B3". int.Parse throws on a non-hex character.
	/// </summary>
	string generateReferralCode(){
		string deviceId = Muneris.Muneris.GetDeviceId ().InstallId;
		string codeFirst6 = deviceId.Substring (0, 5);
		
		int code = 0;
		for (int i=0; i<5; i++) {
			code += int.Parse (codeFirst6.Substring (i, 1), System.Globalization.NumberStyles.HexNumber);
		}

		return (codeFirst6.Substring (0, 1) + (code % 16).ToString ("X") + codeFirst6.Substring (1, 4)).ToUpper();
	}

	/// <summary>
	/// Mirrors generateReferralCode. The code must be six characters, must not be the player's own
	/// code (case-insensitive), and the hex digits at positions 0 and 2–5 must sum, mod 16, to the
	/// digit at position 1. "1BA2B3" gives 27%16=11=B, so it passes.
	/// </summary>
	bool verifyReferralCode(string s){
		if (s.Length != 6)
			return false; 

		if (PlayerData.referralCode.ToLower () == s.ToLower ())
			return false; 

		int addition = 0;
		for (int i =0; i<6; i++) {
			if (i == 1)
				continue;
			int j = 0; 
			if (!int.TryParse(s.Substring (i, 1),System.Globalization.NumberStyles.HexNumber, null,out j))
				return false;
			addition += j;
		}

		int k = 0;
		if (!int.TryParse (s.Substring (1, 1), System.Globalization.NumberStyles.HexNumber, null,out k)) {
			Debug.LogWarning("j false");
			return false;
		}

		if (addition % 16 != k) {
			Debug.LogWarning("% false " +addition + " " +k);
			return false;
		}

		Debug.LogWarning(string.Empty +addition + " " +k);

		return true;
	}

	/// <summary>
	/// Returns early when offline, before the code is shared, at 20 or more friends, or on the
	/// first call, which only records the time.
	/// </summary>
	void checkReferral(){
		//offline state
		if (!IsThereConnection)
			return;

		//not shared to FB yet
		if (!PlayerData.referralCodeShared)
			return;

		//nothing to check cuz already reached 20
		int referredFriends = PlayerData.referredFriends;

		int originalRefer = referredFriends;

		if (referredFriends >= 20)
			return;

		//if this is the first time this function is called, then just mark down the current DateTime
		if (PlayerData.lastTimeCheckReferral == string.Empty) {
			PlayerData.lastTimeCheckReferral = DateTime.Now.ToString();
			return;
		}

		// The day rolls over at 04:00: times before 4am count as the previous day, and both times
		// are then cut to midnight. For example, a last check at 02:00 on the 10th counts as the
		// 9th, and now at 05:00 on the 11th gives two days.
		DateTime lastTime = DateTime.Parse (PlayerData.lastTimeCheckReferral);
		if(lastTime.Hour <4)
			lastTime = lastTime.AddDays(-1);
		
		lastTime= new DateTime (lastTime.Year ,lastTime.Month ,lastTime.Day);
		
		DateTime now = DateTime.Now;
		if (now.Hour < 4)
			now = now.AddDays (-1);
		
		now= new DateTime (now.Year ,now.Month ,now.Day);
		
		double daySinceCheck = now.Subtract (lastTime).TotalDays;

		//that mean it is the same day
		if (daySinceCheck < 1.0)
			return;
		
		//else, count the total chance cuz each referral can have different chance
		float totalChance = 0.0f; 
		
		for (int i=0; i< chanceReferral.Length; i++) {
			totalChance+= chanceReferral[i];
		}
		
		//then check the referral 
		for (; daySinceCheck >= 1.0 && referredFriends < 20; daySinceCheck--) {
			// Walks the cumulative weights. With the defaults, 0.5 falls in 0.35–0.70, so i=1 and
			// one friend is added. Clamp keeps the total between the current count and 20.
			float randomChance = UnityEngine.Random.Range(0.0f,totalChance);
			float currentChance=0.0f;
			
			for (int i=0; i< chanceReferral.Length; i++) {
				currentChance += chanceReferral[i];
				if(randomChance < currentChance){
					
					referredFriends=Mathf.Clamp(referredFriends+i , referredFriends , 20);
					
					Debug.LogWarning("add fd: "+i);
					
					break;
				}
			}
		}

		// Stores the actual current time, which the next call again shifts and truncates.
		PlayerData.lastTimeCheckReferral = DateTime.Now.ToString();

		PlayerData.referredFriends = referredFriends;

		//then popup for the rewards
		List<ReferralReward> rewardsReceived = new List<ReferralReward> ();

		// A reward is granted only if this check crossed its threshold, meaning originalRefer <
		// friends <= the new count.
		for (int i=0; i<rewards.Length; i++) {
			if (originalRefer < rewards[i].friends && rewards[i].friends <= referredFriends) {
				rewardsReceived.Add(rewards[i].reward);
				receiveReward(rewards[i].reward);
			}
		}

		// This fires even with an empty list. ReferralFriendController uses an empty list to hide
		// its reward panel.
		if(OnReferralReward != null)
		{
			Debug.LogWarning(rewardsReceived.Count);
			OnReferralReward (rewardsReceived);
		}

		// Fires only when this check added friends, passing how many.
		if (referredFriends > originalRefer && OnNewFriends != null) {
			OnNewFriends(referredFriends - originalRefer);
		}

		updateReferralStatus ();
		
	}
	
	/// <summary>
	/// Every 10 seconds this requests one URL and, on an error, a second one. The connection counts
	/// as up if either request has no error. In test mode the requests are skipped.
	/// </summary>
	IEnumerator TestConnection() {
		
		while(true) {
			if(d_test){
				yield return true;
				yield return new WaitForSeconds(10);
				continue;
			}
			
			WWW testPing = new WWW("http://www.google.com");
			
			yield return testPing;
			IsThereConnection = string.IsNullOrEmpty(testPing.error);
			testPing.Dispose();
			
			if(!IsThereConnection){
				testPing = new WWW("http://www.baidu.com");
				yield return testPing;
				IsThereConnection = string.IsNullOrEmpty(testPing.error);
				testPing.Dispose();
			}
			
			yield return new WaitForSeconds(10);
		}
		
	}

	/// <summary>
	/// A valid code sets the entered flag, raises the success event, refreshes the UI, opens the
	/// success view and adds 5 gems.
	/// </summary>
	void submitReferralCode(string s){
		if (!IsThereConnection) {
			MenuController.ShowPopUP(Localization.instance.Get("Please ensure you are connected to the Internet"));
			return;
		}

		if (verifyReferralCode (s)) {
			PlayerData.referralCodeEntered = true;

			if(OnVerificationSucceeded != null){
				OnVerificationSucceeded();
			}

			updateReferralStatus ();

			MenuController.GetInstance ().AddView (UIViewType.Referral_success);

			PlayerData.gems+=5;

		} else {
			if(OnVerificationFailed!=null){
				OnVerificationFailed();
			}

			MenuController.ShowPopUP(Localization.instance.Get("The referral code is invalid."));
		}
	}

	void OnSubmit(){
		submitReferralCode (inputLabel.text);
	}

	[ContextMenu("code")]
	void d_gen(){
		string s = generateReferralCode ();

		bool b = verifyReferralCode (s);
		Debug.LogWarning (s + " " + b);
	}

	/// <summary>
	/// rewardStatus must be at least as long as rewards. Once a code has been entered, codeEnterSet
	/// is hidden.
	/// </summary>
	void updateReferralStatus(){
		int fd = PlayerData.referredFriends;

		for (int i=0; i<rewards.Length; i++) {
			if(rewards[i].friends <=fd){
				rewardStatus[i].SetActive(true);
			}else{
				rewardStatus[i].SetActive(false);
			}
		}

		uil_fdNum.text = fd.ToString ();

		if (PlayerData.referralCodeEntered) {
			codeEnterSet.SetActive(false);
			nonCodeEnterSet.SetActive(true);
		} else {
			codeEnterSet.SetActive(true);
			nonCodeEnterSet.SetActive(false);
		}
	}

	/// <summary>
	/// Maps each reward to gems or a character unlock. Any other value changes nothing.
	/// </summary>
	void receiveReward(ReferralReward r){
		switch (r) {
			case ReferralReward.Gem_1:{
					PlayerData.gems ++;
			break;
			}
			case ReferralReward.Gem_5:{
					PlayerData.gems +=5;
			break;
			}
			case ReferralReward.cha_7:{
				PlayerData.setCharacterUnlocked("Puppy_7" , true);
			break;
			}
			case ReferralReward.cha_6:{
				PlayerData.setCharacterUnlocked("Puppy_6" , true);
			break;

			}
			case ReferralReward.cha_cos_3:{
				PlayerData.setCharacterUnlocked("Puppy_Cos_3" , true);
			break;
			}
			
		}
	}

	public void shareFB(){
		Facebook.ShowDialog("feed" , fbParams);
	}
	
	/// <summary>
	/// Any response without an exception marks the code as shared, which is what lets checkReferral
	/// run.
	/// </summary>
	public void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception)
	{
		if(exception == null)
			{	
				PlayerData.referralCodeShared = true;

				if(cargo.ContainsKey("post_id"))
				{
					LogController.Log("Posted to wall, post_id: " + cargo["post_id"]);
				}
			}
		else if (exception is FacebookDialogCancelledException)
			{
				LogController.Log("Post to wall cancelled: " + cargo.toJson());
			}
		else
			{
				LogController.Log("Post to wall failed : " + cargo.toJson());
			}
		
	}

	void endAnimation(){
		panel.repositionClipping = true;
	}

	/// <summary>
	/// Turns on test mode, marks the code as shared and sets the last check two days back, so the
	/// next check rolls for two days.
	/// </summary>
	[ContextMenu("Emulate add friend")]
	void d_add(){
		d_test = true;

		PlayerData.referralCodeShared = true;
		PlayerData.lastTimeCheckReferral=DateTime.Now.AddDays(-2).ToString();

		Debug.LogWarning (DateTime.Now.AddDays(-2).ToString());

	}

	[ContextMenu("Set friend num")]
	void d_fd(){
		PlayerData.referredFriends = d_fdNum;
	}

	[ContextMenu("Success")]
	void d_s(){
		MenuController.GetInstance ().AddView (UIViewType.Referral_success);
	}


	[ContextMenu("Test")]
	void d_t(){
		d_test = true;
	}

	void d_st(){
		d_test = false;
	}

	/// <summary>
	/// Draws debug buttons with GUILayout. Most of them are shown only while d_test is set.
	/// </summary>
	void OnG2UI(){
		GUILayout.BeginVertical();
		if (d_test) {
			
			if (GUILayout.Button("Gen Fd")) {
				d_add();
			}
			if (GUILayout.Button("reset Fd")) {
				d_fdNum =0 ;

				d_fd();
				updateReferralStatus();
			}

			if (GUILayout.Button("show success")) {
				d_s();
			}

			if (GUILayout.Button("reset code")) {
				PlayerData.referralCodeEntered = false;
				updateReferralStatus();
			}

			if(GUILayout.Button("Shared code: "+d_shared+" (Refresh)")){
				d_shared = PlayerData.referralCodeShared;
			}

			if(GUILayout.Button("Internet: "+IsThereConnection)){

			}

			if(GUILayout.Button("Stop test")){
				d_test =false;
			}
		} else {
			if(GUILayout.Button("Start test")){
				d_test =true;
			}
		}

		GUILayout.EndVertical();
		
		
	}
}
