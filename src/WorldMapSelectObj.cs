/*
 * Places a selection marker over a stage icon and bobs its arrow up and down. set_SelectImg sets
 * colour, scale and particle sizes from the dungeon and stage type, then copies the icon's world
 * position once. Start caches the arrow's starting local position, and Update offsets it each
 * frame.
 */
using UnityEngine;

/// <summary>
/// 스테이지 선택시 셀렉트이미지 
/// 위아래로 움직이는 화살표 효과 
/// </summary>
public class WorldMapSelectObj : MonoBehaviour
{
    public tk2dSprite m_SelectArrowImg;
    public ParticleSize m_ParticleSizeCon;
    public ParticleSize m_ArrowEffectSize;

    float runTime = 0.0f;
    Vector3 startArrowPos;
    Vector3 ArrowMovePos;

    float moveLen = 15.0f;
    float moveSpeed = 2.0f;
    int dir = 1;

    Transform m_SelectArrowTrans;
    
    public void set_SelectImg(Transform _objTr, DungeonType _dungeonType, StageType _stageType)
    {
        if(_dungeonType == DungeonType.Normal)
        {
            m_ParticleSizeCon.SetColor(Color.white);
           
        }
        else if (_dungeonType == DungeonType.TribeDungeon)
        {
            m_ParticleSizeCon.SetColor(Color.white);
        }
        else
        {
            // Dungeon types other than Normal and Tribe get a red marker.
            m_ParticleSizeCon.SetColor(Color.red);
        }

        if (_stageType == StageType.Normal)
        {
            m_ParticleSizeCon.SetSize(1.0f);
            transform.localScale = Vector3.one * 0.7f;
            m_ArrowEffectSize.SetSize(0.7f);
        }
        else
        {
            transform.localScale = Vector3.one;
            m_ParticleSizeCon.SetSize(2.0f);
            m_ArrowEffectSize.SetSize(1.0f);
        }


        // The position is copied once, so the marker does not follow the icon if the icon moves
        // later.
        transform.position = _objTr.position;
    }


	void Start () 
    {
        m_SelectArrowTrans = m_SelectArrowImg.transform;
        startArrowPos = m_SelectArrowTrans.localPosition;
        ArrowMovePos = startArrowPos;
	}

	void Update () {
        runTime += Time.deltaTime * moveSpeed;

        // With moveSpeed 2, runTime reaches 1 after half a second, then resets while dir flips, so
        // one full up-and-down cycle takes one second.
        if (runTime >= 1.0f)
        {
            dir *= -1;
            runTime = 0f;
        }

        // 0 부터 시작하기때문에 최종 거리에서 위치를 뺸다.
        float vector = (dir == 1) ? runTime * moveLen : moveLen - runTime * moveLen;
        
        // When dir is 1 the offset rises from 0 to 15; when dir is -1 it falls from 15 back to 0.
        // For example, runTime 0.4 gives 6 on the way up and 9 on the way down.
        ArrowMovePos.y = startArrowPos.y + vector;

        m_SelectArrowTrans.localPosition = ArrowMovePos;
	}
}
