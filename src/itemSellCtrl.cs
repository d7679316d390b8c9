using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;
/// <summary>
/// 아이템 판매시 보내는 콜백
/// </summary>
/// <param name="_tableID">테이블 아이디</param>
/// <param name="_type">화폐타입</param>
/// <param name="_haveCount">보유수량</param>
public delegate void ItemSellRecieveDel(int _tableID, MoneyType _type, int _haveCount);

public class itemSellCtrl : BaseCtrl
{
    //메인 ctrl
    public override bool Init()
    {
        // A false result from the base setup is passed on, so callers do not use a half-set-up
        // control.
        if (false == base.Init())
            return false;
        return true;
    }

    public override void OnEventEnd(object _handle)
    {       
        base.OnEventEnd(_handle);
    }

    /// <summary>
    /// Resetting adds nothing beyond the base class reset.
    /// </summary>
    protected override void onUiReset()
    {
       
        base.onUiReset();
    }
}
