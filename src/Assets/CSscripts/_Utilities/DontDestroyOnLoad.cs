/*
 * Keeps the object across scene loads and pauses game time and audio while the application lacks
 * focus.
 */
using UnityEngine;

public class DontDestroyOnLoad : MonoBehaviour {
	void Awake() {
		DontDestroyOnLoad(gameObject);
	}

    void OnApplicationFocus(bool focusStatus) {
        if (!focusStatus)
        {
            Time.timeScale = 0;
            AudioListener.pause = true;
        }
        else
        {
            // Regaining focus always sets timeScale to 1, whatever it was before.
            Time.timeScale = 1;
            AudioListener.pause = false;
        }
    }
}
