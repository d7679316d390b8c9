/*
 * Pins the object's world rotation each frame to the quaternion (0,1,0,0), a half turn about the Y
 * axis.
 */
using UnityEngine;

public class LobbyUnitAutoRot : MonoBehaviour
{
	private Transform m_Trans;
	private Quaternion m_BaseRot = new Quaternion(0f, 1f, 0f, 0f);
	private void Start()
	{
		this.m_Trans = base.transform;
	}
	private void Update()
	{
		if (this.m_Trans.rotation != this.m_BaseRot)
		{
			this.m_Trans.rotation = this.m_BaseRot;
		}
	}
}
