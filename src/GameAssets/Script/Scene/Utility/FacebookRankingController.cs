/*
 * Fills a scrolling list of friends' scores when the game enters the Facebook list state. If the
 * player is logged in, Init requests scores and shows a loading tween; onScoreGet then builds one
 * button per entry, stacked btnDistance apart and ranked in list order. Each button's info is
 * stored by Facebook id, so thumbnails that arrive later through onThmubnailGet land on the
 * matching picture. Entering the start menu destroys the buttons and clears the map and score
 * list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FacebookRankingController : MonoBehaviour, Muneris.Facebook.IFacebookSessionCallback, Muneris.IMunerisCallback
{
	

	
	public GameObject facebookLoginBtn;
	public float btnDistance=-125f;
	public Transform facebookBtnGenTran;
	
	/// <summary>
	/// One instantiated button per score entry, in the same order as _scoreInfo.
	/// </summary>
	List<GameObject> _go_GenedBtn = new List<GameObject>();
	public GameObject go_FacebookBtn;
	
	/// <summary>
	/// Facebook id to button info; only the first button for a repeated id is kept.
	/// </summary>
	Dictionary<string, FacebookBtnInfo> _facebookUserMap = new Dictionary<string, FacebookBtnInfo>();
	public UIDraggableCamera uiDragCam;
	public Material userMaterial;
	
	List<FBLeaderboardController.ScoreInfo> _scoreInfo = new List<FBLeaderboardController.ScoreInfo>();
	
	
	String currentPlayerBtnBgName = "UI_icon_v2";
	String friendBtnBgName = "UI_icon_v";
	
	
	
	public TweenColor tc_Loading;
	public UILabel uiLabel_Loading;
	
	
	
	void Awake()
	{
		addListener();
		Muneris.Muneris.AddCallback(this);
	}

	void OnDestroy()
	{
		removeListener();
		Muneris.Muneris.RemoveCallback(this);
	}


	void Init()
	{
		// The login button shows only while logged out.
		facebookLoginBtn.SetActiveRecursively(
				!MunerisController.GetInstance().IsFacebookLoggedIn());
		
		uiLabel_Loading.enabled = false;
		
		if (MunerisController.GetInstance().IsFacebookLoggedIn())
		{
			FBLeaderboardController.GetInstance().getScores();
			loadingLeaderBoard();
		}
		else
		{
			resetFBFDScore();
		}
	}
	
	
	
	//=========================================================================================
	#region Listener +
	void addListener()
	{

		FBLeaderboardController.OnScoresGet += onScoreGet;
		FBLeaderboardController.OnThumbnailGet += onThmubnailGet;
		GameController.OnGameStateChanged += onGameStateChanged;

	}

	void removeListener()
	{

		FBLeaderboardController.OnScoresGet -= onScoreGet;
		FBLeaderboardController.OnThumbnailGet -= onThmubnailGet;
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	#endregion
	//=========================================================================================
	
	 void onGameStateChanged(GameController.gameState oldState, GameController.gameState newState)
	 {
		
		 if (newState == GameController.gameState.facebookList)
		 {
			Init();
		 }
		 else if (newState == GameController.gameState.startMenu)
		 {
			 resetFBFDScore();
		 }

	 }
	
	void onScoreGet(List<FBLeaderboardController.ScoreInfo> ls )
	{

		if (GameController.GetCurrentGameState() != GameController.gameState.facebookList)
		{
			return;
		}
		
		// Scores arriving while buttons already exist are ignored, so repeated callbacks do not
		// build a second list.
		if (_go_GenedBtn.Count > 0 )
		{
			return;
		}
		
		facebookLoginBtn.SetActiveRecursively(!MunerisController.GetInstance().IsFacebookLoggedIn());
		
		genFacebookFdScore(ls);

		
	}
	
	void onThmubnailGet(String id, Texture t)
	{
		placeTexture(id, t);
	}
	

	public void OnFacebookLogin()
	{
		
		loadingLeaderBoard();
	}

	public void OnFacebookLogout()
	{

		


	}
	

	public void OnFacebookCancelLogin()
	{
		
	}

	public void OnFacebookSessionFail(Exception e)
	{
		
	}

	
	void genFacebookFdScore(List<FBLeaderboardController.ScoreInfo> ls)
	{

		
		_scoreInfo = ls;
		
		for (int i = 0; i < ls.Count; i++)
		{
			_go_GenedBtn.Add((GameObject)Instantiate(go_FacebookBtn));
			_go_GenedBtn[i].transform.parent = facebookBtnGenTran;
			// Example: with btnDistance -125, the third entry (i = 2) sits at y = -250 and shows
			// rank 3.
			_go_GenedBtn[i].transform.localPosition = new Vector3(0,i*btnDistance,0);
			_go_GenedBtn[i].transform.localScale = new Vector3(1, 1, 1);
			
		
			FacebookBtnInfo info = _go_GenedBtn[i].GetComponent<FacebookBtnInfo>();
			UIDragCamera cam = _go_GenedBtn[i].GetComponent<UIDragCamera>();
			
			cam.draggableCamera = uiDragCam;
			
			
			info.uiLabel_Score.text = ls[i].score;
			info.uiLabel_UserName.text = ls[i].name;
			info.uiLabel_Rank.text = (i+1).ToString();
			
			// Each button gets its own material copy, so setting one user's picture does not
			// change the others.
			Material mat = Instantiate(userMaterial) as Material;
			info.uiTexture_UserPic.material = mat;
			
			
			// The current player's row gets a different background sprite from friends' rows.
			info.uiss_BackGround.spriteName = 
					FBLeaderboardController.GetInstance().isCurrentPlayer(ls[i].fbID) ?
					currentPlayerBtnBgName:friendBtnBgName;
			
			
			
			
			if (!_facebookUserMap.ContainsKey(ls[i].fbID))
			{
				_facebookUserMap.Add(ls[i].fbID,info);

			}
		}

	}


	
	void placeTexture(String s,Texture t)
	{
		
		// Thumbnails for ids with no button, such as ones arriving after a reset, are ignored.
		if (_facebookUserMap.ContainsKey(s))
		{
			_facebookUserMap[s].uiTexture_UserPic.gameObject.SetActive(true);
			_facebookUserMap[s].uiTexture_UserPic.mainTexture = t;
		}
		
		
	}
	
	void resetFBFDScore()
	{

		// Walks backward so RemoveAt does not shift entries still to be visited; the map lookup
		// uses _scoreInfo at the same index.
		for (int i = _go_GenedBtn.Count-1; i >= 0 ; i--)
		{
		
			Destroy(_go_GenedBtn[i]);
			_go_GenedBtn.RemoveAt(i);
		 
		 	//only remove these character that setting data
		 	if (_facebookUserMap.ContainsKey(_scoreInfo[i].fbID))

				_facebookUserMap.Remove(_scoreInfo[i].fbID);
		}

		
		_scoreInfo = new List<FBLeaderboardController.ScoreInfo>();;
		
		
	}
	
	public void loadingLeaderBoard()
	{
		
		// Does nothing while the label's GameObject is inactive.
		if (!uiLabel_Loading.gameObject.active)  return;
		
		uiLabel_Loading.enabled = true;
		// Opaque white before the colour tween restarts from its beginning.
		uiLabel_Loading.color = new Color(1, 1, 1, 1);
		
		tc_Loading.Reset();
		tc_Loading.Play(true);
	
	}
	
	 

    public void OnFacebookLogin(Muneris.Facebook.FacebookSessionException exception)
    {

    }

    public void OnFacebookLogout(Muneris.Facebook.FacebookSessionException exception)
    {

    }








}
