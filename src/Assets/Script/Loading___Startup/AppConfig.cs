// The configuration of this build of the app: platform, version, store and web links, Facebook post,
// Google Play Games id, and the localization keys of the quit and review texts.
[System.Serializable]
public class AppConfig
{
	public Platform platform = Platform.Android;
	public string version = "1.0.0";
	public string bundleID = "com.example.gamekitty";
	public string productSKUPrefix = "com.example.gamekitty.";

	public string googlePlayStoreLink = "market://details?id=com.example.gamekitty";
	public string privacyPolicyLink = "https://www.example.com/privacy";
	public string facebookPageLink = "https://www.example.com/facebook";

	public string facebookID = "000000000000000";
	public string facebookPostName = "Kitty Run";
	public string facebookPostPicPath = "https://www.example.com/icon.png";

	public string googleGameServicesID = "000000000000";

	// Localization keys (the callers pass them through Localization.Get).
	public string quitAppTitle = "QuitTitle";
	public string quitAppDesc1 = "QuitDesc1";
	public string quitAppDesc2 = "QuitDesc2";
	public string quitAppConfirmText = "QuitConfirm";
	public string quitAppCancelText = "QuitCancel";
	public string reviewAppDesc = "ReviewDesc";
}
