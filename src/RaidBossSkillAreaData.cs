/*
 * Read-only record of a raid boss skill's target: a raid index, a position and the targeted unit
 * controller, all set once in the constructor.
 */
using UnityEngine;

public class RaidBossSkillAreaData
{
    int m_TargetRaidIndex;

    Vector3 m_TargetPos;

    ComponentController m_TargetCon;

    public RaidBossSkillAreaData(int _raidIndex, Vector3 _targetPos, ComponentController _targetCon)
    {
        m_TargetRaidIndex = _raidIndex;
        m_TargetPos       = _targetPos;
        m_TargetCon = _targetCon;
    }

    public int targetRaidIndex
    {
        get { return m_TargetRaidIndex; }
    }
    public Vector3 targetPos
    {
        get { return m_TargetPos; }
    }

    public ComponentController targetCon
    {
        get { return m_TargetCon; }
    }
    

}
