// The price of one character and the upgrades sold for it.
[System.Serializable]
public class CharPricingInfo
{
	public string charType;
	public CurrencyType currencyType;
	public int price;
	public string iapIndex;
	public string iapPricing;
	public string productId;
	public UpgradeMapping[] upgradeMappings = new UpgradeMapping[0];
}
