// Stand-in for NGUI: UIFont and UIAtlas (font and sprite-atlas assets, identified by name). Not the real NGUI.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	UIFont mReplacement;

	// Another font to draw with instead of this one (how NGUI swaps in a dynamic font).
	// A font never replaces itself, and two fonts never replace each other.
	public UIFont replacement
	{
		get { return mReplacement; }
		set
		{
			UIFont rep = value;
			if (rep == this) rep = null;
			if (rep != null && rep.mReplacement == this) rep.mReplacement = null;
			mReplacement = rep;
		}
	}
}

public class UIAtlas : MonoBehaviour
{
}
