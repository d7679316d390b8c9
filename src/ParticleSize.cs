/*
 * Scales child particle systems' start size, start speed and gravity relative to the last size
 * set, and can recolour them.
 */
using UnityEngine;

public class ParticleSize : MonoBehaviour
{
	ParticleSystem[] parSys;
	public float size = 1.0f;
	float changeSize = 1.0f;

	void Awake()
	{
	}

	public void SetSize()
	{
		if (changeSize != 1.0f) {
			if(parSys==null)parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
			for(int i=0;i<parSys.Length;i++){
				parSys[i].startSize *= changeSize;
				parSys[i].startSpeed *= changeSize;
				parSys[i].gravityModifier *= changeSize;
			}
		}
	}

	//컬러 변경
	public void SetColor(Color _color)
	{
		if(parSys==null)parSys = gameObject.GetComponentsInChildren<ParticleSystem>();
		for(int i=0;i<parSys.Length;i++){
			parSys[i].startColor = _color;
		}
	}

	public void SetSize(float _size)
	{
		// The factor is new size over previous size, so going from 1 to 2 doubles the values and
		// going back from 2 to 1 halves them.
		changeSize = _size / size;
		size = _size;
		SetSize ();
	}
}
