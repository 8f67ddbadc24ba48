/*
 * Runs the gameplay screen around the end of a game. On activation it registers itself as the
 * active level, keeps the device awake, starts session recording and requests the player's best
 * score for the current mode. When a Normal or SimonSays game ends with a respawn left and an ad
 * available, it shows a respawn popup, using the near-score version when a best score has arrived.
 * A finished ad respawns lives; otherwise play moves to the end-of-game screen. Ad results arrive
 * through AdManager events, subscribed while the screen is enabled.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class ScreenGame : ScreenLevelBase
{
	public ScreenBase ScreenInGameMenu;
	public ScreenBase ScreenEndOfGame;

    public PopupWindow PopupRespawn;
    public PopupWindow PopupRespawnNearScore;

	public tk2dTextMesh NearPromptText;

	public tk2dBaseSprite BackgroundGroundStartSprite;

    public ObscuredInt MaxRespawnsAllowed = 1;

	/// <summary>
	/// False while either respawn popup is active, including during its closing fade, because
	/// PopupWindow deactivates only when that fade ends.
	/// </summary>
	public bool CanGameStateUpdate
	{
		get
		{
			return 	!PopupRespawn.gameObject.activeSelf && 
					!PopupRespawnNearScore.gameObject.activeSelf;
		}
	}

	bool _canPause = false;
	/// <summary>
	/// True while a rewarded ad plays, so the plain video-finished event is ignored and only
	/// OnRewardAdFinished settles the respawn.
	/// </summary>
	bool _playingRewarding = false;

	/// <summary>
	/// Label used inside analytics event names.
	/// </summary>
	string ScreenName
	{
		get
		{
            if (Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)
                return "GameHardcore";
            else
                return "GameEnd";
		}
	}

	public void SetCanPause(bool canPause)
	{
		_canPause = canPause;
	}

	void OnEnable ()
	{
        PopupRespawn.gameObject.SetActive(false);
		PopupRespawnNearScore.gameObject.SetActive(false);

        Singleton<AdManager>.Get.VideoAdFinished += OnAdViewedEvent;
		Singleton<AdManager>.Get.VideoRewardAdFinished += OnRewardAdFinished;

		BackgroundGroundStartSprite.color = (Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)? Color.red : Color.white;
	}

	void OnDisable ()
	{
		// Skips unsubscribing when the AdManager singleton no longer exists.
		if(Singleton<AdManager>.Exists)
		{
			Singleton<AdManager>.Get.VideoAdFinished -= OnAdViewedEvent;
			Singleton<AdManager>.Get.VideoRewardAdFinished -= OnRewardAdFinished;
		}
	}

	void OnClickInGameMenu()
	{
		if(!_isActive)
			return;

		// Pausing is refused while SetCanPause(false) is in effect; the denial is still logged.
		if(!_canPause)
		{
			AudioController.Play("ButtonClickDenied");
			Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + ScreenName + ":InGameMenuDenied");

			return;
		}

		AudioController.Play("ButtonClick");
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + ScreenName + ":InGameMenu");

		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenInGameMenu);	
	}

	/// <summary>
	/// Call me when we've lost the game, or want to finish off gameplay.
	/// </summary>
	public void EndOfGame()
	{
		//call me to finish off the game.
		if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Normal || Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
		{
			// A respawn needs a properly started game and fewer respawns given than
			// MaxRespawnsAllowed. With the default of 1, a second death after one respawn goes
			// straight to the end screen.
			bool respawnBenefit = Singleton<GemStackBase>.Get.GetHasStartedProperly() && Singleton<GemStackBase>.Get.GetRespawnsGiven() < MaxRespawnsAllowed;

			bool hasAdBenefit = Singleton<AdManager>.Get.AreAnyAdsAvailable();

			if(respawnBenefit && hasAdBenefit)
			{
				//get the benefits...
				LeaderboardManager.LeaderboardScore playerScore = Singleton<LeaderboardManager>.Get.LeaderboardScorePlayer;

				// LeaderboardScorePlayer is cleared on activation and filled only by a later
				// successful reply, so a missing or slow reply falls back to the generic popup.
				if(playerScore == null)
				{
					//offer generic
					ShowRespawnPopup();
				}
				else
				{
					//specifically offer higher score
					ShowRespawnNearScorePopup(playerScore);
				}
			}
			else
			{
				//we weren't eligible, so will put a cap on the number of successive respawns we can do with videos.
				Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
				Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenEndOfGame);
			}
		}
		else if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)
		{
			//DEATH IS THE ONLY WAY!
			Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
			Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenEndOfGame);
		}
		else
		{
			// Any mode other than Normal, SimonSays and Hardcore only logs an error and leaves the
			// game screen up.
			Debug.LogError("Unknown Game Type to handle in EndOfGame()");
		}
	}

	protected override void OnScreenActivated()
	{
		base.OnScreenActivated();

		Singleton<GameManager>.Get.ActiveLevel = this;

		// Hardware back is off during play; the in-game menu turns it back on.
		Singleton<ScreenManager>.Get.SetAllowHardwareBack(false);
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        PopupRespawn.gameObject.SetActive(false);
		PopupRespawnNearScore.gameObject.SetActive(false);

		//get score data
		string leaderboardRef = "leaderboard_normal_mode";
		
		// The chosen ref must match a LeaderboardRef in LeaderboardManager's config; otherwise the
		// lookup logs an error and no score is fetched.
		if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)
			leaderboardRef = "leaderboard_hardcore_mode";
		else if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
			leaderboardRef = "leaderboard_simonsays_mode";

		Singleton<LeaderboardManager>.Get.RetrievePlayerScore(leaderboardRef);


		Singleton<GameManager>.Get.BeginOrResumeRecordingSession();
	}

	protected override void OnScreenDeactivated()
	{
		base.OnScreenDeactivated();

		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		Singleton<GameManager>.Get.PauseRecordingSession();
	}

	public void ShowRespawnPopup()
	{
		if(PopupRespawn.gameObject.activeSelf)
			return;

		Singleton<GameManager>.Get.PauseRecordingSession();
		PopupRespawn.ShowPopup();

		ObscuredInt noScore = -1;

		// A session with detected cheats reports -1 instead of the last score.
		ObscuredInt score = Singleton<GameManager>.Get.GetWereCheatsDetected() ? noScore : Singleton<GameManager>.Get.ActiveLevel.LastScore;
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:RespawnMenu:Score", score);
	}

	public void ShowRespawnNearScorePopup(LeaderboardManager.LeaderboardScore playerScore)
	{
		if(PopupRespawnNearScore.gameObject.activeSelf)
			return;

		Singleton<GameManager>.Get.PauseRecordingSession();

		ObscuredInt noScore = -1;
		
		ObscuredInt score = Singleton<GameManager>.Get.GetWereCheatsDetected() ? noScore : Singleton<GameManager>.Get.ActiveLevel.LastScore;
		// Best minus last score, with the long best cast to int. Best 120 and last 100 give 20,
		// shown as 20 points needed. Best 100 and last 130 give -30, shown as beaten by 30.
		ObscuredInt nearScoreDiff = (int)playerScore.Score - Singleton<GameManager>.Get.ActiveLevel.LastScore;

		if(nearScoreDiff < 0)
		{
			NearPromptText.text = string.Format("^Cffaa00ffYOU'VE BEATEN YOUR OLD SCORE BY ^Cffbf40ff{0}^Cffaa00ff POINTS!", Mathf.Abs(nearScoreDiff));
		}
		else if(nearScoreDiff == 0)
		{
			NearPromptText.text = "^Cffaa00ffYOU'VE MATCHED YOUR OLD SCORE EXACTLY!";
		}
		else
		{
			NearPromptText.text = string.Format("^Cffbf40ff{0}^Cffaa00ff POINTS NEEDED TO BEAT YOUR HIGH SCORE!", nearScoreDiff);
		}

		PopupRespawnNearScore.ShowPopup();

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:RespawnMenu:Score", score);
	}

	void AdSuccess()
	{
		// ClosePopup returns at once for a popup that isn't open, so calling it on both closes
		// only the one showing.
		PopupRespawn.ClosePopup();
		PopupRespawnNearScore.ClosePopup();

		Singleton<GameManager>.Get.BeginOrResumeRecordingSession();

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Ad:RespawnMenu:AdWatched");

		Singleton<GemStackBase>.Get.RespawnLives();
	}

	void AdFailed()
	{
		PopupRespawn.ClosePopup();
		PopupRespawnNearScore.ClosePopup();
		
		Singleton<GameManager>.Get.BeginOrResumeRecordingSession();
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Ad:RespawnMenu:AdStopped");
		
		// A failed or skipped ad ends the run the same way declining does.
		Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenEndOfGame);
	}
	
	void OnAdViewedEvent(bool ad_was_shown)
	{
		if(_playingRewarding)
			return;

		if(ad_was_shown)
			AdSuccess();
		else
			AdFailed();
	}
	
	void OnRewardAdFinished(bool success, string name, int amount)
	{
		// Rewarded ads report their result here; name and amount are not used.
		if(success)
			AdSuccess();
		else
			AdFailed();
	}

	void OnClickRespawn()
	{
		if(!_isActive)
			return;

        AudioController.Play("ButtonClick");
        Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:RespawnMenu:Respawn");

    	// Prefers a rewarded ad, then an interstitial. When neither is available nothing happens
    	// and the popup stays open.
    	if(Singleton<AdManager>.Get.IsAdForMonetaryExchangeAvailable())
		{
			_playingRewarding = true;
			Singleton<AdManager>.Get.ShowAdForMonetaryExchange();
    	}
        else if(Singleton<AdManager>.Get.IsAdInterstitialAvailable())
		{
			_playingRewarding = false;
			Singleton<AdManager>.Get.ShowAdInterstitial();
        }
	}

	void OnClickDecline()
	{
		if(!_isActive)
			return;

		AudioController.Play("ButtonClick");
		Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
        Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenEndOfGame);

        Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:RespawnMenu:RespawnDecline");
	}
}
