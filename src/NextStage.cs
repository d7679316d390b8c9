/*
 * Destroys its own game object after the delay passed to SetDestroyTime.
 */
using UnityEngine;

public class NextStage :  MonoBehaviour
{
	
	public void SetDestroyTime(float _destroyTime) 
	{
		Invoke ("SelfDestroy", _destroyTime);
	}
	
	void SelfDestroy() //삭제 메서드
	{
		Destroy(this.gameObject);
	}
}
