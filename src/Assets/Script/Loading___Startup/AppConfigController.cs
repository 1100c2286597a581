// Hands out the configuration of this build of the app.
public class AppConfigController
{
	static private AppConfig _currentAppConfig = new AppConfig();

	static public AppConfig GetCurrentAppConfig()
	{
		return _currentAppConfig;
	}
}
