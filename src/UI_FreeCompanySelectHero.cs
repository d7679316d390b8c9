/*
 * Lets the player choose the units for the free company party. Roster icons for upgraded units are
 * laid out in a scrolling five-column grid, and one slot icon sits under each m_SelectHeroTrArr
 * transform. FreeCompanyManager_2.instance.freeCompanyUnitList holds the chosen unit table IDs in
 * slot order. Roster taps and slot taps both work through GameData.PartySelectUnit. After each
 * change, set_PartyData rewrites that list from the slots and refills the slots from it, closing
 * any gaps.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_FreeCompanySelectHero : UIBase
{
    /// <summary>
    /// Grid origin and spacing: column c of row r sits at x = -230 + c * 115 and y = 140 - r * 150,
    /// so column 4 of row 1 lands at (230, -10).
    /// </summary>
    private const float StartX = -230.0f;
    private const float StartY = 140.0f;
    private const float HeiGap = 150.0f;
    private const float WidGap = 115.0f;

    public tk2dUIScrollableArea m_UnitListScrollArea;
    public Transform m_ContainTr;

    public tk2dUIItem m_BackBtn;
    public Transform[] m_SelectHeroTrArr;

    /// <summary>
    /// Both prefabs are loaded from Resources on first use and reused for every later icon.
    /// </summary>
    private Object m_FreeCompanyUnitIconObj = null;
    private Object m_FreeCompanySelectUnitIconObj = null;
    /// <summary>
    /// Slot icons in slot order, one per m_SelectHeroTrArr entry.
    /// </summary>
    private List<FreeCompanyInGameUnitIconObj> m_SelectUnitIconList = new List<FreeCompanyInGameUnitIconObj>();
    private List<FreeCompanyUnit_IconObj> m_UnitIconList = new List<FreeCompanyUnit_IconObj>();

    private List<FreeCompanyUnit_IconObj> unitIconList
    {
        get
        {
            return m_UnitIconList;
        }
    }

    private List<FreeCompanyInGameUnitIconObj> selectUnitIconList
    {
        get
        {
            return m_SelectUnitIconList;
        }
    }

    public override void BringIn()
    {
        base.BringIn();

        // Built once per instance. The roster must exist before load_PartyData so that it can tick
        // the stored units, and set_PartyData then compacts the stored list against the slots.
        if ( m_bInit == false )
        {
            m_BackBtn.OnClick += BackBtnUI;

            m_bInit = true;

            set_UnitList();
            load_PartyData();
            set_PartyData();
        }
    }

    public override void DeviceBackBtn()
    {
        base.DeviceBackBtn();

        BackBtnUI();
    }

    private void load_PartyData()
    {
        for ( int i = 0; i < m_SelectHeroTrArr.Length; ++i )
        {
            if ( m_FreeCompanySelectUnitIconObj == null )
            {
                m_FreeCompanySelectUnitIconObj = Resources.Load( "UI_RH/InGameUI/FreeCompanyInGameUnitIconObj" );
            }
            GameObject pObj = (GameObject)Instantiate( m_FreeCompanySelectUnitIconObj );
            pObj.transform.parent = m_SelectHeroTrArr[i];
            pObj.transform.localScale = Vector3.one;
            pObj.transform.localPosition = Vector3.zero;
            FreeCompanyInGameUnitIconObj pFreeCompanyInGameUnitIconObj = pObj.GetComponent<FreeCompanyInGameUnitIconObj>();
            selectUnitIconList.Add( pFreeCompanyInGameUnitIconObj );

            UnitData pData = null;
            // Slot i gets a unit only when the stored list has more than i entries; otherwise it
            // is set up empty.
            if ( FreeCompanyManager_2.instance.freeCompanyUnitList.Count > i )
            {
                pData = UserMain.instance.get_UnitData( FreeCompanyManager_2.instance.freeCompanyUnitList[i] );
            }

            pFreeCompanyInGameUnitIconObj.set_FreeCompanyInGameUnitIcon( pData, i, PartyBtnDel );
        }

        // Ticks each roster icon whose unit is already in the stored party.
        for ( int i = 0; i < m_UnitIconList.Count; ++i )
        {
            if ( FreeCompanyManager_2.instance.freeCompanyUnitList.Contains( m_UnitIconList[i].unitData.unitTableID ) )
            {
                m_UnitIconList[i].set_CheckSelect( true );
            }
        }
    }

    private void PartyBtnDel( FreeCompanyInGameUnitIconObj _obj )
    {
        // Tapping an empty slot does nothing; a filled slot becomes the shared selection and is
        // taken out of the party.
        if ( _obj.unitData != null )
        {
            GameData.PartySelectUnit = _obj.unitData;

            set_OutPartyUnit();
        }
    }

    private void set_UnitList()
    {
        var pEnumerator = UserMain.instance.get_UnitDataDic.GetEnumerator();
        while ( pEnumerator.MoveNext() )
        {
            if ( pEnumerator.Current.Value != null )
            {
                // Only units with a non-zero upgradeNum get a roster icon.
                if ( pEnumerator.Current.Value.upgradeNum != 0 )
                {
                    make_UnitIcon( pEnumerator.Current.Value );
                }
            }
        }

        sort_UnitList();
    }

    private void sort_UnitList()
    {
        // Every icon is parked off to the left and hidden before the sort, then shown again as it
        // is placed.
        for ( int i = m_UnitIconList.Count - 1; i >= 0; --i )
        {
            m_UnitIconList[i].transform.localPosition = new Vector3( -500.0f, 0.0f, 0.0f );
            m_UnitIconList[i].gameObject.SetActive( false );
        }

        m_UnitIconList.Sort( new FreeCompanyIconCompare() );

        int nWid = 0;
        int nLine = 0;

        for ( int i = 0; i < m_UnitIconList.Count; ++i )
        {
            // Five icons per row: the sixth icon starts row 1.
            if ( nWid >= 5 )
            {
                nWid = 0;
                nLine++;
            }

            m_UnitIconList[i].transform.localPosition = get_Position( nWid++, nLine );
            m_UnitIconList[i].gameObject.SetActive( true );
        }

        // The scroll length follows the last row index: 12 icons end on row 2, which gives 3 * 135
        // + 10 = 415.
        m_UnitListScrollArea.ContentLength = ( ( nLine + 1 ) * 135.0f ) + 10.0f;

        if ( TutoManager.instance.IsPlay == true )
        {
            // Registers the first two sorted icons with the tutorial under 47 and 48, but only
            // when at least two exist; the back button is registered under 49.
            if ( m_UnitIconList.Count >= 2 )
            {
                TutoManager.instance.BtnAdd( 47, m_UnitIconList[0].GetUnitIconTouchObj() );
                TutoManager.instance.BtnAdd( 48, m_UnitIconList[1].GetUnitIconTouchObj() );
            }

            TutoManager.instance.BtnAdd( 49, m_BackBtn.gameObject );
        }
    }

    private Vector3 get_Position( int _wid, int _line )
    {
        float fX = StartX + ( _wid * WidGap );
        float fY = StartY - ( _line * HeiGap );
        return new Vector3( fX, fY, -10.0f );
    }

    private void make_UnitIcon( UnitData _data )
    {
        if ( m_FreeCompanyUnitIconObj == null )
        {
            m_FreeCompanyUnitIconObj = Resources.Load( "UI_RH/ListItem/FreeCompanyUnit_IconObj" );
        }
        GameObject pObj = (GameObject)Instantiate( m_FreeCompanyUnitIconObj );
        pObj.transform.parent = m_ContainTr;
        pObj.transform.localScale = Vector3.one;
        pObj.transform.localPosition = Vector3.zero;
        FreeCompanyUnit_IconObj pFreeCompanyUnitIconObj = pObj.GetComponent<FreeCompanyUnit_IconObj>();
        pFreeCompanyUnitIconObj.set_UnitData( _data, set_InOutPartyUnit );
        m_UnitIconList.Add( pFreeCompanyUnitIconObj );
    }

    /// <summary>
    /// Roster icon callback. It adds or removes GameData.PartySelectUnit, not the unit of _obj. A
    /// ticked icon removes that unit from the party. An unticked icon is ticked and placed in the
    /// first empty slot while the party is below the open slot count; otherwise a timed popup shows
    /// StageUIText[4]. set_PartyData then compacts the slots.
    /// </summary>
    public void set_InOutPartyUnit ( Unit_IconObj _obj )
    {

        if ( _obj.m_bIsSelect == true )
        {
            set_OutPartyUnit();
        }
        else
        {
            if ( get_PartyUnitCount() < get_MapPartyCount() )
            {
                _obj.set_CheckSelect( !_obj.m_bIsSelect );

                make_PartyIcon( GameData.PartySelectUnit );
            }
            else
            {
                PopUpManager.instance.addTimePopDialog( TextData.StageUIText[4] );
            }
        }

        set_PartyData();
    }

    private int get_MapPartyCount()
    {
        // The open slot count comes from the Mercenary town limit row for the player's level.
        TownLimitTableData pData = TableDataManager.instance.get_TownLimitTableData( TownType.Mercenary, UserMain.instance.playerLv );
        return pData.openSlotNum;
    }

    private int get_PartyUnitCount()
    {
        // Counts the slots that hold a unit with a table ID above zero.
        int nCount = 0;
        for ( int i = 0; i < m_SelectUnitIconList.Count; ++i )
        {
            if ( m_SelectUnitIconList[i] == null )
            {
                continue;
            }

            if ( m_SelectUnitIconList[i].unitData == null )
            {
                continue;
            }

            if ( m_SelectUnitIconList[i].unitData.unitTableID <= 0 )
            {
                continue;
            }

            nCount++;
        }

        return nCount;
    }

    private void make_PartyIcon( UnitData _data )
    {
        // Fills the first slot without a unit; when every slot is full, nothing changes.
        for ( int i = 0; i < m_SelectUnitIconList.Count; ++i )
        {
            if ( m_SelectUnitIconList[i].unitData == null )
            {
                m_SelectUnitIconList[i].set_FreeCompanyInGameUnitIcon( _data, i, PartyBtnDel );
                break;
            }
        }
    }

    private void set_OutPartyUnit()
    {
        // During a tutorial, no unit can be taken out of the party.
        if ( TutoManager.instance.IsPlay == true )
        {
            return;
        }

        for ( int i = 0; i < m_SelectUnitIconList.Count; ++i )
        {
            if ( m_SelectUnitIconList[i] == null )
            {
                continue;
            }

            if ( m_SelectUnitIconList[i].unitData == null )
            {
                continue;
            }

            if ( m_SelectUnitIconList[i].unitData.unitTableID <= 0 )
            {
                continue;
            }

            // Matches the slot by the table ID of GameData.PartySelectUnit, unticks each roster
            // icon of that unit, and empties only the first matching slot.
            if ( m_SelectUnitIconList[i].unitData.unitTableID == GameData.PartySelectUnit.unitTableID )
            {
                for ( int j = 0; j < m_UnitIconList.Count; ++j )
                {
                    if ( m_SelectUnitIconList[i].unitData.unitTableID == m_UnitIconList[j].unitData.unitTableID )
                    {
                        m_UnitIconList[j].set_CheckSelect( false );
                    }
                }
                m_SelectUnitIconList[i].set_FreeCompanyInGameUnitIcon( null, i );
                break;
            }
        }

        set_PartyData();
    }

    private void set_PartyData()
    {
        // Rebuilds the stored list from the filled slots in slot order, then refills the slots
        // from the front, so slots A, empty, B become A, B, empty.
        FreeCompanyManager_2.instance.freeCompanyUnitList.Clear();
        for ( int i = 0; i < m_SelectUnitIconList.Count; ++i )
        {
            if ( m_SelectUnitIconList[i].unitData != null )
            {
                FreeCompanyManager_2.instance.freeCompanyUnitList.Add( m_SelectUnitIconList[i].unitData.unitTableID );
            }
        }

        for ( int i = 0; i < m_SelectUnitIconList.Count; ++i )
        {
            if ( i < FreeCompanyManager_2.instance.freeCompanyUnitList.Count )
            {
                m_SelectUnitIconList[i].set_FreeCompanyInGameUnitIcon( UserMain.instance.get_UnitData( FreeCompanyManager_2.instance.freeCompanyUnitList[i] ), i, PartyBtnDel );
            }
            else
            {
                m_SelectUnitIconList[i].set_FreeCompanyInGameUnitIcon( null, i );
            }
        }
    }

    private void BackBtnUI()
    {
        // The device back button runs this same path through DeviceBackBtn.
        UIManager.instance.release_UI();

        UIManager.instance.refreshMenuControl();
    }
}
