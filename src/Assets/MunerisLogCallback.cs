/*
 * Implements every Muneris callback interface listed on the class and turns each notification into
 * a colored log entry. Most handlers pass their own method, from MethodBase.GetCurrentMethod(),
 * plus their arguments to Log. Log picks a hex color from a small name table, writes a short
 * Debug.Log line and sends a formatted multi-line entry to LogController. A few handlers do more:
 * the package query logs each package's name and local price, OnEvent writes the event name into
 * its argument table, and a new app version sends the user to the app store. MunerisController
 * registers an instance at startup.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using UnityEngine;

using Muneris.VirtualStore;
using Muneris.BannerAd;
using Muneris.AppVersionCheck;

using Muneris.PushNotification;
using Muneris.Facebook;
using Muneris.Takeover;
using Muneris.AppState;

public class MunerisLogCallback : Muneris.AppEvent.IAppEventCallback, IAppStateCallback, Muneris.AppVersionCheck.IAppVersionCheckCallback, Muneris.BannerAd.IBannerAdCallback, Muneris.IMunerisCallback, Muneris.ITextMessageCallback, Muneris.IUntypedMessagecallback,Muneris.CrashReport.ICrashReportCallback, Muneris.Facebook.IFacebookApiCallback, Muneris.Facebook.IFacebookDialogCallback, Muneris.Facebook.IFacebookSessionCallback, Muneris.PushNotification.IPushMessageCallback, Muneris.PushNotification.IPushNotificationCallback, Muneris.Takeover.ITakeoverCallback, Muneris.VirtualStore.IProductMessageCallback, Muneris.VirtualStore.IPurchaseStatusCallback, Muneris.VirtualStore.IVirtualStoreCallback
{
	public void OnProductsQuery(List<Product> products, VirtualStoreException exception)
	{
		Log ("yellow", MethodBase.GetCurrentMethod(), products.ToArray (), exception);
	}
	
	/// <summary>
	/// On success, logs each package's name and localized price through Debug.Log and one
	/// completion line through LogController; on failure, it logs only the exception.
	/// </summary>
	public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
	{
		Debug.Log("SVS Call Back came OnProductPackagesQuery :: LOG");
		if(exception==null)
		{
			Debug.Log("SVS Call Back came OnProductPackagesQuery Not null :: LOG");
			foreach(ProductPackage pack in productPackages)
			{
				Debug.Log(pack.Name+":: LOG");
				Debug.Log (pack.AppStoreInfo.LocalPriceWithCurrency+" :: LOG");
			}
			
			LogController.Log("SVS OnProductPackageQueryComepleted: :: LOG ");		

		}
		else
		{
			LogController.Log("SVS OnProductPackageQueryFail: "+exception);		

		}
	}
	
	/// <summary>
	/// Deferred purchases are not logged.
	/// </summary>
	public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
	{
	}
	
	public void OnBannerAdInit (BannerAdEvent bannerAdEvent)
	{
		Log ("brown", MethodBase.GetCurrentMethod(), bannerAdEvent);
	}
	
	public void OnBannerAdLoad (BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse)
	{
		Log ("brown", MethodBase.GetCurrentMethod(), bannerAdEvent, bannerAdResponse);
	}
	
	public void OnBannerAdDismiss(BannerAdEvent bannerAdEvent)
	{
		Log ("brown", MethodBase.GetCurrentMethod(), bannerAdEvent);
	}
	
	public void OnBannerAdFail (BannerAdEvent bannerAdEvent, BannerAdException e)
	{
		Log ("brown", MethodBase.GetCurrentMethod(), bannerAdEvent, e);
	}
	
	/// <summary>
	/// Logs, then opens the app store page for the new version at once.
	/// </summary>
	public void OnNewVersionAvailable (NewAppVersion newAppVersion)
	{
		Log ("red", MethodBase.GetCurrentMethod());
		newAppVersion.GoToAppStore();
	}
	
	public void OnPushMessageReceive (PushMessage pushMessage)
	{
		Log ("yellow", MethodBase.GetCurrentMethod(), pushMessage);
	}
	
	public void OnUntypedMessageReceive(Muneris.Message message)
	{
		Log ("olive", MethodBase.GetCurrentMethod(), message);
	}
	
	public void OnTextMessageReceive(Muneris.TextMessage textMessage)
	{
		Log ("olive", MethodBase.GetCurrentMethod(), textMessage);
	}
	
	public void OnGooglePushRegister (string registrationId, GooglePushRegistrationException e)
	{
		Log ("white", MethodBase.GetCurrentMethod(), registrationId, e);
	}
	
	public void OnGooglePushUnregister (string registrationId, GooglePushRegistrationException e)
	{
		Log ("white", MethodBase.GetCurrentMethod(), registrationId, e);
	}
	
	public void OnApplePushRegister (string registrationId, ApplePushRegistrationException e)
	{
		Log ("white", MethodBase.GetCurrentMethod(), registrationId, e);
	}
	
	public void OnPreviousSessionCrash ()
	{
		Log ("yellow", MethodBase.GetCurrentMethod());
	}
	
	public void OnPreviousCrashDetect ()
	{
		Log ("yellow", MethodBase.GetCurrentMethod());
	}
	
	public void OnAppStateBackup (string owner, AppStateBackupException exception)
	{
		Log ("white", MethodBase.GetCurrentMethod(), owner, exception);
	}
	
	public void OnAppStateRestore (string owner, AppStateRestoreException exception)
	{
		Log ("white", MethodBase.GetCurrentMethod(), owner, exception);
	}
	
	public void OnAppStateConflict (string owner, AppStateConflict appStateConflict)
	{
		Log ("white", MethodBase.GetCurrentMethod(), owner, appStateConflict);
	}
	
	public void OnProductMessageReceive(ProductMessage productMessage)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productMessage);
	}
	
	/// <summary>
	/// Writes the event name into the caller's Hashtable under "(event name)" before logging, so
	/// args stays changed for any later reader. Hashtable.Add throws if that key is already
	/// present.
	/// </summary>
	public void OnEvent(string eventName, System.Collections.Hashtable args)
	{
        args.Add("(event name)" ,eventName);
		Log ("green", MethodBase.GetCurrentMethod(), args);
	}
	
	public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackage, exception);
	}
	
	public void OnProductPackageRestore (List<ProductPackage> productPackages, VirtualStoreException exception)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackages, exception);
	}
	
	public void OnProductPurchaseComplete (ProductPackage productPackage)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackage);
	}
	
	public void OnProductPurchaseFail(ProductPackage productPackage, VirtualStoreException e)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackage, e);
	}
	
	public void OnProductPurchaseCancel(ProductPackage productPackage)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackage);
	}
	
	public void OnProductRestoreComplete (System.Collections.ArrayList productPackages)
	{
		Log ("green", MethodBase.GetCurrentMethod(), productPackages);
	}
	
	public void OnProductRestoreFail (VirtualStoreException e)
	{
		Log ("green", MethodBase.GetCurrentMethod(), e);
	}
	
	public void OnFacebookLogin(Muneris.Facebook.FacebookSessionException exception)
	{
		Log ("red", MethodBase.GetCurrentMethod(), exception);
	}
	
	public void OnFacebookLogout(Muneris.Facebook.FacebookSessionException exception)
	{
		Log ("red", MethodBase.GetCurrentMethod(), exception);
	}
	
	/// <summary>
	/// The exception argument is not passed to Log, so only response and cargo show up in the
	/// entry; the API handler below does the same.
	/// </summary>
	public void OnFacebookDialogRespond(System.Collections.Hashtable response, System.Collections.Hashtable cargo, Muneris.Facebook.FacebookDialogException exception)
	{
		Log ("red", MethodBase.GetCurrentMethod(), response, cargo);
	}
	
	public void OnFacebookApiRespond (System.Collections.Hashtable graphObject, System.Collections.Hashtable cargo, FacebookApiException exception)
	{
		Log ("red", MethodBase.GetCurrentMethod(), graphObject, cargo);
	}
	
	public void OnTakeoverRequestStart (TakeoverEvent takeoverEvent)
	{
		Log ("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	
	public void OnTakeoverLoaded (TakeoverEvent takeoverEvent)
	{
		Log ("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	
	public void OnTakeoverDismiss (TakeoverEvent takeoverEvent)
	{
		Log ("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	
	/// <summary>
	/// Logs only the exception's Message text, where the other handlers pass exception objects
	/// whole.
	/// </summary>
	public void OnTakeoverFail (TakeoverEvent takeoverEvent, TakeoverException munerisException)
	{
		Log ("red", MethodBase.GetCurrentMethod(), takeoverEvent, munerisException.Message);
	}
	
	public void OnTakeoveRequestEnd (TakeoverEvent takeoverEvent)
	{
		Log ("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}    
	
	/// <summary>
	/// Maps red, green, white, olive and brown to hex codes; any other name, including yellow,
	/// keeps the FFFF00 default.
	/// </summary>
	void Log (string color, MethodBase method, params object[] parameters)
	{
		string c = "FFFF00";
		if (color == "red")
			c = "FF0000";
		else if (color == "green")
			c = "00FF00";
		else if (color == "white")
			c = "FFFFFF";
		else if (color == "olive")
			c = "99FF00";
		else if (color == "brown")
			c = "999900";
		Debug.Log(string.Format("color {0} method {1} params{2}", color, method.Name, parameters));
		// Each argument becomes "null" or "paramType:<type> value:<text>": Hashtables go through
		// toJson and everything else through ToString. For example, null and the int 5 give "null"
		// and "paramType:Int32 value:5".
		var paramStrs = from p in parameters select (p == null)? "null":string.Format("paramType:{0} value:{1}", p.GetType().Name, (p is Hashtable)? (p as Hashtable).toJson() : p.ToString());
		// The argument strings are joined with newlines and wrapped in bracketed hex color tags,
		// with [-] closing each color. The method name is drawn in the mapped color and the rest
		// in 999999.
		LogController.Log(string.Format ("*************[999999]\n [LogCallback] \n method:[-][{2}]{0}[-][999999] \n parameters:[-]{1}[999999] \n[-]*************", method.Name, string.Join ("\n", paramStrs.ToArray()), c));
	}
}
