using UnityEngine;

// The game's log.
public class LogController
{
	static public void Log(string message)
	{
		Debug.Log(message);
	}
}
