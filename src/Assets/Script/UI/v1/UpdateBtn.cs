/*
 * Clicking this object asks InitController to open the app store.
 */
using UnityEngine;

public class UpdateBtn : MonoBehaviour {

    void OnClick()
    {
        InitController.GetInstance().OnGoToAppStore();
    }
}
