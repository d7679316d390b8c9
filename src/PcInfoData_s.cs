using UnityEngine;

/// <summary>
/// 타입에 따른 스탯 형식
/// </summary>
public enum IsMat
{
    Equip,//일반 장비
    Mat,//장비의 재료
};

#if false // one copy is built: Item_Icon.cs
/// <summary>
/// Item_IconObj is a struct, so the setters change only the copy they are called on; a copy taken
/// from a list or field must be written back.
/// </summary>
public struct Item_IconObj
{
    public GameObject icon;//아이디


    public ulong lID; //실제 정보
    public int iTableID; //실제 정보
    public int iOwnerTableID;
    public int iGrade;
    public int iGrow;

    public IsMat isMat;
    public void setID(ulong _id)
    {
        lID = _id;
    }

    public void setTableId(int _id)
    {
        iTableID = _id;
    }

    public void setOwnerTableId(int _id)
    {
        iOwnerTableID = _id;
    }

    public void setGrade(int _id)
    {
        iGrade = _id;
    }


    public void setGrow(int _id)
    {
        iGrow = _id;
    }
}
#endif
