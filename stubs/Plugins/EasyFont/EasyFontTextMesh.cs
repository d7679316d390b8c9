// Stand-in for Easy Font (EasyFontTextMesh): a gradient/outlined text label that keeps its text and style.
using UnityEngine;

public class EasyFontTextMesh : MonoBehaviour
{
	public enum TEXT_ANCHOR { UpperLeft, UpperRight, UpperCenter, MiddleLeft, MiddleRight, MiddleCenter, LowerLeft, LowerRight, LowerCenter }

	[SerializeField] string _text = string.Empty;
	public float Size = 16f;
	public int FontSize = 16;
	public Color FontColorTop = Color.white;
	public Color FontColorBottom = Color.white;
	public TEXT_ANCHOR Textanchor = TEXT_ANCHOR.MiddleCenter;
	public bool EnableOutline;
	public bool HighQualityOutline;
	public float OutLineWidth = 0.3f;
	public Color OutlineColor = Color.black;
	// Bumped each time the mesh is rebuilt.
	public int meshVersion;

	public string Text
	{
		get { return _text; }
		set { _text = value ?? string.Empty; }
	}

	public void RefreshMeshEditor()
	{
		meshVersion++;
	}
}
