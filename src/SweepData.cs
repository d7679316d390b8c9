/*
 * Turns the server's result dictionary for one sweep battle into a reward list and the steps of a
 * random choice. The constructor takes experience as a parameter, reads gold, clear tokens and
 * alchemy powder, then appends rewards in a fixed order: gobell, the four material lists, alchemy
 * items, clear tokens, then powder. Alchemy rewards are not built from the dictionary but dequeued
 * from a queue the caller shares across battles, so battles must be constructed in the order that
 * queue was filled. Only addGold can change after construction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SweepData {
    private int m_nBattleNum;
    private int m_nExp;
    private int m_nGold;
    private int m_nClrTk;
    private int m_nAcmPwd;
    private List<GetItemData> m_GetItemDataList = new List<GetItemData>();
    private List<RandomChoiceData> m_RandomChoiceData = new List<RandomChoiceData>();

    public SweepData( int _battleNum, int _addExp, Dictionary<string, object> _data, Queue<GetItemData> _getAcmQue ) {
        //제물대 데이터
        m_nBattleNum = _battleNum;
        m_nExp = _addExp;
        // Gold stays in its own field and is not added to getItemDataList.
        m_nGold = JsonDecode.toInt( JsonKey.DrGo, _data );

        m_nClrTk = JsonDecode.toInt( JsonKey.ClrTk, _data );
        JsonDecode.CheckDecode( ref m_nAcmPwd, JsonKey.DrAcmPwd, _data );

        //골드대신 gobell
        if ( _data.ContainsKey( JsonKey.DrGoBell ) ) {
            int gobell = JsonDecode.toInt( JsonKey.DrGoBell, _data );
            // Gobell is listed only when positive; clear tokens and powder below are listed
            // whenever nonzero.
            if ( gobell > 0 )
                getItemDataList.Add( new GetItemData( MoneyType.GoBell, 0, gobell, -1 ) );
        }

        //재료류
        int nIDX        = 0;
        int nNum        = 0;
        // Each present key's dictionary maps item ID strings to counts, and every entry becomes
        // one reward of the mapped money type.
        Dictionary<string, MoneyType> _dicMaterial = new Dictionary<string, MoneyType>();
        _dicMaterial.Add( JsonKey.UpMtrLst, MoneyType.UpMtr );
        _dicMaterial.Add( JsonKey.PmtMtrLst, MoneyType.PmtMtr );
        _dicMaterial.Add( JsonKey.SoStn, MoneyType.SoStn );
        _dicMaterial.Add( JsonKey.EtcItLst, MoneyType.EtcIt );
        foreach ( KeyValuePair<string, MoneyType> item in _dicMaterial ) {
            if ( _data.ContainsKey( item.Key ) ) {

                Dictionary<string, object> _temp = JsonDecode.toDic( item.Key, _data );
                if(_temp != null)
                {
                    foreach ( KeyValuePair<string, object> data in JsonDecode.toDic( item.Key, _data ) ) {
                        nIDX  = Convert.ToInt32( data.Key );
                        nNum  = Convert.ToInt32( data.Value );
                        getItemDataList.Add( new GetItemData( item.Value, nIDX, nNum, -1 ) );
                    }
                }
            }
        }

        //연금(연금가루 + 연금장비)
        if ( _data.ContainsKey( JsonKey.Alchemys ) ) {
            // Only the length of this list is used: each entry takes the next prebuilt item from
            // the queue, and Dequeue throws if the queue runs out.
            List<object> _data2 = JsonDecode.toList( JsonKey.Alchemys, _data );
            for ( int i = 0; i < _data2.Count; i++ ) {
                GetItemData _alchemyData = _getAcmQue.Dequeue();
                m_GetItemDataList.Add( _alchemyData );
            }
        }

        //제물대 뽑기
        if ( clrTk != 0 )
            getItemDataList.Add( new GetItemData( MoneyType.ClrTk, 0, clrTk, -1 ) );
        if ( acmPwd != 0 )
            getItemDataList.Add( new GetItemData( MoneyType.AlchemyPowder, 0, acmPwd, -1 ) );

        //랜덤뽑기
        if ( _data.ContainsKey( JsonKey.RdChoCnt ) ) {
            // nCount selects which step sequence is built below and bResult decides the outcome of
            // its last step. The reward comes from the first key found in the order checked below.
            int nCount      = JsonDecode.toInt( JsonKey.RdChoCnt, _data );
            bool bResult    = JsonDecode.toBool( JsonKey.RdChoSuccess, _data );
            Dictionary<string, object> _dicResult = JsonDecode.toDic( JsonKey.RdCho, _data );

            // Stays null when none of the keys below is present, and the steps are still added
            // with that null.
            GetItemData _getItemData = null;
            if ( _dicResult.ContainsKey( JsonKey.DrGo ) ) {          //골드
                int nGetGold = JsonDecode.toInt( JsonKey.DrGo, _dicResult );
                _getItemData = new GetItemData( MoneyType.Gold, 0, nGetGold, -1 );
            }
            else if ( _dicResult.ContainsKey( JsonKey.ClrTk ) ) {    //클리어 토큰
                int nGetClr = JsonDecode.toInt( JsonKey.ClrTk, _dicResult );
                _getItemData = new GetItemData( MoneyType.ClrTk, 0, nGetClr, -1 );
            }
            else if ( _dicResult.ContainsKey( JsonKey.DrGoBell ) ) { //합격 토큰
                int nGetGoBell = JsonDecode.toInt( JsonKey.DrGoBell, _dicResult );
                _getItemData = new GetItemData( MoneyType.GoBell, 0, nGetGoBell, -1 );
            }
            else if ( _dicResult.ContainsKey( JsonKey.DrAcmPwd ) ) { //연금 가루
                int nGetAchPwd = JsonDecode.toInt( JsonKey.DrAcmPwd, _dicResult );
                _getItemData = new GetItemData( MoneyType.AlchemyPowder, 0, nGetAchPwd, -1 );
            }
            else if ( _dicResult.ContainsKey( JsonKey.PmtMtrLst ) ) { //승급재료
                    // Every entry is read, but only the last one enumerated is kept as the reward.
                    Dictionary<string, object> _data2 = JsonDecode.toDic( JsonKey.PmtMtrLst, _dicResult );
                    foreach ( KeyValuePair<string, object> data in _data2 ) {
                        nIDX = Convert.ToInt32( data.Key );
                        nNum = Convert.ToInt32( data.Value );
                        _getItemData = new GetItemData( MoneyType.PmtMtr, nIDX, nNum, -1 );
                    }
            }
            else if ( _dicResult.ContainsKey( JsonKey.UpMtrLst ) ) { //강화재료
                    Dictionary<string, object> _data2 = JsonDecode.toDic( JsonKey.UpMtrLst, _dicResult );
                    foreach ( KeyValuePair<string, object> data in _data2 ) {
                        nIDX = Convert.ToInt32( data.Key );
                        nNum = Convert.ToInt32( data.Value );
                        _getItemData = new GetItemData( MoneyType.UpMtr, nIDX, nNum, -1 );
                    }
            }
            else if ( _dicResult.ContainsKey( JsonKey.SoStn ) ) {
                Dictionary<string, object> _data2 = JsonDecode.toDic ( JsonKey.SoStn, _dicResult );
                foreach ( KeyValuePair<string, object> data in _data2 ) {
                    nIDX = Convert.ToInt32( data.Key );
                    nNum = Convert.ToInt32( data.Value );
                    _getItemData = new GetItemData ( MoneyType.SoStn, nIDX, nNum, -1 );
                }
            }
            else if ( _dicResult.ContainsKey( JsonKey.Alchemys ) ) { //연금
                // On success, nCount - 1 items are dropped from the shared queue, e.g. three for
                // nCount 4. The shown reward comes from the dictionary list instead, with the ID
                // at index 0 and the count at index 1.
                if ( bResult ) {        //3번 째 것이 성공이라면 큐에 3개을 비워줌
                    for ( int i = 0; i < (nCount - 1); i++ ) {
                        _getAcmQue.Dequeue();
                    }
                }
                //연금의 경우 덱에 담겨져있던 값을 보여준다
                List<object> _alchemyData2 = (List<object>)_dicResult[JsonKey.Alchemys];
                _getItemData = new GetItemData( MoneyType.Alchemy, Convert.ToInt32( _alchemyData2[0] ), Convert.ToInt32( _alchemyData2[1] ), -1 );
            }


            // Each step records a state, the reward and a stage number. nCount 2 gives stage 2 as
            // success or fail, plus a stop at 4 on success. nCount 4 puts a success at 2 first,
            // then success or fail at 4, plus a stop at 8 on success. nCount 8 gives successes at
            // 2 and 4, then success or fail at 8, with no stop. Any other count adds no steps.
            if ( nCount == 2 ) {
                m_RandomChoiceData.Add( new RandomChoiceData( bResult == true ? RandomChoiceState.Success : RandomChoiceState.Fail, _getItemData, 2 ) );
                if ( bResult == true )
                    m_RandomChoiceData.Add( new RandomChoiceData( RandomChoiceState.Stop, _getItemData, 4 ) );
            }
            else if ( nCount == 4 ) {
                m_RandomChoiceData.Add( new RandomChoiceData( RandomChoiceState.Success, _getItemData, 2 ) );
                m_RandomChoiceData.Add( new RandomChoiceData( bResult == true ? RandomChoiceState.Success : RandomChoiceState.Fail, _getItemData, 4 ) );
                if ( bResult == true )
                    m_RandomChoiceData.Add( new RandomChoiceData( RandomChoiceState.Stop, _getItemData, 8 ) );
            }
            else if ( nCount == 8 ) {
                for ( int i = 0; i < 2; i++ ) {
                    // Mathf.Pow(2, i + 1) yields stages 2 and 4 for i = 0 and 1.
                    m_RandomChoiceData.Add( new RandomChoiceData( RandomChoiceState.Success, _getItemData, (int)Mathf.Pow( 2, i + 1 ) ) );
                }
                m_RandomChoiceData.Add( new RandomChoiceData( bResult == true ? RandomChoiceState.Success : RandomChoiceState.Fail, _getItemData, 8 ) );
            }
        }
    }

    public int battleNum {
        get { return m_nBattleNum; }
    }

    public int addExp {
        get { return m_nExp; }
    }

    public int addGold {
        get { return m_nGold; }
        // The only setter in the class, so gold can be adjusted after construction.
        set { m_nGold = value; }
    }

    public int clrTk {
        get { return m_nClrTk; }
    }

    public int acmPwd {
        get { return m_nAcmPwd; }
    }

    public List<GetItemData> getItemDataList {
        get { return m_GetItemDataList; }
    }

    public List<RandomChoiceData> randomChoiceData {
        get { return m_RandomChoiceData; }
    }
}
