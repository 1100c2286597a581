// What a number of referred friends earns (ReferralController.rewards).
[System.Serializable]
public enum ReferralReward
{
	Gem_1,
	Gem_5,
	cha_7,
	cha_6,
	cha_cos_3
}
