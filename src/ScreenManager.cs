using System;
using System.Collections.Generic;
using Prime31.GoKitLite;
using UnityEngine;

/// <summary>
/// Handles screen transitions and activation.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
	private enum ScreenDirection
	{
		Right,
		Left
	}

	/// <summary>
	/// List of all our managed screens.
	/// </summary>
	public List<ScreenBase> Screens;
	
	/// <summary>
	/// The start screen..
	/// </summary>
	public ScreenBase ScreenStart;

	/// <summary>
	/// The level end screen.
	/// </summary>
	public ScreenBase ScreenLevelEnd;

	/// <summary>
	/// The screen back button. 
	/// </summary>
	public GameObject ScreenBackButton;

	/// <summary>
	/// The screen transition time.
	/// </summary>
	public float ScreenTransitionSpeed = 0.075f;

	/// <summary>
	/// The current screen object. Transitions into _nextScreen when changed.
	/// </summary>
	private ScreenBase _currentScreen;

	/// <summary>
	/// The next screen object. Transitions out of _currentScreen when changed.
	/// </summary>
	private ScreenBase _nextScreen;

	/// <summary>
	/// Our stack of screens.
	/// </summary>
	private List<ScreenBase> _screenStack = new List<ScreenBase>();

	/// <summary>
	/// How we store our screens that we'll need to remove when going back.
	/// </summary>
	private List<ScreenBase> _screensToRemove = new List<ScreenBase>();

	/// <summary>
	/// Current velocity of enter screen.
	/// </summary>
	private Vector3 _velocity;

	/// <summary>
	/// Current velocity of exit screen.
	/// </summary>
	private Vector3 _velocityOut;

	/// <summary>
	/// Determines if our next screen will add to the stack on deactivate or not.
	/// True for going ahead, false when doing a back screen action.
	/// </summary>
	private bool _isPushingToStack;

	/// <summary>
	/// Whether screens will respond to back input or not.
	/// </summary>
	private bool _allowHardwareBack = true;

	/// <summary>
	/// Cached default sleep timeout
	/// </summary>
	private int _defaultScreenTimeout;

	/// <summary>
	/// The default screen edge distance.
	/// </summary>
	public float _screenEdgeDistance = 10.0f;

	/// <summary>
	/// The current position of the current screen when transition is initiated.
	/// </summary>
	private Vector3 _currentScreenOutPosition;

	private void Start()
	{
		// Cache the delfault screen timeout
		_defaultScreenTimeout = Screen.sleepTimeout;

		// Clear our current state
		foreach(ScreenBase screen in Screens)
		{
			screen.ScreenDeactivated();
			screen.gameObject.SetActive(false);
		}

		// Use app dimensions for determining screen off edge
		_screenEdgeDistance = Singleton<GameManager>.Get.CameraObj.NativeResolution.x * 1.5f / Singleton<GameManager>.Get.CameraObj.CameraSettings.orthographicPixelsPerMeter;

		// Transition into our first screen
		SetCurrentScreen(ScreenStart);
	}
	
	private void Update()
	{
		// Transition from current to next screen, overwriting _currentScreen when finished
		if(_nextScreen != null)
		{
			_nextScreen.transform.localPosition = Vector3.SmoothDamp(_nextScreen.transform.localPosition, Vector3.zero, ref _velocity, ScreenTransitionSpeed);

			_currentScreen.transform.localPosition = Vector3.SmoothDamp(_currentScreen.transform.localPosition, _currentScreenOutPosition, ref _velocityOut, ScreenTransitionSpeed);

			// The transition completes once the incoming screen is within 0.01 units of the
			// origin.
			if (_nextScreen.transform.localPosition.sqrMagnitude <= 0.0001f)
			{
				// If we were pushing to stack, we add next screen, else just remove current screen
				if(!_isPushingToStack)
				{
					// Remove current from stack if we're going back
					_screenStack.Remove(_currentScreen);
				}
				else
				{
					// Push to the stack
					_screenStack.Add(_nextScreen);
				}

				bool isMoreThanOne = _screenStack.Count > 1;

				// Keep the device awake past the first screen
				Screen.sleepTimeout = isMoreThanOne ? SleepTimeout.NeverSleep : _defaultScreenTimeout;

				_currentScreen.ScreenDeactivated();
				_currentScreen.gameObject.SetActive(false);	// if we don't disable it it'll still send inputs to buttons

				// Check if we're wanting to remove the screen
				if(_screensToRemove.Contains(_currentScreen))
				{
					_screensToRemove.Remove(_currentScreen);
					_screenStack.Remove(_currentScreen);
				}

				_currentScreen = _nextScreen;
				_currentScreen.EnableLogic(true);
				_currentScreen.transform.localPosition = Vector3.zero;

				_currentScreen.ScreenActivated();
				Singleton<UIManager>.Get.ShowGameUI(_currentScreen.ShowGameUI, false);
				_nextScreen = null;
			}
		}

		if (Input.GetKeyUp(KeyCode.Escape))
        {
            ProcessBack();
        }
	}

	/// <summary>
	/// Back on the first stacked screen quits the application rather than navigating.
	/// </summary>
	protected void ProcessBack()
	{
		if(_allowHardwareBack)
		{
			if(_screenStack.Count > 1)
			{
				GoBack();
			}
			else
			{
				Application.Quit();
			}
		}
	}

	/// <summary>
	/// Sets whether the screen can respond to hardware back.
	/// </summary>
	/// <param name="allowHardwareBack">If set to <c>true</c> allow hardware back.</param>
	public void SetAllowHardwareBack(bool allowHardwareBack)
	{
		_allowHardwareBack = allowHardwareBack;
	}

	/// <summary>
	/// Sets the current screen, used at game init.
	/// </summary>
	/// <param name="screen">The screen to set.</param>
	public void SetCurrentScreen(ScreenBase screen)
	{
		_currentScreen = screen;
		_currentScreen.gameObject.SetActive(true);
		_currentScreen.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		_currentScreen.ScreenActivated();
		
		Singleton<UIManager>.Get.ShowGameUI(_currentScreen.ShowGameUI, true);

		// Setup initially
		_screenStack.Clear();
		_screenStack.Add(screen);
	}

	/// <summary>
	/// Starts transition to a new forward screen.
	/// </summary>
	/// <param name="screen">Screen to transition to.</param>
	public void GoForwardToScreen(ScreenBase screen)
	{
		// A screen already on the stack is removed before being pushed again, so it appears at
		// most once.
		if(_screenStack.Contains(screen))
		{
			RemoveScreenFromStack(screen);
		}

		// Unlike GoBack, this has no guard against a transition in progress and will replace
		// _nextScreen.
		_currentScreen.EnableLogic(false);
		_nextScreen = screen;
		_nextScreen.gameObject.SetActive(true);
		_nextScreen.transform.localPosition = new Vector3(_screenEdgeDistance, 0.0f, 0.0f);
		_nextScreen.ResetLogic();
		_currentScreenOutPosition = new Vector3(-_screenEdgeDistance, 0.0f, 0.0f);
		_isPushingToStack = true;
		
		Singleton<UIManager>.Get.ShowGameUI(false, false);
	}

	/// <summary>
	/// Starts transition back to the previous screen. If there's no screens in stack, nothing will happen.
	/// </summary>
	public void GoBack()
	{
        if(_nextScreen != null)
        {
            return;  
        }
        
		if(_screenStack.Count > 1)
		{
			_currentScreen.EnableLogic(false);
			// The target is the entry just below the top of the stack.
			_nextScreen = _screenStack[_screenStack.Count - 2];
			_nextScreen.gameObject.SetActive(true);
			_nextScreen.transform.localPosition = new Vector3(-_screenEdgeDistance, 0.0f, 0.0f);
			_currentScreenOutPosition = new Vector3(_screenEdgeDistance, 0.0f, 0.0f);
			_isPushingToStack = false;

			Singleton<UIManager>.Get.ShowGameUI(false, false);
		}
	}

	/// <summary>
	/// Removes the screen from the back stack.
	/// </summary>
	/// <param name="screen">Screen to remove..</param>
	public void RemoveScreenFromStack(ScreenBase screen)
	{
		// Active screens cannot be removed immediately; they are queued and removed when their
		// transition out finishes.
		if(!screen.gameObject.activeSelf)
		{
			_screenStack.Remove(screen);
		}
		else
		{
			_screensToRemove.Add(screen);
		}
	}

	/// <summary>
	/// Removes all screens from the back stack.
	/// </summary>
	public void RemoveAllScreensFromStack()
	{
		// Iterates from the end because inactive screens are removed from the list during the
		// loop.
		for(int i = _screenStack.Count - 1; i >= 0; i--)
		{
			RemoveScreenFromStack(_screenStack[i]);
		}
	}
}
