/*
 * Holds an item with its start and drop positions and a fall time. The constructor sets all four
 * through the property setters, which stay public so callers can change them afterwards.
 */
using UnityEngine;

public class WaitFreeCompanyItemData{

    GetItemData m_ItemData;
    Vector3 m_vStartPos;
    Vector3 m_vDropPos;
    float m_fFallTime;

    public WaitFreeCompanyItemData(GetItemData _itemData, Vector3 _startPos, Vector3 _dropPos, float _fallTime)
    {
        itemData = _itemData;
        startPos = _startPos;
        dropPos = _dropPos;
        fallTime = _fallTime;
    }

    public GetItemData itemData
    {
        get { return m_ItemData; }
        set { m_ItemData = value; }
    }

    public Vector3 startPos
    {
        get { return m_vStartPos; }
        set { m_vStartPos = value; }
    }

    public Vector3 dropPos
    {
        get { return m_vDropPos; }
        set { m_vDropPos = value; }
    }

    public float fallTime
    {
        get { return m_fFallTime; }
        set { m_fFallTime = value; }
    }
}
