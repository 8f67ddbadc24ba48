/*
 * Lets the player choose a game mode. Each mode button sets GameManager.GameMode before pushing
 * the play screen, so screens shown later read the chosen mode, while the main menu button steps
 * back on the screen stack.
 */
using UnityEngine;

/// <summary>
/// Controls the play type menu
/// </summary>
public class ScreenPlayTypeMenu : ScreenBase
{
	public ScreenBase ScreenPlay;

	private void Start()
	{
	
	}

	private void Update()
	{
	
	}

	private void OnClickMainMenu()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:PlayTypeMenu:MainMenu");
		
		// GoBack returns to the previous stacked screen and does nothing if a transition is
		// already in progress.
		Singleton<ScreenManager>.Get.GoBack();
	}

	private void OnClickNormal()
	{
		if(!_isActive)
		{
			return;
		}

		AudioController.Play("ButtonClick");

		// The mode is set before the transition starts, so the level and level end screens pick
		// the matching high score key and leaderboard.
		Singleton<GameManager>.Get.GameMode = GameManager.GameModeType.Normal;

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:PlayTypeMenu:Normal");
		
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlay);
	}

	private void OnClickHardcore()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
		
		Singleton<GameManager>.Get.GameMode = GameManager.GameModeType.Hardcore;

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:PlayTypeMenu:Hardcore");

		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlay);
	}

	private void OnClickSimonSays()
	{
		if(!_isActive)
		{
			return;
		}
		
		AudioController.Play("ButtonClick");
		
		Singleton<GameManager>.Get.GameMode = GameManager.GameModeType.SimonSays;

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:PlayTypeMenu:SimonSays");
		
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlay);
	}
}
