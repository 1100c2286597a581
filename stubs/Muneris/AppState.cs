// Stand-in for the Muneris SDK (store, ads, Facebook, push): app-state backup types (Muneris.AppState); this stand-in never backs up. Not the real SDK.
using System;

namespace Muneris.AppState
{
	public interface IAppStateCallback
	{
		void OnAppStateBackup(string owner, AppStateBackupException exception);
		void OnAppStateRestore(string owner, AppStateRestoreException exception);
		void OnAppStateConflict(string owner, AppStateConflict appStateConflict);
	}

	public class AppStateConflict
	{
	}

	public class AppStateBackupException : Exception
	{
	}

	public class AppStateRestoreException : Exception
	{
	}
}
