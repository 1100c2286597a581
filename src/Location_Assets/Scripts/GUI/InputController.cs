/*
 * Turns keyboard keys, touch swipes and on-screen buttons into four direction actions broadcast
 * through the static InputEvent. Update tracks one finger at a time: it locks onto the first new
 * touch outside an optional excluded screen rectangle, compares it with its start point each
 * frame, and raises one action once the movement passes a dpi-based threshold. init sets that
 * scale and the rectangle and runs on every run preparation. The scene's control type decides
 * whether swipes and keys or the gamepad buttons are active.
 */
using UnityEngine;


public class InputController : MonoBehaviour {
	public enum inputAction{
		swipeUp,
		swipeDown,
		swipeLeft,
		swipeRight
	}
	public delegate void InputEventHandler(InputController.inputAction action);
	public static InputEventHandler InputEvent;
	public bool initialized = false;
	
	private static InputController _instance;

	public float yInputBias = 1.2f;
	public float swipeTolerance = 0.004f;
	private float _sensitivity;

	private bool _isEnabledForNewInput = true;
	
	public float moveCmToActive = 0.3f;
	private bool _startTouchCount = false;
	private Vector3 _v_startPosition;
	/// <summary>
	/// -1 means no finger is being tracked.
	/// </summary>
	private int _currentFingerId = -1;

	//swipe detection by dpi
	private float dpc;

	private Touch t;
	private Vector3 _lastTouchPosition;

	//Invalid check
	public bool checkInvalidBounds;
	public Transform TLInvalid, BRInvalid; //top-left, bottom-right invalid region
	private Rect _invalidRect;

	public GameObject go_gamePad;
	
	/// <summary>
	/// Logs an error when no instance has woken yet, but still returns null.
	/// </summary>
	public static InputController GetInstance()
	{
		if(_instance == null)
			Debug.LogError("InputController uninitialized");
		
		return _instance;
	}
	

	public void init()
	{
		_sensitivity = PlayerData.settingsSensitivity;


		Debug.Log("Screen heigth: " + Screen.height + "        "+Screen.dpi);
		// A reported dpi of 0 falls back to width/20, so 1080 px wide gives 54. Otherwise 440 dpi
		// gives 200.
		if(Screen.dpi == 0) 
			dpc = Screen.width/20f; 
		else 
			dpc = Screen.dpi/2.2f;

		swipeTolerance = 0.007f;
		Debug.Log("DPI: "+dpc+"          SwipeTolerance: "+swipeTolerance);

		if(checkInvalidBounds)
		{
			Vector3 topLeft = Camera.main.WorldToScreenPoint(TLInvalid.position);
			Vector3 botRight = Camera.main.WorldToScreenPoint(BRInvalid.position);
			// Screen y grows upward, so the rectangle's bottom edge comes from the bottom-right
			// point; width and height are absolute differences.
			_invalidRect = new Rect(topLeft.x, botRight.y, Mathf.Abs(topLeft.x-botRight.x), Mathf.Abs(topLeft.y-botRight.y));
			Debug.Log("invlaid rect: "+_invalidRect);
		}

		_isEnabledForNewInput = true;
		_startTouchCount = false;
	}
	
	void addListeners()
	{
		GameController.OnGameStateChanged	+= onGameStateChanged;
		GameController.OnPrepareRun			+= onPrepareRun;
	}
	
	void removeListeners()
	{
		GameController.OnGameStateChanged	-= onGameStateChanged;
		GameController.OnPrepareRun			-= onPrepareRun;
	}
	
	void Awake()
	{
		_instance = this;
		addListeners();
	}
	
	void OnDestroy()
	{
		removeListeners();
	}
	
	void Update()
	{
		//check ready
		if(!initialized)
			initialized = true; //avoid initial input effect from prefab reference

		// In Button mode both keys and swipes are skipped, and pressedBtn handles input instead.
		if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Button)
			return;

		if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A))
		{
			raiseEvent(inputAction.swipeLeft);
		}
		if(Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D))
		{
			raiseEvent(inputAction.swipeRight);
		}
		if(Input.GetKeyDown(KeyCode.UpArrow ) || Input.GetKeyDown(KeyCode.W))
		{
			raiseEvent(inputAction.swipeUp);
		}
		if(Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S))
		{
			raiseEvent(inputAction.swipeDown);
		}

		// Only the first Began touch outside the excluded rectangle is taken; the break stops
		// further fingers from replacing it.
		if(_currentFingerId == -1)
		{
			for(int i=0; i<Input.touchCount;++i)
			{
				t = Input.touches[i];
				if(t.phase == TouchPhase.Began)
				{

					if(!checkInvalidBounds || !_invalidRect.Contains(new Vector2(t.position.x,t.position.y)))
					{
						_currentFingerId = t.fingerId;
						_v_startPosition = t.position;
						_lastTouchPosition = _v_startPosition;
						break;
					}
				}
			}
		}

		if(_currentFingerId != -1)
		{
			// If touches remain but the tracked finger is gone, tracking is dropped without
			// evaluating a swipe.
			if(Input.touchCount > 0)
			{
				bool foundTouch = false;
				for(int i=0;i<Input.touchCount;++i)
				{
					if(Input.touches[i].fingerId == _currentFingerId)
					{
						foundTouch = true;
						t = Input.touches[i];
						break;
					}
				}
				if(foundTouch)
				{
					Vector3 _v_currPosition = t.position;
					// Differences are start minus current, so a positive xDiff means the finger
					// moved left and a positive yDiff means it moved down.
					float xDiff = _v_startPosition.x -_v_currPosition.x;
					float yDiff = _v_startPosition.y - _v_currPosition.y;
					
					// Example: dpc 200, moveCmToActive 0.3 and sensitivity 1 give 60 px;
					// sensitivity 0.5 gives 90. Horizontal swipes need 1.25 times that, 75 px at
					// sensitivity 1.
					float thresHold = dpc*moveCmToActive*(1f + (1f-_sensitivity));
					// A slope under tan 30° (about 0.577) counts as horizontal. A zero xDiff gives
					// infinity or NaN, which fails the test and falls to the vertical branch.
					if((Mathf.Abs(yDiff)/Mathf.Abs(xDiff) < Mathf.Tan(30*Mathf.Deg2Rad)))
					{
						if(xDiff > thresHold*1.25f)
						{
							raiseEvent(inputAction.swipeLeft);
							// Clearing the finger makes each swipe fire once; a fresh Began touch
							// is needed for the next.
							_currentFingerId = -1;
						}
						if(xDiff < -thresHold*1.25f)
						{
							raiseEvent(inputAction.swipeRight);
							_currentFingerId = -1;
						}
					}
					else
					{
						if(yDiff > thresHold)
						{
							raiseEvent(inputAction.swipeDown);
							_currentFingerId = -1;
						}
						if(yDiff < -thresHold)
						{
							raiseEvent(inputAction.swipeUp);
							_currentFingerId = -1;
						}
					}
					// Kept so the release frame can evaluate the last known position.
					_lastTouchPosition = _v_currPosition;
				}
				else
				{
					_currentFingerId = -1;
				}
			}
			else
			{
				// With no touches left, the lifted finger is judged from its last position at a
				// fifth of the threshold. For example, 60 px becomes 12 px vertically and 15 px
				// horizontally, so a short flick still counts.
				Vector3 _v_currPosition = _lastTouchPosition;
				float xDiff = _v_startPosition.x -_v_currPosition.x;
				float yDiff = _v_startPosition.y - _v_currPosition.y;
				
				float thresHold = dpc*moveCmToActive*(1f + (1f-_sensitivity))*0.2f;
				if((Mathf.Abs(yDiff)/Mathf.Abs(xDiff) < Mathf.Tan(30*Mathf.Deg2Rad)))
				{
					if(xDiff > thresHold*1.25f)
					{
						raiseEvent(inputAction.swipeLeft);
						_currentFingerId = -1;
					}
					if(xDiff < -thresHold*1.25f)
					{
						raiseEvent(inputAction.swipeRight);
						_currentFingerId = -1;
					}
				}
				else
				{
					if(yDiff > thresHold)
					{
						raiseEvent(inputAction.swipeDown);
						_currentFingerId = -1;
					}
					if(yDiff < -thresHold)
					{
						raiseEvent(inputAction.swipeUp);
						_currentFingerId = -1;
					}
				}

				// Tracking ends here whether or not a swipe fired.
				_currentFingerId = -1;
			}
		}
	}
	

	void onGameStateChanged(GameController.gameState arg1, GameController.gameState arg2)
	{
		activeInputControlRelated();
	}

	void onPrepareRun()
	{
		init();
	}
	
	void raiseEvent(inputAction action)
	{
		if(InputEvent != null)
			InputEvent(action);
	}

	/// <summary>
	/// Ignored in Swipe mode; otherwise each button raises the same action a swipe in that
	/// direction would.
	/// </summary>
	public void pressedBtn (InputBtnType ibt) //here control button
	{
		if(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Swipe)
			return;


		switch(ibt)
		{
		case InputBtnType.Up:
			raiseEvent(inputAction.swipeUp);
			break;
		case InputBtnType.Down:
			raiseEvent(inputAction.swipeDown);
			break;
		case InputBtnType.Right:
			raiseEvent(inputAction.swipeRight);
			break;
		case InputBtnType.Left:
			raiseEvent(inputAction.swipeLeft);
			break;
		}
	}
	
	void activeInputControlRelated()
	{
		if(go_gamePad == null)
			return;
		
		// The gamepad is shown only in Button mode and hidden otherwise, on every game-state
		// change.
		go_gamePad.SetActiveRecursively(GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().gameControlType == GameControlType.Button);
	}
}
