/*
 * On Start, moves this object under footStemTrans at zero local offset when that transform is set.
 */
using UnityEngine;

public class UnitShadowControl : MonoBehaviour {

	Transform m_Trans;
	public Transform footStemTrans;

	public Vector3 pos = new Vector3();
	void Start()
	{
		if( footStemTrans != null )
		{
			transform.parent = footStemTrans;
			transform.localPosition = Vector3.zero;
		}
	}
}
