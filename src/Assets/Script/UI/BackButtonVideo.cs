/*
 * Unless a pop-up is open, a click either opens the video screen or fires this button's GUI event
 * directly. When the video screen opens, the button's event type is handed to its two
 * GuiEventVideoSet buttons. Awake finds the GameController and takes the view list from the
 * nearest ancestor UIViewComponent. dupOnClick fires only when the top view (or the current view
 * if there is none) is in that list. With no list, it fires only when the game state still matches
 * the one captured in OnEnable.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonVideo : MonoBehaviour
{
	public GuiEvents.GuiEventType guiEventType;
	public GameObject thisUIItem;
	public GameObject thisUIItemButton1;
	public GameObject thisUIItemButton2;
	private GameController _gameController;
	private AudioClip audioClip;
	private List<UIViewType> belongsView;
	private GameController.gameState belongState;

	public MenuController _menuController;

	public void ShowVideoScreen ()
	{
		_menuController.ui_VIDEO.SetActive(true);
		thisUIItem.SetActive(false);
		// The video-screen buttons later fire this same event through their own dupOnClick, so the
		// action waits until the player picks on that screen.
		thisUIItemButton1.GetComponent<GuiEventVideoSet> ().guiEventType = guiEventType;
		thisUIItemButton2.GetComponent<GuiEventVideoSet> ().guiEventType = guiEventType;
	}

	public void CheckVideoEnable ()
	{
		Debug.Log ("Still execution is reaching");
		// The video screen is offered only when offers exist and needPopUp is set; otherwise the
		// event fires at once.
		if (MunerisController.GetInstance ().HasOffers ()) {
			if (GameController.needPopUp) {
				ShowVideoScreen ();
			} else {
				dupOnClick ();
				// Resetting needPopUp after a direct fire means the next click with offers
				// available shows the video screen again.
				GameController.needPopUp = true;
			}

		} else {
			dupOnClick ();
			GameController.needPopUp = true;
		}
	}

	void OnClick ()
	{
		Debug.Log ("MenuController.GetInstance()._isPopUp " + MenuController.GetInstance()._isPopUp);

		if (MenuController.GetInstance()._isPopUp) {
			return;		
		}
		CheckVideoEnable ();
	}

	public void dupOnClick ()
	{
		if (belongsView != null) {
			if (MenuController.GetInstance().GetTopView() != UIViewType.None) {
				// A top view takes priority; the current view is checked only when no top view is
				// open.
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
			// Volume is reapplied from the player settings on every click, so changed settings
			// take effect without re-enabling the button.
			gameObject.audio.volume = PlayerData.settingsSoundVolume;
			audio.clip = audioClip;
			if (audio.clip != null) {
				audio.Play ();
			}
			Debug.Log ("guiEventType" + guiEventType);
			_gameController.guiEvent (guiEventType);
		}

		
	}

	void Start ()
	{
		audioClip = AudioContainer.getAudioClip ("generic");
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
