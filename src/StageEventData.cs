/*
 * Rebuilds the stage's gold and experience bonuses from a server dictionary. set_StageEventData
 * first resets everything through init. It then reads a BufLst of type-to-percent entries and a
 * BufEvtLst of type-to-flag entries, so any key missing from the input leaves its default of zero
 * or false.
 */
using UnityEngine;
using System.Collections.Generic;

// 스테이지 이벤트 
public class StageEventData
{
    public int  AddGoldPer;
    public int  AddExpPer;

    public bool bAddGoldEvent;      // 금전 받는 이벤트
    public bool bAddExpEvent;       // 경험치 받는 이벤트

    public StageEventData()
    {
        init();
    }

	public void init()
    {
        AddGoldPer = 0;
        AddExpPer = 0;
        bAddGoldEvent = false;
        bAddExpEvent = false;
    }

    public void set_StageEventData( Dictionary<string, object> _pData)
    {
        // Resetting first stops bonuses from an earlier call from surviving when the new data
        // omits them.
        init();

        if( _pData.ContainsKey( JsonKey.BufLst ) )
        {
            Dictionary<string, object> _pBufLst = JsonDecode.toDic( JsonKey.BufLst, _pData );

            Dictionary<string, object>.Enumerator e_pBufLst = _pBufLst.GetEnumerator();

            while( e_pBufLst.MoveNext() )
            {
                // Keys are numeric strings parsed as StageEventType values, and types other than
                // gold and exp are ignored.
                int iType = System.Convert.ToInt32( e_pBufLst.Current.Key );
                int iPer = System.Convert.ToInt32( e_pBufLst.Current.Value );

                switch( (StageEventType)iType )
                {
                    case StageEventType.StageGold:
                        // The incoming value is scaled by 100 and truncated, so 1550 becomes 15
                        // and 99 becomes 0.
                        AddGoldPer = ( int )( iPer / 100f );
                        break;
                    case StageEventType.StageExp:
                        AddExpPer = ( int )( iPer / 100f );
                        break;
                }
            }
        }

        if( _pData.ContainsKey( JsonKey.BufEvtLst ) )
        {
            Dictionary<string, object> _pBufEvtLst = JsonDecode.toDic( JsonKey.BufEvtLst, _pData );

            Dictionary<string, object>.Enumerator e_pBufEvtLst = _pBufEvtLst.GetEnumerator();

            while( e_pBufEvtLst.MoveNext() )
            {
                int iType     = System.Convert.ToInt32( e_pBufEvtLst.Current.Key );
                // Only a value of exactly 1 turns the flag on; 0, 2 or any other value sets it
                // false.
                bool bFlag = System.Convert.ToInt32( e_pBufEvtLst.Current.Value ) == 1 ;

                switch( (StageEventType)iType )
                {
                    case StageEventType.StageGold:
                        bAddGoldEvent = bFlag;
                        break;
                    case StageEventType.StageExp:
                        bAddExpEvent = bFlag;
                        break;
                }
            }
        }
    }
}
