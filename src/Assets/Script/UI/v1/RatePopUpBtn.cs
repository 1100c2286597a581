using UnityEngine;

// One of the rating popup's three buttons; each closes the popup (thisButtonObj).
public class RatePopUpBtn : MonoBehaviour {
	
	public enum RateBtnType
	{
		OpenMarket,
		RemindLater,
		DontAskAgain
	}
	
	static public event System.Action OnAskForReviewOpenMarket;
	static public event System.Action OnAskForReviewRemindLater;
	static public event System.Action OnAskForReviewDontAskAgain;
	
	public RateBtnType rateBtnType;
	public GameObject thisButtonObj;
	
	// the store link the popup was shown with (MenuController.ShowRatingPopUP)
	[HideInInspector]
	public string link;
	
	void OnClick()
	{
		if (thisButtonObj != null)
			thisButtonObj.SetActive(false);
		
		switch (rateBtnType)
		{
			case RateBtnType.OpenMarket:
				if (!string.IsNullOrEmpty(link))
					Application.OpenURL(link);
				if (OnAskForReviewOpenMarket != null) OnAskForReviewOpenMarket();
				break;
			case RateBtnType.RemindLater:
				if (OnAskForReviewRemindLater != null) OnAskForReviewRemindLater();
				break;
			case RateBtnType.DontAskAgain:
				if (OnAskForReviewDontAskAgain != null) OnAskForReviewDontAskAgain();
				break;
		}
	}
}
