/*
 * Holds the client-side state for a challenge tower mode. Server payloads are parsed into stage
 * entries keyed by list index, a set of bought shop slots and a party map. ChallengeTowerData or
 * ChallengeTowerResetData has to fill the stage dictionary before any selected-index lookup. A
 * battle runs in this order: SelectListIndex is set, EndBattle sends the result, and
 * ReceiveChlTwCombatEnd records the win, currencies and reward, then opens the result menu.
 * Counters are kept in ObscuredInt fields but exposed as plain ints.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// One entry of the tower stage list, taken from a positional array of list index, stage number and
/// result.
/// </summary>
public class ChallengeTowerStgData
{
    ObscuredInt listIndex;
    ObscuredInt stageNo;
    ObscuredInt stageResult;
    /// <summary>
    /// Fields are read by a running position, so the server's field order must match. A list with
    /// fewer than three items throws ArgumentOutOfRangeException.
    /// </summary>
    public ChallengeTowerStgData(List<object> _data)
    {
        int i = 0;
        //ChallengeTowerListIdx
        listIndex = Convert.ToInt32(_data[i++]);
        //ChallengeTowerStgNo
        stageNo = Convert.ToInt32(_data[i++]);
        //ChallengeTowerStgRs
        stageResult = Convert.ToInt32(_data[i++]);
    }

    public int ListIndex
    {
        get { return listIndex; }
    }
    public int StageNo
    {
        get { return stageNo; }
    }
    public int StageResult
    {
        get { return stageResult; }
        // Settable so a win can be recorded locally without reloading the list, as
        // ReceiveChlTwCombatEnd does.
        set { stageResult = value; }
    }
}
/// <summary>
/// Purchase record read from a two-item positional list: a slot number, then a date string parsed
/// by TimeManager.ParseExact.
/// </summary>
public class ChallengeTowerShopBuyItem
{
    ObscuredInt shopSlotNum;
    DateTime shopItemBuyDate;
    public ChallengeTowerShopBuyItem(List<object> _data)
    {
        int i = 0;
        //ChallengeTowerShopBuySlotNum
        shopSlotNum = Convert.ToInt32(_data[i++]);
        //ChallengeTowerShopBuyDate
        shopItemBuyDate = TimeManager.instance.ParseExact(Convert.ToString(_data[i++]));
    }
    public int ShopSlotNum
    {
        get { return shopSlotNum; }
    }
}


public class ChallengeTowerManager
{
    ObscuredInt selectListIndex;
    DateTime nextListResetTime;
    DateTime nextShopListResetTime;
    Dictionary<int, int> partyList = new Dictionary<int, int>();

    #region Singleton
    /// <summary>
    /// Created on first access to instance; the private constructor stops other code from making
    /// another one.
    /// </summary>
    private static ChallengeTowerManager m_pMain = null;

    private ChallengeTowerManager() { }

    public static ChallengeTowerManager instance
    {
        get
        {
            if (m_pMain == null)
            {
                m_pMain = new ChallengeTowerManager();
            }
            return m_pMain;
        }
    }
    #endregion

    #region Property
    public Dictionary<int, int> PartyList
    {
        get { return partyList; }
        set { partyList = value; }
    }
    /// <summary>
    /// Write-only; it must name a key present in the stage dictionary before GetSelectWaveData,
    /// StageListIndex or EndBattle is called, or they throw KeyNotFoundException.
    /// </summary>
    public int SelectListIndex
    {
        set { selectListIndex = value; }
    }
    public DateTime NextListResetTime
    {
        get { return nextListResetTime; }
    }
    public DateTime NextShopListResetTime
    {
        get { return nextShopListResetTime; }
        set { nextShopListResetTime = value; }
    }
    #endregion

    #region Data
    /// <summary>
    /// Keyed by each entry's own ListIndex, so key and entry index always agree.
    /// </summary>
    Dictionary<int, ChallengeTowerStgData> challengeTowerStgDataDic = new Dictionary<int, ChallengeTowerStgData>();

    //구입아이템 인덱스
    List<int> challengeTowerShopBuyItemList = new List<int>();
    #endregion

    #region MyTeam
    //MyTeamWave
    List<ChallengeTowerWaveData> myTeamWaveDataList = new List<ChallengeTowerWaveData>();

    public List<ChallengeTowerWaveData> MyTeamWaveDataList
    {
        get { return myTeamWaveDataList; }
    }
    #endregion

    #region Battle
    /// <summary>
    /// Full load: clears the team waves, takes the reset time, rebuilds the stage dictionary,
    /// stores the enter and reset counts as currencies and refreshes the money display. A duplicate
    /// ListIndex makes Dictionary.Add throw ArgumentException and leaves the dictionary partly
    /// filled.
    /// </summary>
    public void ChallengeTowerData(Dictionary<string, object> _data)
    {
        //일정을 위해 타이머 정보 받아놓음
        myTeamWaveDataList.Clear();
        nextListResetTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.ChallengeTowerRsTm, _data));
        // The shop reset time starts equal to the list reset time; its public setter can change it
        // later.
        nextShopListResetTime = nextListResetTime;

        //리스트 정보를 받아온다
        challengeTowerStgDataDic.Clear();
        List<object> _stgList = JsonDecode.toList(JsonKey.ChallengeTowerStgLst, _data);
        for (int i = 0; i < _stgList.Count; i++)
        {
            ChallengeTowerStgData _stgData = new ChallengeTowerStgData((List<object>)_stgList[i]);
            challengeTowerStgDataDic.Add(_stgData.ListIndex, _stgData);
        }

        //ChallegePortalCount
        int _enterCnt = JsonDecode.toInt(JsonKey.ChallengeTowerEnterCnt, _data);
        UserMain.instance.updateSeverPoint(MoneyType.ChallegeStone, _enterCnt);

        //ChallegePortalReset
        int _rstCnt = JsonDecode.toInt(JsonKey.ChallengeTowerRsCnt, _data);
        UserMain.instance.updateSeverPoint(MoneyType.ChallegePortalReset, _rstCnt);

        UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);
    }

    /// <summary>
    /// Rebuilds the stage list like ChallengeTowerData but updates only the reset count, leaving
    /// the reset times and enter count as they were.
    /// </summary>
    public void ChallengeTowerResetData(Dictionary<string, object> _data)
    {
        myTeamWaveDataList.Clear();

        //리스트 정보를 받아온다
        challengeTowerStgDataDic.Clear();
        List<object> _stgList = JsonDecode.toList(JsonKey.ChallengeTowerStgLst, _data);
        for (int i = 0; i < _stgList.Count; i++)
        {
            ChallengeTowerStgData _stgData = new ChallengeTowerStgData((List<object>)_stgList[i]);
            challengeTowerStgDataDic.Add(_stgData.ListIndex, _stgData);
        }

        //ChallegePortalReset
        int _rstCnt = JsonDecode.toInt(JsonKey.ChallengeTowerRsCnt, _data);
        UserMain.instance.updateSeverPoint(MoneyType.ChallegePortalReset, _rstCnt);
        UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);
    }

    public ChallengeTowerConceptData GetSelectConceptData()
    {
        return GetConceptData(selectListIndex);
    }
    /// <summary>
    /// Returns null for an unknown index instead of throwing, unlike GetSelectWaveData.
    /// </summary>
    public ChallengeTowerConceptData GetConceptData(int _listIndex)
    {
        if (challengeTowerStgDataDic.ContainsKey(_listIndex))
            return TableDataManager.instance.GetChallengeTowerConceptData(challengeTowerStgDataDic[_listIndex].StageNo);
        return null;
    }
    public List<ChallengeTowerWaveData> GetSelectWaveData()
    {
        return TableDataManager.instance.GetChallengeTowerWaveData(challengeTowerStgDataDic[selectListIndex].StageNo);
    }
    /// <summary>
    /// Uses the index last given to LoadingEnemyWaveDataIndex, which defaults to 0. An index
    /// outside the wave list throws ArgumentOutOfRangeException.
    /// </summary>
    public ChallengeTowerWaveData LoadingEnemyWaveData()
    {
        List<ChallengeTowerWaveData> _wavList = GetSelectWaveData();
        return _wavList[loadingEnemyWaveDataIndex];
    }
    int loadingEnemyWaveDataIndex;
    public int LoadingEnemyWaveDataIndex
    {
        set { loadingEnemyWaveDataIndex = value; }
    }

    /// <summary>
    /// Only a Win result counts; an unknown index gives false.
    /// </summary>
    public bool IsComplete(int _listIndex)
    {
        if (challengeTowerStgDataDic.ContainsKey(_listIndex))
            return challengeTowerStgDataDic[_listIndex].StageResult == (int)StageResult.Win ? true : false;
        return false;
    }

    /// <summary>
    /// Keys are list positions, e.g. party info [12, 7] becomes {0:12, 1:7}.
    /// </summary>
    public void LoadPartList()
    {
        List<int> _list = UserMain.instance.get_PartyInfo(DungeonType.ChallengeTower);
        partyList.Clear();
        for (int i = 0; i < _list.Count; i++)
        {
            partyList.Add(i, _list[i]);
        }
    }
    /// <summary>
    /// Because keys equal ListIndex, this returns selectListIndex itself when present.
    /// </summary>
    public int StageListIndex()
    {
        return challengeTowerStgDataDic[selectListIndex].ListIndex;
    }

    /// <summary>
    /// Replaces the bought set with the server's slot list, converting each item to int.
    /// </summary>
    public void SetShopBuyList(Dictionary<string, object> _data)
    {
        challengeTowerShopBuyItemList.Clear();
        List<object> _ShopBuyItemList = JsonDecode.toList(JsonKey.ChallengeTowerShopBuySlotLst, _data);
        for (int i = 0; i < _ShopBuyItemList.Count; i++)
        {
            challengeTowerShopBuyItemList.Add(Convert.ToInt32(_ShopBuyItemList[i]));
        }
    }
    public bool IsAlreadyBuy(int _slotNum)
    {
        return challengeTowerShopBuyItemList.Contains(_slotNum);
    }
    /// <summary>
    /// Adds the slot at most once, so IsAlreadyBuy reflects the purchase before the next
    /// SetShopBuyList.
    /// </summary>
    public void PurchaseItem(int _slotNum)
    {
        if (challengeTowerShopBuyItemList.Contains(_slotNum) == false)
        {
            challengeTowerShopBuyItemList.Add(_slotNum);
        }
    }
    #endregion

    #region Battle
    /// <summary>
    /// Keeps only the selected stage's HERO waves, in table order.
    /// </summary>
    public void SetWaveDataMyTeam()
    {
        myTeamWaveDataList.Clear();
        List<ChallengeTowerWaveData> _wavList = GetSelectWaveData();

        for (int i = 0; i < _wavList.Count; i++)
        {
            if (_wavList[i].ChallengeTowerTeam == ChallengeTowerTeam.HERO)
            {
                myTeamWaveDataList.Add(_wavList[i]);
            }
        }
    }

    bool battleWin;
    /// <summary>
    /// The outcome is kept in a field because the callback receives only the server payload. The
    /// selected index must have concept data, since its Mode and Difficulty are read before the
    /// request is sent.
    /// </summary>
    public void EndBattle(bool _isWin)
    {
        battleWin = _isWin;

        ChallengeTowerConceptData _conceptData = GetSelectConceptData();
        ThirdPartyManager.instance.setChallengeTowerBattleEnd(_isWin, (int)_conceptData.Mode, (int)_conceptData.Difficulty);

        NetManager.instance.SendChlTwCombatEnd(selectListIndex, challengeTowerStgDataDic[selectListIndex].StageNo, battleWin, ReceiveChlTwCombatEnd);
    }

    int rewardItemType;
    int rewardItemIndex;
    int rewardItemNum;

    public int RewardItemType
    {
        get { return rewardItemType; }
    }
    public int RewardItemIndex
    {
        get { return rewardItemIndex; }
    }
    public int RewardItemNum
    {
        get { return rewardItemNum; }
    }
    
    /// <summary>
    /// Callback passed to SendChlTwCombatEnd; it relies on battleWin and selectListIndex still
    /// holding the values EndBattle used.
    /// </summary>
    private void ReceiveChlTwCombatEnd(Dictionary<string, object> _data)
    {
        if (battleWin)
        {
            challengeTowerStgDataDic[selectListIndex].StageResult = (int)StageResult.Win;
        }
        int _enterCnt = JsonDecode.toInt(JsonKey.ChallengeTowerEnterCnt, _data);
        UserMain.instance.updateSeverPoint(MoneyType.ChallegeStone, _enterCnt);

        rewardItemType = JsonDecode.toInt(JsonKey.RwdItTp, _data);
        rewardItemIndex = JsonDecode.toInt(JsonKey.RwdItIdx, _data);
        int _ItemCnt = JsonDecode.toInt(JsonKey.RwdItNum, _data);
        // The reward is the server's new total minus the local total, so this has to run before
        // the update below. Example: with 100 held and 130 reported, the reward is 30 and the
        // total becomes 130.
        rewardItemNum = (int)(_ItemCnt - UserMain.instance.playerPoint(MoneyType.EternityStone));
        UserMain.instance.updateSeverPoint(MoneyType.EternityStone, _ItemCnt);

        UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Money);
        // Shows the RankBattle win or lose menu depending on the stored result.
        UIManager.instance.addUIMenu(battleWin ? UI_InfoType.RankBattle_Win : UI_InfoType.RankBattle_Lose, null);
    }
    #endregion
}
