// Stand-in for UnityEngine (the Unity engine): Application, SystemInfo and Screen - the device the game runs on (this player plays an Android phone). Not the real engine.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public enum RuntimePlatform {
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum SystemLanguage {
		Chinese = 6,
		English = 10,
		French = 14,
		German = 15,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Spanish = 34,
		Thai = 36,
		Unknown = 42
	}

	public static class Application {
		internal static string s_LoadedLevelName = string.Empty;

		// The player plays the phone the game was built for.
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Unloads the scene (objects kept by DontDestroyOnLoad stay) and builds the named one through Engine.SceneLoader,
		// at the end of the frame when called from a script.
		public static void LoadLevel(string name) {
			Engine.LoadLevel(name);
		}

		public static void Quit() {
			Engine.QuitRequested = true;
			Engine.Emit("quit");
		}

		public static void OpenURL(string url) {
			Engine.Emit("url: " + url);
		}

		public static string persistentDataPath { get { return Engine.DataFolder; } }

		// This player cannot confirm a build's integrity.
		public static bool genuineCheckAvailable { get { return false; } }
		public static bool genuine { get { return false; } }

		// The language of this machine's locale.
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo culture = CultureInfo.CurrentUICulture;
				switch (culture.TwoLetterISOLanguageName) {
					case "iv":
					case "en": return SystemLanguage.English;
					case "zh": return SystemLanguage.Chinese;
					case "fr": return SystemLanguage.French;
					case "de": return SystemLanguage.German;
					case "id":
					case "in": return SystemLanguage.Indonesian;
					case "it": return SystemLanguage.Italian;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "pt": return SystemLanguage.Portuguese;
					case "es": return SystemLanguage.Spanish;
					case "th": return SystemLanguage.Thai;
					default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	public static class SystemInfo {
		internal static string s_DeviceId;

		// A hex id made once and kept in the data folder (deviceid.txt).
		public static string deviceUniqueIdentifier {
			get {
				if (s_DeviceId != null)
					return s_DeviceId;
				string path = Path.Combine(Engine.DataFolder, "deviceid.txt");
				string id = File.Exists(path) ? File.ReadAllText(path).Trim() : string.Empty;
				if (id.Length == 0) {
					id = Guid.NewGuid().ToString("N");
					File.WriteAllText(path, id);
				}
				s_DeviceId = id;
				return id;
			}
		}
	}

	// The screen of an 800x480 phone at 240 dots per inch.
	public static class Screen {
		public static int width { get { return 800; } }
		public static int height { get { return 480; } }
		public static float dpi { get { return 240f; } }
	}
}
