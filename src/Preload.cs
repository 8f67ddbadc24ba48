using UnityEngine;

/// <summary>
/// Preload.  This scripts loads the first actual scene from disk.
/// This removes the problem of long loading time of the first scene.
/// </summary>
public class Preload : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
		SA_Singleton<ImmersiveMode>.instance.EnableImmersiveMode();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		tk2dSystem.CurrentPlatform = "1x";
		// Taller screens load the double-resolution sprite collection, e.g. a 1080-pixel-high
		// camera picks "2x".
		if(Camera.main.pixelHeight > 900)
			tk2dSystem.CurrentPlatform = "2x";
		
		Application.backgroundLoadingPriority = ThreadPriority.High;
        Application.LoadLevel("Game");
    }
}
