// The upgrade levels of one character (PlayerData.GetCharacterData).
[System.Serializable]
public class CharactarData
{
	public int helmetLv;
	public int bootsLv;
	public int shieldLv;
}
