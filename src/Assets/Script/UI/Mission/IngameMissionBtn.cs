/*
 * Shows a mission banner when a mission is unlocked. The unlock event fills in the localized name
 * and description, shows the done sprite and starts a countdown. Each frame, Update eases the
 * transform toward an on-screen point while the countdown is above 1, and back off-screen once it
 * drops below 1.
 */
using UnityEngine;

public class IngameMissionBtn : MonoBehaviour {
	
	public MissionsController.MissionList missionType;

	public UILabel missionName; 
	public UILabel missionInfo; 
	public UISprite spriteDone;
	public UISprite spriteNotDone;
		
	bool _missionCompleted;
	
	float _missionDisplayTimeOut;
	

	void Awake () {
		MissionsController.OnMissionUnlocked += onMissionUnlocked;
	}
	
	void OnDestroy () {
		MissionsController.OnMissionUnlocked -= onMissionUnlocked;
	}
	
	void Update () {
		updateMissionButton();
	}
	
	void updateMissionButton ()
	{
		if (_missionDisplayTimeOut > 0)
		{
			// The countdown falls at a quarter of real time, so the 2.0 set on unlock gives about
			// 4 seconds sliding in and staying, then about 4 seconds sliding out.
			_missionDisplayTimeOut -= Time.deltaTime*0.25f;
			
			if (_missionDisplayTimeOut > 1.0f)
			{
				// Lerping by deltaTime*5 from the current position moves a fixed fraction of the
				// remaining distance each frame, so the motion slows as it nears the target.
				transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(180,111,0), Time.deltaTime*5);
			}
			else
			{
				transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(-300,111,0), Time.deltaTime*5);
			}
		}
	}
	
	void onMissionUnlocked(MissionsController.MissionList mission)
	{
		this.missionType = mission;
		_missionDisplayTimeOut = 2.0f;
		
		Localization loc = Localization.instance;
		
		missionName.text = loc.Get(MissionsController.getMissionName(missionType));
		missionInfo.text = loc.Get(MissionsController.getMissionInfo(missionType));
		spriteDone.transform.gameObject.SetActiveRecursively(true);
		spriteNotDone.transform.gameObject.SetActiveRecursively(false);
	}


}
