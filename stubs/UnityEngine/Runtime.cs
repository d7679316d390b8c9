// Stand-in for the Unity engine: Debug, Application, PlayerPrefs, Resources, Screen, Input and scene management.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum KeyCode { None = 0, Escape = 27 }
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public static class Debug
	{
		public static void Log(object message) => Write("[Log] ", message);
		public static void LogWarning(object message) => Write("[Warning] ", message);
		public static void LogError(object message) => Write("[Error] ", message);
		public static void LogException(Exception exception) => Write("[Exception] ", exception);
		public static void LogException(Exception exception, Object context) => Write("[Exception] ", (context is Object o && (object)o != null ? o.GetType().Name + ": " : "") + exception);
		/// <summary>
		/// This stub draws nothing. Unity draws the line in the editor's Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		/// <summary>
		/// This stub only writes a log line. Unity pauses the editor.
		/// </summary>
		public static void Break() => Write("[Log] ", "Debug.Break");
		static readonly object s_Lock = new object();
		static void Write(string prefix, object message)
		{
			lock (s_Lock) Console.Out.WriteLine(prefix + (message ?? "Null"));
		}
	}

	public static class Application
	{
		/// <summary>
		/// Both are fixed values here, whatever the real machine or build is.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		// The device language: UNITY_SYSTEM_LANGUAGE (a SystemLanguage name) if set, else English.
		public static SystemLanguage systemLanguage { get; set; } =
			Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;
		public static string version { get; set; } = "1.0";
		public static string productName => "Game";
		public static bool isPlaying => true;
		public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", productName);
				Directory.CreateDirectory(p);
				return p;
			}
		}
		/// <summary>
		/// This stub only logs the URL. Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
		/// <summary>
		/// Nothing exits here: the stub logs the call and sets a flag that the host checks.
		/// </summary>
		public static void Quit() { Debug.Log("Application.Quit"); EngineHost.QuitRequested = true; }
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, object> s_Values;
		static string s_File;
		static bool s_Dirty;

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null) return s_Values;
				s_Values = new Dictionary<string, object>();
				s_File = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (File.Exists(s_File))
					foreach (string line in File.ReadAllLines(s_File, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string k = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
						if (p[0] == "i") s_Values[k] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[0] == "f") s_Values[k] = float.Parse(v, CultureInfo.InvariantCulture);
						else s_Values[k] = v;
					}
				return s_Values;
			}
		}
		static void Set(string key, object value) { Values[key] = value; s_Dirty = true; }
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value ?? "");
		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static bool HasKey(string key) => Values.ContainsKey(key);
		public static void DeleteKey(string key) { if (Values.Remove(key)) s_Dirty = true; }
		/// <summary>
		/// Unity keeps prefs in a store chosen by the platform. This stub writes a UTF-8 text file
		/// with one entry per line: a type letter (i, f or s), then the URI-escaped key, then the
		/// URI-escaped value, separated by tabs.
		/// </summary>
		public static void Save()
		{
			if (s_Values == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (var kv in s_Values)
			{
				string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(t).Append('\t').Append(Uri.EscapeDataString(kv.Key)).Append('\t').Append(Uri.EscapeDataString(v)).Append('\n');
			}
			Directory.CreateDirectory(Path.GetDirectoryName(s_File));
			File.WriteAllText(s_File, sb.ToString(), Encoding.UTF8);
			s_Dirty = false;
		}
		internal static void SaveIfDirty() { if (s_Dirty) Save(); }
		internal static void ResetCache() { SaveIfDirty(); s_Values = null; s_Dirty = false; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null) return null;
			string key = systemTypeInstance.FullName + ":" + path;
			if (s_Cache.TryGetValue(key, out Object o) && o) return o;
			// For a path with no file, this stub returns a blank placeholder where Unity returns
			// null. A missing resource therefore does not show up as null here.
			o = LoadFile(path, systemTypeInstance) ?? Placeholders.Asset(path, systemTypeInstance);
			if (o != null) s_Cache[key] = o;
			return o;
		}
		/// <summary>
		/// Both always return an empty array here. Unity loads every asset under the folder.
		/// </summary>
		public static Object[] LoadAll(string path) => new Object[0];
		public static T[] LoadAll<T>(string path) where T : Object => new T[0];
		/// <summary>
		/// This stub unloads nothing and returns an operation that is already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(true);
		internal static void ClearCache() => s_Cache.Clear();

		// Text resources may be shipped as files under UNITY_RESOURCES_PATH (default: Application.dataPath/Resources).
		static Object LoadFile(string path, Type type)
		{
			if (type != typeof(Object) && type != typeof(TextAsset)) return null;
			string root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_PATH");
			if (string.IsNullOrEmpty(root)) root = Path.Combine(Application.dataPath, "Resources");
			foreach (string ext in new[] { ".txt", ".bytes", ".json", ".csv", ".xml" })
			{
				string f = Path.Combine(root, path + ext);
				if (File.Exists(f)) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		internal bool m_Done;
		public AsyncOperation() { }
		internal AsyncOperation(bool done) { m_Done = done; }
		public bool isDone => m_Done;
		public float progress => m_Done ? 1f : 0f;
	}

	// Blank stand-ins for assets that are not shipped: prefabs, textures, sounds, fonts, ...
	internal static class Placeholders
	{
		const int MaxDepth = 3;

		internal static Object Asset(string path, Type type)
		{
			string name = path.Substring(path.LastIndexOf('/') + 1);
			if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Prefab(name, 0);
				PrefabContent.Load(go, path);
				return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
			}
			return type.IsAbstract ? null : Blank(type, name);
		}

		internal static Object Blank(Type type, string name)
		{
			try
			{
				Object o = (Object)Activator.CreateInstance(type, true);
				o.name = name;
				return o;
			}
			catch (MissingMethodException) { return null; }
		}

		internal static GameObject Prefab(string name, int depth)
		{
			GameObject go = new GameObject(name);
			go.m_Prefab = true;
			go.m_Placeholder = true;
			go.m_PlaceholderDepth = depth;
			return go;
		}

		// Picks a concrete type to add for an abstract engine type (GetComponent<Renderer>() on a placeholder).
		internal static Type Concrete(Type t)
		{
			if (!t.IsAbstract && !t.IsInterface) return t;
			if (t == typeof(Renderer)) return typeof(MeshRenderer);
			if (t == typeof(Collider)) return typeof(BoxCollider);
			return null;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false);
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}

		// Fills the serialized GameObject/Component fields of a component made on a placeholder with blank children.
		internal static void Fill(Component c, int depth)
		{
			Type engine = typeof(Object);
			for (Type t = c.GetType(); t != null && t.Assembly != engine.Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!Cloner.IsSerialized(f)) continue;
					Type ft = f.FieldType;
					object cur = f.GetValue(c);
					if (ft == typeof(string)) { if (cur == null) f.SetValue(c, ""); continue; }
					if (ft.IsArray) { if (cur == null) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0)); continue; }
					if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) { if (cur == null) f.SetValue(c, Activator.CreateInstance(ft)); continue; }
					if (cur is Object o && o) continue;
					if (typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Object) && ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
					{
						// a missing asset (material, texture, sound, data asset): a blank one of the field's type
						Object a = Blank(ft, f.Name);
						if (a != null) f.SetValue(c, a);
						continue;
					}
					if (depth >= MaxDepth) continue;
					// a link to another of its own kind (the room before this one) is a scene
					// object, not a part of this one: a type does not fill itself
					if (ft.Assembly != engine.Assembly && ft.IsAssignableFrom(c.GetType())) continue;
					if (ft == typeof(GameObject) || ft == typeof(Object)) f.SetValue(c, Child(c, f.Name, depth));
					else if (ft == typeof(Transform)) f.SetValue(c, Child(c, f.Name, depth).transform);
					else if (typeof(Component).IsAssignableFrom(ft) && Concrete(ft) != null) f.SetValue(c, Child(c, f.Name, depth).AddComponent(ft));
				}
		}

		static GameObject Child(Component owner, string name, int depth)
		{
			GameObject go = new GameObject(name);
			go.m_Placeholder = true;
			go.m_PlaceholderDepth = depth + 1;
			go.m_Transform.SetParentRaw(owner.transform);
			return go;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 1280x720 here. Unity reports the real window or display.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
	public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	// A pointer (mouse or one finger) whose state the host sets: each Press/Release takes one
	// coming frame, so a tap is the button down one frame and up the next at one screen point.
	public static class Input
	{
		struct Sample { public bool held; public Vector3 position; }
		static readonly Queue<Sample> s_Queue = new Queue<Sample>();
		static Sample s_Prev, s_Cur, s_Last;
		static readonly Queue<KeyCode> s_Keys = new Queue<KeyCode>();
		static KeyCode s_KeyDown;

		public static void Press(Vector3 screenPoint) => Add(true, screenPoint);
		public static void Release() => Add(false, s_Last.position);
		public static void Tap(Vector3 screenPoint) { Press(screenPoint); Release(); }
		// A key pressed by the host: down for one frame; presses queue, one a frame, as the pointer's do.
		public static void PressKey(KeyCode key) => s_Keys.Enqueue(key);
		static void Add(bool held, Vector3 p)
		{
			s_Last = new Sample { held = held, position = new Vector3(p.x, p.y, 0f) };
			s_Queue.Enqueue(s_Last);
		}
		// Called by EngineHost at the start of each frame.
		internal static void NextFrame()
		{
			s_Prev = s_Cur;
			if (s_Queue.Count > 0) s_Cur = s_Queue.Dequeue();
			s_KeyDown = s_Keys.Count > 0 ? s_Keys.Dequeue() : KeyCode.None;
		}
		internal static void Reset() { s_Queue.Clear(); s_Keys.Clear(); s_KeyDown = KeyCode.None; s_Prev = s_Cur = s_Last = new Sample(); }

		public static Vector3 mousePosition => s_Cur.position;
		/// <summary>
		/// Only button 0 is modelled: any other button always reads as up.
		/// </summary>
		public static bool GetMouseButton(int button) => button == 0 && s_Cur.held;
		public static bool GetMouseButtonDown(int button) => button == 0 && s_Cur.held && !s_Prev.held;
		public static bool GetMouseButtonUp(int button) => button == 0 && !s_Cur.held && s_Prev.held;
		public static int touchCount => s_Cur.held || s_Prev.held ? 1 : 0;
		public static Touch[] touches
		{
			get
			{
				if (touchCount == 0) return new Touch[0];
				Vector3 d = s_Cur.position - s_Prev.position;
				TouchPhase phase = GetMouseButtonDown(0) ? TouchPhase.Began : GetMouseButtonUp(0) ? TouchPhase.Ended
					: d != Vector3.zero ? TouchPhase.Moved : TouchPhase.Stationary;
				return new[] { new Touch { position = s_Cur.position, deltaPosition = phase == TouchPhase.Began ? Vector2.zero : (Vector2)d, phase = phase } };
			}
		}
		public static bool GetKeyDown(KeyCode key) => key != KeyCode.None && key == s_KeyDown;
		// "Mouse X"/"Mouse Y": the pointer's move this frame.
		public static float GetAxis(string axisName) => axisName == "Mouse X" ? s_Cur.position.x - s_Prev.position.x
			: axisName == "Mouse Y" ? s_Cur.position.y - s_Prev.position.y : 0f;
	}

}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string m_Name;
		internal int m_Index;
		public string name => m_Name;
	}

	public static class SceneManager
	{
		static Scene s_Active = new Scene { m_Name = "Main", m_Index = 0 };
		internal static float s_LoadTime;
		public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
		public static void LoadScene(int sceneBuildIndex) => LoadScene("Scene" + sceneBuildIndex, LoadSceneMode.Single, sceneBuildIndex);
		public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName, mode, -1);
		static void LoadScene(string sceneName, LoadSceneMode mode, int index) => Queue(sceneName, mode, index, null);
		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
		public static AsyncOperation LoadSceneAsync(int index) { AsyncOperation op = new AsyncOperation(); Queue("Scene" + index, LoadSceneMode.Single, index, op); return op; }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { AsyncOperation op = new AsyncOperation(); Queue(sceneName, mode, -1, op); return op; }

		// Scenes are not shipped: loading one clears the scene (keeps DontDestroyOnLoad roots) at the end of the frame.
		static void Queue(string sceneName, LoadSceneMode mode, int index, AsyncOperation op)
		{
			// No scene content is loaded. A Single load only destroys the current roots and
			// renames the active scene, and an Additive load changes nothing but the log and the
			// operation's isDone.
			EngineHost.s_EndOfFrame += () =>
			{
				if (mode == LoadSceneMode.Single)
				{
					foreach (GameObject g in EngineHost.s_Objects.ToArray())
						if (!g.m_Destroyed && !g.m_Prefab && g.transform.m_Parent == null && !g.m_DontDestroyOnLoad && !g.IsInPrefab)
							g.DestroyTree(true);
					s_Active = new Scene { m_Name = sceneName, m_Index = index };
					s_LoadTime = Time.time;
				}
				if (op != null) op.m_Done = true;
				Debug.Log("SceneManager: loaded scene " + sceneName);
			};
		}
		internal static void ResetScene() { s_Active = new Scene { m_Name = "Main", m_Index = 0 }; s_LoadTime = 0f; }
	}
}
