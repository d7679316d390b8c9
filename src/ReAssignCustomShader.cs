using UnityEngine;

// renderer에서 각 material들의 shader를 원래대로 돌려줌

public class ReAssignCustomShader : MonoBehaviour {

	public Renderer m_render;

	void Awake () {
		if(m_render!=null){
			Shader s = null;
			
			//자기 자신 렌더러 머터리얼의 셰이더를 파인드 한다.
			for (int i=0; i<m_render.materials.Length; ++i){
				// Looks the shader up again by name and only swaps it in when the lookup finds it.
				s = Shader.Find(m_render.materials[i].shader.name);
				if(s!=null){
					m_render.materials[i].shader = s;	// 찾은 셰이더로 변경
				}
			}
		}
	}
}
