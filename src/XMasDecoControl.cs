/*
 * A MonoBehaviour exposing an int and a Transform field, with an empty Start.
 */
using UnityEngine;

public class XMasDecoControl : MonoBehaviour
{
	public int m_nDecoNum;
	public Transform m_pParents;

	void Start ()
	{
	
	}
}
