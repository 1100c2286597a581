// A store package of consumable currency: its package name, what it gives and how much.
[System.Serializable]
public class ConsumablePackageMapping
{
	public string packageName;
	public CurrencyType type;
	public int quantity;

	public ConsumablePackageMapping(string packageName, CurrencyType type, int quantity)
	{
		this.packageName = packageName;
		this.type = type;
		this.quantity = quantity;
	}
}
