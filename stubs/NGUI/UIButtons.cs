// Stand-in for NGUI: UIButtonTween and UIButtonMessage (what a button does when clicked). Not the real NGUI.
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;

	// Plays the target's tweens forward (towards their end) or back.
	public void Play(bool forward)
	{
		foreach (UITweener tw in tweenTarget.GetComponents<UITweener>())
			tw.Play(forward);
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// Sends functionName to the target, with this button's GameObject.
	void OnClick()
	{
		target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
