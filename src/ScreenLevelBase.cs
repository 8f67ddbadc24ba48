/*
 * Holds a level's unlock flag, high score and last score in anti-cheat obscured types, and on
 * every activation reloads HighScore from the ObscuredPrefs key that matches the current game
 * mode.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Controls the main levels of the game.
/// </summary>
public class ScreenLevelBase : ScreenBase
{
	[HideInInspector]
	public ObscuredBool Unlocked;

	[HideInInspector]
	public ObscuredInt HighScore;

	[HideInInspector]
	public ObscuredInt LastScore;

	protected override void OnScreenActivated()
	{
		base.OnScreenActivated();

		// Set our score based on gamemode
		switch(Singleton<GameManager>.Get.GameMode)
		{
			case GameManager.GameModeType.Normal:
				HighScore = ObscuredPrefs.GetInt("HighScore");
			break;

			case GameManager.GameModeType.Hardcore:
				HighScore = ObscuredPrefs.GetInt("HighScoreHardcore");
			break;

			case GameManager.GameModeType.SimonSays:
				HighScore = ObscuredPrefs.GetInt("HighScoreSimonSays");
			break;

			// Any other mode logs an error and leaves HighScore at whatever value it already held.
			default:
				Debug.LogError("Unknown Gamemode for HighScore!");
			break;
		}
	}

	protected override void OnScreenDeactivated()
	{
		base.OnScreenDeactivated();
	}
}
