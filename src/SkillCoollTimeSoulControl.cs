/*
 * Flies a soul sprite along a Bezier path from a start point to a target over one second, then
 * destroys itself. With an attacker set, arrival adds the kill cool-time bonus to that unit and
 * notifies the game UI, but dropping to the menu state or lower first cancels it; a town soul just
 * disappears after one second. One of the set_ methods must run before the first Update, since
 * m_Trans is assigned there.
 */
using UnityEngine;

public class SkillCoollTimeSoulControl : MonoBehaviour
{
    private float       m_nRunTime;
    private Vector3 	m_startPos;
    private Vector3 	m_midPos = new Vector3(-2000.0f, 700.0f, 0.0f);
    private Vector3     m_endPos;
	
    private ComponentController m_pCon;
	private Transform	m_Trans;
    private bool        m_bSend;

    // Update is called once per frame
    void Update ()
    {
        m_nRunTime  += Time.deltaTime;
        
        m_Trans.position   = UtilMain.getBezier(m_startPos, m_midPos, m_endPos, m_nRunTime);

        if(m_pCon != null)
        {
            if(m_nRunTime >= 1.0f)
            {
    			sendEvent();
            }
            else if(Main.instance.mainState   <= MainState.Menu )
            {
                Release();
            }
        }
        else if(m_nRunTime >= 1.0f)
        {
            Release();
        }
    }

    void Release()
    {
        Destroy(gameObject);
    }

    void sendEvent()
    {
        m_pCon.add_SkillCoolTime( DefineClass.UnitKillCoolTime );
        
        UIManager.instance.m_pGameUI.skillCoolTimeEvent( m_pCon );
        Release();
    }


    public void set_Soul(Vector3 _startWorldPos, ComponentController _pAttacker)
    {
        m_pCon  = _pAttacker;
        
        // The world start point is projected to screen with the main camera, then back into GUI
        // world space, so the whole path runs in the GUI camera's space.
        m_startPos  = CameraManager.instance.GUICameraScreenToWorldPoint(CameraManager.instance.mainCameraWorldToScreenPoint(_startWorldPos));
        m_endPos    = UIManager.instance.m_pGameUI.get_UnitIconPos(_pAttacker);
        
        m_endPos.y  -= 20.0f;
        
        // The control point sits halfway across in x, at y 700 and 50 in front of the end in z,
        // with the start 100 in front; start x 100 and end x 300 give a control x of 200.
        m_midPos.z  = m_endPos.z - 50.0f;
        m_midPos.x  = Mathf.Lerp(m_startPos.x, m_endPos.x, 0.5f);
        
        m_startPos.z    = m_endPos.z - 100.0f;
        
        m_Trans = transform;
    }

    public void set_TownSoul(Vector3 _startPos, Vector3 _endPos)
    {
        m_startPos  = _startPos;
        m_endPos    = _endPos;

        m_midPos.z  = m_endPos.z - 50.0f;
        m_midPos.x  = Mathf.Lerp(m_startPos.x, m_endPos.x, 0.5f);
        
        m_startPos.z    = m_endPos.z - 100.0f;
        
        m_Trans = transform;
    }
}
