/*
 * Decides which purchasable level and event packages to offer the player and opens at most one
 * popup per check call. The store rows whose itemType is LevelPackage are cached on first use.
 * Each lookup filters out packages whose bit is set in UserMain.lvPkgBuyValue or that have no
 * LevelPackage table row, then works with each package's buyItIdx. Every check_/Check method skips
 * an index already marked in OpenLevelPackage or already recorded for today under its saved name.
 * Otherwise it marks the index before queuing the popup, so later checks pass over it. The IsExist
 * methods only answer whether an offer is available and change no state.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelPackageManager
{
    /// <summary>
    /// Private so that the only instance is the one created through instance.
    /// </summary>
    private LevelPackageManager()
    {

    }

    private static LevelPackageManager m_pData = null;

    /// <summary>
    /// Creates the manager on the first read and returns that same object on every later read.
    /// </summary>
    public static LevelPackageManager instance
    {
        get
        {
            if (m_pData == null)
            {
                m_pData = new LevelPackageManager();
            }

            return m_pData;
        }
    }

    /// <summary>
    /// Lazily filled cache of store rows with itemType LevelPackage. init empties it, so the next
    /// lookup rescans Dic_CashStoreTable.
    /// </summary>
    private List<CashStoreData> m_LevelPackageStoreList = new List<CashStoreData>();

    /// <summary>
    /// Indexed by buyItIdx, so every buyItIdx reached here must be below 64. A true entry means
    /// that package's popup was already opened, and every check method skips it. Being static, it
    /// is shared regardless of instance.
    /// </summary>
    public static bool[] OpenLevelPackage = new bool[64];

    /// <summary>
    /// Read only by IsExistHolloweenEvent, where true suppresses the offer. The setter is the only
    /// way it changes.
    /// </summary>
    private bool buyHalloweenPackage = false;
    public bool BuyHalloweenPackage
    {
        set { buyHalloweenPackage = value; }
        get { return buyHalloweenPackage; }
    }

    /// <summary>
    /// Read only by IsExistOneTimeEvent, where true suppresses every one-time offer.
    /// </summary>
    private bool buyOneTimePackage = false;
    public bool BuyOneTimePackege
    {
        set { buyOneTimePackage = value; }
        get { return buyOneTimePackage; }
    }

    /// <summary>
    /// Forces the package cache to be rebuilt on the next lookup. OpenLevelPackage is left
    /// untouched.
    /// </summary>
    public void init()
    {
        m_LevelPackageStoreList.Clear();
    }

    List<int> get_PossibleLevelPackage()
    {

        // The cache is filled only while empty. If the table holds no LevelPackage rows, the table
        // is rescanned on every call.
        if (m_LevelPackageStoreList.Count <= 0)
        {
            var e = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();

            while (e.MoveNext())
            {
                if(e.Current.Value.itemType == MoneyType.LevelPackage)
                {
                    m_LevelPackageStoreList.Add(e.Current.Value);
                }
            }
        }

        List<int> possilbeLvPkgList = new List<int>();

        for(int i =0; i < m_LevelPackageStoreList.Count; ++i)
        {
            int itemID = m_LevelPackageStoreList[i].itemID;

            // Bought status is tested by itemID, while the list built below holds buyItIdx values.
            if(isBuyLvPackage(itemID))
            {
                continue;
            }

            LevelPackageTableData data = TableDataManager.instance.get_LevelPackage(itemID);

            if(data == null)
            {
                continue;
            }
            
            // The level window is inclusive. With min 10 and max 20, player levels 10 and 20 pass
            // and 21 does not.
            if(data.minOpenUserLv <= UserMain.instance.playerLv && UserMain.instance.playerLv <= data.maxOpenUserLv)
            {
                // buyItIdx is the value used both as the OpenLevelPackage index and for the saved
                // daily key.
                possilbeLvPkgList.Add(data.buyItIdx);
            }          

        }

        return possilbeLvPkgList;
    }

    /// <summary>
    /// Opens the first eligible package in cache order and returns true. It returns false when
    /// nothing qualifies, so each call queues at most one popup.
    /// </summary>
    public bool check_OpenLevelPackage()
    {
        List<int> possilbeLvPkgList = get_PossibleLevelPackage();
            
        if(possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];
            if(OpenLevelPackage[index] == true)
                continue;

            // A package already recorded for today under its saved name is not offered again until
            // the day changes.
            if(UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(index)) == true)
            {
                continue;
            }

            // Only buyItIdx values up to 3 ever open a popup here. Higher indexes fall to the
            // event and month checks.
            if (index > 3)
            {
                continue;
            }

            // The index is marked before the menu is queued, so a repeated call in the same run
            // moves on to the next candidate.
            OpenLevelPackage[index] = true;

            // The popup is chosen by offset from LevelPackage081. An index equal to PACK_Base
            // opens LevelPackage081 itself, and each step above it opens the next UI_InfoType
            // member.
            UIManager.instance.addUIMenu(UI_InfoType.LevelPackage081 + (index -(int) SEB_LevelPackageAll.PACK_Base), null);

            return true;
        }

        return false;
    }

    public bool isBuyLvPackage(int _itemID)
    {
        // Bit _itemID of lvPkgBuyValue marks a bought package. For itemID 3 the mask is 8, and
        // with lvPkgBuyValue 10 (binary 1010), 10 & 8 is nonzero, so the package counts as bought.
        if ((1 << _itemID & UserMain.instance.lvPkgBuyValue) != 0L)
            return true;

        return false;
    }

    // 구매조건에 맞는 1주년 보물번들과 할로원 번들을 리스트에서 추출.
    List<int> ExistBirthday1StOrHolloweenPackage()
    {
        //할로윈은 레벨 제한은 두지 않는다. 사탕상점 오픈조건에 이미 제한을 두고 있음.
        if (m_LevelPackageStoreList.Count <= 0)
        {
            var e = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();

            while (e.MoveNext())
            {
                if (e.Current.Value.itemType == MoneyType.LevelPackage)
                {
                    m_LevelPackageStoreList.Add(e.Current.Value);
                }
            }
        }

        List<int> possilbeLvPkgList = new List<int>();

        for (int i = 0; i < m_LevelPackageStoreList.Count; ++i)
        {
            int itemID = m_LevelPackageStoreList[i].itemID;

            if (isBuyLvPackage(itemID))
            {
                continue;
            }

            LevelPackageTableData data = TableDataManager.instance.get_LevelPackage(itemID);

            if (data == null)
            {
                continue;
            }

            // Unlike get_PossibleLevelPackage, no player-level window applies here, so every
            // unbought package with a table row is returned.
            possilbeLvPkgList.Add(data.buyItIdx);
        }

        return possilbeLvPkgList;
    }


    /// <summary>
    /// Same gating as check_OpenLevelPackage, but it considers only the PACK_Holloween1 entry and
    /// opens HolloweenPacakge.
    /// </summary>
    public bool CheckHolloweenEvent()
    {
        List<int> possilbeLvPkgList = ExistBirthday1StOrHolloweenPackage();

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];

            //SEB_LevelPackageAll.PACK_Holloween1 = 5
            if (index != (int)SEB_LevelPackageAll.PACK_Holloween1)
            {
                continue;
            }

            if (OpenLevelPackage[index] == true)
                continue;

            if (UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(index)) == true)
            {
                continue;
            }
            
            OpenLevelPackage[index] = true;

            UIManager.instance.addUIMenu(UI_InfoType.HolloweenPacakge, null);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Query only: nothing is marked and no menu opens. It is true when a PACK_BirthHolloween entry
    /// remains and BuyHalloweenPackage is false.
    /// </summary>
    public bool IsExistHolloweenEvent()
    {
        List<int> possilbeLvPkgList = ExistBirthday1StOrHolloweenPackage();

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];

            //SEB_LevelPackageAll.PACK_BirthHolloween = 6
            if (index != (int)SEB_LevelPackageAll.PACK_BirthHolloween)
            {
                continue;
            }

            if (isBuyLvPackage(index) == true)
                continue;

            if (BuyHalloweenPackage == true)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same flow as CheckHolloweenEvent, but it matches PACK_BirthHolloween and opens XMasPackage.
    /// </summary>
    public bool CheckXMasEvent()
    {
        List<int> possilbeLvPkgList = ExistBirthday1StOrHolloweenPackage();

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];

            //SEB_LevelPackageAll.PACK_BirthHolloween = 6
            if (index != (int)SEB_LevelPackageAll.PACK_BirthHolloween)
            {
                continue;
            }

            if (OpenLevelPackage[index] == true)
                continue;

            if (UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(index)) == true)
            {
                continue;
            }

            OpenLevelPackage[index] = true;

            UIManager.instance.addUIMenu(UI_InfoType.XMasPackage, null);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Generic one-time gate for _eventPackageID. If the ID matches none of the branches below, the
    /// index is still marked and true is returned, but no menu is queued.
    /// </summary>
    public bool CheckOneTimeEvent(int _eventPackageID)
    {
        List<int> possilbeLvPkgList = ExistBirthday1StOrHolloweenPackage();

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];

            if (index != _eventPackageID)
            {
                continue;
            }

            if (OpenLevelPackage[index] == true)
                continue;

            if (UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(index)) == true)
            {
                continue;
            }

            OpenLevelPackage[index] = true;

            if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthHolloween)
            {
                UIManager.instance.addUIMenu(UI_InfoType.XMasPackage, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthValentine)
            {
                UIManager.instance.addUIMenu(UI_InfoType.ValentinePackage, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthWhiteday)
            {
                UIManager.instance.addUIMenu(UI_InfoType.WhitePackage, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthGreenday)
            {
                UIManager.instance.addUIMenu(UI_InfoType.SpringPackage, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthEasterDay)
            {
                UIManager.instance.addUIMenu(UI_InfoType.SpringPackage_2, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthMonthPackage)
            {
                UIManager.instance.addUIMenu(UI_InfoType.MonthPackage, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthMonthPackage2)
            {
                UIManager.instance.addUIMenu(UI_InfoType.MonthPackage_2, null);
            }
            else if (_eventPackageID == (int)SEB_LevelPackageAll.PACK_BirthMonthPackage13)
            {
                UIManager.instance.addUIMenu(UI_InfoType.MonthPackage_13, null);
            }

            return true;
        }

        return false;
    }


    /// <summary>
    /// Builds its own candidate list instead of using a shared helper. It has no level window and
    /// drops every index at or below PACK_BirthWhiteday3, so only month packages remain.
    /// </summary>
    public bool checkMonthPackage()
    {
        if (m_LevelPackageStoreList.Count <= 0)
        {
            var e = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();

            while (e.MoveNext())
            {
                if (e.Current.Value.itemType == MoneyType.LevelPackage)
                {
                    m_LevelPackageStoreList.Add(e.Current.Value);
                }
            }
        }

        List<int> possilbeLvPkgList = new List<int>();

        for (int i = 0; i < m_LevelPackageStoreList.Count; ++i)
        {
            int itemID = m_LevelPackageStoreList[i].itemID;

            if (isBuyLvPackage(itemID))
            {
                continue;
            }

            LevelPackageTableData data = TableDataManager.instance.get_LevelPackage(itemID);

            if (data == null)
            {
                continue;
            }

            if (data.buyItIdx <= (int)SEB_LevelPackageAll.PACK_BirthWhiteday3)
            {//이벤트 번들 3개 건너띄었을때
                continue;
            }

            possilbeLvPkgList.Add(data.buyItIdx);
        }

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; i++)
        {
            int index = possilbeLvPkgList[i];
            
            if (OpenLevelPackage[index] == true)
                continue;

            if (UserMain.instance.check_SameTodayValue(UserMain.instance.get_SaveLevelPackageName(index)) == true)
            {
                continue;
            }

            OpenLevelPackage[index] = true;

            // The index is passed as the menu argument, so the single MonthLevelPackage menu
            // serves every month package.
            UIManager.instance.addUIMenu(UI_InfoType.MonthLevelPackage, index);
            
            return true;

        }

        return false;
    }

    
    /// <summary>
    /// Returns the highest unbought month-package buyItIdx above PACK_BirthWhiteday3, or 0 when
    /// none remain.
    /// </summary>
    public int getLastMonthPackageNum()
    {
        if (m_LevelPackageStoreList.Count <= 0)
        {
            var e = TableDataManager.instance.Dic_CashStoreTable.GetEnumerator();

            while (e.MoveNext())
            {
                if (e.Current.Value.itemType == MoneyType.LevelPackage)
                {
                    m_LevelPackageStoreList.Add(e.Current.Value);
                }
            }
        }

        List<int> possilbeLvPkgList = new List<int>();

        for (int i = 0; i < m_LevelPackageStoreList.Count; ++i)
        {
            int itemID = m_LevelPackageStoreList[i].itemID;

            if (isBuyLvPackage(itemID))
            {
                continue;
            }

            LevelPackageTableData data = TableDataManager.instance.get_LevelPackage(itemID);

            if (data == null)
            {
                continue;
            }

            if (data.buyItIdx <= (int)SEB_LevelPackageAll.PACK_BirthWhiteday3)
            {//이벤트 번들 3개 건너띄었을때
                continue;
            }

            possilbeLvPkgList.Add(data.buyItIdx);
        }

        if (possilbeLvPkgList.Count <= 0)
        {
            return 0;
        }

        int nNum = -1;

        for (int i = 0; i < possilbeLvPkgList.Count; i++)
        {
            int index = possilbeLvPkgList[i];
            // For remaining indexes 9, 12 and 10, nNum moves from -1 to 9 and then to 12, and 12
            // is returned.
            if (nNum < index)
            {
                nNum = index;
            }
        }

        if (nNum == -1)
        {
            return 0;
        }

        return nNum;
    }

    /// <summary>
    /// Query counterpart of CheckOneTimeEvent. It is true when _eventPackageID is still listed and
    /// BuyOneTimePackege is false, and it changes no state.
    /// </summary>
    public bool IsExistOneTimeEvent(int _eventPackageID)
    {
        List<int> possilbeLvPkgList = ExistBirthday1StOrHolloweenPackage();

        if (possilbeLvPkgList.Count <= 0)
        {
            return false;
        }

        for (int i = 0; i < possilbeLvPkgList.Count; ++i)
        {
            int index = possilbeLvPkgList[i];

            if (index != _eventPackageID)
            {
                continue;
            }

            if (isBuyLvPackage(index) == true)
                continue;

            if (BuyOneTimePackege == true)
            {
                continue;
            }

            return true;
        }

        return false;
    }

}
