// Stand-in for Anti-Cheat Toolkit (CodeStage ACTk): the speed-hack and obscured-cheating detectors. Each calls its
// callback once, and only on a measured cheat: an obscured value whose plain decoy no longer matches it, or a tick
// clock (the one a speed hack speeds up) running ahead of the wall clock. The engine's Time is not used: the game
// scales it itself.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public abstract class ActDetectorBase : MonoBehaviour
	{
		public bool autoDispose = true;
		public bool keepAlive = true;
		protected Action detectionAction;
		public bool IsRunning { get; protected set; }

		protected static T Create<T>() where T : ActDetectorBase
		{
			GameObject go = GameObject.Find("Anti-Cheat Toolkit Detectors");
			if (go == null)
			{
				go = new GameObject("Anti-Cheat Toolkit Detectors");
				DontDestroyOnLoad(go);
			}
			T detector = go.GetComponent<T>();
			return detector != null ? detector : go.AddComponent<T>();
		}

		protected void Begin(Action callback)
		{
			detectionAction = callback;
			IsRunning = true;
		}

		// Calls back once and stops; with autoDispose the detector goes.
		protected void OnCheatingDetected()
		{
			if (!IsRunning) return;
			IsRunning = false;
			Action callback = detectionAction;
			detectionAction = null;
			if (callback != null) callback();
			if (autoDispose) Destroy(this);
		}
	}

	public class SpeedHackDetector : ActDetectorBase
	{
		public static SpeedHackDetector Instance { get; private set; }

		// Wall-clock seconds between checks; a check counts when the tick clock ran ahead by more than
		// ThresholdMs, and the callback comes after maxFalsePositives such checks in a row.
		public float interval = 1f;
		public int maxFalsePositives = 3;
		const double ThresholdMs = 500;

		long m_TicksStart;
		DateTime m_WallStart;
		int m_Ahead;

		public static void StartDetection(Action callback)
		{
			if (Instance == null) Instance = Create<SpeedHackDetector>();
			Instance.Begin(callback);
			Instance.ResetClocks();
			Instance.m_Ahead = 0;
		}

		void ResetClocks()
		{
			m_TicksStart = Environment.TickCount64;
			m_WallStart = DateTime.UtcNow;
		}

		void Update()
		{
			if (!IsRunning) return;
			double wall = (DateTime.UtcNow - m_WallStart).TotalMilliseconds;
			// the wall clock was set back: measure again from now
			if (wall < 0) { ResetClocks(); return; }
			if (wall < interval * 1000) return;
			long ticks = Environment.TickCount64 - m_TicksStart;
			m_Ahead = ticks - wall > ThresholdMs ? m_Ahead + 1 : 0;
			ResetClocks();
			if (m_Ahead >= maxFalsePositives) OnCheatingDetected();
		}
	}

	public class ObscuredCheatingDetector : ActDetectorBase
	{
		public static ObscuredCheatingDetector Instance { get; private set; }

		public static void StartDetection(Action callback)
		{
			if (Instance == null) Instance = Create<ObscuredCheatingDetector>();
			Instance.Begin(callback);
		}

		// An obscured value read back with a decoy that no longer matches it.
		internal static void Report()
		{
			if (Instance != null && Instance.IsRunning) Instance.OnCheatingDetected();
		}
	}
}
