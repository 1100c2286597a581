// Stand-in for NGUI: TypewriterEffect (reveals the text of its UILabel a few characters per second). Not the real NGUI.
using UnityEngine;

public class TypewriterEffect : MonoBehaviour
{
	public int charsPerSecond = 40;

	UILabel mLabel;
	string mText;
	string mShown;
	float mElapsed;

	void Update()
	{
		if (mLabel == null)
		{
			mLabel = GetComponent<UILabel>();
			if (mLabel == null)
			{
				Destroy(this);
				return;
			}
			Begin(mLabel.text);
		}
		else if (mLabel.text != mShown)
		{
			// Someone else wrote the label: type the new text from the start.
			Begin(mLabel.text);
		}

		mElapsed += Time.deltaTime;
		int count = (int)(mElapsed * System.Math.Max(1, charsPerSecond));
		if (count >= mText.Length)
		{
			mLabel.text = mText;
			Destroy(this);
			return;
		}
		mShown = mText.Substring(0, count);
		mLabel.text = mShown;
	}

	void Begin(string text)
	{
		mText = text ?? "";
		mElapsed = 0f;
		mShown = "";
		mLabel.text = mShown;
	}
}
