using UnityEngine;

// Turns the button pressed on a native alert (EtceteraAndroid) into OnDialogClicked(buttonText).
public class DialogController : MonoBehaviour {
	
	static public event System.Action<string> OnDialogClicked;
	
	void Awake()
	{
		EtceteraAndroidManager.alertButtonClickedEvent += alertButtonClicked;
	}
	
	void OnDestroy()
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertButtonClicked;
	}
	
	void alertButtonClicked(string buttonText)
	{
		if (OnDialogClicked != null) OnDialogClicked(buttonText);
	}
}
