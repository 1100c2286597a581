/*
 * Sends this button's direction to the input controller on press-down only, ignoring the release.
 */
using UnityEngine;

public class InputBtn : MonoBehaviour {
	public InputController inputController;
	public InputBtnType inputBtnType;
	void OnPress(bool b){
		pressed(b);
	}

	void pressed(bool b)
	{
		if(b == false)
			return;
		inputController.pressedBtn(inputBtnType);
	}


}
