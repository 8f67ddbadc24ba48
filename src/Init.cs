/*
 * Enables immersive mode, keeps the screen awake, picks the "1x" or "2x" tk2d platform by camera
 * height, then loads "Game".
 */
using UnityEngine;

public class Init : MonoBehaviour
{
	void Awake()
	{
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		tk2dSystem.CurrentPlatform = "1x";
		if(Camera.main.pixelHeight > 900)
			tk2dSystem.CurrentPlatform = "2x";
		
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Application.LoadLevel("Game");
	}
}
