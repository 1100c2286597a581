using UnityEngine;

// The startup step: wakes first in the scene, opens the saves before anything reads PlayerData and
// records the first launch.
public class InitController : MonoBehaviour
{
	static private InitController _Instance;

	static public InitController GetInstance()
	{
		return _Instance;
	}

	void Awake()
	{
		_Instance = this;

		PlayerData.InitSaves();

		if (string.IsNullOrEmpty(PlayerData.firstTimeLoginDate))
		{
			PlayerData.firstTimeLoginDate = TimeManager.GetCurrentDateTime().ToString();
		}
	}

	public void OnGoToAppStore()
	{
		Application.OpenURL(AppConfigController.GetCurrentAppConfig().googlePlayStoreLink);
	}
}
