/*
 * Defines data holders filled from table rows or network packets, plus Unity components and an
 * asset that only hold scene references and position arrays. LevelPackageTableData and
 * MissionCodeTable each take a List<object> row and read it strictly by position, converting each
 * cell with System.Convert. LobbyUnitData is filled by OutPutData from a NETPACKET in a fixed read
 * order, and it derives an asset index and a level from what it holds. MapInfo is the only
 * component with behaviour: on Awake it hands itself to CastleManager and, in low mode, removes
 * its effect object and fog.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
#region [ Level Package Buy Reward Table Data ]
public class LevelPackageTableData
{
    private int m_nBuyItIdx;

    private int m_nMinOpenUserLv;
    private int m_nMaxOpenUserLv;

    private List<GetItemData> m_GetItemList = new List<GetItemData>();

    private int m_nVmCh;
    private int m_nOrderNum;
    private int m_nIconNum;

    private DateTime m_tStartTime;
    private DateTime m_tEndTime;

    private string m_sTitleText;
    private string m_sBackImgURL;

    /// <summary>
    /// Reads the row in a fixed order: three ints, then five (money type, set index, count)
    /// triples, then VmCh. After that comes an optional tail of order number, icon number, start
    /// time, end time, title and background image URL. The required part is 19 cells, and a longer
    /// row must carry all six tail cells, 25 in total.
    /// </summary>
    public LevelPackageTableData(List<object> _values)
    {
        int _index = 0;
        this.m_nBuyItIdx = System.Convert.ToInt32(_values[_index++]);
        this.m_nMinOpenUserLv = System.Convert.ToInt32(_values[_index++]);
        this.m_nMaxOpenUserLv = System.Convert.ToInt32(_values[_index++]);

        this.getItemList.Clear();
        {
            MoneyType _moneyType;
            int _setIdx;
            int _Num;
            for (int i = 0; i < 5; ++i)
            {
                _moneyType = (MoneyType)System.Convert.ToInt32(_values[_index++]);
                _setIdx = System.Convert.ToInt32(_values[_index++]);
                _Num = System.Convert.ToInt32(_values[_index++]);
                // All three cells of a slot are read even when the slot is skipped, so the index
                // always reaches 18 after the loop. Slots with a money type of 0 or less are
                // dropped; for example, types 4, 0, 0, 2, 0 yield two items in slot order.
                if ((int)_moneyType > 0)
                {
                    this.getItemList.Add(new GetItemData(_moneyType, _setIdx, _Num, -1));
                }
            }
        }

        this.m_nVmCh = System.Convert.ToInt32(_values[_index++]);

        // Without a tail, orderNum and iconNum stay 0, both times stay default(DateTime), which
        // equals DateTime.MinValue, and the two strings stay null.
        if (_values.Count > _index)
        {
            this.m_nOrderNum = System.Convert.ToInt32(_values[_index++]);
            this.m_nIconNum = System.Convert.ToInt32(_values[_index++]);

            string _sStartTimeString = System.Convert.ToString(_values[_index++]);
            string _sEndTimeString = System.Convert.ToString(_values[_index++]);

            this.m_tStartTime = (string.IsNullOrEmpty(_sStartTimeString) || _sStartTimeString == TextData.ZeroText) ? DateTime.MinValue : this.m_tStartTime = DateTime.ParseExact(_sStartTimeString, TimeManager.instance.m_sPackageTimeParser, null);
            // An empty string or TextData.ZeroText gives DateTime.MinValue, as for the start time.
            // Any other string must match TimeManager's package format exactly, otherwise
            // ParseExact throws FormatException.
            this.m_tEndTime = (string.IsNullOrEmpty(_sEndTimeString) || _sEndTimeString == TextData.ZeroText) ? DateTime.MinValue : DateTime.ParseExact(_sEndTimeString, TimeManager.instance.m_sPackageTimeParser, null);
            this.m_sTitleText = System.Convert.ToString(_values[_index++]);
            this.m_sBackImgURL = System.Convert.ToString(_values[_index++]);
        }
    }

    #region [ Property ]
    public int buyItIdx { get { return m_nBuyItIdx; } }
    public int minOpenUserLv { get { return m_nMinOpenUserLv; } }
    public int maxOpenUserLv { get { return m_nMaxOpenUserLv; } }

    public List<GetItemData> getItemList { get { return m_GetItemList; } }

    public int VmCh { get { return m_nVmCh; } }
    public int orderNum { get { return m_nOrderNum; } }
    public int iconNum { get { return m_nIconNum; } }

    public DateTime startTime { get { return m_tStartTime; } }
    public DateTime endTime { get { return m_tEndTime; } }

    public string titleText { get { return m_sTitleText; } }
    public string backImgUrl { get { return m_sBackImgURL; } }
    #endregion
}
#endregion

#region [ - class LobbyUnitData ]
public class LobbyUnitData
{
    public long UserID;
    public string NickName = string.Empty;
    public byte MonIdx;
    public byte EvIdx;
    public byte SkinIdx;
    public byte m_nplayerLv;
    public Vector3 startPos = Vector3.zero;
    public Vector3 endPos = Vector3.zero;
    public LobbyUnitData(long _userID)
    {
        UserID = _userID;
    }

    public int AssetIdx
    {
        // Packs the monster and skin indices into one number; for example, MonIdx 12 with SkinIdx
        // 3 gives 123. The byte operands are promoted to int, and the result is unique per pair
        // only while SkinIdx is below 10.
        get { return MonIdx * 10 + SkinIdx; }
    }

    public int playerLv
    {
        get
        {
            if (UserID == UserMain.instance.UserID)
            {
                return UserMain.instance.playerLv; // 자기자신은 서버 리스트의 레벨보다 클라 레벨에 의존한다.
            }
            // For every other unit, the level is the byte last read by OutPutData, widened to int.
            return m_nplayerLv;
        }
    }

    /// <summary>
    /// The read order MonIdx, EvIdx, SkinIdx, m_nplayerLv, NickName, then start and end positions
    /// as three floats each, must match the packet layout. UserID is not read here; it comes from
    /// the constructor.
    /// </summary>
    public void OutPutData(NETPACKET _net)
    {
        _net.OutPutVariable(ref MonIdx);
        _net.OutPutVariable(ref EvIdx);
        _net.OutPutVariable(ref SkinIdx);
        _net.OutPutVariable(ref m_nplayerLv);
        _net.OutPutVariable(ref NickName);

        Vector3 tmpStartPos = Vector3.zero;

        _net.OutPutVariable(ref tmpStartPos.x);
        _net.OutPutVariable(ref tmpStartPos.y);
        _net.OutPutVariable(ref tmpStartPos.z);

        Vector3 tmpEndPos = Vector3.zero;

        _net.OutPutVariable(ref tmpEndPos.x);
        _net.OutPutVariable(ref tmpEndPos.y);
        _net.OutPutVariable(ref tmpEndPos.z);

        // Both positions are replaced only when the end position changes. A packet repeating the
        // same end keeps the current startPos even if its start differs, and because Vector3 == is
        // approximate, tiny changes to the end also count as unchanged.
        if (tmpEndPos != endPos)
        {
            startPos = tmpStartPos;
            endPos = tmpEndPos;
        }
    }

}
#endregion

#region [ map / ground ]
public class DungeonMapPosData : MonoBehaviour
{
    public Transform[] DungeonObjPos;   // DailyDungeon

    //이펙트 참조 정리용
    public GameObject[] DungeonEffectObjs;
}

public class GuildBattleMapInfo : MonoBehaviour
{
    public Transform m_EnemyCameraTr;
    public Transform m_MyCameraTr;
}

public class MapInfo : MonoBehaviour
{
    public Animation m_MapCameraAnimation;
    public Transform[] m_CameraTr;
    public GameObject m_BlockObj;
    public GameObject m_MapEffectObj;
    public MapPosData m_posData;
    public Transform m_raidBossTrans;

    public MeshCollider[] m_roundCollider;

    /// <summary>
    /// The registration with CastleManager runs even when Main.instance is null. The low-mode
    /// removal only runs when Main exists and isLowModeOption is set.
    /// </summary>
    void Awake()
    {
        CastleManager.instance.LoadCompleteMap(this);
        if(Main.instance != null)
        {
            if (Main.instance.isLowModeOption)
            {
                Destroy(m_MapEffectObj);
                // Destroy takes effect at the end of the frame, so clearing the field lets code
                // later in the same frame see null at once.
                m_MapEffectObj = null;
                RenderSettings.fog = false;
            }
        }
    }
}

/// <summary>
/// These array sizes are only defaults for a newly created asset. Values saved in the asset replace
/// them on load.
/// </summary>
public class MapPosData : ScriptableObject
{
    public string mapName;
    public Vector3[] StartPos = new Vector3[10];
    public Vector3[] Battle1Pos = new Vector3[10];
    public Vector3[] Battle2Pos = new Vector3[5];
    public Vector3[] Battle3Pos = new Vector3[5];
    public Vector3[] EnemyBattle1Pos = new Vector3[2];
    public Vector3[] EnemyBattle2Pos = new Vector3[2];
    public Vector3[] EnemyBattle3Pos = new Vector3[2];
    public Vector3[] EnemyBattlePivot = new Vector3[3];
    public Quaternion[] EnemyBattleRot = new Quaternion[3];

    public Vector3[] EnemyBattle1TimePos = new Vector3[25];
    public Vector3[] EnemyBattle2TimePos = new Vector3[25];
    public Vector3[] EnemyBattle3TimePos = new Vector3[25];
}

public class MapTrapInfo : MonoBehaviour
{
    public TrapData[] m_TrapData;
}

public class ThreeOnThreePosData : MonoBehaviour
{
    public Transform[] myTeamPos;
    public Transform[] enemyTeamPos;
}

public class TrapData : MonoBehaviour
{
    public int m_nRound;
    public Transform m_TrapPosTr;
    public Collider m_ColliderSize;
    public string m_EffectName;
    public string m_ReadyEffectName;
    public int m_SkillIndex;
    public float m_fStartTime;
    public float m_fLoopTime;
    public SkillShape m_SkillShape;
}
#endregion

#region [ Mission Code Table ]
public class MissionCodeTable
{
    #region [ fields ]
    private int m_nMsnCodeIdx;
    private string m_sText;
    private int m_nReplaceIndex;
    #endregion

    #region [ constructor ]
    public MissionCodeTable(List<object> values)
    {
        int index = 0;
        this.m_nMsnCodeIdx = Convert.ToInt32(values[index++]);
        this.m_sText = Convert.ToString(values[index++]);

        // The replace index is computed once from the text and cached. Neither field has a setter,
        // so text and replaceIndex always stay in step.
        this.m_nReplaceIndex = TextData.getMissionReplaceIDX(m_sText);
    }
    #endregion

    #region [ property ]
    public int idx { get { return m_nMsnCodeIdx; } }
    public int replaceIndex { get { return m_nReplaceIndex; } }
    public string text { get { return m_sText; } }
    #endregion
}
#endregion
