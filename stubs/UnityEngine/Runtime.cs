// Stand-in for the Unity engine's player loop: the objects of the running scenes, the lifecycle
// messages (Awake, OnEnable, OnDisable, Start, Update, OnDestroy, OnApplicationQuit), the frame,
// scene loads and the cloning of objects.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Runtime
	{
		public static readonly List<GameObject> Objects = new List<GameObject>();
		public static readonly List<Component> Components = new List<Component>();

		/// <summary>
		/// While a scene is built or an object cloned, lifecycle messages wait until it is whole.
		/// </summary>
		static int _holding;

		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

		public static void Attach(GameObject go, Component c)
		{
			c._gameObject = go;
			go._components.Add(c);
			Components.Add(c);
		}

		/// <summary>
		/// Brings the scripts of the object and its children in line with their active and enabled flags.
		/// </summary>
		public static void Refresh(GameObject go)
		{
			foreach(Component c in go._components.ToArray())
			{
				if(c is MonoBehaviour)
				{
					Refresh((MonoBehaviour)c);
				}
			}
			foreach(Transform child in go.transform._children.ToArray())
			{
				Refresh(child.gameObject);
			}
		}

		/// <summary>
		/// Awake the first time the object is active, then OnEnable or OnDisable as the script turns on or off.
		/// </summary>
		public static void Refresh(MonoBehaviour m)
		{
			if(_holding > 0 || m._destroyed)
			{
				return;
			}
			if(!m._awoken && m.gameObject.activeInHierarchy)
			{
				m._awoken = true;
				Send(m, "Awake");
			}
			bool on = m._enabled && m.gameObject.activeInHierarchy && !m._destroyed;
			if(on && !m._on)
			{
				m._on = true;
				Send(m, "OnEnable");
			}
			else if(!on && m._on)
			{
				m._on = false;
				Send(m, "OnDisable");
			}
		}

		/// <summary>
		/// Calls the method of that name with no or one parameter, private ones and those of base classes too.
		/// </summary>
		public static void Send(MonoBehaviour m, string methodName, object value = null)
		{
			MethodInfo method = Find(m.GetType(), methodName);
			if(method != null)
			{
				object[] args = method.GetParameters().Length == 0 ? null : new object[] { value };
				method.Invoke(m, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
		}

		static MethodInfo Find(Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			MethodInfo found;
			if(_methods.TryGetValue(key, out found))
			{
				return found;
			}
			for(Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach(MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(method.Name == methodName && method.GetParameters().Length <= 1)
					{
						found = method;
						break;
					}
				}
			}
			_methods[key] = found;
			return found;
		}

		/// <summary>
		/// One frame: Start for the scripts that have not started, then Update for every running one, in the order
		/// they were added.
		/// </summary>
		public static void Frame()
		{
			Component[] components = Components.ToArray();
			foreach(Component c in components)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m != null && m._on && !m._started && !m._destroyed)
				{
					m._started = true;
					Send(m, "Start");
				}
			}
			foreach(Component c in components)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m != null && m._on && m._started && !m._destroyed)
				{
					Send(m, "Update");
				}
			}
		}

		/// <summary>
		/// Destroys the objects (all of them, or those not kept across loads), then builds the scene and wakes it.
		/// </summary>
		public static void Load(Action build, bool everything)
		{
			foreach(GameObject go in Objects.ToArray())
			{
				if(everything || !Root(go)._persistent)
				{
					Destroy(go);
				}
			}
			_holding++;
			try
			{
				build();
			}
			finally
			{
				_holding--;
			}
			foreach(GameObject go in Objects.ToArray())
			{
				foreach(Component c in go._components.ToArray())
				{
					if(c is MonoBehaviour)
					{
						Refresh((MonoBehaviour)c);
					}
				}
			}
		}

		static GameObject Root(GameObject go)
		{
			Transform t = go.transform;
			while(t.parent != null)
			{
				t = t.parent;
			}
			return t.gameObject;
		}

		static void Destroy(GameObject go)
		{
			if(go._destroyed)
			{
				return;
			}
			foreach(Component c in go._components)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if(m != null && m._on)
				{
					m._on = false;
					Send(m, "OnDisable");
				}
				if(m != null && m._awoken)
				{
					Send(m, "OnDestroy");
				}
				c._destroyed = true;
				Components.Remove(c);
			}
			go._destroyed = true;
			Objects.Remove(go);
		}

		/// <summary>
		/// Sends OnApplicationQuit to every script.
		/// </summary>
		public static void Quit()
		{
			foreach(Component c in Components.ToArray())
			{
				if(c is MonoBehaviour && !c._destroyed)
				{
					Send((MonoBehaviour)c, "OnApplicationQuit");
				}
			}
		}

		/// <summary>
		/// Copies the object and its children with their components; public and [SerializeField] fields are copied,
		/// and those that point into the original point into the copy.
		/// </summary>
		public static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy;
			_holding++;
			try
			{
				copy = CloneTree(original, null, map);
				foreach(KeyValuePair<Object, Object> pair in map)
				{
					if(pair.Key is Component && !(pair.Key is Transform))
					{
						CopyFields(pair.Key, pair.Value, map);
					}
				}
				copy.name = original.name + "(Clone)";
				copy.transform.localPosition = position;
				copy.transform.localRotation = rotation;
			}
			finally
			{
				_holding--;
			}
			Refresh(copy);
			return copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy._activeSelf = source._activeSelf;
			copy.transform.SetParent(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach(Component c in source._components)
			{
				if(!(c is Transform))
				{
					Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
					Attach(copy, cc);
					map[c] = cc;
				}
			}
			foreach(Transform child in source.transform._children)
			{
				CloneTree(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		static void CopyFields(Object source, Object copy, Dictionary<Object, Object> map)
		{
			if(source is Behaviour)
			{
				((Behaviour)copy)._enabled = ((Behaviour)source)._enabled;
			}
			for(Type t = source.GetType(); t != typeof(Component); t = t.BaseType)
			{
				foreach(FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(field.IsPublic || field.IsDefined(typeof(SerializeField), false))
					{
						field.SetValue(copy, Remap(field.GetValue(source), map));
					}
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if((object)o != null && map.TryGetValue(o, out mapped))
			{
				return mapped;
			}
			Array array = value as Array;
			if(array != null)
			{
				array = (Array)array.Clone();
				for(int i = 0; i < array.Length; i++)
				{
					array.SetValue(Remap(array.GetValue(i), map), i);
				}
				return array;
			}
			return value;
		}
	}
}
