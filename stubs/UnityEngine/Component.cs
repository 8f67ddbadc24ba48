// Stand-in for the Unity engine's components: Component, Behaviour, MonoBehaviour and the built-in
// camera, collider, renderer and particle system that the scripts read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// A part of a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject
		{
			get { return _gameObject; }
		}

		public Transform transform
		{
			get { return _gameObject.transform; }
		}

		public override string name
		{
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public Collider collider
		{
			get { return GetComponent<Collider>(); }
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public T GetComponent<T>() where T : Component
		{
			return _gameObject.GetComponent<T>();
		}

		/// <summary>
		/// The components of the type on this object and on its descendants that are active in the hierarchy, or
		/// on all of them with includeInactive.
		/// </summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
		{
			List<T> found = new List<T>();
			Collect(transform, found, includeInactive);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, List<T> found, bool includeInactive) where T : Component
		{
			if(!includeInactive && !t.gameObject.activeInHierarchy)
			{
				return;
			}
			foreach(Component c in t.gameObject._components)
			{
				if(c is T)
				{
					found.Add((T)c);
				}
			}
			foreach(Transform child in t._children)
			{
				Collect(child, found, includeInactive);
			}
		}
	}

	/// <summary>
	/// A component that can be turned on and off.
	/// </summary>
	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if(_enabled == value)
				{
					return;
				}
				_enabled = value;
				if(this is MonoBehaviour)
				{
					Runtime.Refresh((MonoBehaviour)this);
				}
			}
		}
	}

	/// <summary>
	/// Base of the scripts; the engine sends them their lifecycle messages by name.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken;
		internal bool _on;
		internal bool _started;
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Set by the scene, as the device's screen would.
		/// </summary>
		public int pixelHeight;

		public Color backgroundColor;

		/// <summary>
		/// The first active camera.
		/// </summary>
		public static Camera main
		{
			get { return (Camera)FindObjectOfType(typeof(Camera)); }
		}
	}

	public class Collider : Component
	{
	}

	public class Renderer : Component
	{
		/// <summary>
		/// Set by the scene, as the renderer would from the mesh.
		/// </summary>
		public Bounds bounds;
	}

	public class ParticleSystem : Component
	{
		public Color startColor = Color.white;
		public float startLifetime = 1.0f;

		bool _playing;

		public bool isPlaying
		{
			get { return _playing; }
		}

		public void Play()
		{
			_playing = true;
		}

		public void Stop()
		{
			_playing = false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}
}
