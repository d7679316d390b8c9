// Stand-in for the Unity engine: RectTransform and the UnityEngine.UI graphics the scripts use (plain).
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// Read straight from localPosition x and y with no anchor or pivot offset, unlike Unity.
		/// </summary>
		public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		internal void CopyFrom(RectTransform o) { sizeDelta = o.sizeDelta; }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => transform as RectTransform;
	}
	public class Text : Graphic
	{
		public string text { get; set; } = "";
	}
	public class Image : Graphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Sprite sprite { get; set; }
		public Type type { get; set; }
		public float fillAmount { get => m_Fill; set => m_Fill = Mathf.Clamp01(value); }
		float m_Fill = 1f;
	}
}
