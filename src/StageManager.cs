using UnityEngine;
using System.Collections;
using System.Collections.Generic;

#if false // one copy is built: CompareClass.cs
/// <summary>
/// Sorts by delayTime ascending; List.Sort is unstable, so waves with equal delays may end up in
/// any order.
/// </summary>
public class WaveMonDataDelayCompare : IComparer<WaveMonData>
{
    public int Compare( WaveMonData _t1, WaveMonData _t2 )
    {
        return _t1.delayTime.CompareTo( _t2.delayTime );
    }
}
#endif

public class StageManager
{
    #region WaveMon관리
    bool m_bCounterAttackBoss = false;
    int m_nEndRound = 0;
    int m_nTotalMonCount = 0;
    Dictionary<BattleRound, List<WaveMonData>> waveMonList = new Dictionary<BattleRound, List<WaveMonData>>(); //미션 모드에 해당하는 몬스터 데이터 관리

    int m_nSelectStageNum = 1;
    List<WaveMonData> m_WaveTimeDataList = new List<WaveMonData>();
    public List<WaveMonData> waveTimeList { get { return m_WaveTimeDataList; } }
    public bool bCounterAttackBoss { get { return m_bCounterAttackBoss; } }
    public int endRound { get { return m_nEndRound; } }
    public List<WaveMonData> get_WaveList( BattleRound _round ){ return waveMonList[_round]; }
    public int totalMonCount { get { return m_nTotalMonCount; } }

    /// <summary>
    /// Only Round1 to Round3 are created; data naming any other round throws KeyNotFoundException
    /// on Add.
    /// </summary>
    void InitData()
    {
        waveTimeList.Clear();
        m_nTotalMonCount = 0;
        m_bCounterAttackBoss = false;
        m_nEndRound = 0;
        waveMonList.Clear();
        // get_WaveList indexes directly, so a round without a list would throw instead of
        // returning empty.
        waveMonList[BattleRound.Round1] = new List<WaveMonData>();
        waveMonList[BattleRound.Round2] = new List<WaveMonData>();
        waveMonList[BattleRound.Round3] = new List<WaveMonData>();
    }

    #region view
    static StageManager stageManager = null;
    public static StageManager instance
    {
        get
        {
            if( stageManager == null )
            {
                StageManager sc = new StageManager();
                stageManager = sc;
            }
            return stageManager;
        }
    }

    public void load_StageData( List<object> data )
    {
        InitData();
        for( int i = 0; i < data.Count; ++i )
        {
            WaveMonData waveData = new WaveMonData( (Dictionary<string, object>)data[i] );
            waveMonList[(BattleRound)waveData.round].Add( waveData );
            // endRound is the highest round number seen; for rounds 1, 3, 2 it becomes 3.
            if( m_nEndRound < waveData.round )
                m_nEndRound = waveData.round;
            // After the first CTBoss is found, the table lookup is skipped for the remaining
            // entries.
            if( waveData != null && !bCounterAttackBoss )
            {
                UnitTableData tbData = TableDataManager.instance.get_UnitTable( waveData.tableID );
                if( tbData != null )
                {
                    if( tbData.monGroupType == MonGroupType.CTBoss )
                    {
                        m_bCounterAttackBoss = true;
                    }
                }
            }
        }
    }
    #endregion
    #endregion
    
    #region 미션 대기열관리
    public List<WaveMonData> get_waveTimeList( BattleRound _round )
    {
        // The shared list is cleared and returned, so a list returned earlier is overwritten by
        // the next call.
        waveTimeList.Clear();
        List<WaveMonData> tmp = get_WaveList( _round );
        for( int i = 0; i < tmp.Count; ++i )
        {
            // Entries with a delay of zero or less are left out of the timed queue.
            if( tmp[i].delayTime > 0f )
                waveTimeList.Add( tmp[i] );
        }
        waveTimeList.Sort( new WaveMonDataDelayCompare() );
        return waveTimeList;
    }

    public void load_WaveStageData( List<object> data )
    {
        InitData();
        for( int i = 0; i < data.Count; ++i )
        {
            WaveMonData waveData = new WaveMonData( (Dictionary<string, object>)data[i] );
            waveTimeList.Add( waveData );
        }
        waveTimeList.Sort( new WaveMonDataDelayCompare() );
        // The total counts every loaded entry; waveMonList stays empty in this mode.
        m_nTotalMonCount = waveTimeList.Count;
    }

	public void load_BossStageData(Dictionary<string, object> _pData) {
		InitData();
		waveMonList[BattleRound.Round1].Add(new WaveMonData(1, _pData));
	}
    
    public int stageNum { get { return m_nSelectStageNum; } }
    #endregion

    #region 보스 월드레이드
    public void SetServerWorldBossWaveInfo() 
    {
        InitData();
        waveMonList[BattleRound.Round1].Add(new WaveMonData(1, ServerWorldBossManager.instance.WorldBossInfo));
    }
    #endregion
}
