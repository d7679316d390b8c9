/*
 * Static easing curves, each taking a start, an end and a progress t and returning the eased
 * value, so TransAni can apply one curve to each vector axis separately.
 */
using UnityEngine;

/// <summary>
/// Easing curves (EasingFunction): value from _start to _end at _t in 0..1.
/// </summary>
public static class TransType
{
	public static float linear(float _start, float _end, float _t)
	{
		return Mathf.Lerp(_start, _end, _t);
	}

	public static float spring(float _start, float _end, float _t)
	{
		// Only spring clamps t; the other curves extrapolate past 0..1.
		_t = Mathf.Clamp01(_t);
		// The curve overshoots and then settles, and it reaches exactly 1 at t = 1 because both
		// extra terms vanish there.
		_t = (Mathf.Sin(_t * Mathf.PI * (0.2f + 2.5f * _t * _t * _t)) * Mathf.Pow(1f - _t, 2.2f) + _t) * (1f + (1.2f * (1f - _t)));
		return _start + (_end - _start) * _t;
	}

	public static float easeInCubic(float _start, float _end, float _t)
	{
		return _start + (_end - _start) * _t * _t * _t;
	}

	public static float easeInQuint(float _start, float _end, float _t)
	{
		return _start + (_end - _start) * _t * _t * _t * _t * _t;
	}

	public static float easeInOutQuint(float _start, float _end, float _t)
	{
		// t is doubled so each half runs 0..1: the first half eases in up to the midpoint, and the
		// second subtracts 2 and eases out. For example, t = 0.5 returns the midpoint.
		_t *= 2f;
		float c = _end - _start;
		if (_t < 1f)
			return c / 2f * _t * _t * _t * _t * _t + _start;
		_t -= 2f;
		return c / 2f * (_t * _t * _t * _t * _t + 2f) + _start;
	}

	public static float easeInOutSine(float _start, float _end, float _t)
	{
		return -(_end - _start) / 2f * (Mathf.Cos(Mathf.PI * _t) - 1f) + _start;
	}

	public static float easeInCirc(float _start, float _end, float _t)
	{
		return -(_end - _start) * (Mathf.Sqrt(1f - _t * _t) - 1f) + _start;
	}

	public static float easeInBounce(float _start, float _end, float _t)
	{
		float c = _end - _start;
		// Mirrors easeOutBounce in both time and value, so the bounces come at the start.
		return c - easeOutBounce(0f, c, 1f - _t) + _start;
	}

	static float easeOutBounce(float _start, float _end, float _t)
	{
		float c = _end - _start;
		if (_t < 1f / 2.75f)
			return c * (7.5625f * _t * _t) + _start;
		if (_t < 2f / 2.75f)
		{
			_t -= 1.5f / 2.75f;
			return c * (7.5625f * _t * _t + .75f) + _start;
		}
		if (_t < 2.5f / 2.75f)
		{
			_t -= 2.25f / 2.75f;
			return c * (7.5625f * _t * _t + .9375f) + _start;
		}
		_t -= 2.625f / 2.75f;
		return c * (7.5625f * _t * _t + .984375f) + _start;
	}

	public static float easeInOutElastic(float _start, float _end, float _t)
	{
		float c = _end - _start;
		// The ends return exactly start and end because the exponential terms never reach them.
		if (_t <= 0f) return _start;
		if (_t >= 1f) return _end;
		float p = 0.3f * 1.5f;
		float s = p / 4f;
		_t *= 2f;
		if (_t < 1f)
			return -0.5f * (c * Mathf.Pow(2f, 10f * (_t - 1f)) * Mathf.Sin(((_t - 1f) - s) * (2f * Mathf.PI) / p)) + _start;
		return c * Mathf.Pow(2f, -10f * (_t - 1f)) * Mathf.Sin(((_t - 1f) - s) * (2f * Mathf.PI) / p) * 0.5f + c + _start;
	}
}
