// Stand-in for the Audio Toolkit's AudioController and AudioObject: nothing is heard; a sound played is
// printed, and its AudioObject counts down the clip's length, set in the scene, over game time.
using System;
using UnityEngine;

public class AudioController : MonoBehaviour
{
	[Serializable]
	public class AudioItem
	{
		public string Name;
		public float Length;
	}

	/// <summary>
	/// The clips the game plays, with their lengths in seconds.
	/// </summary>
	public AudioItem[] Items;

	static AudioObject PlayItem(string name, string kind)
	{
		AudioController controller = (AudioController)FindObjectOfType(typeof(AudioController));
		foreach(AudioItem item in controller.Items)
		{
			if(item.Name == name)
			{
				Debug.Log("[" + kind + "] " + name);
				return new AudioObject(item.Length);
			}
		}
		Debug.LogError("Audio item not found: " + name);
		return null;
	}

	public static AudioObject Play(string audioID)
	{
		return PlayItem(audioID, "sound");
	}

	public static AudioObject PlayMusic(string audioID)
	{
		return PlayItem(audioID, "music");
	}

	public static void PauseMusic(float fadeOut)
	{
		Debug.Log("[music] paused");
	}

	public static void UnpauseMusic(float fadeIn)
	{
		Debug.Log("[music] playing");
	}
}

public class AudioObject
{
	readonly float _endTime;
	float _pitch = 1;

	public AudioObject(float length)
	{
		_endTime = Time.time + length;
	}

	/// <summary>
	/// Seconds left to play.
	/// </summary>
	public float timeUntilEnd
	{
		get { return Mathf.Max(_endTime - Time.time, 0); }
	}

	/// <summary>
	/// The playback speed; a change is printed.
	/// </summary>
	public float pitch
	{
		get { return _pitch; }
		set
		{
			if(_pitch != value)
			{
				Debug.Log(string.Format("[pitch] {0:0.000}", value));
			}
			_pitch = value;
		}
	}

	/// <summary>
	/// The pitch factor that raises the sound by the semitones: 2 to the power of semitones / 12.
	/// </summary>
	public static float TransformPitch(float semitones)
	{
		return (float)Math.Pow(2, semitones / 12);
	}
}
