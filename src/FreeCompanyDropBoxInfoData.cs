/*
 * Describes a drop box by grade, either as a number of boxes or as a single box carrying one
 * GetItemData.
 */
using UnityEngine;

public class FreeCompanyDropBoxInfoData
{
    int m_nBoxGrade;
    int m_nBoxCount;
    GetItemData m_GetItemData;

    /// <summary>
    /// This form leaves getItemData null, while the item constructor and set_Data set the count to
    /// 1.
    /// </summary>
    public FreeCompanyDropBoxInfoData(int _gradeNum, int _count )
    {
        m_nBoxGrade     = _gradeNum;
        m_nBoxCount     = _count;
    }

    public FreeCompanyDropBoxInfoData( int _gradeNum, GetItemData _getItemData )
    {
        m_nBoxGrade = _gradeNum;
        m_nBoxCount = 1;
        m_GetItemData = _getItemData;
    }

    public int boxGrade { get { return m_nBoxGrade; } }

    public int boxCount { get { return m_nBoxCount; } }

    public GetItemData getItemData { get { return m_GetItemData; } }


    /// <summary>
    /// Refills an existing instance exactly as the item constructor would.
    /// </summary>
    public void set_Data( int _gradeNum, GetItemData _getItemData )
    {
        m_nBoxGrade = _gradeNum;
        m_nBoxCount = 1;
        m_GetItemData = _getItemData;
    }
}
