// The series a build of the game belongs to (GameCharSceneInfo.gameSeries).
[System.Serializable]
public enum GameSeries
{
	AstroBoy_Run,
	DC_Comic_Run
}
