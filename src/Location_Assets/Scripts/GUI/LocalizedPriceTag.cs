/*
 * Puts a localized price string on this object's label; empty strings and non-label widgets leave
 * it unchanged.
 */
using UnityEngine;

public class LocalizedPriceTag : MonoBehaviour
{
	public void PriceTagSet(string _priceAmountLocalized)
	{
		if(_priceAmountLocalized.Length>0)
		{
		UIWidget widget		      = this.GetComponent<UIWidget>();
		UILabel  uiLabelPriceTag	= widget as UILabel;
		if(uiLabelPriceTag != null)
			{
				uiLabelPriceTag.text = _priceAmountLocalized;			
			}
		}
	}
	
}
