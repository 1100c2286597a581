/*
 * Tracks which screen is shown and the values UI widgets display, with other scripts listening
 * through the static events. Awake registers the instance, hides the popups and video screen,
 * seeds default property values and subscribes to GameController and UIViewComponent events. Start
 * then pushes the real values and shows the view of the current game state. After that, each game
 * state change replaces the current view, while AddView and RemoveView keep a separate list of
 * overlay views. An added view's objects get "AddViewFinished" either at once or when one of its
 * UIViewComponents finishes its opening transition.
 */
using UnityEngine;
using System.Collections.Generic;

// The screens' director: the current view follows GameController's state, overlay views stack on top of it,
// the message and rating popups, the video screen, and the properties the UIProperty widgets show.
public class MenuController : MonoBehaviour {
	
	/// <summary>
	/// Arguments are the previous view and the new one; raised only when they differ.
	/// </summary>
	static public event System.Action<UIViewType, UIViewType> OnViewChanged;
	static public event System.Action<UIViewType> OnViewAdded;
	static public event System.Action<UIViewType> OnViewRemoved;
	/// <summary>
	/// Raised only when the stored value actually changes, so widgets can redraw on every call.
	/// </summary>
	static public event System.Action<UIPropertyType, object> OnPropertyChanged;
	
	/// <summary>
	/// Set in Awake; ShowPopUP and ShowRatingPopUP read it directly, so they need this object's
	/// Awake to have run.
	/// </summary>
	private static MenuController _Instance;
	
	// the message popup (its close button is a PopUpBtn) and its text
	public GameObject ui_POPUP;
	public UILabel ui_POPUP_label;
	
	// the rating popup (its three buttons are RatePopUpBtns) and its text
	public GameObject ui_RATEPOPUP;
	public UILabel ui_RATEPOPUP_label;
	
	// the video screen (BackButtonVideo shows it, GuiEventVideoSet hides it)
	public GameObject ui_VIDEO;
	
	/// <summary>
	/// Starts as None, so the changeView call in Start raises OnViewChanged unless the state maps
	/// to None.
	/// </summary>
	[HideInInspector]
	public UIViewType currentView = UIViewType.None;
	
	/// <summary>
	/// Overlay views in the order added; the last entry is the top. AddView keeps out duplicates.
	/// </summary>
	private List<UIViewType> _viewStack = new List<UIViewType>();
	/// <summary>
	/// Added views whose "AddViewFinished" has not been sent yet; cleared on sending or on removal.
	/// </summary>
	private List<UIViewType> _pendingAddFinished = new List<UIViewType>();
	private Dictionary<UIPropertyType, object> _properties = new Dictionary<UIPropertyType, object>();
	
	/// <summary>
	/// StoreUtil ignores clicks while this or _isRatePopUp is true.
	/// </summary>
	public bool _isPopUp
	{
		get { return ui_POPUP.activeSelf; }
	}
	
	public bool _isRatePopUp
	{
		get { return ui_RATEPOPUP.activeSelf; }
	}
	
	static public MenuController GetInstance()
	{
		return _Instance;
	}
	
	void Awake()
	{
		_Instance = this;
		
		ui_POPUP.SetActive(false);
		ui_RATEPOPUP.SetActive(false);
		ui_VIDEO.SetActive(false);
		
		// Seeded before the listeners are added, so handlers and GetProperty always find a value
		// of the expected type.
		initProperties();
		addListeners();
	}
	
	void OnDestroy()
	{
		removeListeners();
		// Cleared only if still this, so destroying an older copy does not unset a newer instance.
		if (_Instance == this) _Instance = null;
	}
	
	void Start()
	{
		// Runs after the scene's Awake calls, so the GameController and GlobalSettings instances
		// can be read here.
		refreshProperties();
		changeView(getViewOfState(GameController.GetInstance().currentGameState));
	}
	
	void addListeners()
	{
		GameController.OnGameStateChanged += onGameStateChanged;
		GameController.OnPrepareRun += onPrepareRun;
		GameController.OnStaminaChanged += onStaminaChanged;
		GameController.OnCoinsToNextStarSegmentChanged += onCoinsToNextStarSegmentChanged;
		GameController.OnComboBonusRequirementChanged += onComboBonusRequirementChanged;
		UIViewComponent.OnTransitionFinished_on += onTransitionFinished_on;
	}
	
	void removeListeners()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
		GameController.OnPrepareRun -= onPrepareRun;
		GameController.OnStaminaChanged -= onStaminaChanged;
		GameController.OnCoinsToNextStarSegmentChanged -= onCoinsToNextStarSegmentChanged;
		GameController.OnComboBonusRequirementChanged -= onComboBonusRequirementChanged;
		UIViewComponent.OnTransitionFinished_on -= onTransitionFinished_on;
	}
	
	#region Views
	
	// The view each game state shows.
	static UIViewType getViewOfState(GameController.gameState state)
	{
		switch (state)
		{
			case GameController.gameState.startMenu: return UIViewType.Title;
			case GameController.gameState.resumeCountDown: return UIViewType.ResumeCountDown;
			case GameController.gameState.pauseMenu: return UIViewType.PauseMenu;
			case GameController.gameState.playing: return UIViewType.Playing;
			case GameController.gameState.options: return UIViewType.Options;
			case GameController.gameState.missions: return UIViewType.Missions;
			case GameController.gameState.store: return UIViewType.Store;
			case GameController.gameState.missionReport: return UIViewType.MissionReport;
			case GameController.gameState.gameOver: return UIViewType.GameOver;
			case GameController.gameState.stats: return UIViewType.Stats;
			case GameController.gameState.IAP: return UIViewType.IAP;
			case GameController.gameState.characterStore: return UIViewType.CharacterStore;
			case GameController.gameState.leaderboard: return UIViewType.Leaderboard;
			case GameController.gameState.facebookList: return UIViewType.FacebookList;
			case GameController.gameState.opening: return UIViewType.Opening;
			case GameController.gameState.dailyBonus: return UIViewType.DailyBonus;
			case GameController.gameState.notEnoughCoins: return UIViewType.NotEnoughCoins;
			case GameController.gameState.askForContinue: return UIViewType.AskForContinue;
			case GameController.gameState.notEnoughGems: return UIViewType.NotEnoughGems;
		}
		// Any state not listed shows no view.
		return UIViewType.None;
	}
	
	void onGameStateChanged(GameController.gameState lastState, GameController.gameState thisState)
	{
		changeView(getViewOfState(thisState));
		// Refreshed on every state change, so a character picked in the store shows once the state
		// moves on.
		setProperty(UIPropertyType.CurrentCharacter, PlayerData.currentCharacter);
	}
	
	void changeView(UIViewType view)
	{
		// A state change that maps to the same view raises nothing.
		if (view == currentView)
			return;
		
		UIViewType lastView = currentView;
		currentView = view;
		
		if (OnViewChanged != null) OnViewChanged(lastView, currentView);
	}
	
	// Puts an overlay view on top of the current view.
	public void AddView(UIViewType view)
	{
		// Adding Store twice leaves one entry and raises OnViewAdded once.
		if (view == UIViewType.None || _viewStack.Contains(view))
			return;
		
		_viewStack.Add(view);
		
		if (!_pendingAddFinished.Contains(view))
			_pendingAddFinished.Add(view);
		
		// Raised before the transition check, so the view's components can start their opening
		// tweens first.
		if (OnViewAdded != null) OnViewAdded(view);
		
		// a view without an opening transition has finished opening at once
		if (!hasOnTransition(view))
			sendAddViewFinished(view);
	}
	
	// Takes the top overlay view off.
	public void PopView()
	{
		if (_viewStack.Count == 0)
			return;
		
		RemoveView(_viewStack[_viewStack.Count - 1]);
	}
	
	// Takes an overlay view off, wherever it is in the stack.
	public void RemoveView(UIViewType view)
	{
		// Returns early when the view is not in the list, so no event is raised.
		if (!_viewStack.Remove(view))
			return;
		
		// Dropping the pending entry stops a later transition finish from sending
		// "AddViewFinished" to a closed view.
		_pendingAddFinished.Remove(view);
		
		if (OnViewRemoved != null) OnViewRemoved(view);
	}
	
	// The top overlay view, or None.
	public UIViewType GetTopView()
	{
		if (_viewStack.Count == 0)
			return UIViewType.None;
		
		return _viewStack[_viewStack.Count - 1];
	}
	
	public bool ContainsView(UIViewType view)
	{
		return _viewStack.Contains(view);
	}
	
	bool hasOnTransition(UIViewType view)
	{
		foreach (UIViewComponent c in getViewComponents(view))
		{
			// One component with opening tweens is enough for the whole view to wait.
			if (c.onTweens.Length > 0)
				return true;
		}
		return false;
	}
	
	List<UIViewComponent> getViewComponents(UIViewType view)
	{
		List<UIViewComponent> list = new List<UIViewComponent>();
		// FindObjectsOfType returns only active objects, so components on inactive objects are
		// neither counted nor messaged.
		foreach (UIViewComponent c in FindObjectsOfType(typeof(UIViewComponent)) as UIViewComponent[])
		{
			if (c.belongsView.Contains(view))
				list.Add(c);
		}
		return list;
	}
	
	void onTransitionFinished_on(UIViewType view)
	{
		// Transitions also finish for views shown through changeView, so only added views still
		// waiting are handled.
		if (_pendingAddFinished.Contains(view) && _viewStack.Contains(view))
			sendAddViewFinished(view);
	}
	
	// The added view has opened: its objects get "AddViewFinished" (MissionClearController starts counting).
	void sendAddViewFinished(UIViewType view)
	{
		// Removed first, so when several components of the view finish their tweens, only the
		// first finish sends the message.
		_pendingAddFinished.Remove(view);
		
		foreach (UIViewComponent c in getViewComponents(view))
		{
			c.BroadcastMessage("AddViewFinished", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	#endregion
	
	#region Popups
	
	static public void ShowPopUP(string text)
	{
		_Instance.ui_POPUP_label.text = text;
		_Instance.ui_POPUP.SetActive(true);
	}
	
	static public void ShowRatingPopUP(string desc, string link)
	{
		_Instance.ui_RATEPOPUP_label.text = desc;
		_Instance.ui_RATEPOPUP.SetActive(true);
		
		// Searched after SetActive(true), so buttons that are active under the popup are found and
		// all share the same link.
		foreach (RatePopUpBtn btn in _Instance.ui_RATEPOPUP.GetComponentsInChildren<RatePopUpBtn>())
		{
			btn.link = link;
		}
	}
	
	#endregion
	
	#region Properties
	
	public object GetProperty(UIPropertyType type)
	{
		object val;
		if (_properties.TryGetValue(type, out val))
			return val;
		// Returns null for a type that was never set.
		return null;
	}
	
	void setProperty(UIPropertyType type, object val)
	{
		object old;
		// Setting Stamina to 0.5f twice raises the event once. A type with no stored value always
		// raises it.
		if (_properties.TryGetValue(type, out old) && object.Equals(old, val))
			return;
		
		_properties[type] = val;
		if (OnPropertyChanged != null) OnPropertyChanged(type, val);
	}
	
	// Values the widgets can read from their Start on.
	void initProperties()
	{
		_properties[UIPropertyType.Stamina] = 0f;
		_properties[UIPropertyType.MaxStamina] = 1f;
		_properties[UIPropertyType.CoinsToNextStarSegment] = 0f;
		_properties[UIPropertyType.ComboBonusRequirement] = 1f;
		_properties[UIPropertyType.CurrentCharacter] = string.Empty;
	}
	
	void refreshProperties()
	{
		setProperty(UIPropertyType.MaxStamina, GlobalSettings.GetInstance().staminaPerGame);
		// Uses the entry at index 1 of comboBonusRequirement, converted to float.
		setProperty(UIPropertyType.ComboBonusRequirement, (float)GameController.GetInstance().comboBonusRequirement[1]);
		setProperty(UIPropertyType.CurrentCharacter, PlayerData.currentCharacter);
	}
	
	void onPrepareRun()
	{
		refreshProperties();
		// Each run starts its star segment progress from zero.
		setProperty(UIPropertyType.CoinsToNextStarSegment, 0f);
	}
	
	void onStaminaChanged(float stamina)
	{
		setProperty(UIPropertyType.Stamina, stamina);
	}
	
	void onCoinsToNextStarSegmentChanged(int coins)
	{
		// Converted to float to match the seeded 0f, because object.Equals of a boxed int 0 and a
		// boxed 0f is false and would raise a change that did not happen.
		setProperty(UIPropertyType.CoinsToNextStarSegment, (float)coins);
	}
	
	void onComboBonusRequirementChanged(float requirement)
	{
		setProperty(UIPropertyType.ComboBonusRequirement, requirement);
	}
	
	#endregion
}
