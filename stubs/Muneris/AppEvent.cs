// Stand-in for the Muneris SDK (store, ads, Facebook, push): app events (Muneris.AppEvent), recorded and printed. Not the real SDK.
using System.Collections;
using System.Collections.Generic;

namespace Muneris.AppEvent
{
	public interface IAppEventCallback
	{
		void OnEvent(string eventName, Hashtable args);
	}

	public static class AppEvents
	{
		// Every event name reported, in order (for tests).
		public static readonly List<string> Reported = new List<string>();

		public static void Report(string eventName)
		{
			Report(eventName, null);
		}

		// Records and prints the event ("event: NAME") and tells each IAppEventCallback, each with its own copy of the parameters.
		public static void Report(string eventName, Hashtable parameters)
		{
			Reported.Add(eventName);
			global::Muneris.Muneris.Print("event: " + eventName);
			global::Muneris.Muneris.Dispatch<IAppEventCallback>(c =>
				c.OnEvent(eventName, parameters == null ? new Hashtable() : new Hashtable(parameters)));
		}
	}
}
