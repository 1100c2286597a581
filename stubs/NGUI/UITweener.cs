// Stand-in for NGUI: UITweener, the base of the tweens (runs over its duration in Update, then reports it finished). Not the real NGUI.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		PingPong,
	}

	public delegate void OnFinished(UITweener tween);

	public Style style = Style.Once;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public OnFinished onFinished;

	float mFactor = 0f;
	float mAmountPerDelta = 1f;
	float mDuration = 0f;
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

	void OnEnable()
	{
		mLastRealTime = Time.realtimeSinceStartup;
	}

	void Update()
	{
		// NGUI's tweens run on real time, so that they also play while the game is paused (timeScale 0).
		float now = Time.realtimeSinceStartup;
		float delta = System.Math.Max(0f, now - mLastRealTime);
		mLastRealTime = now;

		float amount = amountPerDelta;
		mFactor += amount * delta;

		if (style == Style.PingPong)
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

	// Applies the tween at the given point.
	void Sample(float factor, bool isFinished)
	{
		OnUpdate(System.Math.Max(0f, System.Math.Min(1f, factor)), isFinished);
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
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}
}
