using System;

// The game's clock: the device's local time.
public class TimeManager
{
	static public DateTime GetCurrentDateTime()
	{
		return DateTime.Now;
	}

	// The time the given number of seconds from now.
	static public DateTime GetTargetDateTime(int seconds)
	{
		return GetCurrentDateTime().AddSeconds(seconds);
	}

	// Seconds left until the target time (negative once it has passed).
	static public float GetRemainingTime(DateTime target)
	{
		return (float)(target - GetCurrentDateTime()).TotalSeconds;
	}
}
