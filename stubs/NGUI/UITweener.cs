// Stand-in for NGUI: UITweener, the base of the tweens (runs over its duration in Update, then reports it finished). Not the real NGUI.
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum Trigger
	{
		OnClick,
		OnPress,
	}
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseOut,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public float duration = 1f;
	public float delay = 0f;
	// NGUI's tweens run on real time by default, so that they also play while the game is paused (timeScale 0).
	public bool ignoreTimeScale = true;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mAmountPerDelta = 1f;
	float mDuration = 0f;
	bool mStarted = false;
	float mDelayLeft = 0f;
	float mLastRealTime = 0f;

	// How far the tween moves per second, signed by its direction.
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				float amount = duration > 0f ? 1f / duration : 1000f;
				mAmountPerDelta = mAmountPerDelta < 0f ? -amount : amount;
			}
			return mAmountPerDelta;
		}
	}

	// Where the tween stands, 0 (start) to 1 (end).
	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = System.Math.Max(0f, System.Math.Min(1f, value)); }
	}

	public AnimationOrTween.Direction direction
	{
		get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	void OnEnable()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		float delta;
		if (ignoreTimeScale)
		{
			float now = Time.realtimeSinceStartup;
			delta = System.Math.Max(0f, now - mLastRealTime);
			mLastRealTime = now;
		}
		else
		{
			delta = Time.deltaTime;
		}

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		float amount = amountPerDelta;
		mFactor += amount * delta;

		if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= (float)System.Math.Floor(mFactor);
			else if (mFactor < 0f) mFactor -= (float)System.Math.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - (float)System.Math.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= (float)System.Math.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if (style == Style.Once && (amount > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = mFactor >= 1f ? 1f : 0f;
			Sample(mFactor, true);
			enabled = false;
			if (onFinished != null) onFinished(this);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
		else
		{
			Sample(mFactor, false);
		}
	}

	// Applies the tween at the given point, shaped by its method.
	public void Sample(float factor, bool isFinished)
	{
		float val = System.Math.Max(0f, System.Math.Min(1f, factor));
		const float halfPi = (float)(System.Math.PI * 0.5);
		const float twoPi = (float)(System.Math.PI * 2.0);
		switch (method)
		{
			case Method.EaseIn:
				val = 1f - (float)System.Math.Sin(halfPi * (1f - val));
				break;
			case Method.EaseOut:
				val = (float)System.Math.Sin(halfPi * val);
				break;
			case Method.EaseInOut:
				val = val - (float)System.Math.Sin(val * twoPi) / twoPi;
				break;
		}
		OnUpdate(val, isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	// Plays the tween forward (towards its end) or in reverse (towards its start) and enables it.
	public void Play(bool forward)
	{
		float amount = System.Math.Abs(amountPerDelta);
		mAmountPerDelta = forward ? amount : -amount;
		enabled = true;
	}

	// Back to the beginning of the way it plays: the start when forward, the end when in reverse.
	public void Reset()
	{
		mStarted = false;
		mDelayLeft = 0f;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	// Plays the other way from where it stands.
	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = System.Math.Abs(amountPerDelta);
		enabled = true;
	}
}
