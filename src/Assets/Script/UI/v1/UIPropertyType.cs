// The properties MenuController publishes to UIPropertySprite (strings) and UIPropertySilder (floats).
[System.Serializable]
public enum UIPropertyType
{
	Stamina,
	MaxStamina,
	CoinsToNextStarSegment,
	ComboBonusRequirement,
	CurrentCharacter
}
