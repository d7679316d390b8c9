/*
 * Builds a shop event from either a keyed dictionary or a positional list, filling in the shop
 * type, item type, index, count, remaining count, and start and end times. Either path marks the
 * event as running and then rechecks its state, and a remaining count of zero closes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopEventData : GSEventData 
{
    public ShopType nShopType;
    public int      ItTp;
    public int      ItIdx;
    public int      ItNum;
    public int      remainCnt;
    

	public ShopEventData( KEventType _type ) : base( _type )
    {
    }

    public override void InitEventData( Dictionary< string, object > _values, EventTitleData _titleData )
    {
        nIDX = JsonDecode.toInt( JsonKey.EvIdx, _values );
        nTitleCode = JsonDecode.toInt( JsonKey.EvTitCd, _values );

        nShopType = (ShopType)JsonDecode.toInt( JsonKey.ShopTp, _values );
        ItTp = JsonDecode.toInt( JsonKey.ItTp, _values );
        ItIdx = JsonDecode.toInt( JsonKey.ItIdx, _values );
        ItNum = JsonDecode.toInt( JsonKey.ItNum, _values );
        remainCnt = JsonDecode.toInt( JsonKey.remainCnt, _values );

        StartTime = TimeManager.instance.ParseExact( JsonDecode.toString( JsonKey.Event_Stime, _values ) );
        EndTime = TimeManager.instance.ParseExact( JsonDecode.toString( JsonKey.Event_Etime, _values ) );

        // Title, text and URL are copied only when title data is given; otherwise they keep their
        // earlier values.
        if( _titleData != null )
        {
            Title = _titleData.title;
            Text = _titleData.text;
            URL = _titleData.URL;
        }
        // Run is set before updateEventState so that the checks there can then move the event to
        // another state.
        m_ComSta = KEventComSta.Run;

        //기간체크
        updateEventState();
    }

    public override void InitEventData( List<object> _values, EventTitleData _titleData )
    {
        // The list must hold nine entries in the same order the dictionary path reads its keys:
        // index, title code, shop type, item type, item index, item count, remaining count, start
        // time, end time.
        int iArrayIndex = 0;
        
        nIDX = System.Convert.ToInt32( _values[iArrayIndex++] );
        nTitleCode = System.Convert.ToInt32( _values[iArrayIndex++] );

        nShopType = (ShopType)System.Convert.ToInt32( _values[iArrayIndex++] );
        ItTp = System.Convert.ToInt32( _values[iArrayIndex++] );
        ItIdx = System.Convert.ToInt32( _values[iArrayIndex++] );
        ItNum = System.Convert.ToInt32( _values[iArrayIndex++] );
        remainCnt = System.Convert.ToInt32( _values[iArrayIndex++] );

        StartTime = TimeManager.instance.ParseExact( System.Convert.ToString( _values[iArrayIndex++] ) );
        EndTime = TimeManager.instance.ParseExact( System.Convert.ToString( _values[iArrayIndex++] ) );

        if( _titleData != null )
        {
            Title = _titleData.title;
            Text = _titleData.text;
            URL = _titleData.URL;
        }
        m_ComSta = KEventComSta.Run;

        //기간체크
        updateEventState();
    }

    public override void updateEventState()
    {
        base.updateEventState();

        // Only a remaining count of exactly zero closes the event, and this overrides whatever the
        // base check decided.
        if (remainCnt == 0)
        {
            m_ComSta = KEventComSta.Closed;
        }
    }
}
