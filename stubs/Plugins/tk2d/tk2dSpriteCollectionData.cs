// Stand-in for 2D Toolkit (tk2d): sprite collection data, its sprite definitions and size settings.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteDefinition
{
	public string name;
	public Material material;
}

public class tk2dSpriteCollectionData : MonoBehaviour
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];
	public Material[] materials = new Material[0];
	public Material[] materialInsts = new Material[0];
	public Texture[] textures = new Texture[0];
	public Texture[] textureInsts = new Texture[0];
	public TextAsset[] pngTextures = new TextAsset[0];
	public int[] materialPngTextureId = new int[0];

	public tk2dSpriteCollectionData inst { get { return this; } }

	public tk2dSpriteDefinition FirstValidDefinition
	{
		get
		{
			foreach (tk2dSpriteDefinition def in spriteDefinitions)
				if (def != null && !string.IsNullOrEmpty(def.name)) return def;
			// a collection without art (a blank bundle) answers a blank definition
			int id = GetOrAddSprite("blank");
			return spriteDefinitions[id];
		}
	}

	public int GetSpriteIdByName(string name)
	{
		for (int i = 0; i < spriteDefinitions.Length; i++)
			if (spriteDefinitions[i] != null && spriteDefinitions[i].name == name) return i;
		return -1;
	}

	// Sprite art is not shipped with the scripts: a name the collection lacks is added as a blank definition.
	internal int GetOrAddSprite(string name)
	{
		int id = GetSpriteIdByName(name);
		if (id >= 0) return id;
		var list = new List<tk2dSpriteDefinition>(spriteDefinitions);
		list.Add(new tk2dSpriteDefinition { name = name, material = materials.Length > 0 ? materials[0] : null });
		spriteDefinitions = list.ToArray();
		return spriteDefinitions.Length - 1;
	}

	public void UnloadTextures()
	{
		textureInsts = new Texture[0];
		materialInsts = new Material[0];
	}
}

public class tk2dSpriteCollectionSize
{
	public float pixelsPerMeter = 1f;

	public static tk2dSpriteCollectionSize ForTk2dCamera()
	{
		return new tk2dSpriteCollectionSize();
	}
}
