using UnityEngine;

// The widgets of one row of the Facebook ranking (FacebookRankingController fills them).
public class FacebookBtnInfo : MonoBehaviour {
	
	/// <summary>
	/// Unity serializes these public fields, so renaming one drops its Inspector assignment.
	/// </summary>
	public UILabel uiLabel_Rank;
	public UILabel uiLabel_UserName;
	public UILabel uiLabel_Score;
	public UITexture uiTexture_UserPic;
	public UISlicedSprite uiss_BackGround;
}
