// Stand-in for the Muneris SDK (store, ads, Facebook, push): crash-report callback (Muneris.CrashReport); this stand-in reports no crash. Not the real SDK.
namespace Muneris.CrashReport
{
	public interface ICrashReportCallback
	{
		void OnPreviousSessionCrash();
		void OnPreviousCrashDetect();
	}
}
