// Stand-in for the Unity engine's Object and GameObject: names, the rule that a destroyed object
// equals null, lookup of active objects, cloning, activation and messages sent by name.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns.
	/// </summary>
	public class Object
	{
		internal bool _destroyed;

		string _name;

		public virtual string name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// True for a missing or a destroyed object, as the engine compares them.
		/// </summary>
		static bool IsNull(Object o)
		{
			return (object)o == null || o._destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if(IsNull(a) || IsNull(b))
			{
				return IsNull(a) && IsNull(b);
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// The first component of the type on an object active in the hierarchy, in the order they were added.
		/// </summary>
		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Every component of the type on objects active in the hierarchy, in the order they were added.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach(Component c in Runtime.Components)
			{
				if(!c._destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy)
				{
					found.Add(c);
				}
			}
			return found.ToArray();
		}

		/// <summary>
		/// Keeps the object when another scene is loaded.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go._persistent = true;
		}

		/// <summary>
		/// Clones the object, its children and their components at the position and rotation.
		/// </summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			return Runtime.Clone(original, position, rotation);
		}
	}

	/// <summary>
	/// An object of the scene: a transform, components and an active flag.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _persistent;
		readonly Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			Runtime.Objects.Add(this);
			_transform = new Transform();
			Runtime.Attach(this, _transform);
		}

		public Transform transform
		{
			get { return _transform; }
		}

		public bool activeSelf
		{
			get { return _activeSelf; }
		}

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if(_activeSelf == value)
			{
				return;
			}
			_activeSelf = value;
			Runtime.Refresh(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Runtime.Attach(this, c);
			if(c is MonoBehaviour)
			{
				Runtime.Refresh((MonoBehaviour)c);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach(Component c in _components)
			{
				if(type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		/// <summary>
		/// Calls the named method, private ones too, on every script of this object; nothing happens where none has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach(Component c in _components.ToArray())
			{
				if(c is MonoBehaviour)
				{
					Runtime.Send((MonoBehaviour)c, methodName, value);
				}
			}
		}
	}
}
