// Stand-in for UnityEngine (the Unity engine): AndroidJavaClass/AndroidJavaObject - answers the one Java call the game makes (the device's language, from this machine's locale). Not the real engine.
using System;
using System.Globalization;

namespace UnityEngine {
	public class AndroidJavaException : Exception {
		public AndroidJavaException(string message) : base(message) { }
	}

	public class AndroidJavaObject : IDisposable {
		internal readonly string m_ClassName;

		public AndroidJavaObject(string className, params object[] args) {
			m_ClassName = className;
		}

		public T CallStatic<T>(string methodName, params object[] args) {
			if (m_ClassName == "com.test.test.DeviceLanguage" && methodName == "getDefaultLanguage" && typeof(T) == typeof(string))
				return (T)(object)DeviceLanguage();
			throw new AndroidJavaException("java.lang.NoSuchMethodError: no static method " + methodName + " in " + m_ClassName);
		}

		public void Dispose() { }

		// Java's Locale.getDefault().toString() for this machine's locale: "en_US", "zh_TW", "zh_CN" ...
		static string DeviceLanguage() {
			CultureInfo culture = CultureInfo.CurrentUICulture;
			string language = culture.TwoLetterISOLanguageName;
			if (language == "iv" || language.Length == 0)
				return "en_US";
			string[] parts = culture.Name.Split('-');
			string region = null;
			for (int i = parts.Length - 1; i > 0; i--)
				if (parts[i].Length == 2 || parts[i].Length == 3 && char.IsDigit(parts[i][0])) {
					region = parts[i].ToUpperInvariant();
					break;
				}
			if (region == null && language == "zh")
				region = culture.Name.Contains("Hant") ? "TW" : "CN";
			return region == null ? language : language + "_" + region;
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) { }
	}
}
