using UnityEngine;

// The message popup's close button: thisButtonObj is the popup it closes.
public class PopUpBtn : MonoBehaviour {
	
	public GameObject thisButtonObj;
	
	void OnClick()
	{
		DupOnClick();
	}
	
	public void DupOnClick()
	{
		if (thisButtonObj != null)
			thisButtonObj.SetActive(false);
	}
}
