/*
 * Shows one mission's localized name and description with a done or not-done sprite. init sets
 * these from the completion state saved in PlayerData. When the completion event names the same
 * mission, the entry flips to done; report buttons skip that subscription, so they only reflect
 * the state read at init.
 */
using UnityEngine;

public class Mission : MonoBehaviour {

	public UILabel missionName; 
	public UILabel missionInfo; 
	public UISprite spriteDone;
	public UISprite spriteNotDone;
	
	public MissionsController.MissionList missionType;
	
	bool _missionCompleted;
	
	float _missionDisplayTimeOut;
	
	public bool reportButton = false;
	
	public void init(MissionsController.MissionList type)
	{
		missionType = type;
		
		_missionCompleted = PlayerData.getMission(missionType);
		
		Localization loc = Localization.instance;
		
		missionName.text = loc.Get(MissionsController.getMissionName(missionType));
		missionInfo.text = loc.Get(MissionsController.getMissionInfo(missionType));
		spriteDone.transform.gameObject.SetActiveRecursively(_missionCompleted);
		spriteNotDone.transform.gameObject.SetActiveRecursively(!_missionCompleted);
	}
	
	void Awake()
	{
		// reportButton is read here and again in OnDestroy, so it has to be set before Awake, for
		// example in the inspector, for the subscribe and unsubscribe to match.
		if (!reportButton)
		{
			MissionsController.OnMissionCompleted += onMissionCompleted;
		}
	}
	
	void OnDestroy()
	{
		if (!reportButton)
		{
			MissionsController.OnMissionCompleted -= onMissionCompleted;
		}
	}
	
	void onMissionCompleted(MissionsController.MissionList mission)
	{
		// Every Mission instance receives every completion event, so only the entry whose type
		// matches reacts.
		if (mission == missionType)
		{
			Debug.Log("mission complete");
			spriteDone.transform.gameObject.SetActiveRecursively(true);
			spriteNotDone.transform.gameObject.SetActiveRecursively(false);
		}
	}
}
