/*
 * Pulses the object's x and y scale back and forth between Min_Scale and Max_Scale at a constant
 * rate.
 */
using UnityEngine;

public class MoveScale : MonoBehaviour
{
	public float Min_Scale;
	public float Max_Scale;
	public float RunTime;

	float Speed;

	Transform m_Trans;

	// Use this for initialization
	void Start ()
	{
		m_Trans = transform;
		m_Trans.localScale = new Vector3 (Min_Scale,Min_Scale,1);
		// The rate is fixed in Start, so set_Scale only changes it if called before Start. For
		// example, 1 to 3 over 2 seconds gives 1 unit per second, a 4-second full cycle.
		Speed = (Max_Scale-Min_Scale)/ RunTime;
		updateFlag = true;
	}

	public void set_Scale(float _min, float _max, float _run)
	{
		Min_Scale = _min;
		Max_Scale = _max;
		RunTime = _run;
	}

	Vector3 speedVector = Vector3.zero;
	bool updateFlag;

	// Update is called once per frame
	void Update ()
	{
		//Scale 증가 구간
		speedVector.x = speedVector.y = Time.deltaTime* Speed;

		if(updateFlag){
			m_Trans.localScale += speedVector;

			// Direction flips only when both axes pass the limit, so scale can overshoot by up to
			// one frame's step.
			if(m_Trans.localScale.x >= Max_Scale){
				if(m_Trans.localScale.y >= Max_Scale){
					updateFlag = false;
				}
			}
		}

		//Scale 감소 구간
		if(!updateFlag){
			m_Trans.localScale -= speedVector;
			
			if(m_Trans.localScale.x <= Min_Scale){
				if(m_Trans.localScale.y <= Min_Scale){
					updateFlag = true;
				}
			}
		}
		

	}
}
