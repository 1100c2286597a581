// Stand-in for the Muneris SDK (store, ads, Facebook, push): new-version notice (Muneris.AppVersionCheck), sent only by a test's delivery. Not the real SDK.
namespace Muneris.AppVersionCheck
{
	public interface IAppVersionCheckCallback
	{
		void OnNewVersionAvailable(NewAppVersion newAppVersion);
	}

	public class NewAppVersion
	{
		string storeUrl;

		internal NewAppVersion(string storeUrl)
		{
			this.storeUrl = storeUrl;
		}

		// Opens the app's store page.
		public void GoToAppStore()
		{
			UnityEngine.Application.OpenURL(storeUrl);
		}

		public override string ToString()
		{
			return "NewAppVersion: " + storeUrl;
		}
	}
}
