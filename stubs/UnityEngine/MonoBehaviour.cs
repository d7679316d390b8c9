// Stand-in for the Unity engine: MonoBehaviour, coroutines, Invoke, and the player loop (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's MonoBehaviour messages, coroutines, Invoke and player loop over shared
	/// static lists in EngineHost. Each EngineHost.Step advances a simulated clock. It then runs
	/// FixedUpdate, Start, Update, due Invokes, coroutine phases, tickers, LateUpdate, end-of-frame
	/// coroutines and queued destroys in that order, and finally prunes finished entries.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_OnEnabled, m_Started;

		// ---- lifecycle (called by the engine) ----
		internal void ResetForClone() { m_Awoken = m_OnEnabled = m_Started = false; }
		internal void EngineActivate()
		{
			if (m_Destroyed) return;
			if (!m_Awoken) { m_Awoken = true; Call("Awake"); }
			if (m_Enabled && !m_OnEnabled && !m_Destroyed && m_GameObject.activeInHierarchy) { m_OnEnabled = true; Call("OnEnable"); }
		}
		internal void EngineDeactivate(bool objectInactive)
		{
			if (objectInactive) EngineHost.StopCoroutines(this, null);
			if (m_OnEnabled) { m_OnEnabled = false; Call("OnDisable"); }
		}
		internal void EngineDestroy()
		{
			if (m_Destroyed) return;
			if (m_OnEnabled) { m_OnEnabled = false; Call("OnDisable"); }
			EngineHost.StopCoroutines(this, null);
			EngineHost.s_Invokes.RemoveAll(i => i.owner == this);
			if (m_Awoken) Call("OnDestroy");
			m_Destroyed = true;
		}
		internal bool Live => !m_Destroyed && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

		internal object Call(string method)
		{
			MethodInfo mi = FindMethod(GetType(), method, null);
			return mi == null ? null : SafeInvoke(this, mi, null);
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static MethodInfo FindMethod(Type type, string name, object arg)
		{
			int argc = arg == null ? -1 : 1;
			var key = (type, name, argc);
			if (s_Methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				// the most derived declaration wins; with no argument a parameterless overload is preferred
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0 && arg == null) { found = mi; break; }
					if (ps.Length == 0 || (ps.Length == 1 && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))) found ??= mi;
				}
				if (found != null) break;
			}
			s_Methods[key] = found;
			return found;
		}
		internal static object SafeInvoke(MonoBehaviour target, MethodInfo mi, object[] args)
		{
			try
			{
				if (args == null && mi.GetParameters().Length == 1) args = new object[] { null };
				object r = mi.Invoke(target, args);
				if (r is IEnumerator e && target.Live) target.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, target); }
			catch (Exception ex) { Debug.LogException(ex, target); }
			return null;
		}

		// ---- coroutines ----
		public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo mi = FindMethod(GetType(), methodName, value);
			if (mi == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			object r;
			try { r = mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex, this); return null; }
			return r is IEnumerator e ? StartCoroutine(e, methodName) : null;
		}
		Coroutine StartCoroutine(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (m_GameObject == null || !m_GameObject.activeInHierarchy || m_Destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineHost.s_Coroutines.Add(c);
			c.Advance();
			return c;
		}
		public void StopCoroutine(IEnumerator routine) => EngineHost.StopCoroutines(this, c => c.m_Root == routine);
		public void StopCoroutine(Coroutine routine) => EngineHost.StopCoroutines(this, c => c == routine);
		public void StopCoroutine(string methodName) => EngineHost.StopCoroutines(this, c => c.m_MethodName == methodName);
		public void StopAllCoroutines() => EngineHost.StopCoroutines(this, null);

		// ---- Invoke ----
		public void Invoke(string methodName, float time) => EngineHost.s_Invokes.Add(new EngineHost.InvokeEntry { owner = this, method = methodName, due = Time.time + time, rate = -1f });
		public void CancelInvoke() => EngineHost.s_Invokes.RemoveAll(i => i.owner == this);
		public void CancelInvoke(string methodName) => EngineHost.s_Invokes.RemoveAll(i => i.owner == this && i.method == methodName);
		public bool IsInvoking() => EngineHost.s_Invokes.Exists(i => i.owner == this);
		public bool IsInvoking(string methodName) => EngineHost.s_Invokes.Exists(i => i.owner == this && i.method == methodName);
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}
	public class WaitForSecondsRealtime : CustomYieldInstruction
	{
		float m_Until;
		public WaitForSecondsRealtime(float time) { m_Until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting => Time.realtimeSinceStartup < m_Until;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Phase { Update, Fixed, EndOfFrame }
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal bool m_Done;
		object m_Wait;
		int m_YieldFrame;
		float m_ResumeTime;
		internal Phase m_Phase;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner; m_Root = routine; m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal bool Ready(Phase phase)
		{
			if (m_Done || phase != m_Phase) return false;
			if (phase != Phase.EndOfFrame && Time.frameCount <= m_YieldFrame) return false;
			switch (m_Wait)
			{
				case WaitForSeconds _: return Time.time >= m_ResumeTime;
				case Coroutine c: return c.m_Done;
				case AsyncOperation op: return op.isDone;
				case CustomYieldInstruction cy: return !cy.keepWaiting;
				default: return true;
			}
		}

		internal void Advance()
		{
			while (!m_Done)
			{
				IEnumerator top = m_Stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex, m_Owner); Finish(); return; }
				if (m_Done) return;	// stopped from inside its own step
				if (!moved)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Finish(); ResumeWaiters(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator e && !(y is CustomYieldInstruction)) { m_Stack.Push(e); continue; }
				m_Wait = y;
				m_YieldFrame = Time.frameCount;
				m_Phase = y is WaitForEndOfFrame ? Phase.EndOfFrame : y is WaitForFixedUpdate ? Phase.Fixed : Phase.Update;
				if (y is WaitForSeconds w) m_ResumeTime = Time.time + w.m_Seconds;
				if (y is Coroutine c && !c.m_Done) (c.m_Waiters ??= new List<Coroutine>()).Add(this);
				if (y is WaitForEndOfFrame && EngineHost.s_Phase == Phase.EndOfFrame) m_YieldFrame = int.MaxValue - 1;
				return;
			}
		}
		internal void Finish() { m_Done = true; m_Stack.Clear(); }
		List<Coroutine> m_Waiters;
		// a coroutine waiting on this one goes on in the same frame, as in Unity
		void ResumeWaiters()
		{
			if (m_Waiters == null) return;
			foreach (Coroutine w in m_Waiters)
			{
				MonoBehaviour o = w.m_Owner;
				if (!w.m_Done && w.m_Wait == this && !o.m_Destroyed && o.m_GameObject != null && o.m_GameObject.activeInHierarchy) w.Advance();
			}
			m_Waiters = null;
		}
	}

	/// The stand-in engine's entry for the host: runs frames of the player loop.
	public static class EngineHost
	{
		internal struct InvokeEntry { public MonoBehaviour owner; public string method; public float due, rate; }
		internal static readonly List<GameObject> s_Objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		internal static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Component> s_Tickers = new List<Component>();
		internal static readonly List<Task> s_Pending = new List<Task>();
		internal static Coroutine.Phase s_Phase = Coroutine.Phase.Update;
		internal static Action s_EndOfFrame;
		static bool s_QuitNotified;

		public static bool QuitRequested { get; set; }
		public static float FixedDeltaTime { get; set; } = 1f / 30f;

		public static int Run(int maxFrames)
		{
			int n = 0;
			while (n < maxFrames && !QuitRequested) { Step(); n++; }
			return n;
		}

		public static void Step()
		{
			WaitForPending();
			Time.s_FrameCount++;
			// Every frame advances the clocks by exactly FixedDeltaTime, not by measured time as
			// in Unity. For example, with FixedDeltaTime 1/30 and timeScale 0.5, deltaTime and
			// time gain 1/60 while unscaled time gains 1/30.
			Time.s_UnscaledDeltaTime = FixedDeltaTime;
			Time.s_DeltaTime = FixedDeltaTime * Time.timeScale;
			Time.s_Time += Time.s_DeltaTime;
			Time.s_UnscaledTime += FixedDeltaTime;
			// realtimeSinceStartup follows this simulated step rather than the wall clock, unlike
			// Unity. So WaitForSecondsRealtime(1) with the default step resumes after about 30
			// frames, however long they really take.
			Time.s_Realtime += FixedDeltaTime;
			Input.NextFrame();

			MonoBehaviour[] all = s_Behaviours.ToArray();
			s_Phase = Coroutine.Phase.Fixed;
			// FixedUpdate, fixed-phase coroutines and the physics step run exactly once per frame
			// while timeScale is above zero, and not at all at zero. Unity instead runs them as
			// many times as the accumulated fixed timestep allows, which can be zero or several
			// per frame.
			if (Time.timeScale > 0f)
			{
				foreach (MonoBehaviour b in all) if (b.m_Started && b.Live) b.Call("FixedUpdate");
				RunCoroutines(Coroutine.Phase.Fixed);
				Physics.Simulate();
			}
			s_Phase = Coroutine.Phase.Update;
			foreach (MonoBehaviour b in all)
				if (!b.m_Started && b.m_Awoken && b.Live) { b.m_Started = true; b.Call("Start"); }
			foreach (MonoBehaviour b in all) if (b.m_Started && b.Live) b.Call("Update");
			RunInvokes();
			RunCoroutines(Coroutine.Phase.Update);
			foreach (Component c in s_Tickers.ToArray()) if (!c.m_Destroyed) c.EngineTick(Time.s_DeltaTime);
			foreach (MonoBehaviour b in all) if (b.m_Started && b.Live) b.Call("LateUpdate");
			s_Phase = Coroutine.Phase.EndOfFrame;
			RunCoroutines(Coroutine.Phase.EndOfFrame);
			s_Phase = Coroutine.Phase.Update;
			RunDestroyQueue();
			Action eof = s_EndOfFrame; s_EndOfFrame = null; eof?.Invoke();
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_Tickers.RemoveAll(c => c.m_Destroyed);
			PlayerPrefs.SaveIfDirty();
			if (QuitRequested && !s_QuitNotified)
			{
				s_QuitNotified = true;
				foreach (MonoBehaviour b in s_Behaviours.ToArray()) if (!b.m_Destroyed && b.m_Awoken) b.Call("OnApplicationQuit");
				PlayerPrefs.Save();
			}
		}

		/// <summary>
		/// Before each frame the host blocks until any task registered through AddPending
		/// completes, for at most one fixed step converted to milliseconds (about 33 ms by
		/// default). Unity's player loop does no such wait. Any exception from the wait is
		/// swallowed.
		/// </summary>
		static void WaitForPending()
		{
			lock (s_Pending)
			{
				s_Pending.RemoveAll(t => t.IsCompleted);
				if (s_Pending.Count == 0) return;
			}
			Task[] tasks;
			lock (s_Pending) tasks = s_Pending.ToArray();
			try { Task.WaitAny(tasks, (int)(FixedDeltaTime * 1000f)); } catch (Exception) { }
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				MonoBehaviour o = c.m_Owner;
				if (o.m_Destroyed || o.m_GameObject == null || !o.m_GameObject.activeInHierarchy) { c.Finish(); continue; }
				if (c.Ready(phase)) c.Advance();
			}
		}

		static void RunInvokes()
		{
			float now = Time.time;
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.due > now) continue;
				int i = s_Invokes.IndexOf(e);
				if (i < 0) continue;
				if (e.rate > 0f) { InvokeEntry n = e; n.due = e.due + e.rate; s_Invokes[i] = n; }
				else s_Invokes.RemoveAt(i);
				if (e.owner.m_Destroyed) continue;
				if (e.owner.m_GameObject == null || !e.owner.m_GameObject.activeInHierarchy) continue;
				MethodInfo mi = MonoBehaviour.FindMethod(e.owner.GetType(), e.method, null);
				if (mi == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); continue; }
				MonoBehaviour.SafeInvoke(e.owner, mi, null);
			}
		}

		static void RunDestroyQueue()
		{
			float now = Time.time;
			List<KeyValuePair<Object, float>> due = s_DestroyQueue.FindAll(p => p.Value <= now);
			s_DestroyQueue.RemoveAll(p => p.Value <= now);
			foreach (var p in due) Object.DestroyNow(p.Key);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
		{
			foreach (Coroutine c in s_Coroutines)
				if (c.m_Owner == (object)owner && !c.m_Done && (match == null || match(c))) c.Finish();
		}

		internal static void AddPending(Task t) { lock (s_Pending) s_Pending.Add(t); }

		/// Destroys every object and clears the scene, time, prefs cache and quit flag (for tests).
		public static void Reset()
		{
			foreach (GameObject g in s_Objects.ToArray())
				if (!g.m_Destroyed && g.transform.m_Parent == null)
				{
					try { g.DestroyTree(true); } catch (Exception ex) { Debug.LogException(ex); }
				}
			s_Objects.Clear(); s_Behaviours.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			s_DestroyQueue.Clear(); s_Tickers.Clear(); Physics.s_Colliders.Clear(); s_EndOfFrame = null;
			lock (s_Pending) s_Pending.Clear();
			Time.ResetClock();
			PlayerPrefs.ResetCache();
			Resources.ClearCache();
			SceneManagement.SceneManager.ResetScene();
			Input.Reset();
			QuitRequested = false;
			s_QuitNotified = false;
		}
	}

	public static class Time
	{
		internal static int s_FrameCount;
		internal static float s_DeltaTime, s_UnscaledDeltaTime, s_Time, s_UnscaledTime, s_Realtime;
		public static float deltaTime => s_DeltaTime;
		public static float time => s_Time;
		public static float realtimeSinceStartup => s_Realtime;
		public static int frameCount => s_FrameCount;
		public static float timeScale { get; set; } = 1f;
		internal static void ResetClock() { s_FrameCount = 0; s_DeltaTime = s_UnscaledDeltaTime = s_Time = s_UnscaledTime = s_Realtime = 0f; timeScale = 1f; }
	}
}
