/*
 * Resets the object's world rotation to fixed angles every frame.
 */
using UnityEngine;

public class LockRotation : MonoBehaviour{
    public Vector3 targetRotation;

    void Update(){
        gameObject.transform.eulerAngles = targetRotation;
    }
}
