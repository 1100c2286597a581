/*
 * Shows and hides a UI piece according to which menu views are open. Each instance lists the views
 * it belongs to and starts inactive. It switches on with its on tweens when one of those views
 * appears, and switches off when none of them is current or still held by MenuController. Finish
 * callbacks track which tweens of the active set are still running. When all have finished, the
 * drag cameras are restored (on) or the object is deactivated (off), and the static transition
 * event fires per belonging view.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a tween with a direction flag; reverse plays the tween backward from where it is, without
/// rewinding.
/// </summary>
[System.Serializable]
public class TweenPlayer
{
	public UITweener tween;
	public bool reverse;
}

public class UIViewComponent : MonoBehaviour {
	
	/// <summary>
	/// Only the Disable All command fills this array; Enable All uses whatever that command left in
	/// it.
	/// </summary>
	public static UIViewComponent[] allComponents;
	
	public static System.Action<UIViewType> OnTransitionFinished_on;
	public static System.Action<UIViewType> OnTransitionFinished_off;
	
	public List<UIViewType> belongsView;
	public TweenPlayer[] onTweens;
	public TweenPlayer[] offTweens;
	
	public GameObject[] onObjects;
	public GameObject[] offObjects;
	
	[HideInInspector]
	public bool isOn;
	
	
	/// <summary>
	/// These flags record whether each tween is still running in the current transition; a
	/// transition is finished when no flag is true.
	/// </summary>
	Dictionary<UITweener, bool> _onTweensOngoingState = new Dictionary<UITweener, bool>();
	Dictionary<UITweener, bool> _offTweensOngoingState = new Dictionary<UITweener, bool>();
	
	List<UIDraggableCamera> dragCameras;
	/// <summary>
	/// The original momentum of each drag camera, matched by index, is restored when an on
	/// transition completes.
	/// </summary>
	List<float> momentumValues;
	
	/// <summary>
	/// Keys are copied out first because assigning dictionary values while enumerating it would
	/// invalidate the enumerator.
	/// </summary>
	List<UITweener> tempKeys = new List<UITweener>();

	[ContextMenu("Enable All")]	
	void enableAll()
	{
		foreach (UIViewComponent c in allComponents)
			c.gameObject.SetActive(true);
	}
	
	[ContextMenu("Disable All")]
	void disableAll()
	{
		
		allComponents = FindObjectsOfType(typeof(UIViewComponent)) as UIViewComponent[];
		
		foreach(UIViewComponent c in allComponents)
			c.gameObject.SetActive(false);
	}
	
	void Awake() {
		init();
		addListeners();
		// The object is deactivated after subscribing; the static events still reach it while
		// inactive.
		gameObject.SetActive(false);
	}
	
	void OnDestroy() {
		removeListeners();	
	}
	
	void init()
	{

		foreach (TweenPlayer t in onTweens)
		{
			t.tween.onFinished += onTweenFinished;
			_onTweensOngoingState.Add(t.tween, false);
		}
		
		foreach (TweenPlayer t in offTweens)
		{
			t.tween.onFinished += onTweenFinished;
			_offTweensOngoingState.Add(t.tween, false);
		}
		
		dragCameras = new List<UIDraggableCamera>();
		foreach (UIDraggableCamera c in GetComponentsInChildren<UIDraggableCamera>())
		{
			dragCameras.Add(c);
		}
		
		momentumValues = new List<float>();
		for (int i = 0 ; i < dragCameras.Count ; i++)
		{
			momentumValues.Add(dragCameras[i].momentumAmount);
		}

	}
	
	
	void addListeners()
	{
		MenuController.OnViewChanged += onViewChanged;
		MenuController.OnViewAdded += onViewAdded;
		MenuController.OnViewRemoved += onViewRemoved;
	}
	
	void removeListeners()
	{
		MenuController.OnViewChanged -= onViewChanged;
		MenuController.OnViewAdded -= onViewAdded;
		MenuController.OnViewRemoved -= onViewRemoved;
		
	}
	
	void onViewChanged(UIViewType lastView, UIViewType thisView)
	{

		bool onView = belongsView.Contains(thisView);
		bool wasOnView = belongsView.Contains(lastView);
		
		// Only changes that cross the edge of its view set toggle this component; moving between
		// two views it belongs to does nothing.
		if (onView && !wasOnView) onViewAdded(thisView);		
		else if (!onView && wasOnView) onViewRemoved(lastView);
	}
	
	void onViewAdded(UIViewType thisView)
	{
		
		bool onView = belongsView.Contains(thisView);

		if (onView)
		{
			
			gameObject.SetActive(true);
			
			isOn = true;
			
			foreach (GameObject o in onObjects)
				o.SetActive(true);
			
			foreach (TweenPlayer t in offTweens)
				t.tween.enabled = false;
			
			foreach (TweenPlayer t in onTweens)
			{
				
				t.tween.enabled = true;
				
				// Forward tweens are rewound and replayed from the start.
				if (!t.reverse)
				{
					t.tween.Play(!t.reverse);
					t.tween.Reset();
					t.tween.Play(!t.reverse);
				}
				else
				{
					t.tween.Play(!t.reverse);
				}
				
			}

			tempKeys.Clear();
			foreach (KeyValuePair<UITweener, bool> p in _onTweensOngoingState)
			{
				tempKeys.Add(p.Key);
			}
			
			foreach(UITweener t in tempKeys)
			{
				_onTweensOngoingState[t] = true;
			}
			
		}
				
	}
	
	void onViewRemoved(UIViewType thisView)
	{
		bool onView = belongsView.Contains(thisView);
		
		if (!onView)
			return;
		
		// The component stays on if the current view is one it belongs to.
		if (belongsView.Contains(MenuController.GetInstance().currentView))
			return;
		
		// It also stays on if any of its views is still held by MenuController.
		bool containsView = false;
		for (int i = 0 ; i < belongsView.Count ; i++)
		{
			if (MenuController.GetInstance().ContainsView(belongsView[i]))
			{
				containsView = true;
				break;
			}
		}
		
		
		if (!containsView)
		{
			
			isOn = false;
			
			// Without off tweens it hides at once; with them, hiding waits for onTweenFinished.
			if (offTweens.Length > 0)
			{
				foreach (TweenPlayer t in onTweens)
					t.tween.enabled = false;
				
				
				foreach (TweenPlayer t in offTweens)
				{
										
					t.tween.enabled = true;
					t.tween.enabled = true;
					
					if (!t.reverse)
					{
						t.tween.Play(!t.reverse);
						t.tween.Reset();
						t.tween.Play(!t.reverse);
					}
					else
					{
						t.tween.Play(!t.reverse);
					}
					
				}
				
				tempKeys.Clear();
				foreach (KeyValuePair<UITweener, bool> p in _offTweensOngoingState)
				{
					tempKeys.Add(p.Key);
				}
				
				foreach(UITweener t in tempKeys)
				{
					_offTweensOngoingState[t] = true;
				}
				
			}
			else
			{
				foreach (GameObject o in offObjects)
					o.SetActive(false);
				
				
				gameObject.SetActive(false);
			}
			
			// Drag cameras are stopped in both cases and are only re-enabled with their saved
			// momentum after an on transition completes.
			for (int i = 0 ; i < dragCameras.Count ; i++)
			{
				dragCameras[i].momentumAmount = 0;
				dragCameras[i].enabled = false;
			}
			
		}
			
	}
	
	void onTweenFinished(UITweener tween)
	{
		// isOn picks which set a callback counts toward, so a late finish from the other set is
		// ignored.
		if (_onTweensOngoingState.ContainsKey(tween) && isOn)
		{
			
			_onTweensOngoingState[tween] = false;
			
			bool transitionFinished = true;
			foreach (KeyValuePair<UITweener, bool> pair in _onTweensOngoingState)
			{
				if (pair.Value)
				{
					transitionFinished = false;
					break;
				}
			}
			
			if (transitionFinished)
			{
				
				for (int i = 0 ; i < dragCameras.Count ; i++)
				{
					dragCameras[i].momentumAmount = momentumValues[i];
					dragCameras[i].enabled = true;
				}
				
				foreach (UIViewType v in belongsView)
				{
					if (OnTransitionFinished_on != null) OnTransitionFinished_on(v);
				}
				
			}
			
		}
		else if (!isOn && _offTweensOngoingState.ContainsKey(tween))
		{
			
			_offTweensOngoingState[tween] = false;
			
			bool transitionFinished = true;
			foreach (KeyValuePair<UITweener, bool> pair in _offTweensOngoingState)
			{
				if (pair.Value)
				{
					transitionFinished = false;
					break;
				}
			}
			
			if (transitionFinished)
			{
				foreach (GameObject o in offObjects)
					o.SetActive(false);
				gameObject.SetActive(false);
				
				foreach (UIViewType v in belongsView)
				{
					if (OnTransitionFinished_off != null) OnTransitionFinished_off(v);
				}
			}
			
		}
	}
	
	
}
