// Stand-in for the GoKitLite tween library: tweens of local position and scale and custom actions,
// run every frame over game time by a script that lives across scene loads.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
	public class GoKitLite : MonoBehaviour
	{
		/// <summary>
		/// One running tween: after its delay it calls its action with the eased progress, the last time with 1.
		/// </summary>
		public class Tween
		{
			internal Transform _transform;
			internal float _duration;
			internal float _delay;
			internal Func<float, float> _easeFunc;
			internal Action _onBegin;
			internal Action<Transform, float> _action;
			Action<Transform> _onComplete;
			float _elapsed;
			bool _begun;

			public Tween setCompletionHandler(Action<Transform> onComplete)
			{
				_onComplete = onComplete;
				return this;
			}

			/// <summary>
			/// Moves the tween on; true once it has finished.
			/// </summary>
			internal bool Tick(float deltaTime)
			{
				if(_transform == null)
				{
					return true;
				}
				_elapsed += deltaTime;
				if(_elapsed < _delay)
				{
					return false;
				}
				if(!_begun)
				{
					_begun = true;
					if(_onBegin != null)
					{
						_onBegin();
					}
				}
				float progress = _duration <= 0 ? 1 : Mathf.Clamp((_elapsed - _delay) / _duration, 0, 1);
				_action(_transform, progress >= 1 ? 1 : _easeFunc(progress));
				if(progress < 1)
				{
					return false;
				}
				if(_onComplete != null)
				{
					_onComplete(_transform);
				}
				return true;
			}
		}

		static GoKitLite _instance;

		readonly List<Tween> _tweens = new List<Tween>();

		public static GoKitLite instance
		{
			get
			{
				if(_instance == null)
				{
					GameObject go = new GameObject("GoKitLite");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<GoKitLite>();
				}
				return _instance;
			}
		}

		void Update()
		{
			foreach(Tween tween in _tweens.ToArray())
			{
				if(tween.Tick(Time.deltaTime))
				{
					_tweens.Remove(tween);
				}
			}
		}

		Tween Add(Transform transform, float duration, float delay, Func<float, float> easeFunc, Action<Transform, float> action)
		{
			Tween tween = new Tween();
			tween._transform = transform;
			tween._duration = duration;
			tween._delay = delay;
			tween._easeFunc = easeFunc ?? GoKitLiteEasing.Linear.EaseNone;
			tween._action = action;
			_tweens.Add(tween);
			return tween;
		}

		/// <summary>
		/// Moves the local position to the target, or by the target when useLocalCoordinates is set, from where the
		/// transform is when the delay ends.
		/// </summary>
		public Tween localPositionTo(Transform transform, float duration, Vector3 targetPosition, float delay = 0, Func<float, float> easeFunc = null, bool useLocalCoordinates = false)
		{
			Vector3 start = Vector3.zero;
			Vector3 end = targetPosition;
			Tween tween = Add(transform, duration, delay, easeFunc, (t, p) => t.localPosition = start + (end - start) * p);
			tween._onBegin = () =>
			{
				start = transform.localPosition;
				end = useLocalCoordinates ? start + targetPosition : targetPosition;
			};
			return tween;
		}

		public Tween scaleTo(Transform transform, float duration, Vector3 targetScale, float delay = 0, Func<float, float> easeFunc = null)
		{
			Vector3 start = Vector3.zero;
			Tween tween = Add(transform, duration, delay, easeFunc, (t, p) => t.localScale = start + (targetScale - start) * p);
			tween._onBegin = () => start = transform.localScale;
			return tween;
		}

		public Tween customAction(Transform transform, float duration, Action<Transform, float> action, float delay = 0, Func<float, float> easeFunc = null)
		{
			return Add(transform, duration, delay, easeFunc, action);
		}
	}

	public static class GoKitLiteActions
	{
		/// <summary>
		/// Shakes the local position at random within the intensity around where it was at the first call, and puts it
		/// back there at the end.
		/// </summary>
		public static Action<Transform, float> shakePosition(Transform transform, float shakeIntensity)
		{
			bool begun = false;
			Vector3 origin = Vector3.zero;
			return (t, progress) =>
			{
				if(!begun)
				{
					begun = true;
					origin = t.localPosition;
				}
				t.localPosition = progress >= 1 ? origin : origin + new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0) * shakeIntensity;
			};
		}
	}

	/// <summary>
	/// Easing curves from progress 0..1 to eased progress.
	/// </summary>
	public static class GoKitLiteEasing
	{
		public static class Linear
		{
			public static float EaseNone(float t) { return t; }
		}

		public static class Sinusoidal
		{
			public static float EaseIn(float t) { return 1 - (float)Math.Cos(t * Math.PI / 2); }
			public static float EaseOut(float t) { return (float)Math.Sin(t * Math.PI / 2); }
			public static float EaseInOut(float t) { return 0.5f * (1 - (float)Math.Cos(t * Math.PI)); }
		}

		public static class Cubic
		{
			public static float EaseIn(float t) { return t * t * t; }
			public static float EaseOut(float t) { return (t - 1) * (t - 1) * (t - 1) + 1; }
		}

		public static class Elastic
		{
			/// <summary>
			/// Overshoots and settles on 1 with a decaying swing.
			/// </summary>
			public static float EaseOut(float t)
			{
				return t <= 0 ? 0 : (float)(Math.Pow(2, -10 * t) * Math.Sin((t - 0.075) * 2 * Math.PI / 0.3) + 1);
			}
		}
	}
}
