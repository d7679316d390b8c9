/*
 * Repeatedly shakes the object about its z axis. Each run resets rotation, starts a ShakeRotation
 * with the set angle, count and run time, and schedules itself again after m_shakeDelay. Values
 * from set_Shake apply from the next run.
 */
using UnityEngine;

public class ObjShake : MonoBehaviour {
	public float m_shakeAngle;
	public int m_shakeCnt;
	public float m_shakeDelay;
	public float m_shakeRunTime;

	Transform m_Trans;
	// Use this for initialization
	void Start () {
		m_Trans = transform;
		runShakeAni ();
	}

	public void set_Shake(float _angle,int _cnt, float _delay, float _runTime)
	{
		m_shakeAngle = _angle;
		m_shakeCnt = _cnt;
		m_shakeDelay = _delay;
		m_shakeRunTime = _runTime;
	}

	void runShakeAni()
	{
		m_Trans.localRotation = Quaternion.identity;
		ShakeRotation.Do(gameObject,new Vector3(0,0,m_shakeAngle), m_shakeCnt,m_shakeRunTime,0,null,null);
		Invoke ("runShakeAni",m_shakeDelay);
	}
}
