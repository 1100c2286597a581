// Stand-in for UnityEngine (the Unity engine): Debug, the log - messages and warnings to standard error, errors and exceptions to Engine.Output. Not the real engine.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) {
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.Error.WriteLine("warning: " + message);
		}

		public static void LogError(object message) {
			Engine.Emit("error: " + message);
		}

		public static void LogException(Exception exception) {
			if (exception == null)
				return;
			Engine.Emit("error: " + exception.GetType().Name + ": " + exception.Message);
			Console.Error.WriteLine(exception);
		}
	}
}
