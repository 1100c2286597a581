/*
 * Shows the current app config's version, prefixed with "v", in a label on Awake.
 */
using UnityEngine;

public class VersionNum : MonoBehaviour {
	
	public UILabel uiLabel_VersionNum;
	
	// Use this for initialization
	void Awake () {
		uiLabel_VersionNum.text = "v" + AppConfigController.GetCurrentAppConfig().version;
	}
}
