// Stand-in for 2D Toolkit's text mesh, camera, platform setting and up/down button.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;
}

public class tk2dCameraSettings
{
	public float orthographicPixelsPerMeter = 100;
}

public class tk2dCamera : MonoBehaviour
{
	/// <summary>
	/// The resolution the game is laid out for, in pixels.
	/// </summary>
	public Vector2 NativeResolution;

	public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
}

public static class tk2dSystem
{
	/// <summary>
	/// The sprite collection set in use: "1x" or "2x".
	/// </summary>
	public static string CurrentPlatform = "1x";
}

public class tk2dUIUpDownButton : MonoBehaviour
{
	public GameObject upStateGO;
	public GameObject downStateGO;
}

namespace tk2dRuntime.TileMap
{
	/// <summary>
	/// Holds the tile map namespace that the level-select cell imports; the game uses no tile maps.
	/// </summary>
	internal static class TileMapNamespace
	{
	}
}
