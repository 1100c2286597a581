using UnityEngine;

// The analytics wrapper: each event is logged.
public class FlurryController
{
	static public void LogEvent(string eventName)
	{
		Debug.Log("Flurry event: " + eventName);
	}

	static public void LogEvent(string eventName, string paramName, string paramValue)
	{
		Debug.Log("Flurry event: " + eventName + " (" + paramName + ": " + paramValue + ")");
	}
}
