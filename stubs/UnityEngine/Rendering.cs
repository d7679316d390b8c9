// Stand-in for the Unity engine: rendering, camera, text and asset types (plain: they keep the values set on them).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }
	public enum SkinQuality { Auto = 0, Bone1 = 1, Bone2 = 2, Bone4 = 4 }
	public struct CharacterInfo { public int index; }

	public class Renderer : Component
	{
		Material[] m_Materials = { new Material((Shader)null) };
		public bool enabled { get; set; } = true;
		/// <summary>
		/// Unity's Renderer.material makes a copy for this renderer the first time it is read. This
		/// stub returns the shared instance, so a change here reaches everything that holds it.
		/// </summary>
		public Material material { get => m_Materials.Length > 0 ? m_Materials[0] : null; set => m_Materials = new[] { value }; }
		public Material[] materials { get => m_Materials; set => m_Materials = value ?? new Material[0]; }
		// Nothing is drawn, so a renderer's bounds are the point where it stands.
		public Bounds bounds => new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero);
	}
	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer
	{
		public SkinQuality quality { get; set; }
	}
	public class LineRenderer : Renderer
	{
		List<Vector3> m_Positions = new List<Vector3>();
		internal override void CloneFixup() => m_Positions = new List<Vector3>(m_Positions);
		public float startWidth { get; set; } = 1f;
		public float endWidth { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public Color endColor { get; set; } = Color.white;
		public void SetVertexCount(int count)
		{
			while (m_Positions.Count < count) m_Positions.Add(Vector3.zero);
			if (m_Positions.Count > count) m_Positions.RemoveRange(count, m_Positions.Count - count);
		}
		public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
		public Vector3 GetPosition(int index) => m_Positions[index];
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Shader : Object
	{
		/// <summary>
		/// This stub always returns a new shader carrying the given name. Unity returns null when
		/// no shader of that name exists.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}
	public class Material : Object
	{
		readonly Dictionary<string, object> m_Props = new Dictionary<string, object>();
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { if (source != null) { shader = source.shader; foreach (var kv in source.m_Props) m_Props[kv.Key] = kv.Value; name = source.name; } }
		internal Material() { }
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public void SetTexture(string name, Texture value) => m_Props[name] = value;
		public void SetColor(string name, Color value) => m_Props[name] = value;
		public Color GetColor(string name) => m_Props.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 2;
		public virtual int height { get; set; } = 2;
	}
	public class Texture2D : Texture
	{
		byte[] m_Encoded;
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		internal Texture2D() : this(2, 2) { }
		// Keeps the image bytes; a PNG header gives the size.
		public bool LoadImage(byte[] data)
		{
			m_Encoded = data;
			if (data != null && data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
				height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			}
			// Any non-empty data counts as success here, and no pixels are decoded. Unity returns
			// false when the data is not a valid image.
			return data != null && data.Length > 0;
		}
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; set; }
		public Rect rect { get; set; }
	}
	public class TextAsset : Object
	{
		string m_Text = "";
		byte[] m_Bytes;
		public TextAsset() { }
		public TextAsset(string text) { m_Text = text ?? ""; }
		internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
		public string text => m_Bytes != null ? new System.IO.StreamReader(new System.IO.MemoryStream(m_Bytes), System.Text.Encoding.UTF8, true).ReadToEnd() : m_Text;
		public byte[] bytes => m_Bytes ?? System.Text.Encoding.UTF8.GetBytes(m_Text);
	}
	public class Font : Object
	{
		public Material material { get; set; } = new Material((Shader)null);
		public CharacterInfo[] characterInfo { get; set; } = new CharacterInfo[0];
	}
	public class ScriptableObject : Object { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public int fontSize { get; set; }
		public float characterSize { get; set; } = 1f;
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
	}

	public class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (GameObject g in EngineHost.s_Objects)
					if (!g.m_Destroyed && g.CompareTag("MainCamera") && g.activeInHierarchy)
						foreach (Component c in g.m_Components) if (c is Camera cam && cam.enabled) return cam;
				return null;
			}
		}
		public float fieldOfView { get; set; } = 60f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float depth { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public float aspect => Screen.width / (float)Screen.height;

		// Plain projection math: perspective (fieldOfView) or orthographic (orthographicSize) over the 1280x720 screen.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = transform.InverseTransformPoint(p);
			float hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
			if (Mathf.Abs(hh) < 1E-06f) hh = 1E-06f;
			float hw = hh * aspect;
			return new Vector3(l.x / hw * 0.5f + 0.5f, l.y / hh * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			float hw = hh * aspect;
			return transform.TransformPoint(new Vector3((v.x - 0.5f) * 2f * hw, (v.y - 0.5f) * 2f * hh, v.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 p) { Vector3 v = WorldToViewportPoint(p); return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z); }
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 v = new Vector3(s.x / Screen.width, s.y / Screen.height, 0f);
			if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane)), transform.forward);
			Vector3 far = ViewportToWorldPoint(new Vector3(v.x, v.y, 1f));
			return new Ray(transform.position, far - transform.position);
		}
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
	}
}
