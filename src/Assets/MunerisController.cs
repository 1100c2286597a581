/*
 * Singleton MonoBehaviour that routes game actions to the Muneris SDK as app events, takeover
 * checks and store purchases, and holds back queued events until the UI is idle. Awake keeps only
 * the first instance alive across scene loads, subscribes to game, UI and PPA events, and
 * registers a logging callback. A game state change puts the event queue on hold and may fire
 * counted promo or featured events. A finished UI transition lifts the hold and starts the
 * reportEvents coroutine. Pausing or quitting turns off the per-item waits, so the queue drains
 * without waiting on state or hold.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Muneris.Facebook;


public class MunerisController: MonoBehaviour
{
	public static Action OnPurchaseBegan;
	public static Action OnPurchaseFinished;
	private static MunerisController _instance;
	
	/// <summary>
	/// The public report methods read this flag through GetInstance(), so the singleton's value
	/// decides, and they send nothing when it is false.
	/// </summary>
	public bool enabled = true;
	
	public bool isShowingAD = false;
	/// <summary>
	/// Only every promoFrequency-th counted promo trigger is reported; see AttemptShowPromo.
	/// </summary>
	public int promoFrequency = 3;
	
	private MunerisCallback _callback;
	
	/// <summary>
	/// Two FIFO queues drained by reportEvents: plain event names first, then AppEventParams
	/// entries that carry a Hashtable.
	/// </summary>
	private ArrayList appEvents = new ArrayList ();
	private ArrayList appEventParams = new ArrayList ();
	/// <summary>
	/// Set on every game state change and cleared when a view other than Title or Splash finishes
	/// its transition; while it is set, queued events wait.
	/// </summary>
	private bool reportEventsOnHold = true;
	/// <summary>
	/// When false (set on pause or quit), reportEvents skips its state and hold waits; a completed
	/// drain sets it back to true.
	/// </summary>
	private bool reportEventsWaitFrames = true;
	/// <summary>
	/// Stops a second reportEvents coroutine from draining the queues at the same time as the
	/// first.
	/// </summary>
	private bool reportEventsRunning = false;
	private GameController.gameState currentGameState;
	
	public static MunerisController GetInstance()
	{
		// Logs an error but still returns null, so a caller that runs before Awake gets null.
		if (_instance == null)
			Debug.LogError("MunerisController not yet initialized");
		return _instance;
	}
	
	void Awake()
	{//if another munerisController has already awaken
		// The count includes this object, so more than one means an earlier instance exists; the
		// newcomer is destroyed before it registers any listeners.
		if (FindObjectsOfType(typeof(MunerisController)).Length > 1)
		{
			Debug.LogWarning("More than 1 MunerisController?");
			DestroyImmediate(gameObject);
			return;
		}
		addListeners();
		init();
		
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDestroy()
	{
		removeListeners();                     	
	}
	
	private void init()
	{        
		// _callback is only created here; onGameInit is what registers it with Muneris.
		_callback = new MunerisCallback();
		Muneris.Muneris.AddCallback(new MunerisLogCallback());
		_instance = this;           
		
		FlurryController.LogEvent("App Start");
	}

	public void ShowOffers()
	{
		Debug.Log("Sending offers event");
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("Offers");
		}
	}

	public void FullBannerAds()
	{
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("Ads");
		}
	}

	public void ShowVideoAds()
	{
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("Offers");
		}
	}
	
	public void PayPerAction (string _payPerAction)
	{
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report(_payPerAction);
		}
	}

	public void ShowCustomerSupport()
	{
		Debug.Log("Send customer support event");
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("customersupport");
		}
	}
	
	public void ShowMoreApps()
	{
		Debug.Log("Sending more app event");
		if (GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("moreapps");
		}
	}
	
	public bool HasMoreApps()
	{
		bool val =false;
		// True only when Muneris reports at least one available "moreapps" takeover.
		Muneris.Takeover.TakeoverAvailability availability = Muneris.Takeover.Takeovers.CheckAvailability("moreapps");
		Debug.Log("MoreApps Count "+availability.AvailableCount );
		if(availability.AvailableCount>0) 
			val =true;
		return val;
	}  
	public bool HasOffers()
	{
		bool val =false;
		Muneris.Takeover.TakeoverAvailability availability = Muneris.Takeover.Takeovers.CheckAvailability("Offers");
		Debug.Log("Offers Count "+availability.AvailableCount );
		if (availability.AvailableCount>0)
			val = true;
		return val;
	}
	
	public void ShowFeatured()
	{
		if(GetInstance().enabled)
		{
			Muneris.AppEvent.AppEvents.Report("Feature");
		}
	}
	
	#region Test promo
	/// <summary>
	/// Counts calls only while showPromo is on, and reports ev on every promoFrequency-th one: with
	/// frequency 3, the 3rd, 6th and 9th counted calls report, whatever ev each of them carries.
	/// </summary>
	private void AttemptShowPromo(string ev)
	{
		if (showPromo)
		{
			promoCount++;
			if (promoCount % promoFrequency == 0)
			{
				Muneris.AppEvent.AppEvents.Report(ev);
			}
		}
	}
	

	public bool showPromo = false;
	private int promoCount;
	
	#endregion
	
	
	#region VS
	public void RequestPurchase(string packageName)
	{
		if (GetInstance().enabled)
		{
			Muneris.VirtualStore.VirtualStore.Purchase(packageName);
		}
	}
	#endregion
	
	#region Fb
	public bool IsFacebookLoggedIn()
	{
		return false;
	}
	#endregion
	
	#region AppEvent queue	
	/// <summary>
	/// Only queues the name; nothing is sent until reportEvents runs.
	/// </summary>
	public void Report(string name)
	{
		appEvents.Add(name);
	}
	public void Report(string name, Hashtable param)
	{
		AppEventParams aep = new AppEventParams();
		aep.name = name;
		aep.param = param;
		appEventParams.Add(aep);
	}
	
	/// <summary>
	/// Sends one item per frame: each waits until the game leaves the listed busy states and no
	/// MissionClear view is shown, then until the hold lifts. A start while one is running exits at
	/// once, and names queued after the appEvents loop ends wait for the next run.
	/// </summary>
	IEnumerator reportEvents()
	{
		if (!reportEventsRunning)
		{
			reportEventsRunning = true;
            // Yields once before the first item, even when the frame waits are off.
            yield return new WaitForFixedUpdate();
			while (appEvents.Count > 0)
			{	
				while (reportEventsWaitFrames && (
						currentGameState == GameController.gameState.startMenu ||
						currentGameState == GameController.gameState.opening ||
						currentGameState == GameController.gameState.playing ||
						currentGameState == GameController.gameState.characterStore ||
						currentGameState == GameController.gameState.askForContinue ||
						MenuController.GetInstance().ContainsView(UIViewType.MissionClear)
					))
					yield return null;
				while (reportEventsWaitFrames && reportEventsOnHold)
					yield return null;
				LogController.Log ("Reporting app event: "+(appEvents[0] as string));
		    	Muneris.AppEvent.AppEvents.Report((string)appEvents[0]);
				// The item is removed only after it is reported, so it stays at the head of the
				// queue while it waits.
				appEvents.RemoveAt(0);
				if (reportEventsWaitFrames)
					yield return null; // Wait for a frame before reporting the next event
			}
			
			while (appEventParams.Count > 0)
			{
				while (reportEventsWaitFrames && (
						currentGameState == GameController.gameState.startMenu ||
						currentGameState == GameController.gameState.opening ||
						currentGameState == GameController.gameState.playing ||
						currentGameState == GameController.gameState.characterStore ||
						currentGameState == GameController.gameState.askForContinue ||
						MenuController.GetInstance().ContainsView(UIViewType.MissionClear)
					))
					yield return null;
				while (reportEventsWaitFrames && reportEventsOnHold)
					yield return null;
				LogController.Log("Reporting app event: "+(appEventParams[0] as AppEventParams).name);
				Debug.Log((appEventParams[0] as AppEventParams).name + " "+(appEventParams[0] as AppEventParams).param);
			    Muneris.AppEvent.AppEvents.Report((appEventParams[0] as AppEventParams).name, (appEventParams[0] as AppEventParams).param);
				appEventParams.RemoveAt(0);
				if (reportEventsWaitFrames)
					yield return null; // Wait for a frame before reporting the next event
			}  
			
			// Restores normal throttling after a pause or quit flush.
			reportEventsWaitFrames = true;
			reportEventsRunning = false;                 
		}		
	}  
    #endregion
	
	void OnGameStateChanged(GameController.gameState lastgameState, GameController.gameState gameState)
	{
		currentGameState = gameState;
		
		// Any state change holds the queue again until the next qualifying UI transition.
		reportEventsOnHold = true;
		if (gameState == GameController.gameState.missionReport)
			AttemptShowPromo("promo4");
		else if (gameState == GameController.gameState.store)
			AttemptShowPromo("promo1");
		else if (gameState == GameController.gameState.characterStore)
		{
			// Entering characterStore from store counts as promo5; entering it from anywhere else
			// counts as promo2.
			if (lastgameState == GameController.gameState.store)
				AttemptShowPromo("promo5");
			else
				AttemptShowPromo("promo2");
		}
		else if (gameState == GameController.gameState.pauseMenu)
			AttemptShowPromo("promo3");
			// This sits outside the else-if chain, so it is checked on every state change. Each
			// return to startMenu from pauseMenu or gameOver bumps sf, and every fourth one shows
			// Featured. With sf seeded to 6, the second such return (sf 8) triggers it.
			if(gameState == GameController.gameState.startMenu && (lastgameState == GameController.gameState.pauseMenu ||
				lastgameState == GameController.gameState.gameOver))
			{
				sf++;
				if(sf%4==0)
					ShowFeatured();
			}
	}
	int sf;
	
	void onUITransFinished(UIViewType type)
	{
		// Title and Splash transitions leave the hold in place. Any other view releases it and
		// starts a drain, which exits at once if one is already running.
		if (type != UIViewType.Title && type != UIViewType.Splash)
		{
			reportEventsOnHold = false;			
            	StartCoroutine(reportEvents());
		}
	}       
	
	void OnApplicationQuit()
	{
		FlurryController.LogEvent("Quit App");
		// Drops the state and hold waits, so queued events are reported without yielding a frame
		// per item.
		reportEventsWaitFrames = false;   
		if (!reportEventsRunning)
            StartCoroutine(reportEvents());
	}
	void OnApplicationPause(bool b)
	{
		reportEventsWaitFrames = false;
		if (!reportEventsRunning)
            StartCoroutine(reportEvents());
		if (b)
		{
			// isShowingAD is cleared when the pause flag b is true.
			isShowingAD = false;
		}
	}
	#region Render  
	void addListeners()
	{
		PPAController.OnPPACompleted += onPPACompleted;
		GameController.OnGameStateChanged += OnGameStateChanged;
		GameController.OnGameInit += onGameInit;             
		
	    UIViewComponent.OnTransitionFinished_on += onUITransFinished;
	}       
	
	void removeListeners()
	{
		PPAController.OnPPACompleted -= onPPACompleted;
		GameController.OnGameStateChanged -= OnGameStateChanged;
		GameController.OnGameInit -= onGameInit;
		
        UIViewComponent.OnTransitionFinished_on -= onUITransFinished;
	}  
	#endregion
	#region ingame analysis
	void onGameInit()
	{                      
        //RemoveCallback and reAdd back to make sure Muneris isn't wihtout any Callback
        Muneris.Muneris.RemoveCallback(_callback);                            
		Muneris.Muneris.AddCallback(_callback);
		Muneris.Takeover.Takeovers.ShowBuiltinUI = true;
		
		// Seeds the featured counter from the player's total games, so the every-fourth count
		// follows that total rather than starting at zero.
		sf = PlayerData.totalGames;
	}
	
	IEnumerator ShowFeaturedDelayed()
	{
		yield return new WaitForSeconds(1.5f);
		ShowFeatured();
	}
	
	void onPPACompleted(string number)
	{                            
		// Reports the PPA number twice: as it is, and with a "PPA: " prefix.
		Muneris.AppEvent.AppEvents.Report(number);
		Muneris.AppEvent.AppEvents.Report ("PPA: "+ number);
	}
	#endregion
}

/// <summary>
/// Queue entry that pairs an event name with its Hashtable parameters, built by Report(name,
/// param).
/// </summary>
public class AppEventParams
{
	public string name;
	public Hashtable param;
}
