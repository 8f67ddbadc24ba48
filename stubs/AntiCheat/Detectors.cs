// Stand-in for the anti-cheat toolkit's detectors. The speed hack detector compares how far two system
// clocks moved; a speed hack speeds up the first, the ticks since the system started.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public class SpeedHackDetector : MonoBehaviour
	{
		/// <summary>
		/// The clock a speed hack speeds up, in milliseconds; a test may replace it.
		/// </summary>
		public static Func<long> TickClock = () => Environment.TickCount64;

		static SpeedHackDetector _instance;

		Action _callback;
		float _interval;
		int _maxFalsePositives;
		int _coolDown;
		long _lastTicks;
		DateTime _lastWallTime;
		int _falsePositives;
		int _cleanChecks;

		/// <summary>
		/// Every interval seconds of the ticking clock, compares it with the wall clock. A check where they part by
		/// more than a tenth of the interval is a false positive; once there are more than maxFalsePositives the
		/// callback is called, and coolDown clean checks in a row forgive them.
		/// </summary>
		public static void StartDetection(Action callback, float interval, byte maxFalsePositives, int coolDown)
		{
			if(_instance == null)
			{
				GameObject go = new GameObject("SpeedHackDetector");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<SpeedHackDetector>();
			}
			_instance._callback = callback;
			_instance._interval = interval;
			_instance._maxFalsePositives = maxFalsePositives;
			_instance._coolDown = coolDown;
			_instance._falsePositives = 0;
			_instance._cleanChecks = 0;
			_instance._lastTicks = TickClock();
			_instance._lastWallTime = DateTime.UtcNow;
			_instance.enabled = true;
		}

		public static void StopMonitoring()
		{
			if(_instance != null)
			{
				_instance.enabled = false;
			}
		}

		void Update()
		{
			long ticks = TickClock();
			long ticked = ticks - _lastTicks;
			if(ticked < _interval * 1000)
			{
				return;
			}
			DateTime now = DateTime.UtcNow;
			double passed = (now - _lastWallTime).TotalMilliseconds;
			_lastTicks = ticks;
			_lastWallTime = now;
			if(Math.Abs(ticked - passed) <= _interval * 100)
			{
				if(++_cleanChecks >= _coolDown)
				{
					_cleanChecks = 0;
					_falsePositives = 0;
				}
				return;
			}
			_cleanChecks = 0;
			if(++_falsePositives > _maxFalsePositives)
			{
				_falsePositives = 0;
				_callback();
			}
		}
	}

	public static class InjectionDetector
	{
		/// <summary>
		/// Nothing watches for injected code here, so there is nothing to stop.
		/// </summary>
		public static void StopMonitoring()
		{
		}
	}
}
