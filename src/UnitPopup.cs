/*
 * Shows a unit detail popup with a drag-rotated model, the name line, a star rating, an upgrade
 * plus badge and name colour, and skill icons with press-and-hold tooltips. The data comes from
 * GameData.SelectedUnit, or else from the table entry for GameData.SelectedUnsummonedUnit. The
 * first initPopUp attaches handlers and builds everything through set_UnitInfo; later calls only
 * rewrite the name with the current piece count. The model and skill textures load through
 * AssetManager callbacks, and their names are kept so Release can free them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPopup : PopupControl
{

    #region Const

    const float START_Y = 0f;
    /// <summary>
    /// get_NaviPos spaces entries 60 apart downward; index 2 gives y -120.
    /// </summary>
    const float TERM_Y = -60f;

    #endregion Const

    #region Field

    private UnitTableData       m_UnitTableData;
    private int                 m_nUnitPieceNum;
	private int					m_nNeedPieceNum;

    public  TextMesh            m_UnitName;
    public  tk2dSprite          m_UnitPlusNum;
    public  tk2dSprite          m_UnitNameBack;
	public	tk2dSprite			m_UnitType;

    private GameObject          m_UnitObj;
    private string              m_UnitAssetName;
    public  Transform           m_UnitModelTr;
    public  tk2dUIItem          m_TouchArea;
    private Vector2             touchMovePos;

    private int                 m_nEvolNum;
    public  InfoUIStarObj       m_InfoUIStarObj;

    private StageData[]         m_DropStage;

    public  GameObject          m_Navigation_Prefab;
    public  List<Navigation_Obj>      m_aList;

    public  tk2dUIItem[]        m_aSkillIcon;
    public  tk2dUIItem[]        m_aSkillInfoIcon;
    public  tk2dSpriteFromTexture[] m_aSkillTexture;

    public  tk2dSlicedSprite    m_SkillTitle;
    public  GameObject          m_SkillTitleArrow;
    public  TextMesh            m_SkillTitleName;

    public  TextLabel           m_SkillTitleSub;
    
    private List<string> m_SkillAssetName = new List<string>();

    public tk2dUIItem m_Btn_Out;

    private float rotateSpeed = 30f;

    #endregion Field

    #region Func

    public override void initPopUp( PopupData _popupData )
    {
        base.initPopUp( _popupData );
                              
        // Handlers are attached only on the first init, so reopening the popup does not subscribe
        // them again.
        if( !m_bInit )
        {
            m_TouchArea.OnDown      += touch_UnitDown;
            m_TouchArea.OnRelease   += touch_UnitRelease;

            for( int i=0; i < m_aSkillIcon.Length; ++i )
            {
                m_aSkillIcon[i].OnDownUIItem += touch_SkillDown;
                m_aSkillIcon[i].OnRelease += touch_SkillRelease;

                m_aSkillInfoIcon[i].OnClickUIItem += Touch_SkillInfo;
            }

            m_Btn_Out.OnClick += OutEvent;
            
            m_bInit = true;

            set_UnitInfo();
        }
        else
        {
            // On reopen, the piece count is reread by table ID and the name line becomes name plus
            // a "have/need" piece text. The shared StringBuilder is reset to length zero before
            // each format.
            m_nUnitPieceNum     = UserMain.instance.get_UnitPiece( m_UnitTableData.tableID );

            TextData.commonStringBuilder.Length = 0;
            TextData.commonStringBuilder.AppendFormat(      TextData.StatInfoText[35], m_nUnitPieceNum, m_nNeedPieceNum );
            string pieceNum = TextData.commonStringBuilder.ToString();
            TextData.commonStringBuilder.Length = 0;
            TextData.commonStringBuilder.AppendFormat(      TextData.StatInfoText[ 0 ],     m_UnitTableData.name, pieceNum );
            m_UnitName.text     = TextData.commonStringBuilder.ToString();            
        }
    }


    public override void Release()
    {
        base.Release();   
             
        release_UnitAsset();
        release_SkillAsset();

        m_InfoUIStarObj.Release();
    }


    void set_UnitInfo()
    {
        for( int i=0; i < m_aList.Count; ++i )
            Destroy( m_aList[i].gameObject );
        m_aList.Clear();            

        int nUnitPlus   = 0;
        int nLevel      = 0;
		int nUpgradeNum = 0;

        // With neither selection set, the method returns and the fields keep their earlier values.
        if( GameData.SelectedUnit == null && GameData.SelectedUnsummonedUnit == 0 )
            return;

        if( GameData.SelectedUnit != null )
        {          
            m_UnitTableData     = GameData.SelectedUnit.unitTableData;
            m_nUnitPieceNum     = GameData.SelectedUnit.piece;

			// The needed pieces come from the next evolution step; at the maximum evolution the
			// value is zero.
			if( GameData.SelectedUnit.evolutionNum < DefineClass.MAX_UNIT_EVOLUTION_NUM )
				m_nNeedPieceNum = TableDataManager.instance.get_UnitEvolutionTableData( GameData.SelectedUnit.evolutionNum + 1 ).needPieceNum;
			else
				m_nNeedPieceNum = 0;

			// Evolution 0 is shown as 3 stars. The unsummoned branch below uses 1 star, 0 owned
			// pieces and the step-1 requirement, and it leaves level and upgrade at 0.
			m_nEvolNum          = (GameData.SelectedUnit.evolutionNum == 0) ? 3 : GameData.SelectedUnit.evolutionNum;

			nLevel              = GameData.SelectedUnit.level;

			nUpgradeNum			= GameData.SelectedUnit.upgradeNum;
        }
        else if( GameData.SelectedUnsummonedUnit != 0 )
        {
            m_UnitTableData     = TableDataManager.instance.get_UnitTable( GameData.SelectedUnsummonedUnit );
            m_nUnitPieceNum     = 0;
			m_nNeedPieceNum     = TableDataManager.instance.get_UnitEvolutionTableData( 1 ).needPieceNum;
            m_nEvolNum          = 1;
        }
        
        // The previous model is released while m_UnitAssetName still holds the old name, before
        // the new name is set and loaded.
        release_UnitAsset();

        m_UnitAssetName         = m_UnitTableData.assetID.ToString();
        load_UnitAsset();        
        load_SkillAsset();
        
        if( m_InfoUIStarObj != null )
        {
            m_InfoUIStarObj.set_Start( m_nEvolNum );
        }        
        
        m_UnitName.text   = string.Format( TextData.StatInfoText[ 0 ], string.Format( TextData.StatInfoText[ 16 ], nLevel ), m_UnitTableData.name );

		// Maps the upgrade number to the plus badge: 3, 5, 7 and 10 give +1; 8 and 11 give +2; any
		// other value gives no badge.
		switch( nUpgradeNum )
		{
		case 3:
		case 5:
		case 7:
		case 10:
            nUnitPlus = 1;
			break;

		case 8:
		case 11:
			nUnitPlus = 2;
			break;

		default:
            break;
        }

        m_UnitPlusNum.gameObject.SetActive( ( nUnitPlus > 0 ) );        
        if( nUnitPlus > 0 )
        {
            m_UnitPlusNum.SetSprite( TextData.getSpriteName( TextData.PlusNum, nUnitPlus ) );
            m_UnitName.transform.localPosition = new Vector3( 5f, 1f, -2f );
            // The badge x follows the name length: with 10 characters and a font size of 20,
            // (10-3)*20/2+7 gives 77.
            m_UnitPlusNum.transform.localPosition = new Vector3( (m_UnitName.text.Length - 3) * m_UnitName.fontSize / 2 + 7f, -3, 1f );
        }

		TextData.commonStringBuilder.Length = 0;
		// The job icon sprite name is formatted from attackType as an integer.
		TextData.commonStringBuilder.AppendFormat( TextData.JobTypeIcon, ( int )m_UnitTableData.attackType );

		m_UnitType.SetSprite( TextData.commonStringBuilder.ToString() );

		// Sets the name background colour per upgrade tier; 12 and any unlisted value leave the
		// colour as it was.
		switch( nUpgradeNum )
		{
		case 1:
            // 기본 진화
			m_UnitNameBack.color       = new Color( 0.74509805f, 0.7921569f, 1f );
			break;

		case 3:
		case 2:
            // 1차 강화
			m_UnitNameBack.color       = new Color( 0.13333334f, 0.6313726f, 0f );
			break;

		case 4:
		case 5:
            // 2차 강화
			m_UnitNameBack.color        = new Color( 0.06666667f, 0.76862746f, 1f );
			break;

		case 6:
		case 7:
		case 8:
            // 3차 강화
			m_UnitNameBack.color        = new Color( 0.6509804f, 0.2784314f, 1f );
			break;

		case 9:
		case 10:
		case 11:
            // 4차(sp) 강화
			m_UnitNameBack.color        = new Color( 1f, 0.87058824f, 0f );
			break;

		case 12:
            // 최종 강화
			break;
		}

		for( int i=0; i<m_aSkillInfoIcon.Length; ++i )
		{
			m_aSkillInfoIcon[ i ].gameObject.SetActive( false );
		}
    }


    Vector3 get_NaviPos( int _idx )
    {
        float posY = START_Y + TERM_Y * _idx;

        return new Vector3( 0, posY, -10 );
    }

    void OutEvent()
    {
        SoundManager.instance.playFxSound( SoundIndex.menu_button_1 );
        sendPopResult( PopResult.OK );
    }
    
    void load_UnitAsset()
    {
        AssetManager.instance.LoadUnit( m_UnitAssetName, new assetLoadCompleteDel( unitLoadComDel ) );
    }

    /// <summary>
    /// Acts only after a model name has been set; it destroys the model object and releases the
    /// asset under that name.
    /// </summary>
    void release_UnitAsset()
    {
        if( m_UnitAssetName != null )
        {
            Destroy( m_UnitObj );
            AssetManager.instance.ReleaseAsset( m_UnitAssetName );
        }        
    }

    void unitLoadComDel( string _name )
    {
        // The load callback builds the GUI model under m_UnitModelTr, turned by Rotate180, on the
        // GUI layer.
        m_UnitObj = UnitManager.instance.make_GUIUnit( _name, Vector3.zero, DefineClass.Rotate180.eulerAngles, m_UnitModelTr, TextData.GUILayer, false );
    }

    void touch_UnitDown()
    {
        touchMovePos = m_TouchArea.Touch.position;
        // Rotation updates are subscribed only while the touch is held, and release removes them.
        tk2dUIManager.Instance.OnInputUpdate += touch_UnitUpdate;
    }

    void touch_UnitRelease()
    {
        tk2dUIManager.Instance.OnInputUpdate -= touch_UnitUpdate;
    }
    
    void touch_UnitUpdate()
    {
        if( m_UnitModelTr != null )
        {
            // The change is previous minus current position, and horizontal drag becomes a y
            // rotation scaled by deltaTime and rotateSpeed. For example, x going from 100 to 110
            // with deltaTime 0.02 gives -10*0.02*30 = -6 degrees. The current position is then
            // stored for the next frame.
            touchMovePos        -= m_TouchArea.Touch.position;
            touchMovePos.y       = touchMovePos.x * Time.deltaTime * rotateSpeed;
            touchMovePos.x       = 0;
            m_UnitModelTr.Rotate( touchMovePos );
            touchMovePos        = m_TouchArea.Touch.position;
        }                    
    }

    
    void load_SkillAsset()
    {
        // Requests a texture for each non-zero skill ID among the first maxSkillNum slots; results
        // arrive in skillLoadComDel.
        for( int i=0; i < m_UnitTableData.maxSkillNum; ++i )
        {
            if( m_UnitTableData.aSkill[i] != 0 )
            {
                AssetManager.instance.LoadSkillTex( m_UnitTableData.aSkill[i], new assetLoadCompleteDel( skillLoadComDel ) );
            }
        }
    }

    void release_SkillAsset()
    {
        for( int i=0; i < m_SkillAssetName.Count; ++i )
        {
            AssetManager.instance.ReleaseAsset( m_SkillAssetName[i] );
        }
    }

    void skillLoadComDel( string _name )
    {
        // Finds the slot whose texture path equals the loaded name, builds its sprite, and records
        // the name for release_SkillAsset; only the first match is used.
        for( int i=0; i < m_UnitTableData.maxSkillNum; ++i )
        {
            string assetName = TextData.TextureAssetPath( MoneyType.SkTex, m_UnitTableData.aSkill[i] );
            if( assetName.Equals( _name ) )
            {
                m_aSkillTexture[i].Create( tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture( _name ), tk2dBaseSprite.Anchor.MiddleCenter, this.transform );                
                m_SkillAssetName.Add( _name );
                break;
            }
        }
    }

    void Touch_SkillInfo( tk2dUIItem _itemObj )
    {
        // Maps the tapped info icon to its slot, stores that skill ID in
        // GameData.SelectedSkillIDX, and opens the skill info window.
        for( int i=0; i < m_aSkillInfoIcon.Length; ++i )
        {
            if( _itemObj == m_aSkillInfoIcon[ i ] )
            {
                GameData.SelectedSkillIDX = m_UnitTableData.aSkill[ i ];
                UIManager.instance.addUIMenu( UI_InfoType.Skill_InfoWindow );
                break;
            }
        }
    }

    void touch_SkillDown( tk2dUIItem _skill )
    {
        // If the pressed item matches no icon, skillIdx stays 0 and slot 0's skill is shown.
        int skillIdx = 0;
        for( int i = 0; i < m_aSkillIcon.Length; ++i )
        {
            if( _skill == m_aSkillIcon[ i ] )
            {
                skillIdx = i;
            }
        }

        SkillTableData skillData = TableDataManager.instance.get_SkillTableData( m_UnitTableData.aSkill[ skillIdx ] );
                        
        m_SkillTitle.gameObject.SetActive( true );
        m_SkillTitleName.text = skillData.skillName;
        m_SkillTitleSub.text  = skillData.get_InfoText( skillData.maxSkillLv, skillIdx, DefineClass.MAX_SKILL_Lv );        
        // The tooltip is 80 taller than the text. The arrow x is -220 plus 100 per slot, so slot 2
        // gives -20.
        m_SkillTitle.dimensions = new Vector2( 560f, m_SkillTitleSub.GetHeightSize() + 80f );
        m_SkillTitleArrow.transform.localPosition = new Vector3( -220f + 100 * skillIdx, -9f, 0f );
        m_SkillTitleName.transform.localPosition = new Vector3( -255f, m_SkillTitleSub.GetHeightSize() + 45f, -1f );
        m_SkillTitleSub.transform.localPosition  = new Vector3( -255f, m_SkillTitleSub.GetHeightSize() + 15f, -1f );          
    }

    void touch_SkillRelease()
    {
        m_SkillTitle.gameObject.SetActive( false );
    }

    #endregion Func
}
