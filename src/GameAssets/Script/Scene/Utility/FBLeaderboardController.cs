/*
 * Registers with Muneris on Awake so Graph answers come back to OnFacebookApiRespond. That method
 * tells the two requests of getScores apart by their keys. A "data" list becomes the sorted score
 * list. An "id" becomes the player's own ID, which isCurrentPlayer uses. After OnScoresGet is
 * raised, each entry's picture is taken from _thumbnails or downloaded by a coroutine, and
 * OnThumbnailGet follows in both cases.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Muneris.Facebook;

// The friends' scores of the game on Facebook: getScores asks the Facebook service (Muneris) for the player
// ("me") and the app's scores; the answer is raised as OnScoresGet (best first), then each friend's picture
// is fetched and raised as OnThumbnailGet.
public class FBLeaderboardController : MonoBehaviour, IFacebookApiCallback, Muneris.IMunerisCallback {
	
	[System.Serializable]
	public class ScoreInfo
	{
		public string score;
		public string name;
		public string fbID;
	}
	
	static public event System.Action<List<ScoreInfo>> OnScoresGet;
	static public event System.Action<string, Texture> OnThumbnailGet;
	
	private static FBLeaderboardController _Instance;
	
	public string pictureUrlFormat = "https://graph.facebook.com/{0}/picture?type=square";
	
	private string _currentPlayerFbID = string.Empty;
	/// <summary>
	/// Downloaded pictures by Facebook ID; a failed download is not stored, so the next getScores
	/// tries that picture again.
	/// </summary>
	private Dictionary<string, Texture> _thumbnails = new Dictionary<string, Texture>();
	
	static public FBLeaderboardController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
		Muneris.Muneris.AddCallback(this);
	}
	
	void OnDestroy()
	{
		Muneris.Muneris.RemoveCallback(this);
		// Clears the static only when it still points here, so an instance that set itself in a
		// later Awake is kept.
		if (_Instance == this) _Instance = null;
	}
	
	public void getScores()
	{
		Facebook.CallApi("me", new Hashtable());
		Facebook.CallApi(AppConfigController.GetCurrentAppConfig().facebookID + "/scores", new Hashtable());
	}
	
	public bool isCurrentPlayer(string fbID)
	{
		// False until the "me" answer has set _currentPlayerFbID, and always false for an empty
		// ID.
		return !string.IsNullOrEmpty(fbID) && fbID == _currentPlayerFbID;
	}
	
	// The answer of a Graph request: the player ({"id", "name"}) or the scores
	// ({"data": [{"score", "user": {"id", "name"}}, ...]}).
	public void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception)
	{
		if (exception != null)
		{
			// A failed request is only logged: OnScoresGet is not raised for it.
			LogController.Log("Facebook request failed: " + exception.Message);
			return;
		}
		if (graphObject == null)
			return;
		
		if (graphObject.ContainsKey("data"))
		{
			List<ScoreInfo> scores = readScores(graphObject["data"] as IList);
			if (OnScoresGet != null) OnScoresGet(scores);
			
			foreach (ScoreInfo s in scores)
			{
				getThumbnail(s.fbID);
			}
		}
		else if (graphObject.ContainsKey("id"))
		{
			_currentPlayerFbID = Convert.ToString(graphObject["id"]);
		}
	}
	
	List<ScoreInfo> readScores(IList data)
	{
		List<ScoreInfo> scores = new List<ScoreInfo>();
		List<long> values = new List<long>();
		if (data == null)
			return scores;
		
		foreach (object o in data)
		{
			Hashtable entry = o as Hashtable;
			if (entry == null)
				continue;
			
			Hashtable user = entry["user"] as Hashtable;
			ScoreInfo info = new ScoreInfo();
			long value = 0;
			// A score that does not parse stays 0, so it is sorted after every positive score.
			long.TryParse(Convert.ToString(entry["score"]), out value);
			info.score = value.ToString();
			info.name = user != null ? Convert.ToString(user["name"]) : string.Empty;
			info.fbID = user != null ? Convert.ToString(user["id"]) : string.Empty;
			
			// best first; equal scores keep their order
			int i = 0;
			// Walks past every value greater than or equal to the new one: with values [50, 30], a
			// new 30 stops at index 2.
			while (i < values.Count && values[i] >= value)
				i++;
			values.Insert(i, value);
			scores.Insert(i, info);
		}
		return scores;
	}
	
	void getThumbnail(string fbID)
	{
		if (string.IsNullOrEmpty(fbID))
			return;
		
		if (_thumbnails.ContainsKey(fbID))
		{
			if (OnThumbnailGet != null) OnThumbnailGet(fbID, _thumbnails[fbID]);
			return;
		}
		StartCoroutine(loadThumbnail(fbID));
	}
	
	IEnumerator loadThumbnail(string fbID)
	{
		WWW www = new WWW(string.Format(pictureUrlFormat, fbID));
		yield return www;
		
		if (www.error != null)
		{
			LogController.Log("Facebook picture of " + fbID + " failed: " + www.error);
			yield break;
		}
		
		Texture t = www.texture;
		_thumbnails[fbID] = t;
		if (OnThumbnailGet != null) OnThumbnailGet(fbID, t);
	}
}
