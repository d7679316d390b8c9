/*
 * Copies the main camera's rotation onto this object each frame, once CameraManager exists.
 */
using UnityEngine;

public class LookCameraRot : MonoBehaviour 
{
	Transform m_Trans;
	
	void Start () 
	{
		m_Trans = transform;
	}
	void Update () 
	{
		if (CameraManager.instance == null) return;
		m_Trans.rotation = CameraManager.instance.mainCameraRot;
	}
}
