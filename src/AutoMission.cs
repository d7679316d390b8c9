/*
 * Answers whether a daily mission has reached its goal count, through a lazily created singleton
 * that survives scene loads; the overloads turn an enum into an index, look up the daily mission
 * data and compare its progress with the table goal.
 */
using UnityEngine;

public class AutoMission : MonoBehaviour
{
    public static AutoMission    m_instance = null;
    public static AutoMission instance
    {
        get
        {
            if(m_instance == null)
            {
                GameObject obj = new GameObject("AutoMission");
                
                m_instance = obj.AddComponent<AutoMission>();
                
                DontDestroyOnLoad(obj);
            }
            return m_instance;
        }
    }

    public bool CheckMission(AutoMsnLst _MsnIdx)
    {
        return CheckMission((int)_MsnIdx);
    }
    
    public bool CheckMission(int _MsnIdx)
    {
        return CheckMission( MissionManager.instance.getDialyMissionData(MissionType.Daily,_MsnIdx) );
    }

    /// <summary>
    /// Missing mission data counts as done; otherwise, e.g. Count 3 with GlCount 5, it returns
    /// false until Count reaches 5.
    /// </summary>
    public bool CheckMission(MissionData _msnData)
    {
        if(_msnData == null)
            return true;
        
        AutoMsnLst _msnLi = (AutoMsnLst)_msnData.idx;

        if (_msnData.Count < _msnData.table.GlCount)
            return false;
        
        return true;
    }
}
