/*
 * While enabled, narrows the main camera to 36° and places the model camera at one of five random
 * x positions; disabling restores 60°.
 */
using UnityEngine;
public class SetRandomCharacters : MonoBehaviour {
	
	public Camera modelCamera;
	public Camera mainCamera;

	void OnEnable() {
		mainCamera.fieldOfView = 36.0f;
		// Integer Range excludes 6, giving 1–5.
		int randomVal =	Random.Range (1, 6);
		Vector3 camPos = modelCamera.transform.localPosition;
		switch(randomVal) {
		case 1:
			camPos.x = 4423;
			break;
		case 2:
			
			camPos.x = 4826;
			break;
		case 3:
			
			camPos.x = 5190;
			break;
		case 4:
			
			camPos.x = 5588;
			break;
		case 5:
			
			camPos.x = 5986;
			break;
		}
		modelCamera.transform.localPosition = camPos;
	
	}
	
	void OnDisable () {
		mainCamera.fieldOfView = 60.0f;
	}
}
