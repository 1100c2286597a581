/*
 * On iPhone or Android builds in the Game_Kitty scene, copies store-localized prices into the
 * price-tag list, matched by product title. setLocalPrice is cleared before the prices are read,
 * so the copy happens on the first qualifying frame only, even if no prices were available then.
 */
using UnityEngine;
using System.Collections.Generic;

public class LocalizedPriceTagController : MonoBehaviour
{
	public static LocalizedPriceTagController 		_instance;
	public List<LocalizedPriceTag> priceTags;
	private static Dictionary<string, int> cu;
	
	private bool setLocalPrice = true;
	
	void Update()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if(Application.loadedLevelName.Equals("Game_Kitty") && setLocalPrice)
			{
				setLocalPrice = false;
				if(PurchaseController.localizedPrice!=null)
				{
					Debug.Log("localizedPrice.Count "+PurchaseController.localizedPrice.Count);
					foreach (KeyValuePair<string, string> pair in PurchaseController.localizedPrice)
					{
						Debug.Log("tagKey "+pair.Key+ "tag Value "+pair.Value);
						
						switch (pair.Key)
						{
							case "30000 Coins":
							priceTags[0].PriceTagSet(pair.Value);
							break;
							
							case "90000 Coins":
							priceTags[1].PriceTagSet(pair.Value);
							break;
							
							case "420000 Coins":
							priceTags[2].PriceTagSet(pair.Value);
							break;
							
							// This price fills two tags, indexes 3 and 5, so the list needs at
							// least six entries.
							case "1120000 Coins":
							priceTags[3].PriceTagSet(pair.Value);
							priceTags[5].PriceTagSet(pair.Value);
							break;
							
							case "2400000 Coins":
							priceTags[4].PriceTagSet(pair.Value);
							break;
							
							// Unrecognized titles are skipped.
							default :
							break;
						
						}
					}
				}
				else
				{
					Debug.Log("Nothing to fetch");
				}
			}
		}
		
	}
}
