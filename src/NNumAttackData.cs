using System.Security.Cryptography;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
///  멀티 텍스트 공격에 쓰이는 클래스
/// </summary>
public class NNumAttackData : MonoBehaviour
{
	/// <summary>
	/// Frame times at which each hit of a multi-text attack fires.
	/// </summary>
	public float[]     attackFrame;
}
