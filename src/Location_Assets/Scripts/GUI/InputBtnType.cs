// The on-screen game pad's buttons (InputBtn -> InputController.pressedBtn).
[System.Serializable]
public enum InputBtnType
{
	Up,
	Down,
	Right,
	Left
}
