// Stand-in for the Unity engine's Application, Time, Input, Screen and Debug, with the calls a host
// program makes where the engine would: register scenes, start, run a frame, release a key.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ThreadPriority
	{
		Low,
		BelowNormal,
		Normal,
		High
	}

	public static class Application
	{
		/// <summary>
		/// The scene builders that the host registers under each scene's name.
		/// </summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		static string _levelToLoad;

		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;

		public static bool isEditor
		{
			get { return false; }
		}

		/// <summary>
		/// True once the game has asked to quit; the host stops running frames.
		/// </summary>
		public static bool HasQuit { get; private set; }

		/// <summary>
		/// Starts the game afresh: every object goes, including those kept across loads, and the scene is built.
		/// </summary>
		public static void Boot(string firstScene)
		{
			HasQuit = false;
			_levelToLoad = null;
			Time.frameCount = 0;
			Time.time = 0;
			Runtime.Load(Scenes[firstScene], true);
		}

		/// <summary>
		/// Runs one frame of the given length; a scene load asked for during it happens at its end.
		/// </summary>
		public static void RunFrame(float step)
		{
			Time.deltaTime = step;
			Time.time += step;
			Time.frameCount++;
			Input.NextFrame();
			Runtime.Frame();
			if(_levelToLoad != null)
			{
				string level = _levelToLoad;
				_levelToLoad = null;
				Runtime.Load(Scenes[level], false);
			}
		}

		public static void LoadLevel(string name)
		{
			_levelToLoad = name;
		}

		public static void Quit()
		{
			Runtime.Quit();
			HasQuit = true;
			Debug.Log("[application] quit");
		}

		public static void OpenURL(string url)
		{
			Debug.Log("[url] " + url);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public enum KeyCode
	{
		Escape
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> _released = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _releasing = new HashSet<KeyCode>();

		/// <summary>
		/// The host lets go of a key; GetKeyUp reports it during the next frame.
		/// </summary>
		public static void ReleaseKey(KeyCode key)
		{
			_releasing.Add(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return _released.Contains(key);
		}

		/// <summary>
		/// Called as a frame starts: the keys released since the last frame count during this one only.
		/// </summary>
		internal static void NextFrame()
		{
			_released.Clear();
			_released.UnionWith(_releasing);
			_releasing.Clear();
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Screen
	{
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.WriteLine("[error] " + message);
		}
	}
}
