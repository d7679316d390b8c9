/*
 * Speech bubble whose background is sized to its text. set_Text pops it in with a scale tween and,
 * when asked, keeps it placed over a main-camera object within GUI space. Two seconds after
 * set_Text, Update starts a shrink tween, and HideEndDel stops the update work.
 */
using UnityEngine;

public class UIClickTalkBox : MonoBehaviour {
	
	public tk2dSlicedSprite m_BackImg;
	public TextLabel m_Text;
	bool m_bShow;
	public bool m_bChangeGUI;
	Vector3 m_ChangeVec;
	float m_fRunTime;
	float m_fEndTime = 2.0f;
	
	void Start()
	{
	}
	
	public void set_Text(string _text, bool _bChangeGUI)
	{
		gameObject.SetActive(true);
		
		// Scale is set to one before measuring so the renderer bounds give the full text size; the
		// background gets 30 units of padding on each axis.
		transform.localScale = Vector3.one;
		m_fRunTime = 0.0f;
		m_bChangeGUI = _bChangeGUI;
		m_Text.text = _text;
		m_BackImg.dimensions = new Vector2(m_Text.renderer.bounds.size.x + 30, m_Text.renderer.bounds.size.y + 30);
		
		transform.localScale = Vector3.zero;
		m_bShow = true;
		TransAni.Scale(gameObject).set(Vector3.one , 0.2f, new EasingFunction(TransType.spring));
	}
	
	void Update () 
	{
		if(m_bShow)
		{
			if(m_bChangeGUI)
			{
				// Projects the parent position from the main camera viewport into GUI camera world
				// space and flattens z to 0.
				m_ChangeVec = CameraManager.instance.mainCamera.WorldToViewportPoint(transform.parent.position);
				m_ChangeVec = CameraManager.instance.GUICamera.ViewportToWorldPoint(m_ChangeVec);
				m_ChangeVec.z = 0;
				transform.position = m_ChangeVec;
			}
			
			m_fRunTime += Time.deltaTime;
			// Once m_fRunTime reaches m_fEndTime (2 s), the shrink tween starts; m_bShow stays
			// true until HideEndDel runs at its end.
			if(m_fRunTime >= m_fEndTime)
				TransAni.Scale(gameObject).set(Vector3.zero , 0.2f, 0.0f, new EasingFunction(TransType.spring), null, null, HideEndDel);
		}
	}
	
	void HideEndDel(Trans _tr)
	{
		m_bShow = false;
	}
}
