/*
 * Turns scroll bar movement into vertical drags of a UIDraggableCamera, scaled by dragFactor.
 */
using UnityEngine;

public class CameraSlider : MonoBehaviour{
    public UIDraggableCamera draggableCamera;
    public UIScrollBar scrollBar;
    public float dragFactor = 100f;
    private float _oldValue;
	
    void Start(){
        if (scrollBar != null){
            scrollBar.onChange += OnChange;

            _oldValue = scrollBar.scrollValue;
        }
    }

    void OnChange(UIScrollBar sb){
        if (draggableCamera != null){
            // Example: moving from 0.20 to 0.25 with dragFactor 100 drags by (0, 5).
            float change = sb.scrollValue - _oldValue;
            draggableCamera.Drag(new Vector2(0, change * dragFactor));
            _oldValue = sb.scrollValue;
        }
    }
}
