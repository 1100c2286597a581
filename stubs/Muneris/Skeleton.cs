// Stand-in for the Muneris SDK (skeleton; to be replaced by the real stand-in files).
namespace Muneris {
	public class Muneris { }
	public interface IMunerisCallback { }
	public interface ITextMessageCallback { }
	public interface IUntypedMessagecallback { }
	public class TextMessage { }
	public class Message { }
	
}
namespace Muneris.AppEvent { public class AppEvents { } public interface IAppEventCallback { } }
namespace Muneris.AppState { public class AppStateConflict { } public interface IAppStateCallback { } public class AppStateRestoreException : System.Exception { } public class AppStateBackupException : System.Exception { } }
namespace Muneris.AppVersionCheck { public interface IAppVersionCheckCallback { } public class NewAppVersion { } }
namespace Muneris.BannerAd { public interface IBannerAdCallback { } public class BannerAdEvent { } public class BannerAdResponse { } public class BannerAdException : System.Exception { } }
namespace Muneris.CrashReport { public interface ICrashReportCallback { } }
namespace Muneris.Facebook { public class Facebook { } public interface IFacebookApiCallback { } public interface IFacebookDialogCallback { } public interface IFacebookSessionCallback { } public class FacebookDialogException : System.Exception { } public class FacebookSessionException : System.Exception { } public class FacebookApiException : System.Exception { } }
namespace Muneris.PushNotification { public interface IPushMessageCallback { } public interface IPushNotificationCallback { } public class PushMessage { } public class GooglePushRegistrationException : System.Exception { } public class ApplePushRegistrationException : System.Exception { } }
namespace Muneris.Takeover { public class Takeovers { } public class TakeoverAvailability { } public interface ITakeoverCallback { } public class TakeoverEvent { } public class TakeoverException : System.Exception { } }
namespace Muneris.VirtualStore { public class VirtualStore { } public interface IProductMessageCallback { } public interface IPurchaseStatusCallback { } public interface IVirtualStoreCallback { } public class Product { } public class ProductPackage { } public class ProductMessage { } public class VirtualStoreException : System.Exception { } }
