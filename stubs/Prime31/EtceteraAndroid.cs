// Stand-in for the Prime31 Etcetera plugin (Android native alerts): an alert is printed and waits for the player's button press. Not the real plugin.
using System;

public static class EtceteraAndroid
{
	static string[] shownButtons;

	// The alert waiting for a button, as printed ("alert: TITLE | MESSAGE | [BTN1] [BTN2]"); null when none.
	public static string ShownAlert { get; private set; }

	public static void showAlert2(string title, string message, string positiveButton, string negativeButton)
	{
		ShownAlert = "alert: " + title + " | " + message + " | [" + positiveButton + "] [" + negativeButton + "]";
		shownButtons = new string[] { positiveButton, negativeButton };
		if (UnityEngine.Engine.Output != null)
			UnityEngine.Engine.Output(ShownAlert);
	}

	// The player's `alert BUTTON`: presses the shown alert's button with that text (case ignored), closes the alert and
	// raises EtceteraAndroidManager.alertButtonClickedEvent with the button's text. False when no shown button has that text.
	public static bool PressAlertButton(string text)
	{
		if (shownButtons == null)
			return false;
		foreach (string button in shownButtons)
		{
			if (string.Equals(button, text, StringComparison.OrdinalIgnoreCase))
			{
				shownButtons = null;
				ShownAlert = null;
				EtceteraAndroidManager.RaiseAlertButtonClicked(button);
				return true;
			}
		}
		return false;
	}

	// Forgets the shown alert (between tests).
	public static void ResetStandIn()
	{
		shownButtons = null;
		ShownAlert = null;
	}
}

public static class EtceteraAndroidManager
{
	public static event Action<string> alertButtonClickedEvent;

	internal static void RaiseAlertButtonClicked(string button)
	{
		if (alertButtonClickedEvent != null)
			alertButtonClickedEvent(button);
	}
}
