// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Object
	{
		static int s_NextId;
		internal int m_InstanceID = NextId();
		internal static int NextId() => System.Threading.Interlocked.Increment(ref s_NextId);
		internal bool m_Destroyed;
		string m_Name = "";

		public virtual string name { get => m_Name; set => m_Name = value; }
		internal bool Alive => !m_Destroyed;

		public override string ToString() => name + " (" + GetType().FullName + ")";
		public override bool Equals(object other) => other == null ? m_Destroyed : ReferenceEquals(this, other);
		public override int GetHashCode() => m_InstanceID;

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.m_Destroyed, bn = (object)b == null || b.m_Destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => (object)o != null && !o.m_Destroyed;

		// ---- Instantiate ----
		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position, rotation);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, true, position, rotation);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null, null);
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null, null);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position, rotation);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, true, position, rotation);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null, null);
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null, null);

		// ---- Destroy ----
		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			EngineHost.s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		public static void DestroyObject(Object obj) => Destroy(obj, 0f);
		public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
		public static void DestroyImmediate(Object obj) => DestroyNow(obj);
		/// <summary>
		/// Both overloads go to DestroyNow, so allowDestroyingAssets is ignored and prefab assets
		/// are destroyed like scene objects; Unity refuses to destroy an asset unless that flag is
		/// true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

		internal static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			// A Transform passed here takes its whole GameObject tree down with it. Unity refuses
			// to destroy a Transform component and logs an error instead.
			if (obj is GameObject go) go.DestroyTree(true);
			else if (obj is Transform tr) { if (tr.gameObject != null) tr.gameObject.DestroyTree(true); }
			else if (obj is Component c) c.DestroyComponent();
			else obj.m_Destroyed = true;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----
		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in EnumerateLive(type)) return o;
			return null;
		}
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object[] FindObjectsOfType(Type type) => new List<Object>(EnumerateLive(type)).ToArray();
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> l = new List<T>();
			foreach (Object o in EnumerateLive(typeof(T))) l.Add((T)o);
			return l.ToArray();
		}
		static IEnumerable<Object> EnumerateLive(Type type)
		{
			foreach (GameObject go in EngineHost.s_Objects.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { yield return go; continue; }
				foreach (Component c in go.m_Components.ToArray())
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
			}
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject?.transform;
		public override string name { get => m_GameObject != null ? m_GameObject.name : base.name; set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
		public string tag { get => m_GameObject.tag; set => m_GameObject.tag = value; }
		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public Component GetComponent(string type) => m_GameObject.GetComponent(type);
		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponentInChildren(Type t) => m_GameObject.GetComponentInChildren(t);
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
		public Component[] GetComponents(Type t) => m_GameObject.GetComponents(t);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public Component[] GetComponentsInChildren(Type t) => m_GameObject.GetComponentsInChildren(t);
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) => m_GameObject.GetComponentsInChildren(t, includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>();
		public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
		public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
		public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, null, options);
		public void BroadcastMessage(string methodName) => m_GameObject.BroadcastMessage(methodName);
		public void BroadcastMessage(string methodName, object value) => m_GameObject.BroadcastMessage(methodName, value);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.BroadcastMessage(methodName, value, options);

		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();

		internal virtual void OnAttached() { }
		internal virtual void CloneFixup() { }
		internal virtual void ContentLoaded() { }
		internal virtual void EngineTick(float dt) { }
		internal virtual void DestroyComponent()
		{
			if (m_Destroyed) return;
			if (this is MonoBehaviour mb) mb.EngineDestroy();
			m_Destroyed = true;
			m_GameObject?.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && m_GameObject != null && m_GameObject.activeInHierarchy)
				{
					if (value) mb.EngineActivate(); else mb.EngineDeactivate(false);
				}
			}
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_Prefab;          // an asset (not part of the running scene)
		internal bool m_Placeholder;     // stands for a missing prefab/asset: GetComponent adds a blank component
		internal int m_PlaceholderDepth;
		internal bool m_LookupPart;      // made for a lookup among a placeholder's children (a unit's shadow)
		internal bool m_DontDestroyOnLoad;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.s_Objects.Add(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform => m_Transform;
		public GameObject gameObject => this;
		public Renderer renderer => GetComponent<Renderer>();
		public Collider collider => GetComponent<Collider>();
		/// <summary>
		/// Any integer is stored as the layer in this stub. Unity accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted, and null becomes "Untagged". Unity throws for a tag that is not
		/// defined in the tag manager. CompareTag below also just compares strings, where Unity
		/// logs an error for an undefined tag.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
		public bool CompareTag(string tag) => m_Tag == tag;
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; g != null; g = g.m_Transform.m_Parent?.m_GameObject)
					if (!g.m_ActiveSelf || g.m_Prefab || g.m_Destroyed) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			// Calling this on a destroyed object does nothing here. In Unity the same call throws
			// MissingReferenceException.
			if (m_ActiveSelf == value || m_Destroyed) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			bool now = activeInHierarchy;
			if (!was && now) ActivateTree(this);
			else if (was && !now) DeactivateTree(this, true);
		}

		internal static void ActivateTree(GameObject go)
		{
			if (go.m_Destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed && go.activeInHierarchy) mb.EngineActivate();
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) ActivateTree(ch.m_GameObject);
		}
		internal static void DeactivateTree(GameObject go, bool root)
		{
			if (go.m_Destroyed || (!root && !go.m_ActiveSelf)) return;
			foreach (Component c in go.m_Components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_Destroyed) mb.EngineDeactivate(true);
			foreach (Transform ch in go.m_Transform.m_Children.ToArray()) DeactivateTree(ch.m_GameObject, false);
		}

		// ---- components ----
		public Component AddComponent(Type type)
		{
			// A destroyed GameObject gives null here. Unity throws MissingReferenceException
			// instead. There is also no check for DisallowMultipleComponent, so a second copy of
			// such a component is always added, where Unity refuses to add it.
			if (m_Destroyed || type == null) return null;
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) UseRectTransform();
				return m_Transform;
			}
			type = Placeholders.Concrete(type);
			if (type == null) return null;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && FindComponent(req) == null) AddComponent(req);
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			if (c is MonoBehaviour mb0) EngineHost.s_Behaviours.Add(mb0);
			c.OnAttached();
			if (m_Placeholder) Placeholders.Fill(c, m_PlaceholderDepth);
			if (c is MonoBehaviour mb && activeInHierarchy) mb.EngineActivate();
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(string className) => AddComponent(Placeholders.FindType(className));

		// UI objects carry a RectTransform in place of the Transform.
		internal void UseRectTransform()
		{
			Transform old = m_Transform;
			RectTransform rt = new RectTransform();
			rt.m_GameObject = this;
			rt.m_LocalPosition = old.m_LocalPosition; rt.m_LocalRotation = old.m_LocalRotation; rt.m_LocalScale = old.m_LocalScale;
			rt.m_Parent = old.m_Parent; rt.m_Children = old.m_Children;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			foreach (Transform c in rt.m_Children) c.m_Parent = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(Type type)
		{
			Component c = FindComponent(type);
			// A part made for a lookup holds no copy of a component that an object above it holds:
			// the code finds that one on its parents (a hit on a unit's shadow goes to the unit).
			if (c == null && m_Placeholder && !m_Destroyed && !(m_LookupPart && HeldAbove(type))) c = AddComponent(type);
			return c;
		}
		bool HeldAbove(Type type)
		{
			for (Transform t = m_Transform.parent; t != null; t = t.parent) if (t.gameObject.FindComponent(type) != null) return true;
			return false;
		}
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> l = new List<Component>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
			return l.ToArray();
		}
		public T[] GetComponents<T>() => Cast<T>(GetComponents(typeof(T)));
		public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			Component c = FindInChildren(this, type, includeInactive);
			// A part looked for among the children (a unit's shadow) is a blank child of the placeholder.
			if (c == null && m_Placeholder && !m_Destroyed)
			{
				GameObject part = new GameObject(type.Name) { m_Placeholder = true, m_PlaceholderDepth = m_PlaceholderDepth + 1, m_LookupPart = true };
				part.m_Transform.SetParentRaw(m_Transform);
				c = part.AddComponent(type);
			}
			return c;
		}
		static Component FindInChildren(GameObject go, Type type, bool inactive)
		{
			if (!inactive && !go.activeInHierarchy && !go.m_Prefab && !go.IsInPrefab) return null;
			Component c = go.FindComponent(type);
			if (c != null) return c;
			foreach (Transform ch in go.m_Transform.m_Children)
			{
				if (!inactive && !ch.m_GameObject.m_ActiveSelf) continue;
				c = FindInChildren(ch.m_GameObject, type, inactive);
				if (c != null) return c;
			}
			return null;
		}
		internal bool IsInPrefab
		{
			get { for (GameObject g = this; g != null; g = g.m_Transform.m_Parent?.m_GameObject) if (g.m_Prefab) return true; return false; }
		}
		public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
		public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		public Component[] GetComponentsInChildren(Type type) => GetComponentsInChildren(type, false);
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> l = new List<Component>();
			Collect(this, type, includeInactive, l, true);
			return l.ToArray();
		}
		static void Collect(GameObject go, Type type, bool inactive, List<Component> l, bool root)
		{
			if (!inactive && !go.m_ActiveSelf) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) l.Add(c);
			foreach (Transform ch in go.m_Transform.m_Children) Collect(ch.m_GameObject, type, inactive, l, false);
		}
		public T[] GetComponentsInChildren<T>() => Cast<T>(GetComponentsInChildren(typeof(T), false));
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
		public Component GetComponentInParent(Type type)
		{
			// Every ancestor is searched whether it is active or not. Unity's GetComponentInParent
			// without includeInactive returns only components on active GameObjects.
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				Component c = t.m_GameObject.FindComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
		public T[] GetComponentsInParent<T>()
		{
			List<Component> l = new List<Component>();
			// Inactive ancestors are collected too, and the stub has no includeInactive overload.
			// Unity's default skips components on inactive GameObjects.
			for (Transform t = m_Transform; t != null; t = t.m_Parent) l.AddRange(t.m_GameObject.GetComponents(typeof(T)));
			return Cast<T>(l.ToArray());
		}
		static T[] Cast<T>(Component[] a)
		{
			T[] r = new T[a.Length];
			for (int i = 0; i < a.Length; i++) r[i] = (T)(object)a[i];
			return r;
		}

		// ---- messages ----
		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// Deliver looks at every MonoBehaviour on this object without checking
			// activeInHierarchy. Unity does not send messages to inactive objects.
			if (!Deliver(methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);
		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (GameObject g in Descendants(this)) if (g.activeInHierarchy) any |= g.Deliver(methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		internal static IEnumerable<GameObject> Descendants(GameObject go)
		{
			yield return go;
			foreach (Transform ch in go.m_Transform.m_Children.ToArray())
				foreach (GameObject g in Descendants(ch.m_GameObject)) yield return g;
		}
		bool Deliver(string methodName, object value)
		{
			bool any = false;
			foreach (Component c in m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				MethodInfo mi = MonoBehaviour.FindMethod(mb.GetType(), methodName, value);
				if (mi == null) continue;
				any = true;
				MonoBehaviour.SafeInvoke(mb, mi, mi.GetParameters().Length == 0 ? null : new[] { value });
			}
			return any;
		}

		// ---- find ----
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				string path = name.TrimStart('/');
				int i = path.IndexOf('/');
				string first = i < 0 ? path : path.Substring(0, i);
				foreach (GameObject g in EngineHost.s_Objects.ToArray())
				{
					if (g.m_Destroyed || g.m_Transform.m_Parent != null || g.name != first || !g.activeInHierarchy) continue;
					if (i < 0) return g;
					Transform t = g.m_Transform.Find(path.Substring(i + 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject g in EngineHost.s_Objects.ToArray())
				if (!g.m_Destroyed && g.name == name && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost.s_Objects.ToArray())
				if (!g.m_Destroyed && g.m_Tag == tag && g.activeInHierarchy) return g;
			return null;
		}

		// ---- destruction ----
		internal void DestroyTree(bool detach)
		{
			if (m_Destroyed) return;
			if (activeInHierarchy) DeactivateTree(this, true);
			foreach (Transform ch in m_Transform.m_Children.ToArray()) ch.m_GameObject.DestroyTree(false);
			foreach (Component c in m_Components.ToArray())
				if (c is MonoBehaviour mb) mb.EngineDestroy();
			foreach (Component c in m_Components) c.m_Destroyed = true;
			m_Destroyed = true;
			if (detach && m_Transform.m_Parent != null) m_Transform.m_Parent.m_Children.Remove(m_Transform);
			EngineHost.s_Objects.Remove(this);
		}
	}

	// Copies objects for Instantiate: a GameObject hierarchy with its components; serialized fields copied,
	// references into the copied hierarchy pointed at the copies.
	internal static class Cloner
	{
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static readonly Assembly s_Engine = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			if (srcGo == null)
			{
				Object o = (Object)s_MemberwiseClone.Invoke(original, null);
				o.m_InstanceID = NewId();
				o.name = original.name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(srcGo, map);
			copy.name = srcGo.name + "(Clone)";
			Transform t = copy.m_Transform, st = srcGo.m_Transform;
			if (!position.HasValue && (parent == null || worldStays)) { position = st.position; rotation = st.rotation; }
			if (position.HasValue)
			{
				if (parent != null) t.SetParentRaw(parent);
				t.position = position.Value;
				t.rotation = rotation.Value;
			}
			else if (parent != null) t.SetParentRaw(parent);
			List<Component> comps = new List<Component>();
			foreach (GameObject g in GameObject.Descendants(copy)) comps.AddRange(g.m_Components);
			foreach (Component c in comps) RemapFields(c, map);
			foreach (Component c in comps) if (c is MonoBehaviour mb) EngineHost.s_Behaviours.Add(mb);
			GameObject.ActivateTree(copy);
			return map[original];
		}

		static int NewId() => Object.NextId();

		static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(src.name);
			map[src] = g;
			if (src.m_Transform is RectTransform srt) { g.UseRectTransform(); ((RectTransform)g.m_Transform).CopyFrom(srt); }
			g.m_ActiveSelf = src.m_ActiveSelf;
			g.tag = src.tag;
			g.layer = src.layer;
			g.m_Placeholder = src.m_Placeholder;
			g.m_PlaceholderDepth = src.m_PlaceholderDepth;
			g.m_LookupPart = src.m_LookupPart;
			Transform st = src.m_Transform, t = g.m_Transform;
			t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
			map[st] = t;
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component n = NewComponent(c);
				n.m_GameObject = g;
				g.m_Components.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in st.m_Children)
			{
				GameObject cg = CopyTree(ch.m_GameObject, map);
				cg.m_Transform.m_Parent = t;
				t.m_Children.Add(cg.m_Transform);
			}
			return g;
		}

		static Component NewComponent(Component c)
		{
			Type type = c.GetType();
			Component n;
			if (type.Assembly == s_Engine) n = (Component)s_MemberwiseClone.Invoke(c, null);
			else
			{
				try { n = (Component)Activator.CreateInstance(type, true); }
				catch (Exception) { n = (Component)s_MemberwiseClone.Invoke(c, null); }
				for (Type t = type; t != null && t.Assembly != s_Engine; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f) && IsSerializableType(f.FieldType)) f.SetValue(n, f.GetValue(c));
				for (Type t = type; t != null; t = t.BaseType)
					if (t.Assembly == s_Engine)
						foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(n, f.GetValue(c));
			}
			n.m_InstanceID = NewId();
			n.m_Destroyed = false;
			n.CloneFixup();
			if (n is MonoBehaviour mb) mb.ResetForClone();
			n.OnAttached();
			return n;
		}

		internal static bool IsSerialized(FieldInfo f) =>
			!f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

		static bool IsSerializableType(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
			if (typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
			return IsPlainSerializable(t);
		}
		static bool IsPlainSerializable(Type t) =>
			t.IsClass && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);

		static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			if (c.GetType().Assembly == s_Engine) return;
			for (Type t = c.GetType(); t != null && t.Assembly != s_Engine; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f) && IsSerializableType(f.FieldType)) f.SetValue(c, CopyValue(f.GetValue(c), map, 0));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Array a)
			{
				Array r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return r;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList r = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) r.Add(CopyValue(e, map, depth));
				return r;
			}
			if (IsPlainSerializable(t) && depth < 7)
			{
				object r = s_MemberwiseClone.Invoke(v, null);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (IsSerialized(f) && IsSerializableType(f.FieldType)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1));
				return r;
			}
			return v;
		}
	}
}
