/*
 * Handles the pause menu's buttons, each ignored unless the screen is active. Resume returns to
 * the previous screen. Restart ends the recording and swaps this menu for the play screen. Main
 * menu ends the recording, clears the whole screen stack and opens the main menu. Rate forwards to
 * the app rating.
 */
using UnityEngine;

public class ScreenInGameMenu : ScreenBase
{
	public ScreenBase ScreenPlay;
	public ScreenBase ScreenMainMenu;

	// Use this for initialization
	protected override void OnStart ()
	{
		base.OnStart ();
	}
	
	// Update is called once per frame
	protected override void OnUpdate ()
	{
		base.OnUpdate ();
	}

	protected override void OnScreenActivated ()
	{
		base.OnScreenActivated ();

		// Re-enables hardware back, which ScreenGame turns off during play.
		Singleton<ScreenManager>.Get.SetAllowHardwareBack(true);

		if(Singleton<GameManager>.Get.IsRecordingSupported)
		{
		}
	}

	void OnClickResume()
	{
		if(!_isActive)
			return;

		AudioController.Play("ButtonClick");

		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:InGameMenu:Resume");
		// Returns to the screen that opened the menu, normally the game screen through its
		// OnClickInGameMenu.
		Singleton<ScreenManager>.Get.GoBack();
	}

	void OnClickRestart()
	{
		if(!_isActive)
			return;

		AudioController.Play("ButtonClick");
		Singleton<GameManager>.Get.EndRecordingSession();
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:InGameMenu:Restart");
		
		Singleton<ScreenManager>.Get.RemoveScreenFromStack(this);
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenPlay);
	}

	void OnClickMainMenu()
	{
		if(!_isActive)
			return;
			
		AudioController.Play("ButtonClick");
		Singleton<GameManager>.Get.EndRecordingSession();
		Singleton<GameManager>.Get.GameAnalyticsDesignEvent("Clicked:InGameMenu:MainMenu");
		
		Singleton<ScreenManager>.Get.RemoveAllScreensFromStack();
		Singleton<ScreenManager>.Get.GoForwardToScreen(ScreenMainMenu);
	}

	void OnClickRate()
	{
		if(!_isActive)
			return;

		AudioController.Play("ButtonClick");
		
		Singleton<GameManager>.Get.RateApp("InGameMenu");
	}
}
