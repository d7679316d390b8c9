// Stand-in for EZ GUI (AnBSoft): EZAnimation, its interpolators and the Do-animations (AnimateScale, PunchScale, ...).
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class EZAnimation
{
	public enum ANIM_MODE { By, To, FromTo }

	public delegate float Interpolator(float time, float start, float delta, float duration);
	public delegate void CompletionDelegate(EZAnimation anim);

	protected GameObject subject;
	protected Transform subTrans;
	protected float duration;
	protected float delay;
	protected float elapsed;
	protected Interpolator interpolator = linear;
	CompletionDelegate startDelegate;
	CompletionDelegate completedDelegate;
	bool started;

	public bool running { get; private set; }

	public object GetSubject()
	{
		return subject;
	}

	protected void Begin(GameObject sub, float dur, float wait, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		subject = sub;
		subTrans = sub.transform;
		duration = dur;
		delay = wait;
		startDelegate = startDel;
		completedDelegate = finishDel;
		running = true;
		EZAnimator.Add(this);
	}

	// Called by the animator each frame; false once the animation is over.
	internal bool Step(float dt)
	{
		if (!running) return false;
		if (subject == null) { running = false; return false; }
		if (!started)
		{
			delay -= dt;
			if (delay > 0f) return true;
			dt = -delay;
			started = true;
			Capture();
			if (startDelegate != null) startDelegate(this);
			if (!running) return false;
		}
		elapsed += dt;
		if (elapsed >= duration)
		{
			Finish();
			running = false;
			if (completedDelegate != null) completedDelegate(this);
			return false;
		}
		Apply(elapsed);
		return true;
	}

	public void Stop()
	{
		running = false;
	}

	// Reads the subject's starting state when the delay has passed.
	protected abstract void Capture();
	protected abstract void Apply(float time);
	protected abstract void Finish();

	protected Vector3 Interp(Vector3 from, Vector3 delta, float time)
	{
		return new Vector3(interpolator(time, from.x, delta.x, duration), interpolator(time, from.y, delta.y, duration), interpolator(time, from.z, delta.z, duration));
	}

	public static float linear(float time, float start, float delta, float duration)
	{
		return delta * time / duration + start;
	}

	public static float spring(float time, float start, float delta, float duration)
	{
		float t = Mathf.Clamp01(time / duration);
		t = (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
		return start + delta * t;
	}

	public static float expIn(float time, float start, float delta, float duration)
	{
		return time == 0f ? start : delta * Mathf.Pow(2f, 10f * (time / duration - 1f)) + start;
	}

	public static float expOut(float time, float start, float delta, float duration)
	{
		return time == duration ? start + delta : delta * (1f - Mathf.Pow(2f, -10f * time / duration)) + start;
	}

	public static float expInOut(float time, float start, float delta, float duration)
	{
		if (time == 0f) return start;
		if (time == duration) return start + delta;
		float t = time / (duration / 2f);
		if (t < 1f) return delta / 2f * Mathf.Pow(2f, 10f * (t - 1f)) + start;
		return delta / 2f * (2f - Mathf.Pow(2f, -10f * (t - 1f))) + start;
	}
}

// Runs every EZAnimation on unscaled time from one hidden object.
public class EZAnimator : MonoBehaviour
{
	static EZAnimator instance;
	readonly List<EZAnimation> anims = new List<EZAnimation>();
	float lastTime = -1f;

	internal static void Add(EZAnimation anim)
	{
		if (instance == null)
		{
			GameObject go = new GameObject("EZAnimator");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<EZAnimator>();
		}
		instance.anims.Add(anim);
	}

	void Update()
	{
		float now = Time.realtimeSinceStartup;
		float dt = lastTime < 0f ? Time.deltaTime : now - lastTime;
		lastTime = now;
		EZAnimation[] current = anims.ToArray();
		foreach (EZAnimation anim in current)
			if (!anim.Step(dt)) anims.Remove(anim);
	}
}

// Moves a Vector3 property of the subject from a start to an end value.
public abstract class EZVectorAnimation : EZAnimation
{
	ANIM_MODE mode;
	Vector3 start, dest, from, delta;
	bool hasStart;

	protected void Start(GameObject sub, ANIM_MODE mode, bool hasStart, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		this.mode = mode;
		this.hasStart = hasStart;
		this.start = start;
		this.dest = dest;
		interpolator = interp ?? linear;
		Begin(sub, dur, delay, startDel, finishDel);
	}

	protected abstract Vector3 Value { get; set; }

	protected override void Capture()
	{
		from = hasStart && mode == ANIM_MODE.FromTo ? start : Value;
		delta = mode == ANIM_MODE.By ? dest : dest - from;
		Value = from;
	}

	protected override void Apply(float time) { Value = Interp(from, delta, time); }
	protected override void Finish() { Value = from + delta; }
}

public class AnimateScale : EZVectorAnimation
{
	protected override Vector3 Value { get { return subTrans.localScale; } set { subTrans.localScale = value; } }

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimateScale a = new AnimateScale();
		a.Start(sub, mode, true, start, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}

	public static AnimateScale Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimateScale a = new AnimateScale();
		a.Start(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}
}

public class AnimatePosition : EZVectorAnimation
{
	protected override Vector3 Value { get { return subTrans.localPosition; } set { subTrans.localPosition = value; } }

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimatePosition a = new AnimatePosition();
		a.Start(sub, mode, true, start, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}

	public static AnimatePosition Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimatePosition a = new AnimatePosition();
		a.Start(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}
}

public class AnimateRotationEuler : EZVectorAnimation
{
	protected override Vector3 Value { get { return subTrans.localEulerAngles; } set { subTrans.localEulerAngles = value; } }

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 start, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimateRotationEuler a = new AnimateRotationEuler();
		a.Start(sub, mode, true, start, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}

	public static AnimateRotationEuler Do(GameObject sub, ANIM_MODE mode, Vector3 dest, Interpolator interp, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		AnimateRotationEuler a = new AnimateRotationEuler();
		a.Start(sub, mode, false, Vector3.zero, dest, interp, dur, delay, startDel, finishDel);
		return a;
	}
}

// Swings a Vector3 property around its starting value and settles back on it.
public abstract class EZOscillation : EZAnimation
{
	protected Vector3 magnitude;
	protected Vector3 origin;
	protected float oscillations = 1f;

	protected void Start(GameObject sub, Vector3 mag, float dur, float delay, CompletionDelegate startDel, CompletionDelegate finishDel)
	{
		magnitude = mag;
		Begin(sub, dur, delay, startDel, finishDel);
	}

	protected abstract Vector3 Value { get; set; }
	protected abstract float Wave(float t);

	protected override void Capture() { origin = Value; }
	protected override void Apply(float time) { Value = origin + magnitude * Wave(time / duration); }
	protected override void Finish() { Value = origin; }

	protected static float Punch(float t)
	{
		return t <= 0f || t >= 1f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin(t * 2f * Mathf.PI / 0.3f);
	}
}

public class PunchScale : EZOscillation
{
	protected override Vector3 Value { get { return subTrans.localScale; } set { subTrans.localScale = value; } }
	protected override float Wave(float t) { return Punch(t); }

	public static PunchScale Do(GameObject sub, Vector3 mag, float dur = 0.5f, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		PunchScale a = new PunchScale();
		a.Start(sub, mag, dur, delay, startDel, finishDel);
		return a;
	}
}

public class PunchRotation : EZOscillation
{
	protected override Vector3 Value { get { return subTrans.localEulerAngles; } set { subTrans.localEulerAngles = value; } }
	protected override float Wave(float t) { return Punch(t); }

	public static PunchRotation Do(GameObject sub, Vector3 mag, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		PunchRotation a = new PunchRotation();
		a.Start(sub, mag, dur, delay, startDel, finishDel);
		return a;
	}
}

public class ShakeRotation : EZOscillation
{
	protected override Vector3 Value { get { return subTrans.localEulerAngles; } set { subTrans.localEulerAngles = value; } }
	protected override float Wave(float t) { return Mathf.Sin(t * oscillations * 2f * Mathf.PI) * (1f - t); }

	public static ShakeRotation Do(GameObject sub, Vector3 mag, float oscillations, float dur, float delay = 0f, CompletionDelegate startDel = null, CompletionDelegate finishDel = null)
	{
		ShakeRotation a = new ShakeRotation();
		a.oscillations = oscillations;
		a.Start(sub, mag, dur, delay, startDel, finishDel);
		return a;
	}
}
