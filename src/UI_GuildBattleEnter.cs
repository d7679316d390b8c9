/*
 * Runs the guild battle entry screen, where the player builds a first party of up to five units
 * and a backup party of up to ten from their upgraded units. BringIn runs a one-time setup: it
 * fills the roster grid, applies the job filter, restores the saved parties and builds the tap
 * skill strip. Roster and party icon clicks, along with auto-set, change the party icon lists.
 * set_PartyData then rebuilds the table ID lists and power totals from those icons. The start
 * button sends the fight request, and its reply fills GuildManager and GameData, saves the parties
 * and switches the main state to guild battle loading.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class UI_GuildBattleEnter : UIBase {

    /// <summary>
    /// Scale given to new party icons before set_PartyData reparents them at Vector3.one;
    /// sort_UnitList also uses its x when computing the roster scroll length.
    /// </summary>
    private Vector3 iconScale = new Vector3(0.8f, 0.8f, 1f);

    public TextMesh m_FirstPartyBPTitle;
    public TextMesh m_BackupPartyBPTitle;
    public TextMesh m_FirstPartyBattlePointText;
    public TextMesh m_BackupPartyBattlePointText;

    /// <summary>
    /// Five first-party slot anchors, indexed by the UnitPartyPositionIndex table in set_PartyData.
    /// </summary>
    public Transform[] m_aFristPartyTr;
    /// <summary>
    /// Backup slot anchors, filled in list order, so at least ten are needed for a full backup
    /// party.
    /// </summary>
    public Transform[] m_aBackupPartyTr;

    public tk2dUIItem[] m_aTypeBtn;
    public tk2dSlicedSprite[] m_aSp_TypeBtn;
    public tk2dSprite[] m_aSP_TypeText;

    public Transform m_List;
    public tk2dUIScrollableArea m_Scroll;

    public tk2dUIItem m_StartBtn;
    public tk2dUIItem m_AutoSetBtn;
    
    public tk2dUIScrollableArea m_tapSkillList;
    public Transform m_tapSkillTrans;

    /// <summary>
    /// Tap skill icons created by set_TapSpSkillData, kept so TapChangeDel can update which one is
    /// selected.
    /// </summary>
    private List<TapSpSkillIconUI> m_tapSpSkillList = new List<TapSpSkillIconUI>();

    /// <summary>
    /// Roster icons, one per upgraded unit; their select marks show which party each unit is in.
    /// </summary>
    private List<Unit_IconObj> m_aUnitList = new List<Unit_IconObj>();
    /// <summary>
    /// Party icon lists are the source of truth; set_PartyData rebuilds the two table ID lists
    /// below from them.
    /// </summary>
    private List<Unit_IconObj> m_FirstPartyList = new List<Unit_IconObj>();
    private List<Unit_IconObj> m_BackupPartyList = new List<Unit_IconObj>();

    private List<int> m_FirstPartyUnitTableIDList = new List<int>();
    private List<int> m_BackupPartyUnitTableIDList = new List<int>();

    /// <summary>
    /// Tap skill icon prefab, loaded on first use and reused for every icon.
    /// </summary>
    private Object m_TapSlotObj = null;

    private Vector3 m_typeBtnPos;

    //--------------------------------------------------------------

    private int[,] UnitPartyPositionIndex = new int[,]
    {
        {0, 0, 0, 0, 0},
        {1, 0, 0, 0, 0},
        {1, 0, 2, 0, 0},
        {2, 1, 3, 0, 0},
        {2, 1, 3, 0, 4}
    };

    /// <summary>
    /// Job filter for the roster grid; JobType.Max means show every job.
    /// </summary>
    private JobType m_CurrentType;

    public override void BringIn()
    {
        base.BringIn();

        // The order matters: the roster must exist before set_TypeBtn sorts it, and before
        // load_PartyData marks roster icons as selected.
        if (!m_bInit)
        {
            m_FirstPartyBPTitle.text = TextData.StageUIText[3];
            m_BackupPartyBPTitle.text = TextData.StageUIText[3];

            for (int i = 0; i < m_aTypeBtn.Length; i++)
            {
                m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
            }
            m_StartBtn.OnClick += TouchStartBtnUI;
            m_AutoSetBtn.OnClick += TouchAutoSetBtnUI;

            m_bInit = true;

            // Starting at Max shows all units and highlights whichever button index equals
            // (int)JobType.Max.
            m_CurrentType = JobType.Max;
            set_UnitList();
            set_TypeBtn();

            load_PartyData();
            set_PartyData();

            set_TapSpSkillData();
        }
    }

    /// <summary>
    /// Loads the saved parties, drops IDs whose unit data no longer exists, then builds icons for
    /// the rest.
    /// </summary>
    private void load_PartyData()
    {
        m_FirstPartyUnitTableIDList = UserMain.instance.get_GuildBattleParty(true);
        m_BackupPartyUnitTableIDList = UserMain.instance.get_GuildBattleParty(false);

        // Loops backwards so RemoveAt does not shift an unchecked entry into the index just
        // visited.
        for(int i = m_FirstPartyUnitTableIDList.Count - 1; i >= 0; --i)
        {
            if(UserMain.instance.get_UnitData(m_FirstPartyUnitTableIDList[i]) == null)
            {
                m_FirstPartyUnitTableIDList.RemoveAt(i);
            }
        }
        for (int i = m_BackupPartyUnitTableIDList.Count - 1; i >= 0; --i)
        {
            if (UserMain.instance.get_UnitData(m_BackupPartyUnitTableIDList[i]) == null)
            {
                m_BackupPartyUnitTableIDList.RemoveAt(i);
            }
        }
        make_CurrentPartyIcon();
    }

    /// <summary>
    /// Creates party icons from the current ID lists and marks the matching roster icons; a unit
    /// found in both lists is marked as first party.
    /// </summary>
    private void make_CurrentPartyIcon()
    {
        for (int i = 0; i < m_FirstPartyUnitTableIDList.Count; ++i)
        {
            make_FirstPartyIcon(UserMain.instance.get_UnitData(m_FirstPartyUnitTableIDList[i]));
        }
        for (int i = 0; i < m_BackupPartyUnitTableIDList.Count; ++i)
        {
            make_BackupPartyIcon(UserMain.instance.get_UnitData(m_BackupPartyUnitTableIDList[i]));
        }

        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_FirstPartyUnitTableIDList.Contains(m_aUnitList[i].tableID))
            {
                m_aUnitList[i].set_CheckGuildBattleSelect(true, true);
            }
            else if (m_BackupPartyUnitTableIDList.Contains(m_aUnitList[i].tableID))
            {
                m_aUnitList[i].set_CheckGuildBattleSelect(true, false);
            }
        }
    }

    /// <summary>
    /// Writes both ID lists back to UserMain; called only after a fight start succeeds.
    /// </summary>
    private void save_GuildBattlePartyData()
    {
        UserMain.instance.set_GuildBattleParty(true, m_FirstPartyUnitTableIDList);
        UserMain.instance.set_GuildBattleParty(false, m_BackupPartyUnitTableIDList);
    }

    /// <summary>
    /// Only units with a nonzero upgradeNum and non-null data get a roster icon.
    /// </summary>
    private void set_UnitList()
    {
        Dictionary<int, UnitData>.Enumerator e = UserMain.instance.get_UnitDataDic.GetEnumerator();

        while (e.MoveNext())
        {
            if (e.Current.Value != null)
            {
                if (e.Current.Value.upgradeNum != 0)
                {
                    make_UnitIcon(e.Current.Value);
                }
            }
        }

        sort_UnitList();
    }

    /// <summary>
    /// Roster icons live under m_List, and clicking one calls set_InOutPartyUnit.
    /// </summary>
    private void make_UnitIcon(UnitData _data)
    {
        Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_List, Vector3.one);
        icon.transform.localScale = Vector3.one;
        icon.set_UnitData(_data, set_InOutPartyUnit);
        m_aUnitList.Add(icon);
    }

    /// <summary>
    /// A selected unit is removed from its party. Otherwise it joins the first party while that has
    /// fewer than five units, then the backup party while that has fewer than ten, and if both are
    /// full a message pops up. The new party icon is built from GameData.PartySelectUnit.
    /// </summary>
    public void set_InOutPartyUnit(Unit_IconObj _obj)
    {
        if (_obj.m_bIsSelect)
        {
            set_OutPartyUnit();
        }
        else if (m_FirstPartyList.Count < 5)
        {
            _obj.set_CheckGuildBattleSelect(!_obj.m_bIsSelect, true);
            make_FirstPartyIcon(GameData.PartySelectUnit);
        }
        else if (m_BackupPartyList.Count < 10)
        {
            _obj.set_CheckGuildBattleSelect(!_obj.m_bIsSelect, false);
            make_BackupPartyIcon(GameData.PartySelectUnit);
        }
        else
        {
            PopUpManager.instance.addTimePopDialog(TextData.StageUIText[4]);
        }

        set_PartyData();
    }

    /// <summary>
    /// Party icons start under this transform at the origin; set_PartyData then reparents them into
    /// slots. Clicking one removes it through set_OutPartyUnit.
    /// </summary>
    private void make_FirstPartyIcon(UnitData _data)
    {
        Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(transform, Vector3.zero);
        icon.transform.localScale = iconScale;
        icon.set_UnitData(_data, set_OutPartyUnit);
        m_FirstPartyList.Add(icon);
    }

    private void make_BackupPartyIcon(UnitData _data)
    {
        Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(transform, Vector3.zero);
        icon.transform.localScale = iconScale;
        icon.set_UnitData(_data, set_OutPartyUnit);
        m_BackupPartyList.Add(icon);
    }

    /// <summary>
    /// Re-slots every party icon and rebuilds both ID lists and power totals, so it must run after
    /// any change to the icon lists.
    /// </summary>
    private void set_PartyData()
    {
        // Sorts by SortType.Index before slots are picked, so slot placement depends on that order
        // rather than on click order.
        m_FirstPartyList.Sort(new UnitIconCompare(SortType.Index));

        // The ID lists are cleared and refilled from the icons, so any ID not backed by an icon is
        // lost here.
        m_FirstPartyUnitTableIDList.Clear();
        m_BackupPartyUnitTableIDList.Clear();

        int targetIndex = 0;
        int[] nSelectIdx = new int[m_FirstPartyList.Count];

        int targetBackupIndex = 0;
        int[] nBackupSelectIdx = new int[m_BackupPartyList.Count];


        int partyFirstState = 0;
        int partyBackupState = 0;
        for (int i = 0; i < m_FirstPartyList.Count; ++i)
        {
            // Row count-1 of UnitPartyPositionIndex maps list position to slot. With three units,
            // row {1,0,2} puts unit 0 in slot 1, unit 1 in slot 0 and unit 2 in slot 2; with five,
            // row {2,1,3,0,4} puts the first unit in slot 2.
            targetIndex = UnitPartyPositionIndex[m_FirstPartyList.Count - 1, i];


            Transform tr = m_FirstPartyList[i].transform;
            tr.parent = m_aFristPartyTr[targetIndex].transform;
            tr.localScale = Vector3.one;
            tr.localPosition = DefineClass.gUIZFrontPos;

            // Indexing by slot rather than list position makes the saved first-party ID order
            // follow slot order.
            nSelectIdx[targetIndex] = m_FirstPartyList[i].m_Data.unitTableID;
        }

        for (int i = 0; i < nSelectIdx.Length; ++i)
        {
            m_FirstPartyUnitTableIDList.Add(nSelectIdx[i]);
            // The power total is read fresh from UserMain for each ID.
            partyFirstState += UserMain.instance.get_UnitData(nSelectIdx[i]).power;
        }

        m_FirstPartyBattlePointText.text = partyFirstState.ToString();


        for (int i = 0; i < m_BackupPartyList.Count; ++i)
        {
            // Backup icons keep list order: the icon at index i goes to anchor i.
            targetBackupIndex = i;

            Transform tr = m_BackupPartyList[i].transform;
            tr.parent = m_aBackupPartyTr[targetBackupIndex].transform;
            tr.localScale = Vector3.one;
            tr.localPosition = DefineClass.gUIZFrontPos;

            nBackupSelectIdx[targetBackupIndex] = m_BackupPartyList[i].m_Data.unitTableID;
        }

        for (int i = 0; i < nBackupSelectIdx.Length; ++i)
        {
            m_BackupPartyUnitTableIDList.Add(nBackupSelectIdx[i]);
            partyBackupState += UserMain.instance.get_UnitData(nBackupSelectIdx[i]).power;
        }

        m_BackupPartyBattlePointText.text = partyBackupState.ToString();
    }

    /// <summary>
    /// Finds the party icon for GameData.PartySelectUnit, searching the first party and then the
    /// backup party. It clears the matching roster mark, destroys the icon and rebuilds the party.
    /// </summary>
    private void set_OutPartyUnit()
    {
        bool bIsFirstPartyUnit = false;
        for (int i = 0; i < m_FirstPartyList.Count; i++)
        {
            if (m_FirstPartyList[i].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
            {
                for (int j = 0; j < m_aUnitList.Count; ++j)
                {
                    if (m_FirstPartyList[i].m_Data.unitTableID == m_aUnitList[j].m_Data.unitTableID)
                    {
                        m_aUnitList[j].set_CheckGuildBattleSelect(false, true);
                    }
                }

                // 유닛 삭제
                m_FirstPartyList[i].Release();
                Object.Destroy(m_FirstPartyList[i].gameObject);
                m_FirstPartyList.Remove(m_FirstPartyList[i]);
                bIsFirstPartyUnit = true;
                // Breaks right after Remove because the list has just been changed while being
                // indexed.
                break;
            }
        }
        if (!bIsFirstPartyUnit)
        {
            for (int i = 0; i < m_BackupPartyList.Count; i++)
            {
                if (m_BackupPartyList[i].m_Data.unitTableID == GameData.PartySelectUnit.unitTableID)
                {
                    for (int j = 0; j < m_aUnitList.Count; ++j)
                    {
                        if (m_BackupPartyList[i].m_Data.unitTableID == m_aUnitList[j].m_Data.unitTableID)
                        {
                            m_aUnitList[j].set_CheckGuildBattleSelect(false, false);
                        }
                    }

                    // 유닛 삭제
                    m_BackupPartyList[i].Release();
                    Object.Destroy(m_BackupPartyList[i].gameObject);
                    m_BackupPartyList.Remove(m_BackupPartyList[i]);
                    break;
                }
            }
        }

        set_PartyData();
    }

    //--------------------------------------------------------------

    private float StartX = -230f;
    /// <summary>
    /// Roster grid origin and cell pitch: x = -230 + column*115, y = 170 - row*115.
    /// </summary>
    private float StartY = 170f;
    private float Term = 115;

    /// <summary>
    /// Hides and parks every roster icon off to the side, sorts by power, then shows only units
    /// matching the job filter in a five-column grid.
    /// </summary>
    private void sort_UnitList()
    {
        for (int i = m_aUnitList.Count - 1; i >= 0; --i)
        {
            m_aUnitList[i].transform.localPosition = new Vector3(-500, 0, 0);
            // 여기에 Off 켜주고 돌려야함.
            // set data 에서 UI를 On 하지 못하니 여기서 꺼줌.
            // 버그가 나면 set_UnitData() 와 위치 파악 요망.
            m_aUnitList[i].gameObject.SetActive(false);
        }

        m_aUnitList.Sort(new UnitIconCompare(SortType.Power));

        int wid_count = 0;
        int line_count = 0;

        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType || m_CurrentType == JobType.Max)
            {
                // Wraps after five columns. The seventh matching unit (i.e. column 5) resets to
                // column 0 of row 1, and lands at (-115, 55).
                if (wid_count >= 5)
                {
                    wid_count = 0;
                    line_count++;
                }

                m_aUnitList[i].transform.localPosition
                    = get_Position(wid_count++, line_count);
                m_aUnitList[i].gameObject.SetActive(true);
            }
        }
        // Scroll length is rows*(115*0.8)+20; seven matching units give 2*92+20 = 204. With no
        // matching units, one row is still counted.
        m_Scroll.ContentLength = (line_count + 1) * (Term * iconScale.x) + 20;
    }

    private Vector3 get_Position(int _wid, int _line)
    {
        float pos_x = (StartX) + (_wid * Term);
        float pos_y = (StartY) - (_line * Term);

        return new Vector3(pos_x, pos_y, -10);
    }

    //--------------------------------------------------------------

    private void receive_BldAlcFightStart(Dictionary<string, object> _data)
    {
        GameData.battlePartyList = new List<int>();

        // The packed value holds fifteen 4-bit fields, lowest field first. Each field is shifted
        // down to a value from 0 to 15 and added to userList.
        long temp = JsonDecode.toLong(JsonKey.AllVgdLst, _data);
        List<int> userList = new List<int>();
        long filter = 0b1111;
        long masking = 0;
        for (int i = 0; i < 15; ++i)
        {
            masking = temp & (filter << i * 4);
            masking = masking >> i * 4;
            userList.Add((int)masking);
        }

        var enemyUnitInfo = JsonDecode.toDic(JsonKey.GudPtnInfo, _data);
        var enemyUnitList = JsonDecode.toList(JsonKey.Data, enemyUnitInfo);

        GuildManager.instance.myGuildUnitList.Clear();
        GuildManager.instance.enemyGuildUnitList.Clear();
        GuildManager.instance.enemyAlchemyDic.Clear();

        // Enemy alchemy data is grouped into lists by Index, and a list is created the first time
        // an Index appears.
        List<object> alchemySaveList = (List<object>)_data[JsonKey.WearAlchemys];
        for (int i = 0; i < alchemySaveList.Count; ++i)
        {
            var inputData = new AlchemyData((List<object>)alchemySaveList[i], false);
            if (!GuildManager.instance.enemyAlchemyDic.ContainsKey(inputData.Index))
            {
                GuildManager.instance.enemyAlchemyDic.Add(inputData.Index, new List<AlchemyData>());
            }
            GuildManager.instance.enemyAlchemyDic[inputData.Index].Add(inputData);
        }

        List<GuildUnitData> enemyUnitCurrentList = new List<GuildUnitData>();
        for (int i = 0; i < enemyUnitList.Count; ++i)
        {
            var unitData = (List<object>)enemyUnitList[i];
            GuildUnitData __data = new GuildUnitData(false, unitData);

            enemyUnitCurrentList.Add(__data);
        }

        // Enemies are ordered first by the userList sequence, taking the first unit whose
        // guildListIndex matches each entry, and then the unmatched units follow. Only the first
        // five added get bUse and bFirst set to true.
        int enemyCount = 0;
        for (int i = 0; i < userList.Count; i++)
        {
            for (int j = 0; j < enemyUnitCurrentList.Count; j++)
            {
                if (enemyUnitCurrentList[j].guildListIndex == userList[i])
                {
                    ++enemyCount;
                    GuildManager.instance.enemyGuildUnitList.Add(enemyUnitCurrentList[j]);
                    GuildManager.instance.enemyGuildUnitList[GuildManager.instance.enemyGuildUnitList.Count - 1].bUse = enemyCount <= 5;
                    GuildManager.instance.enemyGuildUnitList[GuildManager.instance.enemyGuildUnitList.Count - 1].bFirst = enemyCount <= 5;
                    break;
                }
            }
        }
        for (int i = 0; i < enemyUnitCurrentList.Count; ++i)
        {
            if (!userList.Contains(enemyUnitCurrentList[i].guildListIndex))
            {
                ++enemyCount;
                GuildManager.instance.enemyGuildUnitList.Add(enemyUnitCurrentList[i]);
                GuildManager.instance.enemyGuildUnitList[GuildManager.instance.enemyGuildUnitList.Count - 1].bUse = enemyCount <= 5;
                GuildManager.instance.enemyGuildUnitList[GuildManager.instance.enemyGuildUnitList.Count - 1].bFirst = enemyCount <= 5;
            }
        }

        // Own units go in first party then backup, flagged true and false, so myGuildUnitList
        // keeps that order.
        for (int i = 0; i < m_FirstPartyUnitTableIDList.Count; ++i)
        {
            GuildManager.instance.myGuildUnitList.Add(new GuildUnitData(true, UserMain.instance.get_UnitData(m_FirstPartyUnitTableIDList[i])));
        }
        for (int i = 0; i < m_BackupPartyUnitTableIDList.Count; ++i)
        {
            GuildManager.instance.myGuildUnitList.Add(new GuildUnitData(false, UserMain.instance.get_UnitData(m_BackupPartyUnitTableIDList[i])));
        }

        for (int i = 0; i < GuildManager.instance.myGuildUnitList.Count; ++i)
        {
            // Only entries with unit data and a nonzero table ID reach GameData.battlePartyList.
            if(GuildManager.instance.myGuildUnitList[i].unitData != null && GuildManager.instance.myGuildUnitList[i].unitData.unitTableID != 0)
            {
                GameData.battlePartyList.Add(GuildManager.instance.myGuildUnitList[i].unitData.unitTableID);
            }
        }

        // Parties are saved before the UI is dismissed and released. Then the main state switches
        // to guild battle loading.
        save_GuildBattlePartyData();
        UIManager.instance.Dismiss_UI();

        UIManager.instance.save_UI();

        UIManager.instance.showLoading(true);
        UIManager.instance.hide_BotBtn(true);
        UIManager.instance.hide_TopUI(true);
        UIManager.instance.release_AllUI();

        Main.instance.set_State(MainState.LoadGuildBattle);
    }

    //--------------------------------------------------------------

    private void TouchStartBtnUI()
    {
        // The fight request is sent only with a full first party of five and when
        // GuildManager.check_GuildBattle passes.
        if(m_FirstPartyUnitTableIDList.Count < 5)
        {
            PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[62]);
        }
        else if (GuildManager.instance.check_GuildBattle())
        {
            NetManager.instance.Send_BldAlcFightStart(GuildManager.instance.enemyGuildData.ptnNum, receive_BldAlcFightStart);
        }
    }

    //--------------------------------------------------------------       

    private void click_TypeBtn(tk2dUIItem _typeBtn)
    {
        JobType type = JobType.Max;
        if (_typeBtn == m_aTypeBtn[0])
        {
            type = JobType.Tanker;
        }
        else if (_typeBtn == m_aTypeBtn[1])
        {
            type = JobType.Dealer;
        }
        else if (_typeBtn == m_aTypeBtn[2])
        {
            type = JobType.Supporter;
        }
        else if (_typeBtn == m_aTypeBtn[3])
        {
            type = JobType.Max;
        }

        if (type == m_CurrentType)
            return;

        m_CurrentType = type;
        set_TypeBtn();
    }

    /// <summary>
    /// Highlights the button whose index equals (int)m_CurrentType by switching its sprite and
    /// raising it to y 5 instead of 3, then re-lays out the roster.
    /// </summary>
    private void set_TypeBtn()
    {
        bool isOn = false;
        for (int i = 0; i < m_aTypeBtn.Length; ++i)
        {
            isOn = i == (int)m_CurrentType;
            m_aSp_TypeBtn[i].SetSprite(isOn ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
            m_aSP_TypeText[i].SetSprite(TextData.getSpriteName(TextData.ButtonText_JobTypeOn, i));
            m_typeBtnPos = m_aSp_TypeBtn[i].transform.localPosition;
            m_typeBtnPos.y = isOn ? 5 : 3;
            m_aSp_TypeBtn[i].transform.localPosition = m_typeBtnPos;
        }

        sort_UnitList();
    }

    /// <summary>
    /// Destroys all party icons, iterating backwards while removing, and clears the select mark on
    /// every roster icon. The ID lists are left unchanged.
    /// </summary>
    private void remove_AllCheckUnit()
    {
        for (int i = m_FirstPartyList.Count - 1; i >= 0; --i)
        {
            // 유닛 삭제
            m_FirstPartyList[i].Release();
            Object.Destroy(m_FirstPartyList[i].gameObject);
            m_FirstPartyList.Remove(m_FirstPartyList[i]);
        }

        for (int i = m_BackupPartyList.Count - 1; i >= 0; --i)
        {
            // 유닛 삭제
            m_BackupPartyList[i].Release();
            Object.Destroy(m_BackupPartyList[i].gameObject);
            m_BackupPartyList.Remove(m_BackupPartyList[i]);
        }

        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_aUnitList[i].m_bIsSelect)
            {
                m_aUnitList[i].set_CheckGuildBattleSelect(false, false);
            }
        }
    }

    //--------------------------------------------------------------

    private void TouchAutoSetBtnUI()
    {
        Debug.Log("TouchAutoSetBtnUI");
        m_FirstPartyUnitTableIDList.Clear();
        m_BackupPartyUnitTableIDList.Clear();

        remove_AllCheckUnit();

        // nTanker keeps the best power seen for each attackType value, and nDealer keeps the
        // tableID of that unit, both indexed 0 to 6.
        int[] nTanker = new int[7] { 0, 0, 0, 0, 0, 0, 0 };
        int[] nDealer = new int[7] { 0, 0, 0, 0, 0, 0, 0 };

        Dictionary<int, int> autoSetDic = new Dictionary<int, int>();
        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            int unitAtkType = (int)m_aUnitList[i].m_Data.unitTableData.attackType;
            int power = m_aUnitList[i].m_Data.power;
            // 자동배치와 별개로 dictionary 추가.
            autoSetDic.Add(m_aUnitList[i].m_Data.unitTableID, m_aUnitList[i].m_Data.power);

            if (nTanker[unitAtkType] < power)
            { 
                nTanker[unitAtkType] = power;
                nDealer[unitAtkType] = m_aUnitList[i].tableID;
            }
        }

        for (int i = 0; i < nDealer.Length; ++i)
        {
            if (i == (int)JobType.Max)
                continue;
            if (m_FirstPartyUnitTableIDList.Count >= 5)
                break;

            // A zero in nDealer means no unit had that attackType, so nothing is added.
            if (nDealer[i] > 0)
            {
                m_FirstPartyUnitTableIDList.Add(nDealer[i]);
                // 여기서 딱 빼줌.
                autoSetDic.Remove(nDealer[i]);
            }
        }
        // 그 후, 남은 유닛들중 높은 power 순
        autoSetDic = autoSetDic.OrderByDescending(node => node.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
        List<int> autoSetKeylist = new List<int>();
        // power 순 표
        autoSetKeylist = autoSetDic.Keys.ToList();
        

        // If three attackTypes were filled, the two highest-power remaining units complete the
        // first party from the front of the key list.
        if (m_FirstPartyUnitTableIDList.Count < 5 && autoSetDic.Count > 0)
        {
            for(int i = m_FirstPartyUnitTableIDList.Count; i < 5; ++i)
            {
                if (0 >= autoSetKeylist.Count)
                    break;

                m_FirstPartyUnitTableIDList.Add(autoSetKeylist[0]);
                autoSetKeylist.RemoveAt(0);
            }
        }

        // Backup takes the next keys in order and stops once it holds ten.
        for(int i = 0; i < autoSetKeylist.Count; ++i)
        {
            m_BackupPartyUnitTableIDList.Add(autoSetKeylist[i]);
            if (m_BackupPartyUnitTableIDList.Count >= 10)
                break;
        }

        // Icons are built from the new ID lists, then set_PartyData re-slots them and rebuilds the
        // lists in slot order.
        make_CurrentPartyIcon();

        set_PartyData();
    }

    /// <summary>
    /// Creates one tap skill icon per table entry, 80 apart starting at x -80, and marks the entry
    /// whose key equals GameData.battleTapSkillIDX. Four entries land at -80, 0, 80 and 160, with
    /// content length 320.
    /// </summary>
    void set_TapSpSkillData()
    {
        if (m_TapSlotObj == null)
        {
            m_TapSlotObj = (UnityEngine.Object)Resources.Load("UI_RH/TapUI/TapSpSkillIconUI");
        }

        int count = 0;

        Dictionary<int, TapSpSkillTableData>.Enumerator e = TableDataManager.instance.Dic_TapLimitSkTableData.GetEnumerator();

        Vector3 tapIconPos = new Vector3(-80f, 0, 0);

        while (e.MoveNext())
        {
            GameObject obj = (GameObject)GameObject.Instantiate(m_TapSlotObj);

            obj.transform.parent = m_tapSkillTrans;
            obj.transform.localPosition = tapIconPos;
            obj.transform.localScale = DefineClass.g0_7Vector;

            TapSpSkillIconUI slot = obj.GetComponent<TapSpSkillIconUI>();
            slot.setData(e.Current.Value, TapChangeDel, e.Current.Key == GameData.battleTapSkillIDX);
            tapIconPos.x += 80f;
            m_tapSpSkillList.Add(slot);
            count++;
        }
        m_tapSkillList.ContentLength = count*80f;
    }

    /// <summary>
    /// Stores the chosen tap index globally and marks only the icon whose tableData equals the
    /// chosen entry as selected.
    /// </summary>
    void TapChangeDel(TapSpSkillTableData _pData)
    {
        GameData.battleTapSkillIDX = _pData.TapIdx;

        for(int i=0; i< m_tapSpSkillList.Count; i++)
        {
            m_tapSpSkillList[i].selectIcon = (m_tapSpSkillList[i].tableData == _pData);
        }
    }
}
