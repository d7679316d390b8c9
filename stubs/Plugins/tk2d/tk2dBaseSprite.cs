// Stand-in for 2D Toolkit (tk2d): tk2dBaseSprite and the sprite kinds (plain, sliced, tiled, clipped).
using UnityEngine;

/// <summary>
/// An unknown sprite name is added as a blank definition, and SetSprite returns true here. 2D
/// Toolkit instead logs an error and returns false.
/// </summary>
public class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor { LowerLeft, LowerCenter, LowerRight, MiddleLeft, MiddleCenter, MiddleRight, UpperLeft, UpperCenter, UpperRight }

	[SerializeField] tk2dSpriteCollectionData collection;
	[SerializeField] int _spriteId;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;
	int sortingOrder;

	public tk2dSpriteCollectionData Collection
	{
		get { return collection; }
		set { collection = value; }
	}

	public int spriteId
	{
		get { return _spriteId; }
		set { _spriteId = value; }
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

	public tk2dSpriteDefinition CurrentSprite
	{
		get
		{
			if (collection == null || _spriteId < 0 || _spriteId >= collection.spriteDefinitions.Length) return null;
			return collection.spriteDefinitions[_spriteId];
		}
	}

	public int GetSpriteIdByName(string name)
	{
		return collection == null ? -1 : collection.GetSpriteIdByName(name);
	}

	public bool SetSprite(string spriteName)
	{
		if (collection == null) collection = gameObject.AddComponent<tk2dSpriteCollectionData>();
		_spriteId = collection.GetOrAddSprite(spriteName);
		return true;
	}

	public void SetSprite(int newSpriteId)
	{
		_spriteId = newSpriteId;
	}

	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		_spriteId = newSpriteId;
	}

	/// <summary>
	/// ForceBuild does nothing here, unlike 2D Toolkit, where it rebuilds the sprite's mesh.
	/// </summary>
	public void ForceBuild()
	{
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);
	public Anchor anchor = Anchor.MiddleCenter;

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dTiledSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 _dimensions = new Vector2(50f, 50f);

	public Vector2 dimensions
	{
		get { return _dimensions; }
		set { _dimensions = value; }
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
}

// Builds a one-sprite collection from a texture and shows it through a tk2dSprite on the same object.
public class tk2dSpriteFromTexture : MonoBehaviour
{
	public Texture texture;
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	public tk2dBaseSprite.Anchor anchor = tk2dBaseSprite.Anchor.MiddleCenter;

	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture texture, tk2dBaseSprite.Anchor anchor, Transform parent = null)
	{
		Clear();
		this.spriteCollectionSize = spriteCollectionSize;
		this.texture = texture;
		this.anchor = anchor;
		if (texture == null) return;
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
		tk2dSpriteCollectionData data = gameObject.AddComponent<tk2dSpriteCollectionData>();
		data.textures = new Texture[] { texture };
		data.spriteDefinitions = new tk2dSpriteDefinition[] { new tk2dSpriteDefinition { name = texture.name } };
		sprite.SetSprite(data, 0);
	}

	public void Clear()
	{
		tk2dSprite sprite = GetComponent<tk2dSprite>();
		if (sprite != null && sprite.Collection != null)
		{
			Destroy(sprite.Collection);
			sprite.Collection = null;
		}
		texture = null;
	}
}
