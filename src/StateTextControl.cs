/*
 * Shows a floating combat status image above a unit. set_StateTextImg picks the sprite, color and
 * lifetime, places it at a random offset and starts punch and rise animations. LateUpdate keeps it
 * turned to the camera's rotation and deactivates it when the lifetime ends.
 */
using UnityEngine;

public class StateTextControl : MonoBehaviour
{
	public tk2dSprite m_TextImgSprite;
	private Transform	cameraTransform;
	private static Vector3 monScale = new Vector3( 1.1f, 1.1f, 1.1f );
	private bool 		m_bRun;
	private Vector3		m_pos;	
	private float   	m_fRunTime;
	private float 		m_fEndRunTime;
	
	private Transform	m_Trans;
	
	bool m_bInit;
	private Vector3 movePos;
	private Vector3 startPos;
	
	private void Init(TeamType _teamType)
	{
		if( m_bInit == false )
		{
			cameraTransform = Camera.main.transform;
			m_Trans = transform;
			m_bInit = true;
		}
		
		if(_teamType == TeamType.Hero)
		{
			m_Trans.localScale = Vector3.one;
		}
		else
		{
			m_Trans.localScale = monScale;
		}
		// Hero text ends at 0.7 scale, and monster text at 1.1 × 0.7 = 0.77.
		m_Trans.localScale *= 0.7f;
		m_bRun = true;
		m_fRunTime = 0f;
	}
	
	void LateUpdate ()
	{
	    if( m_bRun )
		{
			m_Trans.rotation = cameraTransform.rotation;
			m_fRunTime += Time.deltaTime;
			if( m_fRunTime >= m_fEndRunTime )
			{
				gameObject.SetActive(false);
			}
		}
 	}
	
	public void set_StateTextImg(StateTextType _type, Vector3 _pos, TeamType _teamType)
	{
		switch(_type)
		{
		case StateTextType.Avoid:
		case StateTextType.Miss:
			// Avoid and Miss disappear after half a second; every other type lasts one second.
			m_fEndRunTime = 0.5f;
			break;
		default:
			m_fEndRunTime = 1f;
			break;
		}
		
		gameObject.SetActive(true);
		transform.position = _pos;
		// Drawn five orders above the current effect count so it sits over effects.
		m_TextImgSprite.SortingOrder = EffectManager.instance.EffectShowCount + 5;
		Init(_teamType);
		m_TextImgSprite.SetSprite(string.Format(TextData.StatInfoText[7], TextData.InGameText[2], (int)_type));		
		m_TextImgSprite.color = get_TextColor(_type, _teamType);
		
		m_pos = m_Trans.position + new Vector3(0f, 3f, -1f);
		
		// A unit at (0,0,0) gets a base of (0,3,-1), then x shifts by up to ±2 and y by up to ±1.
		m_pos.x += Random.Range(-2f,2f);
		m_pos.y += Random.Range(-1f,1f);
		m_Trans.position = m_pos;
		PunchScale.Do(gameObject, m_Trans.localScale*2f, 0.5f, 0f, null, null);
		AnimatePosition.Do(gameObject, EZAnimation.ANIM_MODE.FromTo, m_pos, m_pos + new Vector3(0f,5f,-1f), new EZAnimation.Interpolator(EZAnimation.spring), 0.3f, 0f, null, null);
	}
	
	private Color get_TextColor(StateTextType _type, TeamType _teamType)
	{
		switch(_type)
		{
		case StateTextType.Revival:
			return DefineClass.gHealColor;
		default:
			return (_teamType == TeamType.Hero)? DefineClass.gHeroStateColor : Color.red;
		}
		
	}
}
