// The screens (views) MenuController shows; UIViewComponents belong to one or more of them.
// Title is the main menu (gameState.startMenu); the views after Referral_success are one per game state the
// game enters, named after GameController.gameState. IAP, NotEnoughCoins and NotEnoughGems serve their states too.
[System.Serializable]
public enum UIViewType
{
	None,
	Splash,
	Title,
	Update,
	AddEnergy,
	IAP,
	NotEnoughCoins,
	NotEnoughGems,
	MissionClear,
	Referral,
	Referral_friend,
	Referral_success,
	Opening,
	Playing,
	ResumeCountDown,
	PauseMenu,
	Options,
	Missions,
	Store,
	MissionReport,
	GameOver,
	Stats,
	CharacterStore,
	Leaderboard,
	FacebookList,
	DailyBonus,
	AskForContinue
}
