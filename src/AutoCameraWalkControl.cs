/*
 * Keeps the camera framing units in two modes: OnUpdateRealRaid follows a chosen target unit at a
 * fixed offset and zooms along the camera's forward axis based on where monsters sit in the
 * viewport, while OnUpdate eases the camera back to a base local pose after setMoveBasePos. Both
 * kinds of bounds come from getTeamViewportValue, which widens shared min/max fields that its
 * caller must first reset along with isDataNull. Init must run first, since every path uses the
 * stored camera and transform.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoCameraWalkControl : MonoBehaviour
{
    private Camera       m_camera;
    
    private Transform    m_cameraTrans;
    
    bool m_bCameraMoveOriPos    = false;
    float m_nCameraMoveOriTime  = 0.0f;
    
    private float ZoomSpeed         = 15.0f;
    private float LookSpeed         = 5.0f;
    private float ZoomMinDistance   = 90.0f;
    
    private float AutoCameraWalkTime    = 0.200f;
    /// <summary>
    /// Seconds since the last viewport-bounds refresh; initWalkTime sets it to the full interval so
    /// the next OnUpdateRealRaid refreshes at once instead of waiting 0.2 s.
    /// </summary>
    private float m_nCameraWalkCheckTime;

    ComponentController m_RealRaidTargetCon;
    ComponentController m_RealRaidMyCon;
    
    /// <summary>
    /// Viewport-space bounds of the tracked units: X and Y run from 0 to 1 across the screen, and Z
    /// is the distance in world units from the camera.
    /// </summary>
    private float m_minX;
    private float m_maxX;
    private float m_minY;
    private float m_maxY;
    private float m_minZ;
    private float m_maxZ;

    private float m_centerX;
    private float m_centerY;
    private float m_centerZ;

    Vector3 m_centerPos;

    public void Init(Camera _camera, Transform _cameraTrans)
    {
        m_camera        = _camera;
        m_cameraTrans   = _cameraTrans;
        
        initWalkTime();
    }

    public void setMoveBasePos()
    {
        m_bCameraMoveOriPos     = true;
        m_nCameraMoveOriTime    = 0.0f;
        initWalkTime();
    }

    public void initWalkTime()
    {
        m_nCameraWalkCheckTime  = AutoCameraWalkTime;
    }

    //-------------------------------------------------
    // 실시간 레이드 
    //-------------------------------------------------
    private Vector3 m_RealRaidCameraPos         = new Vector3(90.0f, 135.0f, 0.0f);
    /// <summary>
    /// Rebuilt every frame from the target position, the fixed offset and the zoom offset; it is
    /// the point the camera moves toward.
    /// </summary>
    private Vector3 m_RealRaidTargetPos         = Vector3.zero;
    /// <summary>
    /// Fixed rotation applied every frame in real-raid mode, pitched 55 degrees down at yaw 270, so
    /// only the position follows the target.
    /// </summary>
    private Quaternion m_RealRaidCameraQuat     = Quaternion.Euler(new Vector3(55, 270, 0));
    /// <summary>
    /// Accumulated zoom offset along the camera's forward axis; it persists across frames, so each
    /// zoom step adds to the earlier ones.
    /// </summary>
    private Vector3 tempZoomPos                 = Vector3.zero;
    private Transform m_RealRaidTargetTr;

    private float raidZoomSpeed = 30.0f;
    
    /// <summary>
    /// Closest allowed distance, in world units, between the zoomed camera position and the target
    /// before zooming in stops.
    /// </summary>
    private float minDis = 110.0f;

    /// <summary>
    /// Clears the target so the next update picks one again, and snaps the camera to the raw offset
    /// position.
    /// </summary>
    public void init_RealRaidCamera()
    {
        m_RealRaidTargetCon     = null;
        m_cameraTrans.position  = m_RealRaidCameraPos;
    }
    
    /// <summary>
    /// Picks the unit to follow in priority order: the user's own unit whenever it is alive and not
    /// already the target; else the current target while not in TombStone; else the first live hero
    /// whose netUnitKey equals MyUnitIndex, which also becomes the user's unit; then the first live
    /// hero; then the first live monster. If nothing qualifies, the target stays as it was,
    /// possibly null.
    /// </summary>
    void find_RealRaidCameraTargetUnit()
    {
        // 유저가 직접 조작 중일 때
        if(m_RealRaidTargetCon != m_RealRaidMyCon && m_RealRaidMyCon != null && m_RealRaidMyCon.check_UnitLive())
        {
            m_RealRaidTargetCon = m_RealRaidMyCon;
            return;
        }
        
        // 유저 조작을 안 할 경우 
        // 타겟이 살아 있는 경우 
        if(m_RealRaidTargetCon != null && m_RealRaidTargetCon.get_AIState() != AIState.TombStone)
            return;
        
        for(int i=0; i<UnitManager.instance.heroUnitList.Count; i++)
        {
            if(UnitManager.instance.heroUnitList[i].check_UnitLive() && UnitManager.instance.heroUnitList[i].netUnitKey == RaidManager.instance.MyUnitIndex)
            {
                m_RealRaidTargetCon = UnitManager.instance.heroUnitList[i];
                m_RealRaidMyCon     = UnitManager.instance.heroUnitList[i];
                return;
            }
        }
        
        for(int i=0; i<UnitManager.instance.heroUnitList.Count; i++)
        {
            // 살아 있는 히어로
            if(UnitManager.instance.heroUnitList[i].check_UnitLive())
            {
                m_RealRaidTargetCon = UnitManager.instance.heroUnitList[i];
                return;
            }
        }
        
        for(int i=0; i<UnitManager.instance.monUnitList.Count; i++)
        {
            // 살아 있는 몬스터
            if(UnitManager.instance.monUnitList[i].check_UnitLive())
            {
                m_RealRaidTargetCon = UnitManager.instance.monUnitList[i];
                return;
            }
        }
        return;
    }
    
    
    public void OnUpdateRealRaid()
    {
        if(BattleManager.instance.isBattleState())
        {
            // Bounds come from monsters only and refresh at most every AutoCameraWalkTime seconds,
            // so the zoom checks below may read bounds up to 0.2 s old.
            m_nCameraWalkCheckTime  += Time.deltaTime;
            if(m_nCameraWalkCheckTime >= AutoCameraWalkTime)
            {
                getViewPortRealRaidMinMax();

                m_nCameraWalkCheckTime  = 0.0f;
            }

            m_RealRaidTargetPos     = Vector3.zero;
            m_RealRaidTargetTr      = null;
            find_RealRaidCameraTargetUnit();
            // Without a target the camera holds still this frame.
            if(m_RealRaidTargetCon == null)
                return;

            m_RealRaidTargetPos     = m_RealRaidTargetCon.get_Pos();
            m_RealRaidTargetTr      = m_RealRaidTargetCon.get_transform;
            
            m_RealRaidTargetPos     += m_RealRaidCameraPos;
            
            // Zoom out while any unit lies within 10% of a screen edge; zoom in only while all lie
            // inside the 15%–85% band and the zoomed camera is still farther than minDis from the
            // target. Between the bands the zoom is left alone, so it does not flip every frame.
            // With no monster recorded the bounds stay at min 1 and max 0, so the first test fails
            // and the second passes, zooming in until minDis.
            if(m_minY <= 0.1f ||  m_maxY >= 0.9f || m_minX <= 0.1f || m_maxX >= 0.9f)
            {
                tempZoomPos += m_cameraTrans.forward * (-raidZoomSpeed) * Time.deltaTime;
            }
            else if(m_minY > 0.15f &&  m_maxY < 0.85f && m_minX > 0.15f && m_maxX < 0.85f && Vector3.Distance( (m_cameraTrans.position + tempZoomPos) ,m_RealRaidTargetTr.position) > minDis)
            {
                tempZoomPos += m_cameraTrans.forward * raidZoomSpeed * Time.deltaTime;                
            }

            m_RealRaidTargetPos     += tempZoomPos;
            // Covers 10% of the remaining gap per frame, e.g. a 100-unit gap becomes 90, then 81,
            // so the follow speed depends on frame rate.
            m_cameraTrans.position  = Vector3.Lerp(m_cameraTrans.position, m_RealRaidTargetPos, 0.1f);
            m_cameraTrans.rotation  = m_RealRaidCameraQuat;
        }
    }
    

    //-------------------------------------------------
    // 타운 / 길드전  카메라

    public void OnUpdate()
    {
        // Slerp runs from the current pose with t equal to total elapsed time, so the pose closes
        // in faster each frame and lands exactly on the base pose at one second, when t reaches 1
        // and the flag clears.
        if(m_bCameraMoveOriPos)
        {
            m_nCameraMoveOriTime    += Time.deltaTime;

            m_cameraTrans.localRotation = Quaternion.Slerp(m_cameraTrans.localRotation, DefineClass.Rotate180, m_nCameraMoveOriTime);
            m_cameraTrans.localPosition = Vector3.Slerp(m_cameraTrans.localPosition, Vector3.zero, m_nCameraMoveOriTime);

            if(m_nCameraMoveOriTime >= 1.0f)
            {
                m_bCameraMoveOriPos = false;
            }
        }
    }

    /// <summary>
    /// Recomputes bounds over heroes and monsters and returns the world point at the box centre;
    /// with fewer than two units in total the starting values stand, giving viewport centre (0.5,
    /// 0.5) at depth 5000.
    /// </summary>
    public Vector3 get_ViewPortCenterPos()
    {
        getViewPortMinMax();
        return m_centerPos;
    }

    /// <summary>
    /// Same as getViewPortMinMax but over monsters only, and it runs with as few as one monster.
    /// </summary>
    void getViewPortRealRaidMinMax()
    {
        // Starting values put min above and max below any on-screen value, so the first recorded
        // unit replaces them.
        m_minX = 1.0f;
        m_maxX = 0.0f;

        m_minY = 1.0f;
        m_maxY = 0.0f;

        m_minZ = 9999.0f;
        m_maxZ = 1.0f;

        // 카메라 시야에 있는 유닛들의 평균 중심좌표를 구한다.
        isDataNull  = false;
        
        // 남은 몬즈만 따라다님
        if(UnitManager.instance.monUnitList.Count >= 1 )
            getTeamViewportValue(UnitManager.instance.monUnitList);

        // Centre of the box; units spanning x 0.2 to 0.6 give 0.4.
        m_centerX = (m_minX + m_maxX) * 0.5f;
        m_centerY = (m_minY + m_maxY) * 0.5f;
        m_centerZ = (m_minZ + m_maxZ) * 0.5f;

        m_centerPos.x = m_centerX;
        m_centerPos.y = m_centerY;
        m_centerPos.z = m_centerZ;

        m_centerPos = m_camera.ViewportToWorldPoint(m_centerPos);
    }

    void getViewPortMinMax()
    {
        m_minX = 1.0f;
        m_maxX = 0.0f;

        m_minY = 1.0f;
        m_maxY = 0.0f;

        m_minZ = 9999.0f;
        m_maxZ = 1.0f;

        // 카메라 시야에 있는 유닛들의 평균 중심좌표를 구한다.
        isDataNull  = false;
        
        if(UnitManager.instance.heroUnitList.Count + UnitManager.instance.monUnitList.Count > 1 )
        {
            getTeamViewportValue(UnitManager.instance.heroUnitList);
            getTeamViewportValue(UnitManager.instance.monUnitList);
        }
            

        m_centerX = (m_minX + m_maxX) * 0.5f;
        m_centerY = (m_minY + m_maxY) * 0.5f;
        m_centerZ = (m_minZ + m_maxZ) * 0.5f;

        m_centerPos.x = m_centerX;
        m_centerPos.y = m_centerY;
        m_centerPos.z = m_centerZ;

        m_centerPos = m_camera.ViewportToWorldPoint(m_centerPos);
    }

    /// <summary>
    /// False until the first qualifying unit seeds the bounds; only callers reset it, so it carries
    /// over between the hero and monster lists and both merge into one box.
    /// </summary>
    bool isDataNull;
	/// <summary>
	/// Widens the shared bounds with each unit that is updating and is neither destroyed nor in
	/// spawn check, using its view position projected to the viewport.
	/// </summary>
	void getTeamViewportValue(List<ComponentController> _pList)
	{
	    for(int i=0; i < _pList.Count; i++)
        {
            if(!_pList[i].m_bUpdateOn) continue;

            if(_pList[i].get_AIState() == AIState.DESTROY)
                continue;

            // 소환 체크시 아래 체크를 하지 않는다.
            if(_pList[i].get_AIState() == AIState.SPAWNCheck)
                continue;

            Vector3 playerPos = m_camera.WorldToViewportPoint( _pList[i].get_ViewPortPos() );
            
            if(!isDataNull)
            {
                m_minX = playerPos.x;
                m_maxX = playerPos.x;

                m_minY = playerPos.y;
                m_maxY = playerPos.y;

                // Depth max keeps the caller's starting value of 1 and rises only when a unit is
                // farther.
                m_minZ = playerPos.z;

                isDataNull  = true;
            }
            
            // The else-if is enough because a seeded value is both min and max, so a later value
            // can extend only one side.
            if( m_minX > playerPos.x)
                m_minX = playerPos.x;
            else if( m_maxX < playerPos.x)
                m_maxX = playerPos.x;

            if(m_minY > playerPos.y)
                m_minY = playerPos.y;
            else if( m_maxY < playerPos.y)
                m_maxY = playerPos.y;

            if(m_minZ > playerPos.z)
                m_minZ = playerPos.z;
            else if( m_maxZ < playerPos.z)
                m_maxZ = playerPos.z;
        }
	}
}
