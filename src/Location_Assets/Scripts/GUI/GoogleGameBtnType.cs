// The Google Play Games buttons (GoogleGameBtn -> GoogleGameController.clickedBtn).
[System.Serializable]
public enum GoogleGameBtnType
{
	Login,
	LeaderBoard,
	Achievement
}
