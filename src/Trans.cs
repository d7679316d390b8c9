using UnityEngine;

/// <summary>
/// Easing: value between _start and _end at _t (0..1).
/// </summary>
public delegate float EasingFunction(float _start, float _end, float _t);

public delegate void TransDelegate(Trans _tr);

/// <summary>
/// The tweens of one object: local position, local scale and local euler rotation, each a
/// TransAni run by TransManager every frame.
/// </summary>
public class Trans
{
	public GameObject Obj;
	public TransAni position;
	public TransAni Scale;
	public TransAni Rotation;

	public Trans(GameObject _obj)
	{
		Obj = _obj;
		position = new TransAni(this, TransAni.Kind.Position);
		Scale = new TransAni(this, TransAni.Kind.Scale);
		Rotation = new TransAni(this, TransAni.Kind.Rotate);
	}

	public bool isRun
	{
		get { return position.isRun || Scale.isRun || Rotation.isRun; }
	}

	public void update(float _dt)
	{
		position.update(_dt);
		Scale.update(_dt);
		Rotation.update(_dt);
	}
}
