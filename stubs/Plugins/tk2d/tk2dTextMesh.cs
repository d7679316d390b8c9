// Stand-in for 2D Toolkit (tk2d): tk2dTextMesh, a text label that keeps its text, colour and layout settings.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string _text = string.Empty;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.LowerLeft;
	public int maxChars = 16;
	public float characterWidth = 20f;
	public float lineHeight = 24f;
	int sortingOrder;

	public string text
	{
		get { return _text; }
		set { _text = value ?? string.Empty; }
	}

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public int SortingOrder
	{
		get { return sortingOrder; }
		set { sortingOrder = value; }
	}


	/// <summary>
	/// Commit does nothing here, unlike 2D Toolkit, where it rebuilds the label's mesh from its
	/// text and settings.
	/// </summary>
	public void Commit()
	{
	}

	public void ProcessText()
	{
		Commit();
	}

	public Bounds GetEstimatedMeshBoundsForString(string str)
	{
		string[] lines = (str ?? string.Empty).Split('\n');
		int widest = 0;
		foreach (string line in lines)
			if (line.Length > widest) widest = line.Length;
		Vector3 size = new Vector3(widest * characterWidth * _scale.x, lines.Length * lineHeight * _scale.y, 0f);
		return new Bounds(Vector3.zero, size);
	}
}
