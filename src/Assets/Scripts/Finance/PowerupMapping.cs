// The price of one level of a powerup.
[System.Serializable]
public class PowerupMapping
{
	public PowerupsController.PowerupType type;
	public int level;
	public CurrencyType currency;
	public int cost;

	public PowerupMapping(PowerupsController.PowerupType type, int level, CurrencyType currency, int cost)
	{
		this.type = type;
		this.level = level;
		this.currency = currency;
		this.cost = cost;
	}
}
