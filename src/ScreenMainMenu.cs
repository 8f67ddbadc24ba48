/*
 * Runs the main menu. On its first activation it slides each button up from below the screen and
 * fades in the title and background with GoKitLite tweens. Later activations skip that intro. On
 * enable the version label is filled in, then it stays visible for four seconds and fades out over
 * the fifth. Each click handler returns early while the screen is inactive, plays the click sound,
 * and then opens the play type screen, the achievements or leaderboards, the rating prompt, an
 * analytics event, or a Google Play sign-in toggle.
 */
using System;
using Prime31.GoKitLite;
using UnityEngine;

/// <summary>
/// Controls the main menu screen.
/// </summary>
public class ScreenMainMenu : ScreenBase
{
	public Transform[] Buttons;
	
	public ScreenBase ScreenPlayType;
	
	public tk2dTextMesh GameTitle;

	public tk2dTextMesh VersionText;

	public tk2dBaseSprite BackgroundSprite;

	private float _versionFadeTime;

	private Color _versionStartColor;

	/// <summary>
	/// Starts false and is set true on the first activation, so the intro animation below runs once
	/// per instance.
	/// </summary>
	private bool _firstRun;
	
	private float _initialDelay = 1.4f;

	protected override void OnScreenActivated()
	{
		base.OnScreenActivated();

		// Start by enabling normal gameplay music
		Singleton<GameManager>.Get.AdjustMusicPitch(0.0f);

		// Slide in for first run
		if(!_firstRun)
		{
			_firstRun = true;

			// Set title alpha
			GameTitle.color = new Color(GameTitle.color.r, GameTitle.color.g, GameTitle.color.b, 0.0f);
		
			float d = _initialDelay;
			float t = 1.75f;
			foreach(Transform b in Buttons)
			{
				b.gameObject.SetActive(true);

				float y = b.transform.localPosition.y;
				// Drops the button by one native screen height in world units, e.g. a height of
				// 1920 pixels at 100 pixels per meter places it 19.2 units below its rest
				// position.
				b.transform.localPosition = new Vector3(b.localPosition.x, y + -Singleton<GameManager>.Get.CameraObj.NativeResolution.y / Singleton<GameManager>.Get.CameraObj.CameraSettings.orthographicPixelsPerMeter, b.localPosition.z);
				
				// Tweens the button back to its saved y over t seconds after delay d, easing out
				// so it slows as it lands.
				GoKitLite.instance.localPositionTo(b.transform, t, new Vector3(b.localPosition.x, y, b.localPosition.z), d, GoKitLiteEasing.Cubic.EaseOut);
			}

			// The float the tween passes in is written straight into the title's alpha, so the
			// title fades from 0 to fully visible over the same 1.75 seconds as the buttons.
			Action<Transform, float> updateTitleAlpha =
				(Transform trans, float dt) =>
			    {
					// Set title alpha
					GameTitle.color = new Color(GameTitle.color.r, GameTitle.color.g, GameTitle.color.b, dt);
					return;
				};

			GoKitLite.instance.customAction(GameTitle.transform, t, updateTitleAlpha, _initialDelay, GoKitLiteEasing.Linear.EaseNone);

			// Set background alpha
			BackgroundSprite.color = new Color(BackgroundSprite.color.r, BackgroundSprite.color.g, BackgroundSprite.color.b, 0.0f);
			// The camera background starts black and its alpha is then driven by the same tween
			// value as the background sprite.
			Camera.main.backgroundColor = Color.black;
			Action<Transform, float> updateBackgroundAlpha =
				(Transform trans, float dt) =>
				{
					// Set background alpha
					BackgroundSprite.color = new Color(BackgroundSprite.color.r, BackgroundSprite.color.g, BackgroundSprite.color.b, dt);
					Camera.main.backgroundColor = new Color(Camera.main.backgroundColor.r, Camera.main.backgroundColor.g, Camera.main.backgroundColor.b, dt);
					return;
				};

			// This fade lasts one second and starts after 0.4 seconds, so it is finished just as
			// the buttons begin moving at 1.4 seconds.
			GoKitLite.instance.customAction(BackgroundSprite.transform, 1.0f, updateBackgroundAlpha, 0.4f, GoKitLiteEasing.Linear.EaseNone);

		}
		_initialDelay = 0.0f;
	}

	private void OnEnable()
	{
		VersionText.text = "VERSION " + CurrentBundleVersion.Version;
		_versionStartColor = VersionText.color;
	}

	protected override void OnUpdate()
	{
		base.OnUpdate();

		// Once the accumulated time reaches 5 seconds the label is no longer touched and stays
		// fully transparent.
		if(_versionFadeTime < 5.0f)
		{
			_versionFadeTime += Time.deltaTime;

			// For example, at 4.5 seconds f is 0.5 and the label is half transparent; before 4
			// seconds f stays at 0.
			float f = Mathf.Clamp(_versionFadeTime - 4.0f, 0.0f, 1.0f);

			VersionText.color = Color.Lerp(_versionStartColor, new Color(_versionStartColor.r, _versionStartColor.g, _versionStartColor.b, 0.0f), f);
		}
	}

	/// <summary>
	/// Goes to the play screen
	/// </summary>
	private void OnClickPlay()
	{
		if(!_isActive)
		{
			return;
		}
	
		AudioController.Play("ButtonClick");

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:MainMenu:Play");
		
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlayType);
	}

	/// <summary>
	/// Goes to achievements screen
	/// </summary>
	private void OnClickAchievements()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
		
		Singleton<AchievementManager>.Get.ShowAchievements("MainMenu");
	}
	
	/// <summary>
	/// Goes to leaderboards screen
	/// </summary>
	private void OnClickLeaderboards()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");

		Singleton<LeaderboardManager>.Get.ShowLeaderboards("MainMenu");
	}

	/// <summary>
	/// Goes to rate the app
	/// </summary>
	private void OnClickRate()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
	
		Singleton<GameManager>.Get.RateApp("MainMenu");
	}

	private void OnClickTutorial()
	{
		if(!_isActive)
		{
			return;
		}

		AudioController.Play("ButtonClick");
		
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:MainMenu:Tutorial");
	}

	private void OnClickWatchReplays()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
		
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:MainMenu:WatchReplays");
	}

	private void OnClickSignIn()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");

		// When not connected this disconnects and then connects again; when connected it only
		// disconnects, so the button acts as a sign-in/sign-out toggle.
		if(GooglePlayConnection.state != GPConnectionState.STATE_CONNECTED)
		{
			Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:MainMenu:SignIn");

			// Prevent crash in editor
			GooglePlayConnection.instance.disconnect();
			GooglePlayConnection.instance.connect();
		}
		else
		{
			Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:MainMenu:SignOut");

			// Prevent crash in editor
			GooglePlayConnection.instance.disconnect();
		}
	}

	private void UpdateSignIn()
	{
	}
}
