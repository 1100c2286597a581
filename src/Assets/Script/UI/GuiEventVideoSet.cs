/*
 * Handles the buttons on the video screen that BackButtonVideo opens. Each button fires the event
 * type BackButtonVideo assigned to it, gated by the same view/state check, then hides the video
 * screen if it is open. Only the object named ShowVideoButton then requests a video ad; any other
 * button just closes the screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuiEventVideoSet : MonoBehaviour
{
	public GuiEvents.GuiEventType guiEventType;
	private GameController _gameController;
	private AudioClip audioClip;
	private GameController.gameState belongState;
	private List<UIViewType> belongsView;
	public GameObject VideoScreen;
	public UISprite ButtonImage;
	public bool isBackBtn = false;

	void Start ()
	{
		audioClip = AudioContainer.getAudioClip ("generic");
	}

	public void dupOnClick ()
	{
		if (belongsView != null) {
			if (MenuController.GetInstance().GetTopView() != UIViewType.None) {
				if (!belongsView.Contains (MenuController.GetInstance().GetTopView())) {
					return;
				}
			} else {
				if (!belongsView.Contains (MenuController.GetInstance().currentView)) {
					return;
				}
			}
			
		} else {
			if (belongState != _gameController.currentGameState) {
				return;
			}
		}
		if (_gameController != null) {
			gameObject.audio.volume = PlayerData.settingsSoundVolume;
			audio.clip = audioClip;
			if (audio.clip != null) {
				audio.Play ();
			}
			Debug.Log ("guiEventType" + guiEventType);
			_gameController.guiEvent (guiEventType);
			
			// The ad call sits inside this check, so it runs only when the video screen was open
			// at the click.
			if (VideoScreen.activeSelf) {
				VideoScreen.SetActive (false);
				// The choice depends on the GameObject's name in the scene, so renaming the object
				// changes which button shows ads.
				if (this.gameObject.name == "ShowVideoButton") {
					Debug.Log ("Called for video sdd");
					MunerisController.GetInstance ().ShowVideoAds ();
				} else {
					Debug.Log ("Exited without calling the video ADD");
				}
				
			}
		}
		
		
	
	}

	void OnClick ()
	{
		dupOnClick ();
		
	}

	void OnEnable ()
	{
		belongState = _gameController.currentGameState;
	}

	void Awake ()
	{
		// Get a reference to the main GameController class
		_gameController = (GameController)FindObjectOfType (typeof(GameController));
		
		// Go trough all parents in tree and try to apply UIView.
		Transform n = transform.parent;
		UIViewComponent view = null;
		while (n != null) {
			view = n.gameObject.GetComponent <UIViewComponent> ();
			if (view != null) {
				belongsView = view.belongsView;
				break;
			}
			n = n.parent;
		}
	}
}
