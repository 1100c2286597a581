/*
 * Handles a store button: on click it plays a sound, then either opens the offers screen for the
 * four free types or starts an in-app purchase with the product identifier mapped from its type.
 */
using UnityEngine;

public class IAPBtn : MonoBehaviour {

	public enum IAPType{
		Pack1,
		Pack2,
		Pack3,
		Pack4,
		Pack5,
		Free,
		FreeCoinsFromStore,
		FreeCoinsFromCharStore,
		FreeCoinsFromTitle,
		Package

	}
	public IAPType iapType;
	public string packageName = string.Empty;

	public string chingAudioName		= "generic";
	public string activeAudioName		= "mission";
	AudioClip audioChing;
	AudioClip audioActivate;
	bool switchCheck					= true;

	void OnEnable()
	{
		audioChing		= AudioContainer.getAudioClip(chingAudioName);
		audioActivate	= AudioContainer.getAudioClip(activeAudioName);

		gameObject.audio.volume = PlayerData.settingsSoundVolume;
	}

	void OnClick()
	{
		// Clicks are ignored entirely, with no sound, while a menu popup is open.
		if(MenuController.GetInstance()._isPopUp)
			return;

		audio.clip = audioChing;
		if(audio.clip != null)
		{
			audio.Play();
		}
		
		purchaseItem();
	}
	
	void purchaseItem()
	{
		switch(iapType)
		{
		case IAPType.Free:
		case IAPType.FreeCoinsFromStore:
		case IAPType.FreeCoinsFromCharStore:
		case IAPType.FreeCoinsFromTitle:
			MunerisController.GetInstance().ShowOffers();
			break;
		default:
			PurchaseController.PurchaseInAppProduct(getPackageString());
			break;
		}
	}
	
	/// <summary>
	/// Pack values map to fixed product identifiers, and Package uses the inspector-set
	/// packageName. Any other type yields an empty string, but purchaseItem routes those types to
	/// the offers screen before this is reached.
	/// </summary>
	string getPackageString()
	{
		switch(iapType)
		{
		case IAPType.Pack1:
			return "300.coins";
		case IAPType.Pack2:
			return "900.coins";
		case IAPType.Pack3:
			return "4200.coins";
		case IAPType.Pack4:
			return "11200.coins";
		case IAPType.Pack5:
			return "24000.coins";
		case IAPType.Package:
			return packageName;
		}
		return string.Empty;
	}
}
