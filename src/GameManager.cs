/*
 * Scene-wide singleton whose Start runs the game's setup in order: anti-cheat crypto keys, music,
 * background placement, ads, leaderboards and achievements, Google Play connection listeners, then
 * speed-hack detection. Cheat state lives in two obscured ints that Start makes equal as its last
 * step. A detector callback overwrites the first one, so GetWereCheatsDetected reports the
 * mismatch. Level navigation walks the ordered Levels array to find the entry after a given level.
 * Analytics events go through GameAnalyticsDesignEvent, which does nothing in the editor.
 */
using UnityEngine;

public class GameManager : Singleton<GameManager> {
	public ScreenLevelBase[] Levels;
	public tk2dCamera CameraObj;
	public Transform FixedBackgroundContainer;
	public GameObject LowerTrigger;
	
	[HideInInspector]
	public ScreenLevelBase ActiveLevel;
	[HideInInspector]
	public Color FavColor;
	
	public delegate void TriggerEvent(Collider trigger, Collider other);
	
	public static string TagGem = "Gem";
	
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cheatCheck1;
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _cheatCheck2;
	
	/// <summary>
	/// Also true inside Start between the random draw and the final copy, so checks made from the
	/// init calls in between would report cheats.
	/// </summary>
	public bool GetWereCheatsDetected() {
		return _cheatCheck1 != _cheatCheck2;
	}
	
	private bool _isRecordingSupported;
	public bool IsRecordingSupported {
		get { return _isRecordingSupported; }
		set {
			_isRecordingSupported = value;
		}
	}
	
	public bool GameServicesActive { get; set; }
	
	public enum GameModeType {
		Normal,
		Hardcore,
		SimonSays
	}
	
	public GameModeType GameMode = GameModeType.Normal;
	
	private AudioObject _musicAudioObject;

	void Start() {
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		
        //Some marvelous ways to encrypt data
		CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetNewCryptoKey("PREFS_CRYPTO_KEY");
		// The keys are set first in Start so that the obscured values assigned later in this
		// method are encoded with them.
		CodeStage.AntiCheat.ObscuredTypes.ObscuredInt.SetNewCryptoKey(975986);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredBool.SetNewCryptoKey(212);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat.SetNewCryptoKey(480391);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredLong.SetNewCryptoKey(865851);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredDouble.SetNewCryptoKey(138451);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredByte.SetNewCryptoKey(132);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredChar.SetNewCryptoKey('\x19c1');
		CodeStage.AntiCheat.ObscuredTypes.ObscuredDecimal.SetNewCryptoKey(215608);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredQuaternion.SetNewCryptoKey(566305);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredSByte.SetNewCryptoKey(104);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredShort.SetNewCryptoKey(112);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredUInt.SetNewCryptoKey(671023);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredULong.SetNewCryptoKey(913654);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredUShort.SetNewCryptoKey(152);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredVector2.SetNewCryptoKey(636163);
		CodeStage.AntiCheat.ObscuredTypes.ObscuredVector3.SetNewCryptoKey(586125);

        //Assing cheat random value
		_cheatCheck1 = Random.Range(0, int.MaxValue);

		// The handle is kept for AdjustMusicPitch, which would fail on a null handle if called
		// before Start.
		_musicAudioObject = AudioController.PlayMusic("Game");
		
		//Notify locked area background of where it should be displayed when appropriate
		FixedBackgroundContainer.position = new Vector3(FixedBackgroundContainer.position.x, LowerTrigger.transform.parent.position.y, FixedBackgroundContainer.position.z);


		//Init advertisment script
		AdManager.Get.Init();
		
		
		
		// Turns off optional Android native features and icon and image loading before the
		// game-service managers below initialize.
		AndroidNativeSettings.Instance.EnableAppStateAPI = false;
		AndroidNativeSettings.Instance.EnablePlusAPI = false;
		
		AndroidNativeSettings.Instance.LoadEventsIcons 	 = false;	
		AndroidNativeSettings.Instance.LoadProfileIcons  = false;		
		AndroidNativeSettings.Instance.LoadProfileImages = false;		
		AndroidNativeSettings.Instance.LoadQuestsIcons   = false;	
		AndroidNativeSettings.Instance.LoadQuestsImages  = false;		
		
		
		LeaderboardManager.Get.Init();
		AchievementManager.Get.Init();
		
		// OnDestroy removes these same method groups.
		SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_connected", OnPlayerConnected);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
        

        SA_Singleton<GooglePlayConnection>.instance.addEventListener("connection_state_changed", OnConnectionStateChanged);
        SA_Singleton<GooglePlayConnection>.instance.addEventListener("connection_result_received", OnConnectionResultReceived);
        
        
        // The current state is handled right away, so GameServicesActive is already true if a
        // connection existed before the listeners were added. The disconnected branch changes
        // nothing.
        if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
            OnPlayerConnected();
        } else {
            OnPlayerDisconnected();
        }
        
        // Connect is called only after the listeners are attached, so its results reach the
        // handlers above.
        SA_Singleton<GooglePlayConnection>.instance.connect();
        
		CodeStage.AntiCheat.Detectors.SpeedHackDetector.StartDetection(OnSpeedHackDetected, 1f, 4, 60);
		// The copy comes last, so setup counts as clean. Random.Range(0, int.MaxValue) never
		// yields int.MinValue, so a detector's overwrite always breaks the equality.
		_cheatCheck2 = _cheatCheck1;
	}

	private void OnReadyForRecording(bool enabled) {
		IsRecordingSupported = enabled;
	}
	
	/// <summary>
	/// Semitones are converted by AudioObject.TransformPitch before being applied to the stored
	/// music object.
	/// </summary>
	public void AdjustMusicPitch(float semitones) {
		_musicAudioObject.pitch = AudioObject.TransformPitch(semitones);
	}
	
	void OnDestroy() {
		// Skips unregistering when the connection singleton is already destroyed, so teardown does
		// not touch it through instance.
		if (!SA_Singleton<GooglePlayConnection>.IsDestroyed) {
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_connected", OnPlayerConnected);
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("player_disconnected", OnPlayerDisconnected);
            

            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("connection_state_changed", OnConnectionStateChanged);
            SA_Singleton<GooglePlayConnection>.instance.removeEventListener("connection_result_received", OnConnectionResultReceived);
		}
	}
	
	/// <summary>
	/// Editor runs return early, so only built players send design events; the overload below
	/// follows the same rule.
	/// </summary>
	public void GameAnalyticsDesignEvent(string eventName) {
		if (Application.isEditor == true) {
			return;
		}
		
		GA.API.Design.NewEvent(eventName);
	}
	
	public void GameAnalyticsDesignEvent(string eventName, float eventValue) {
		if (Application.isEditor == true) {
			return;
		}
		
		GA.API.Design.NewEvent(eventName, eventValue);
	}
	
	/// <summary>
	/// Sets the check to a value the random draw cannot produce, logs the event, and stops
	/// monitoring so the handler fires only once.
	/// </summary>
	private void OnSpeedHackDetected()
	{
		_cheatCheck1 = int.MinValue;
		this.GameAnalyticsDesignEvent("Hack:SpeedDetected");
		CodeStage.AntiCheat.Detectors.SpeedHackDetector.StopMonitoring();
	}
	
	private void OnInjectionDetected()
	{
		_cheatCheck1 = int.MinValue;
		this.GameAnalyticsDesignEvent("Hack:InjectionDetected");
		CodeStage.AntiCheat.Detectors.InjectionDetector.StopMonitoring();
	}

	/// <summary>
	/// For analyticFrom "Menu" the event name is "Clicked:Menu:RateApp"; the store page opens
	/// afterwards.
	/// </summary>
	public void RateApp(string analyticFrom) {
		Get.GameAnalyticsDesignEvent("Clicked:" + analyticFrom + ":RateApp");
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.veltator.gemtower");
	}

	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// Progression follows array order. With Levels [A, B, C] and previousLevel B, C is unlocked.
	/// Passing the last level, or one not in the array, changes nothing. If a level appears twice,
	/// the first match counts.
	/// </summary>
	public void UnlockNextLevel(ScreenLevelBase previousLevel) {
		bool isPrevLevelFound = false;
		foreach (ScreenLevelBase screenLevel in Levels) {
			if (isPrevLevelFound) {
				screenLevel.Unlocked = true;
				break;
			} else if (screenLevel == previousLevel) {
				isPrevLevelFound = true;
			}
		}
	}

	/// <summary>
	/// Returns false when previousLevel is the last entry or is absent.
	/// </summary>
	public bool IsNextLevelUnlocked(ScreenLevelBase previousLevel) {
		bool isPrevLevelFound = false;
		foreach (ScreenLevelBase screenLevel in Levels) {
			if (isPrevLevelFound) {
				return screenLevel.Unlocked;
			} else if (screenLevel == previousLevel) {
				isPrevLevelFound = true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Returns null when previousLevel is the last entry or is absent.
	/// </summary>
	public ScreenLevelBase GetNextLevelScreen(ScreenLevelBase previousLevel) {
		bool isPrevLevelFound = false;
		foreach (ScreenLevelBase screenLevel in Levels) {
			if (isPrevLevelFound) {
				return screenLevel;
			} else if (screenLevel == previousLevel) {
				isPrevLevelFound = true;
			}
		}
		
		return null;
	}
	
	private void OnAuth(CEvent e) {
		ISN_Result result = e.data as ISN_Result;
		if(result.IsSucceeded) {
			GameServicesActive = true;
		}
	}
	
	private void OnPlayerDisconnected() {

	}
	
	private void OnPlayerConnected() {
		GameServicesActive = true;
	}
	
	private void OnConnectionStateChanged(CEvent e) {
	}
	
	/// <summary>
	/// Only a canceled result clears GameServicesActive and shows the sign-in dialog; other result
	/// codes leave the flag as it was.
	/// </summary>
	private void OnConnectionResultReceived(CEvent e) {
		GooglePlayConnectionResult result = e.data as GooglePlayConnectionResult;
		
		if(result.code == GP_ConnectionResultCode.CANCELED) {
			GameServicesActive = false;
			AndroidNative.showMessage ("Sign in failed", "You must sign in to use Leaderboards and Achievements!", "Okay");
		}
	}
	
	public void BeginOrResumeRecordingSession() {
		if (IsRecordingSupported) {
		}
	}
	
	public void PauseRecordingSession() {
		if (IsRecordingSupported) {
		}
	}
	
	public void EndRecordingSession() {
		if (IsRecordingSupported) {
		}
	}
}
