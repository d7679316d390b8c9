// Stand-in for Anti-Cheat Toolkit (CodeStage ACTk): the speed-hack and obscured-cheating detectors (plain: they keep their callback and never fire).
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
	}

	public class SpeedHackDetector : ActDetectorBase
	{
		public static SpeedHackDetector Instance { get; private set; }

		public static void StartDetection(Action callback)
		{
			if (Instance == null) Instance = Create<SpeedHackDetector>();
			Instance.detectionAction = callback;
			Instance.IsRunning = true;
		}
	}

	public class ObscuredCheatingDetector : ActDetectorBase
	{
		public static ObscuredCheatingDetector Instance { get; private set; }

		public static void StartDetection(Action callback)
		{
			if (Instance == null) Instance = Create<ObscuredCheatingDetector>();
			Instance.detectionAction = callback;
			Instance.IsRunning = true;
		}
	}
}
