// Stand-in for the Unity engine: animation, audio, particles, physics and nav mesh (plain: they keep the values set on them).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }
	public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }
	public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

	// ---- animation ----
	public class AnimationClip : Object
	{
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
	}
	public class AnimationState
	{
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public int layer { get; set; }
		public float length => clip != null ? clip.length : 0f;
	}
	// Legacy Animation: clips are named states; playing advances their time each frame and stops a Once clip at its end.
	public class Animation : Behaviour, IEnumerable
	{
		List<AnimationState> m_States = new List<AnimationState>();
		Queue<string> m_Queued = new Queue<string>();
		AnimationClip[] m_Animations;   // the clips a prefab holds (prefab content): a state each
		internal override void OnAttached() => EngineHost.s_Tickers.Add(this);
		internal override void ContentLoaded()
		{
			foreach (AnimationClip c in m_Animations ?? new AnimationClip[0]) m_States.Add(new AnimationState { clip = c, name = c.name, wrapMode = wrapMode });
		}
		internal override void CloneFixup()
		{
			List<AnimationState> states = new List<AnimationState>();
			foreach (AnimationState s in m_States) states.Add(new AnimationState { clip = s.clip, name = s.name, wrapMode = s.wrapMode, speed = s.speed, layer = s.layer });
			m_States = states;
			m_Queued = new Queue<string>();
		}
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationCullingType cullingType { get; set; }
		public bool isPlaying => m_States.Exists(s => s.enabled);
		public AnimationState this[string name] => GetState(name, true);
		AnimationState GetState(string name, bool create)
		{
			if (name == null) return null;
			AnimationState s = m_States.Find(x => x.name == name);
			if (s == null && create)
			{
				// a missing clip stands as a blank one-second clip
				AnimationClip c = clip != null && clip.name == name ? clip : new AnimationClip { name = name };
				s = new AnimationState { clip = c, name = name, wrapMode = c.wrapMode != WrapMode.Default ? c.wrapMode : wrapMode };
				m_States.Add(s);
			}
			return s;
		}
		public AnimationClip GetClip(string name) => GetState(name, false)?.clip;
		public bool Play() => Play(clip != null ? clip.name : m_States.Count > 0 ? m_States[0].name : null);
		public bool Play(string animation)
		{
			AnimationState s = GetState(animation, true);
			if (s == null) return false;
			foreach (AnimationState o in m_States) if (o != s && o.layer == s.layer) { o.enabled = false; o.time = 0f; }
			m_Queued.Clear();
			s.enabled = true; s.time = 0f;
			return true;
		}
		/// <summary>
		/// Unlike Unity, which blends the new clip in over fadeLength (0.3 s by default), this stub
		/// jumps straight to the clip, so any blend time has no effect.
		/// </summary>
		public void CrossFade(string animation) => Play(animation);
		/// <summary>
		/// The fadeLength argument is ignored here: the clip starts at once, as with Play.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) => Play(animation);
		public AnimationState PlayQueued(string animation)
		{
			if (!isPlaying) { Play(animation); return GetState(animation, false); }
			m_Queued.Enqueue(animation);
			return GetState(animation, true);
		}
		public AnimationState CrossFadeQueued(string animation) => PlayQueued(animation);
		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } m_Queued.Clear(); }
		public void Stop(string name) { AnimationState s = GetState(name, false); if (s != null) { s.enabled = false; s.time = 0f; } }
		public bool IsPlaying(string name) => GetState(name, false)?.enabled ?? false;
		/// <summary>
		/// This stub leaves this empty. Unity's Sample applies the current state of every enabled
		/// clip to the object at once.
		/// </summary>
		public void Sample() { }
		public IEnumerator GetEnumerator() => m_States.ToArray().GetEnumerator();
		internal override void EngineTick(float dt)
		{
			if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
			foreach (AnimationState s in m_States.ToArray())
			{
				if (!s.enabled) continue;
				s.time += dt * s.speed;
				WrapMode w = s.wrapMode;
				// Only a Default or Once clip is ever stopped here. A Loop, PingPong or
				// ClampForever clip keeps playing, and its time keeps growing, until Play, Stop or
				// a queued clip ends it.
				if ((w == WrapMode.Default || w == WrapMode.Once) && s.time >= s.length) { s.enabled = false; s.time = 0f; }
			}
			if (!isPlaying && m_Queued.Count > 0) Play(m_Queued.Dequeue());
		}
	}

	// ---- audio ----
	public class AudioClip : Object
	{
		public float length { get; set; } = 1f;
	}
	// Plays for the clip's length (a blank clip lasts one second), in game time.
	public class AudioSource : Behaviour
	{
		float m_Start = -1f;
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float time => isPlaying ? Time.time - m_Start : 0f;
		public bool isPlaying => m_Start >= 0f && (loop || Time.time - m_Start < (clip != null ? clip.length : 0f));
		public void Play() { m_Start = Time.time; }
		public void Stop() { m_Start = -1f; }
		/// <summary>
		/// This stub forgets the start time, so Pause works exactly like Stop: afterwards time
		/// reads 0 and Play starts from the beginning. Unity keeps the paused position instead.
		/// </summary>
		public void Pause() { m_Start = -1f; }
	}

	// ---- particles ----
	public class ParticleSystem : Component
	{
		bool m_Playing, m_Paused;
		float m_Start;
		public bool loop { get; set; }
		public float duration { get; set; } = 1f;
		public float startSpeed { get; set; } = 5f;
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public int maxParticles { get; set; } = 1000;
		public bool enableEmission { get; set; } = true;
		public float gravityModifier { get; set; }
		public float time { get => m_Playing ? Time.time - m_Start : 0f; set => m_Start = Time.time - value; }
		public bool isPlaying => m_Playing && !m_Paused && (loop || Time.time - m_Start < duration);
		public void Play() => Play(true);
		public void Play(bool withChildren) { m_Playing = true; m_Paused = false; m_Start = Time.time; if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false); }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { m_Playing = false; m_Paused = false; if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false); }
		public void Pause() => Pause(true);
		public void Pause(bool withChildren) { m_Paused = true; if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false); }
		/// <summary>
		/// This stub leaves this empty. Unity's Clear removes every live particle.
		/// </summary>
		public void Clear() { }
		IEnumerable<ParticleSystem> Children()
		{
			if (gameObject == null) yield break;
			foreach (Component c in gameObject.GetComponentsInChildren(typeof(ParticleSystem), true)) if (c != this) yield return (ParticleSystem)c;
		}
	}

	// ---- physics: rays hit the boxes of enabled colliders; a trigger meeting another collider sends OnTriggerEnter/Stay ----
	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform => collider != null ? collider.transform : null;
	}
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger;
		internal override void OnAttached() => Physics.s_Colliders.Add(this);
		public virtual Bounds bounds
		{
			get
			{
				Bounds l = LocalBounds;
				Bounds b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
				b.Encapsulate(transform.TransformPoint(l.min));
				b.Encapsulate(transform.TransformPoint(l.max));
				return b;
			}
		}
		internal virtual Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.zero);
		// Ray against the collider's box in its own space (slab test). As in Unity, a ray that
		// starts inside the collider does not hit it.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return false;
			Matrix4x4 w2l = transform.worldToLocalMatrix;
			Vector3 o = w2l.MultiplyPoint3x4(ray.origin), d = w2l.MultiplyVector(ray.direction);
			Bounds b = LocalBounds;
			if (b.Contains(o)) return false;
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (Mathf.Abs(d[i]) < 1E-08f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				if (t1 > t2) (t1, t2) = (t2, t1);
				tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			// The normal given here is just the reversed ray direction. Unity gives the normal of
			// the surface that was hit.
			hitInfo = new RaycastHit { point = ray.GetPoint(tmin), distance = tmin, normal = -ray.direction, collider = this };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Bounds LocalBounds => new Bounds(center, size);
	}
	public class MeshCollider : Collider
	{
		/// <summary>
		/// This stub always uses a one-unit box around the origin, whatever the mesh. Unity
		/// collides against the assigned mesh itself.
		/// </summary>
		internal override Bounds LocalBounds => new Bounds(Vector3.zero, Vector3.one);
	}
	public class CharacterController : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 center { get; set; }
		public float slopeLimit { get; set; } = 45f;
		public float stepOffset { get; set; } = 0.3f;
		public Vector3 velocity { get; private set; }
		internal override Bounds LocalBounds => new Bounds(center, new Vector3(radius * 2f, height, radius * 2f));
		public CollisionFlags Move(Vector3 motion)
		{
			// The move is applied in full without any collision test, and the result is always
			// None. Unity's Move slides along colliders and sets Sides, Above or Below when they
			// are touched.
			transform.position += motion;
			velocity = Time.deltaTime > 0f ? motion / Time.deltaTime : Vector3.zero;
			return CollisionFlags.None;
		}
	}
	/// <summary>
	/// This stub is empty, so bodies get no gravity or forces. Here a Rigidbody only groups
	/// colliders for the trigger test.
	/// </summary>
	public class Rigidbody : Component { }
	public class Collision
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject => collider != null ? collider.gameObject : null;
		public Transform transform => collider != null ? collider.transform : null;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		internal static readonly List<Collider> s_Colliders = new List<Collider>();
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
		// The physics step: an enabled trigger and another enabled collider whose box meets it (the
		// other's box taken into the trigger's own space) send OnTriggerEnter on the first step they
		// meet and OnTriggerStay on each step, to both objects and to the objects of their rigidbodies.
		internal static void Simulate()
		{
			s_Colliders.RemoveAll(c => c.m_Destroyed);
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			foreach (Collider t in s_Colliders.ToArray())
			{
				if (!t.isTrigger || !Live(t)) continue;
				Matrix4x4 w2l = t.transform.worldToLocalMatrix;
				foreach (Collider o in s_Colliders.ToArray())
				{
					// colliders of one body (one rigidbody) never touch each other
					if (o == t || !Live(t) || !Live(o) || touching.Contains((o, t)) || Body(o) != null && Body(o) == Body(t)) continue;
					Bounds ob = o.bounds, l = new Bounds(w2l.MultiplyPoint3x4(ob.min), Vector3.zero);
					for (int i = 1; i < 8; i++)
						l.Encapsulate(w2l.MultiplyPoint3x4(new Vector3((i & 1) != 0 ? ob.max.x : ob.min.x, (i & 2) != 0 ? ob.max.y : ob.min.y, (i & 4) != 0 ? ob.max.z : ob.min.z)));
					if (!l.Intersects(t.LocalBounds)) continue;
					touching.Add((t, o));
					string msg = s_Touching.Contains((t, o)) ? "OnTriggerStay" : "OnTriggerEnter";
					Send(t, msg, o); Send(o, msg, t);
				}
			}
			s_Touching = touching;
		}
		// the object of the rigidbody that a collider moves with (its own or a parent's)
		static Transform Body(Collider c)
		{
			Transform r = c.transform;
			while (r != null && r.gameObject.FindComponent(typeof(Rigidbody)) == null) r = r.parent;
			return r;
		}
		static bool Live(Collider c) => !c.m_Destroyed && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy;
		static void Send(Collider c, string msg, Collider other)
		{
			if (!Live(c)) return;
			c.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
			Transform r = Body(c);
			if (r != null && r != c.transform) r.gameObject.SendMessage(msg, other, SendMessageOptions.DontRequireReceiver);
		}
		static IEnumerable<Collider> Colliders(int mask)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (c.enabled && ((1 << c.gameObject.layer) & mask) != 0) yield return c;
			}
		}
		public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider c in Colliders(layerMask)) if (c.Raycast(ray, out RaycastHit h, maxDistance)) hits.Add(h);
			return hits.ToArray();
		}
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction) => RaycastAll(new Ray(origin, direction), Mathf.Infinity, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) => RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers);
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (RaycastHit h in RaycastAll(ray, maxDistance, layerMask))
				if (!any || h.distance < hitInfo.distance) { hitInfo = h; any = true; }
			return any;
		}
		public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers);
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance, DefaultRaycastLayers);
		public static Collider[] OverlapSphere(Vector3 position, float radius) => OverlapSphere(position, radius, -1);
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> l = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 p = Vector3.Max(b.min, Vector3.Min(position, b.max));
				// The sphere is tested against the collider's world-aligned box (the box point
				// nearest the centre). Unity tests against the collider's real shape.
				if ((p - position).sqrMagnitude <= radius * radius) l.Add(c);
			}
			return l.ToArray();
		}
	}

	// ---- nav mesh: a sampled point is kept as given; an agent walks on the ground under its destination ----
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public bool hit { get; set; }
	}
	public static class NavMesh
	{
		/// <summary>
		/// This stub always succeeds and returns the source point unchanged, ignoring maxDistance
		/// and areaMask. Unity looks for the nearest point on the baked mesh and can return false.
		/// </summary>
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition, normal = Vector3.up, distance = 0f, hit = true };
			return true;
		}
	}
	// Moves straight toward its destination (on the ground under it) at speed each frame; a new destination resumes a stopped agent.
	public class NavMeshAgent : Behaviour
	{
		Vector3 m_Destination;
		bool m_HasPath, m_Stopped;
		internal override void OnAttached() => EngineHost.s_Tickers.Add(this);
		public float speed { get; set; } = 3.5f;
		public float angularSpeed { get; set; } = 120f;
		public float acceleration { get; set; } = 8f;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public bool autoBraking { get; set; } = true;
		public bool updatePosition { get; set; } = true;
		public bool updateRotation { get; set; } = true;
		public Vector3 velocity { get; set; }
		public Vector3 nextPosition { get => transform.position; set => transform.position = value; }
		public bool isOnOffMeshLink => false;
		public bool pathPending => false;
		/// <summary>
		/// These three are fixed values here: a path is never pending and is always complete. Unity
		/// computes them from its path search.
		/// </summary>
		public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;
		public Vector3 destination { get => m_Destination; set => SetDestination(value); }
		public float remainingDistance => m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;
		public bool SetDestination(Vector3 target) { m_Destination = Ground(target); m_HasPath = true; m_Stopped = false; return true; }
		// The nav mesh's nearest point: the top of the nearest solid collider under the point (as given if none).
		static Vector3 Ground(Vector3 p)
		{
			RaycastHit g = new RaycastHit { point = p, distance = Mathf.Infinity };
			foreach (RaycastHit h in Physics.RaycastAll(p, Vector3.down)) if (!h.collider.isTrigger && h.distance < g.distance) g = h;
			return g.point;
		}
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_HasPath = false; velocity = Vector3.zero; return true; }
		public void Stop() { m_Stopped = true; velocity = Vector3.zero; }
		/// <summary>
		/// The stopUpdates argument is ignored; this does the same as Stop().
		/// </summary>
		public void Stop(bool stopUpdates) => Stop();
		public void Resume() { m_Stopped = false; }
		internal override void EngineTick(float dt)
		{
			if (!m_HasPath || m_Stopped || !enabled || gameObject == null || !gameObject.activeInHierarchy) { velocity = Vector3.zero; return; }
			Vector3 pos = transform.position, to = m_Destination - pos;
			float dist = to.magnitude;
			if (dist <= Mathf.Max(stoppingDistance, 0.001f)) { velocity = Vector3.zero; return; }
			float step = Mathf.Min(speed * dt, dist - stoppingDistance);
			Vector3 dir = to / dist;
			velocity = dt > 0f ? dir * (step / dt) : Vector3.zero;
			// The agent moves in a straight line at full speed. There is no path around obstacles,
			// acceleration and angularSpeed are ignored, and the facing snaps to the new direction
			// at once.
			if (updatePosition) transform.position = step >= dist ? m_Destination : pos + dir * step;
			Vector3 flat = new Vector3(dir.x, 0f, dir.z);
			if (updateRotation && flat.sqrMagnitude > 1E-06f) transform.rotation = Quaternion.LookRotation(flat);
		}
	}
	public class NavMeshObstacle : Behaviour
	{
		public bool carving { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
	}
}
