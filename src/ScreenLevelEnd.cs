using System.Globalization;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Screen that controls the level end screen.
/// </summary>
public class ScreenLevelEnd : ScreenBase
{
	public ScreenBase ScreenPlay;

	public ScreenBase ScreenMainMenu;

	public GameObject ButtonRate;

	public GameObject ButtonShareReplay;

	public GameObject LeaderboardContainer;

	public tk2dTextMesh TextScore;

	public tk2dTextMesh TextHighScore;

	public tk2dTextMesh TextLeaderboardRank;

	private void OnEnable()
	{
		// Always refresh our scores when we enable
		RefreshScores();

        // Rate and share replay are mutually exclusive: exactly one of the two buttons is shown.
        bool recordingSupported = Singleton<GameManager>.Get.IsRecordingSupported;

        ButtonRate.SetActive(!recordingSupported);
        ButtonShareReplay.SetActive(recordingSupported);
	}

	private string ScreenName
	{
		get 
		{
			// Simon Says shares the "LevelEnd" name with normal mode, so its analytics events are
			// not told apart from normal ones.
			return Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore ? "LevelEndHardcore" : "LevelEnd";
		}
	}
	
	protected override void OnScreenActivated()
	{
		base.OnScreenActivated();

		// Wind down music
		Singleton<GameManager>.Get.AdjustMusicPitch(0.0f);

		// We only submit a score when we're not cheating
		ObscuredInt noScore = -1;
		// With cheats detected the leaderboard receives -1 instead of the level's last score, and
		// the same -1 is logged to analytics below.
		ObscuredInt score = Singleton<GameManager>.Get.GetWereCheatsDetected() ? noScore : Singleton<GameManager>.Get.ActiveLevel.LastScore;

		string leaderboardId = "leaderboard_normal_mode";
		if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore)
		{
			leaderboardId = "leaderboard_hardcore_mode";
		}
		else if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.SimonSays)
		{
			leaderboardId = "leaderboard_simonsays_mode";
		}
		
		// The mode check falls back to the normal leaderboard for any mode that is not Hardcore or
		// SimonSays.
		Singleton<LeaderboardManager>.Get.SubmitScoreToLeaderboard(score, leaderboardId);

		// Log analytics
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:" + ScreenName + ":Score", score);

		// Allow back
		Singleton<ScreenManager>.Get.SetAllowHardwareBack(true);

		// Update score displays
		RefreshScores();

		// End recording while keeping the actual recording
		Singleton<GameManager>.Get.EndRecordingSession();

		// Trigger interstitial in hardcore
		if(Singleton<GameManager>.Get.GameMode == GameManager.GameModeType.Hardcore) {
            Singleton<AdManager>.Get.TriggerInterstitialPoint();
        }
	}

	protected override void OnScreenDeactivated()
	{
		base.OnScreenDeactivated();

		// Re-enables hardware back on leaving, so whatever screen follows starts with back
		// allowed.
		Singleton<ScreenManager>.Get.SetAllowHardwareBack(true);
	}

	/// <summary>
	/// Updates label results
	/// </summary>
	private void RefreshScores()
	{
		// fix missing active level
		if(Singleton<GameManager>.Get.ActiveLevel != null)
		{
			// Get high score, comparing to last score. A run with cheats keeps the old one, as its
			// score is kept off the leaderboard.
			if(!Singleton<GameManager>.Get.GetWereCheatsDetected())
			{
				Singleton<GameManager>.Get.ActiveLevel.HighScore = Mathf.Max(Singleton<GameManager>.Get.ActiveLevel.HighScore, Singleton<GameManager>.Get.ActiveLevel.LastScore);
			}

			// Get leaderboard score. Comparing high score to keep odd cases from breaking.
			LeaderboardManager.LeaderboardScore score = Singleton<LeaderboardManager>.Get.LeaderboardScorePlayer;
			if(score != null)
			{
				// The stored high score never drops below the player's leaderboard score, e.g.
				// local 40 and leaderboard 55 saves 55.
				Singleton<GameManager>.Get.ActiveLevel.HighScore = Mathf.Max(Singleton<GameManager>.Get.ActiveLevel.HighScore, (int)score.Score);
				TextLeaderboardRank.text = Singleton<LeaderboardManager>.Get.LeaderboardScorePlayer.Rank.ToString(CultureInfo.InvariantCulture);
			}
			// Rank is only shown when a player leaderboard entry exists.
			LeaderboardContainer.SetActive(score != null);
			
			// Save the score
			switch(Singleton<GameManager>.Get.GameMode)
			{
				case GameManager.GameModeType.Normal:
					ObscuredPrefs.SetInt("HighScore", Singleton<GameManager>.Get.ActiveLevel.HighScore);
				break;

				case GameManager.GameModeType.Hardcore:
					ObscuredPrefs.SetInt("HighScoreHardcore", Singleton<GameManager>.Get.ActiveLevel.HighScore);
				break;

				case GameManager.GameModeType.SimonSays:
					ObscuredPrefs.SetInt("HighScoreSimonSays", Singleton<GameManager>.Get.ActiveLevel.HighScore);
				break;

				default:
					Debug.LogError("Unknown Gamemode for HighScore!");
				break;
			}
			
			// Update texts
			TextScore.text = Singleton<GameManager>.Get.ActiveLevel.LastScore.ToString();
			TextHighScore.text = Singleton<GameManager>.Get.ActiveLevel.HighScore.ToString();
			
			// Set text color
			if(!Singleton<GameManager>.Get.GetWereCheatsDetected())
			{
				// Cyan score text marks a clean run; red marks one where cheats were detected.
				TextScore.color = new Color(0, 1, 251.0f / 255.0f);
			}
			else
			{
				TextScore.color = Color.red;
			}
		}
	}
	
	/// <summary>
	/// Restarts the level
	/// </summary>
	private void OnClickRestart()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + ScreenName + ":Restart");

		// Remove game screen to prevent incrementing on back press
		Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
		
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlay);
	}
	
	/// <summary>
	/// Goes to the main menu
	/// </summary>
	private void OnClickMainMenu()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:" + ScreenName + ":MainMenu");

		// Remove all screens and push into the game
		Singleton<ScreenManager>.Get.RemoveAllScreensFromStack();
		Singleton<ScreenManager>.Get.GoForwardToScreen(this.ScreenMainMenu);
	}
	
	/// <summary>
	/// Shows the rating menu
	/// </summary>
	private void OnClickRate()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
						
		Singleton<GameManager>.Get.RateApp("LevelEnd");
	}

	private void OnClickShareReplay()
	{
		if (!_isActive) {
			return;
		}

		AudioController.Play("ButtonClick");

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Game:" + ScreenName + ":ShareReplay");
	}
}
