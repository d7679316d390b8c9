/*
 * Carries one item waiting to be shown, with its grade, start and drop positions and a fall time.
 * It has the same fields as WaitFreeCompanyItemData plus the grade number.
 */
using UnityEngine;

public class FreeCompanyWaitItemData {

    GetItemData m_ItemData;
    int m_nGradeNum;
    Vector3 m_vStartPos;
    Vector3 m_vDropPos;
    float m_fFallTime;

    /// <summary>
    /// Assigns through the public setters, which store straight into the backing fields, so every
    /// value can still be changed after construction.
    /// </summary>
    public FreeCompanyWaitItemData( int _gradeNum, GetItemData _itemData, Vector3 _startPos, Vector3 _dropPos, float _fallTime )
    {
        gradeNum = _gradeNum;
        itemData = _itemData;
        startPos = _startPos;
        dropPos = _dropPos;
        fallTime = _fallTime;
    }

    public int gradeNum {
        get { return m_nGradeNum; }
        set { m_nGradeNum = value; }
    }

    public GetItemData itemData {
        get { return m_ItemData; }
        set { m_ItemData = value; }
    }

    public Vector3 startPos {
        get { return m_vStartPos; }
        set { m_vStartPos = value; }
    }

    public Vector3 dropPos {
        get { return m_vDropPos; }
        set { m_vDropPos = value; }
    }

    public float fallTime {
        get { return m_fFallTime; }
        set { m_fFallTime = value; }
    }
}
