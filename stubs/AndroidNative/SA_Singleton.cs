// Stand-in for the Android Native plug-in's singletons, events, settings, dialogs and immersive mode.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEvent
{
	public string name;
	public object data;
}

/// <summary>
/// Listeners by event name, with or without the event passed to them.
/// </summary>
public class EventDispatcher : MonoBehaviour
{
	readonly Dictionary<string, List<Delegate>> _listeners = new Dictionary<string, List<Delegate>>();

	public void addEventListener(string eventName, Action handler)
	{
		Listeners(eventName).Add(handler);
	}

	public void addEventListener(string eventName, Action<CEvent> handler)
	{
		Listeners(eventName).Add(handler);
	}

	public void removeEventListener(string eventName, Action handler)
	{
		Listeners(eventName).Remove(handler);
	}

	public void removeEventListener(string eventName, Action<CEvent> handler)
	{
		Listeners(eventName).Remove(handler);
	}

	protected void dispatch(string eventName, object data = null)
	{
		CEvent e = new CEvent { name = eventName, data = data };
		foreach(Delegate handler in Listeners(eventName).ToArray())
		{
			if(handler is Action)
			{
				((Action)handler)();
			}
			else
			{
				((Action<CEvent>)handler)(e);
			}
		}
	}

	List<Delegate> Listeners(string eventName)
	{
		List<Delegate> list;
		if(!_listeners.TryGetValue(eventName, out list))
		{
			list = new List<Delegate>();
			_listeners[eventName] = list;
		}
		return list;
	}
}

/// <summary>
/// Made on first use and kept across scene loads.
/// </summary>
public class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	static T _instance;

	public static T instance
	{
		get
		{
			if(_instance == null)
			{
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<T>();
			}
			return _instance;
		}
	}

	public static bool IsDestroyed
	{
		get { return _instance == null; }
	}
}

/// <summary>
/// Hides the device's system bars; here it counts the calls.
/// </summary>
public class ImmersiveMode : SA_Singleton<ImmersiveMode>
{
	public int EnabledCount;

	public void EnableImmersiveMode()
	{
		EnabledCount++;
	}
}

public class AndroidNativeSettings
{
	public static readonly AndroidNativeSettings Instance = new AndroidNativeSettings();

	public bool EnableAppStateAPI = true;
	public bool EnablePlusAPI = true;
	public bool LoadEventsIcons = true;
	public bool LoadProfileIcons = true;
	public bool LoadProfileImages = true;
	public bool LoadQuestsIcons = true;
	public bool LoadQuestsImages = true;
}

public static class AndroidNative
{
	/// <summary>
	/// The device's message dialog, printed.
	/// </summary>
	public static void showMessage(string title, string message, string ok)
	{
		Debug.Log("[dialog] " + title + ": " + message + " [" + ok + "]");
	}
}
