using System;
using System.Text;
using UnityEngine;

/// <summary>
/// 공용 유틸: number text, stat rate conversion, curves, and layer/material changes on a unit's
/// object tree.
/// </summary>
public static class UtilMain
{
	#region 숫자 문자열
	/// <summary>
	/// Pads with zeros to _nDigit digits: (2, 5) gives "05".
	/// </summary>
	public static string NumFrontAddZero(int _nDigit, int _nNum)
	{
		return _nNum.ToString().PadLeft(_nDigit, '0');
	}

	/// <summary>
	/// Thousands separators: 1234567 gives "1,234,567".
	/// </summary>
	public static string NumAddComma(long _nNum)
	{
		return _nNum.ToString("#,0");
	}

	/// <summary>
	/// Base64 of the UTF-8 text; used as a file name for downloaded files and to pack JSON.
	/// </summary>
	public static string getBase64String(string _text)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(_text ?? string.Empty));
	}
	#endregion

	#region 능력치 변환
	/// <summary>
	/// Avoid rating to a percent (0..100), falling off as the rating grows: 100 gives 50.
	/// </summary>
	public static float get_PerData(float _value)
	{
		if (_value <= 0f) return 0f;
		return _value / (_value + 100f) * 100f;
	}

	/// <summary>
	/// Critical rating to a percent (0..100), like get_PerData.
	/// </summary>
	public static float get_CriPerData(float _value)
	{
		if (_value <= 0f) return 0f;
		return _value / (_value + 100f) * 100f;
	}

	/// <summary>
	/// Armour penetration rating to the share of defence ignored (0..1).
	/// </summary>
	public static float get_ReducePerData(float _value)
	{
		if (_value <= 0f) return 0f;
		return _value / (_value + 100f);
	}
	#endregion

	/// <summary>
	/// Raid-style bosses (guild raid, real-time raid, server world boss) spawn at the raid boss
	/// spot and use the raid boss screens.
	/// </summary>
	public static bool Check_RaidBossType(MonGroupType _type)
	{
		return _type == MonGroupType.RaidBoss || _type == MonGroupType.RealRaidBoss || _type == MonGroupType.ServerWorldBoss;
	}

	/// <summary>
	/// Quadratic Bezier point at _t (0..1) from _start through _mid to _end.
	/// </summary>
	public static Vector3 getBezier(Vector3 _start, Vector3 _mid, Vector3 _end, float _t)
	{
		float u = 1f - _t;
		return u * u * _start + 2f * u * _t * _mid + _t * _t * _end;
	}

	/// <summary>
	/// Colour of a request post's area name, as in TextData.get_RequestTypeColorText.
	/// </summary>
	public static Color get_RequestAreaColor(DungeonType _dungeonType)
	{
		switch (_dungeonType)
		{
			case DungeonType.Normal: return Color.yellow;
			case DungeonType.Elite: return new Color(1f, 150f / 255f, 0f, 1f);
			case DungeonType.TribeDungeon: return new Color(220f / 255f, 100f / 255f, 1f, 1f);
		}
		return Color.white;
	}

	#region 레이어, 재질
	/// <summary>
	/// Puts _trans and every child on the named layer. _con is the unit the tree belongs to, or
	/// null for a plain object.
	/// </summary>
	public static void ChangeLayersRecursively(ComponentController _con, Transform _trans, string _layerName)
	{
		ChangeLayersRecursively(_trans, LayerMask.NameToLayer(_layerName));
	}

	public static void ChangeLayersRecursively(Transform _trans, int _layer)
	{
		if (_trans == null) return;
		_trans.gameObject.layer = _layer;
		for (int i = 0; i < _trans.childCount; i++)
			ChangeLayersRecursively(_trans.GetChild(i), _layer);
	}

	/// <summary>
	/// Sets a texture property on every material under _obj.
	/// </summary>
	public static void ChangeMaterialTexture(GameObject _obj, string _propertyName, Texture _texture)
	{
		if (_obj == null) return;
		Renderer[] renderers = _obj.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] mats = renderers[i].materials;
			for (int j = 0; j < mats.Length; j++)
				mats[j].SetTexture(_propertyName, _texture);
		}
	}

	/// <summary>
	/// Swaps the shader of every material under _obj; a tint other than clear colours it.
	/// </summary>
	public static void ChangeMaterialShader(GameObject _obj, string _shaderName, Color _tintColor)
	{
		set_Shader(_obj, _shaderName, "_TintColor", _tintColor);
	}

	/// <summary>
	/// Like ChangeMaterialShader for the outline (toon) shader, whose tint is the outline colour.
	/// </summary>
	public static void ChangeMaterialShaderToonShader(GameObject _obj, string _shaderName, Color _tintColor)
	{
		set_Shader(_obj, _shaderName, "_OutlineColor", _tintColor);
	}

	static void set_Shader(GameObject _obj, string _shaderName, string _colorName, Color _tintColor)
	{
		if (_obj == null) return;
		Shader shader = Shader.Find(_shaderName);
		Renderer[] renderers = _obj.GetComponentsInChildren<Renderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			Material[] mats = renderers[i].materials;
			for (int j = 0; j < mats.Length; j++)
			{
				if (shader != null) mats[j].shader = shader;
				if (_tintColor != Color.clear) mats[j].SetColor(_colorName, _tintColor);
			}
		}
	}

	/// <summary>
	/// Scales every particle system under _obj by _scale (size, speed and the transform).
	/// </summary>
	public static void ParticleScaleChange(GameObject _obj, float _scale)
	{
		if (_obj == null) return;
		ParticleSystem[] systems = _obj.GetComponentsInChildren<ParticleSystem>(true);
		for (int i = 0; i < systems.Length; i++)
		{
			systems[i].startSize *= _scale;
			systems[i].startSpeed *= _scale;
		}
		_obj.transform.localScale = _obj.transform.localScale * _scale;
	}

	/// <summary>
	/// Adds a CharacterController to _target with the size of _src and returns it.
	/// </summary>
	public static CharacterController CopyCharacter(CharacterController _src, GameObject _target)
	{
		CharacterController copy = _target.AddComponent<CharacterController>();
		copy.radius = _src.radius;
		copy.height = _src.height;
		copy.center = _src.center;
		copy.slopeLimit = _src.slopeLimit;
		copy.stepOffset = _src.stepOffset;
		return copy;
	}
	#endregion
}
