// A character's special skill (PlayerController.skill).
[System.Serializable]
public enum PlayerSkill
{
	None,
	Magnet
}
