// The price of one level of a character's upgrade (helmet, boots, shield).
[System.Serializable]
public class UpgradeMapping
{
	public UpgradeBtnController.UtilityType type;
	public int level;
	public CurrencyType currency;
	public int cost;

	public UpgradeMapping(UpgradeBtnController.UtilityType type, int level, CurrencyType currency, int cost)
	{
		this.type = type;
		this.level = level;
		this.currency = currency;
		this.cost = cost;
	}

	// The mapping of the given type and level, or null when there is none (the upgrade is at its top level).
	static public UpgradeMapping Find(UpgradeMapping[] mappings, UpgradeBtnController.UtilityType type, int level)
	{
		if (mappings == null)
		{
			return null;
		}

		for (int i = 0; i < mappings.Length; i++)
		{
			if (mappings[i] != null && mappings[i].type == type && mappings[i].level == level)
			{
				return mappings[i];
			}
		}

		return null;
	}
}
