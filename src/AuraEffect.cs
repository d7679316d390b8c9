using UnityEngine;

public class AuraEffect : MonoBehaviour {
	public Transform m_EffectTr;

	/// <summary>
	/// 외부서 Scale값 차등 설정 하기 (차후 확대따로 코드 없으면 그냥 Scale값 Range에 따라 바꾸는것으로 지정
	/// </summary>
	/// <param name="_Range">Range.</param>
	public void set_Scale(int _Range)
	{
		// Scale grows linearly with range, e.g. range 3 gives scale 3 on every axis.
		m_EffectTr.localScale = Vector3.one * _Range;
	}
}
