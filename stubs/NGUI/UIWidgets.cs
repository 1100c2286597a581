// Stand-in for NGUI: UIWidget, UILabel, UISprite, UISlicedSprite, UITexture (widgets that hold their state). Not the real NGUI.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	Color mColor = new Color(1f, 1f, 1f, 1f);

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}

public class UILabel : UIWidget
{
	string mText = "";
	UIFont mFont;

	// The text shown; null is kept as an empty string.
	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	public UIFont font
	{
		get { return mFont; }
		set { mFont = value; }
	}
}

public class UISprite : UIWidget
{
	UIAtlas mAtlas;
	string mSpriteName = "";

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	// Snaps the widget to whole pixels: its local position and its width and height (the x/y scale).
	public void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = (float)System.Math.Round(pos.x);
		pos.y = (float)System.Math.Round(pos.y);
		transform.localPosition = pos;

		// The size is the old one rounded, at least 1; NGUI sets it from the sprite's atlas
		// rectangle.
		Vector3 scale = transform.localScale;
		scale.x = System.Math.Max(1f, (float)System.Math.Round(scale.x));
		scale.y = System.Math.Max(1f, (float)System.Math.Round(scale.y));
		transform.localScale = scale;
	}
}

public class UISlicedSprite : UISprite
{
}

public class UITexture : UIWidget
{
	Material mMaterial;
	Texture mTexture;

	public Material material
	{
		get { return mMaterial; }
		set
		{
			mMaterial = value;
			if (mMaterial != null && mTexture != null) mMaterial.mainTexture = mTexture;
		}
	}

	// The texture drawn; it is also handed to the material when there is one.
	public Texture mainTexture
	{
		get { return mMaterial != null && mMaterial.mainTexture != null ? mMaterial.mainTexture : mTexture; }
		set
		{
			mTexture = value;
			if (mMaterial != null) mMaterial.mainTexture = value;
		}
	}
}
