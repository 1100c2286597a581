// One reward of the daily bonus, by name (e.g. "Resurrect", "Ahead1000").
[System.Serializable]
public class DailyRewardMapping
{
	public string reward;

	public DailyRewardMapping(string reward)
	{
		this.reward = reward;
	}
}
