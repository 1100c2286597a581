// Stand-in for NGUI: UIButtonTween and UIButtonMessage (what a button does when clicked or pressed). Not the real NGUI.
using UnityEngine;
using AnimationOrTween;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public Direction playDirection = Direction.Forward;
	public Trigger trigger = Trigger.OnClick;
	public bool resetOnPlay = false;
	public bool includeChildren = false;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == Trigger.OnPress) Play(isPressed);
	}

	// Plays the tweens of the target (this GameObject when none is set): forward means in playDirection,
	// otherwise the other way; a Toggle direction toggles each tween.
	public void Play(bool forward)
	{
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (tweens == null) return;

		for (int i = 0; i < tweens.Length; i++)
		{
			UITweener tw = tweens[i];
			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
			}
			else
			{
				if (resetOnPlay) tw.Reset();
				tw.Play(forward == (playDirection == Direction.Forward));
			}
		}
	}
}

public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger
	{
		OnClick,
		OnPress,
		OnRelease,
	}

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	// Sends functionName to the target (this GameObject when none is set), with this button's GameObject.
	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
