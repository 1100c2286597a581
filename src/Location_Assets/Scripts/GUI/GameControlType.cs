// How the player steers: the on-screen game pad or swipes (GameCharSceneInfo.gameControlType).
[System.Serializable]
public enum GameControlType
{
	Button,
	Swipe
}
