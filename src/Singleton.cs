using UnityEngine;

/// <summary>
/// A fast singleton implementation. Based on http://wiki.unity3d.com/index.php?title=Singleton.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	/// <summary>
	/// The instance cached object used by properties.
	/// </summary>
	protected static T _instance;

	/// <summary>
	/// The Singleton instance.
	/// </summary>
	public static T Get
	{
		get
		{
			// Looks the instance up lazily with FindObjectOfType and caches it; returns null with
			// an error logged if none exists.
			if (Singleton<T>._instance == null)
			{
				Singleton<T>._instance = (T)FindObjectOfType(typeof(T));
				if(Singleton<T>._instance == null)
				{
					Debug.LogError("An instance of " + typeof(T) + " is needed in the scene, but there is none.");
				}
			}
			return Singleton<T>._instance;
		}
	}

	/// <summary>
	/// Does a instance exist?
	/// </summary>
	public static bool Exists
	{
		get { return (Singleton<T>._instance != null); }
	}

	/// <summary>
	/// Reset instance at app game over
	/// </summary>
	private void OnApplicationQuit()
	{
		// Clears the cached instance on quit so no stale reference survives.
		Singleton<T>._instance = null;
	}
}
