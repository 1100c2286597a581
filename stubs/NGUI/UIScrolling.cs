// Stand-in for NGUI: UIDraggableCamera, UIDragCamera, UIDraggablePanel, UIScrollBar, UISlider, UIGrid (scrolling and layout). Not the real NGUI.
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
	// How much of a drag carries on after it, in percent (0: the camera stops where the drag left it).
	public float momentumAmount = 35f;

	Vector3 mMomentum = new Vector3(0f, 0f, 0f);

	// Moves the camera against the drag (content follows the finger) and keeps some momentum.
	public void Drag(Vector2 delta)
	{
		Vector3 offset = new Vector3(-delta.x, -delta.y, 0f);
		transform.localPosition = transform.localPosition + offset;
		mMomentum = mMomentum + offset * (momentumAmount * 0.01f);
	}

	// The momentum left glides the camera on and dies away.
	void Update()
	{
		if (momentumAmount <= 0f)
		{
			mMomentum = new Vector3(0f, 0f, 0f);
			return;
		}
		if (mMomentum.x * mMomentum.x + mMomentum.y * mMomentum.y < 0.0001f)
		{
			mMomentum = new Vector3(0f, 0f, 0f);
			return;
		}
		float keep = (float)System.Math.Exp(-9.0 * Time.deltaTime);
		Vector3 step = mMomentum * (1f - keep);
		mMomentum = mMomentum * keep;
		transform.localPosition = transform.localPosition + step;
	}
}

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;

	// NGUI's drag event: a drag on this object drags the camera.
	void OnDrag(Vector2 delta)
	{
		if (enabled && draggableCamera != null) draggableCamera.Drag(delta);
	}
}

public class UIDraggablePanel : MonoBehaviour
{
	// Set to put the panel's content back where it started on the next frame.
	public bool repositionClipping = false;

	Vector3 mStartPosition;
	bool mHasStart;

	void Start()
	{
		mStartPosition = transform.localPosition;
		mHasStart = true;
	}

	void LateUpdate()
	{
		if (repositionClipping)
		{
			repositionClipping = false;
			if (mHasStart) transform.localPosition = mStartPosition;
		}
	}
}

public class UIScrollBar : MonoBehaviour
{
	public delegate void OnScrollBarChange(UIScrollBar sb);

	public OnScrollBarChange onChange;

	float mScroll = 0f;

	// 0 to 1; a change calls onChange.
	public float scrollValue
	{
		get { return mScroll; }
		set
		{
			float val = System.Math.Max(0f, System.Math.Min(1f, value));
			if (mScroll != val)
			{
				mScroll = val;
				if (onChange != null) onChange(this);
			}
		}
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	// 0 to 1.
	public float sliderValue
	{
		get { return mValue; }
		set { mValue = System.Math.Max(0f, System.Math.Min(1f, value)); }
	}
}

public class UIGrid : MonoBehaviour
{
	const float cellHeight = 200f;

	void Start()
	{
		Reposition();
	}

	// Lays the active children out in a column, cellHeight apart; each keeps its own depth (z).
	public void Reposition()
	{
		Transform t = transform;
		int index = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, -cellHeight * index, child.localPosition.z);
			index++;
		}
	}
}
