// Stand-in for NGUI: TweenColor, TweenScale, TweenTransform (what each tween applies to its GameObject). Not the real NGUI.
using UnityEngine;

public class TweenColor : UITweener
{
	public Color from = new Color(1f, 1f, 1f, 1f);
	public Color to = new Color(1f, 1f, 1f, 1f);

	Color mColor = new Color(1f, 1f, 1f, 1f);

	// The colour of the widget on this GameObject (kept here when there is no widget).
	public Color color
	{
		get
		{
			UIWidget widget = GetComponent<UIWidget>();
			return widget != null ? widget.color : mColor;
		}
		set
		{
			mColor = value;
			UIWidget widget = GetComponent<UIWidget>();
			if (widget != null) widget.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		color = Color.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = new Vector3(1f, 1f, 1f);
	public Vector3 to = new Vector3(1f, 1f, 1f);

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	// With no "from", the tween starts from where the object stood when it first moved.
	bool mHasStart;
	Vector3 mStartPos;
	Quaternion mStartRot;
	Vector3 mStartScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		Transform t = transform;
		if (from == null && !mHasStart)
		{
			mHasStart = true;
			mStartPos = t.position;
			mStartRot = t.rotation;
			mStartScale = t.localScale;
		}
		Vector3 pos = from != null ? from.position : mStartPos;
		Quaternion rot = from != null ? from.rotation : mStartRot;
		Vector3 scale = from != null ? from.localScale : mStartScale;

		t.position = Vector3.Lerp(pos, to.position, factor);
		t.rotation = Quaternion.Slerp(rot, to.rotation, factor);
		t.localScale = Vector3.Lerp(scale, to.localScale, factor);
	}
}
