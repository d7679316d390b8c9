/*
 * Holds a Font reference set in the Unity inspector; no behaviour of its own.
 */
using UnityEngine;

public class CheckFont : MonoBehaviour
{
	public Font m_font;	
}
