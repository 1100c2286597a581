// What a price is paid in. Coin must stay first: PurchaseController tests (int)currency == 0 for coins.
[System.Serializable]
public enum CurrencyType
{
	Coin,
	Gem,
	IAP
}
