/*
 * Renders one hero card in a unit list in one of two layouts. The owned layout shows level, a name
 * colour for the upgrade tier and the upgrade-material slots. The unowned layout shows summon
 * stones out of 10 and a summon prompt. set_UnitData stores the data and builds the card, and
 * Refresh later compares cached upgrade, evolution and level values with the unit data and
 * rebuilds only what changed. A press that moves less than 20 pixels vertically before release
 * selects the unit and opens the unit menu or the summon-stone window. A confirmed summon sends an
 * evolution request, and its reply marks the card owned and redraws it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit_CardObj : MonoBehaviour {
	public	tk2dUIItem		m_UnitCardObj;

	private	Unit_IconObj	m_UnitIcon;
	public	Transform		m_UnitIconTr;
	private	GameObject		m_UnitFrameEffect;

	public	TextMesh		m_UnitName;				// 이름
	public	tk2dSprite		m_UnitNameBack;
	public	GameObject		m_UnitNameBack2;
	public	tk2dSprite		m_UnitType;
	public	tk2dSlicedSprite m_UnitBack;

	public	tk2dUIProgressBar	m_SoStoneBar;
	public	TextMesh		m_HaveSoStone;			// 가지고 있는 소환석

	public	GameObject[]	m_aMat;
	public	tk2dSprite[]	m_aSp_MatPlus;
	/// <summary>
	/// Last drawn state of each material slot; a slot is redrawn only when the unit's state differs
	/// from this or m_bRefreshFlg is set.
	/// </summary>
	private UpgradeMatState[] m_aMatState = new UpgradeMatState[6];

	public	List<Item_IconObj>		m_MatList;		// 내가 장착한 아이템
	/// <summary>
	/// Forces every material slot to redraw on the next set_UpgradeMatState; Refresh clears it
	/// first and sets it when the upgrade tier or level changed.
	/// </summary>
	private	bool			m_bRefreshFlg = false;	// 갱신필요유무

	public	GameObject		m_Alarm;				// 알람

	public	TextMesh		m_SummonText;			// 소환하기 문구
	public	tk2dUIItem		m_SummonBtn;


	public	UnitData		m_Data;					// 영웅정보
	public	UnitTableData	m_TableData;			// 유닛정보
	public	bool			m_bIsHave = false;		// 가지고 있는 유무

	/// <summary>
	/// Cached copies of the unit's upgrade and evolution numbers; Refresh compares them with m_Data
	/// to decide what to rebuild.
	/// </summary>
	private int				m_nUpgreadeNum;			// 유닛 진화 상태
	private int				m_nEvolutionNum = -1;	// 유닛 초월 상태
	/// <summary>
	/// True while a press on the card still counts as a tap; a drag or a press on a material icon
	/// clears it.
	/// </summary>
	private bool			bTouch = false;			// touch체크
	private Vector3			touchStartPos;			// touch처음위치
	private bool			bItemIconTouch = false;	// 아이템 넘어갈때
	public	int				Line;					// 테이블 라인 위치


	void Start()
	{
		m_UnitCardObj.OnDown	+= Touch_Down;
		m_UnitCardObj.OnRelease	+= Touch_Release;
		m_SummonBtn.OnClick		+= Touch_Summon;
	}

	public void Release()
	{
		m_UnitIcon.Release();

		// Material icons are released and destroyed and their entries set to null, so the list
		// keeps its length.
		for(int i = 0; i < m_MatList.Count; i++) {
			if( m_MatList[i] != null ) {
				m_MatList[i].Release();
				Destroy( m_MatList[i].gameObject );
			}
			m_MatList[i] = null;
		}
	}

	public void set_TribeIcon( bool _bOn )
	{
		if( m_UnitIcon == null ) {
			return;
		}
		m_UnitIcon.set_TribeIcon( _bOn, m_TableData.tribeType );
	}


	public void Refresh()
	{
		// 알람
		if( m_Data != null ) {
			m_Alarm.SetActive( m_Data.check_ActiveAction() );
		}


		m_bRefreshFlg = false;

		if( m_bIsHave ) {
			// An owned card is not updated while no unit is selected in GameData.
			if(GameData.SelectedUnit == null) return;

			// An upgrade change rebuilds the icon, title colour and name, destroys every material
			// icon and sets the refresh flag, so set_UpgradeMatState below draws every slot fresh.
			if( m_nUpgreadeNum != m_Data.upgradeNum ) {
				m_nUpgreadeNum = m_Data.upgradeNum;
				m_UnitIcon.set_UnitData( m_Data );

				set_UnitTitleColor();

				// The name is reset before the plus suffix is appended, so repeated refreshes do
				// not stack suffixes.
				m_UnitName.text = m_TableData.name;

				set_UnitUpgradePlusNum();

				for(int i = m_MatList.Count-1; i >= 0; i--) {
					m_MatList[i].Release();
					Destroy( m_MatList[i].gameObject );
					m_MatList.Remove( m_MatList[i] );
				}
				m_MatList.Clear();

				m_bRefreshFlg = true;
			}

			if( m_nEvolutionNum != m_Data.evolutionNum ) {
				m_nEvolutionNum = m_Data.evolutionNum;
				m_UnitIcon.Refresh( m_Data );
			}

			// A level change also forces a redraw, since the HAVE marker depends on the unit's
			// level against the material's limit level.
			if( m_UnitIcon.levelNum != m_Data.level ) m_bRefreshFlg = true;

			m_UnitIcon.set_Level( m_Data.level );

			// 재료 표시
			set_UpgradeMatState(m_bIsHave);
		}else{
			int myPiece = 0;
			if( m_Data != null ) {
				myPiece = m_Data.piece;
			}

			// Pieces are shown out of a fixed 10, and the bar fills a tenth per piece: 4 pieces
			// gives "4 / 10" and a value of 0.4. The fill sprite is hidden at 0 pieces.
			m_HaveSoStone.text = myPiece + " / " + 10 + "";
			m_SoStoneBar.Value = myPiece * 0.1f;

			m_SoStoneBar.slicedSpriteBar.gameObject.SetActive( (myPiece > 0) );
		}
	}

	public void set_UnitData( UnitData _data, bool _isHave)
	{
		m_Data			= _data;
		// Caching here means a later Refresh reacts only to changes made after this call.
		m_nUpgreadeNum	= m_Data.upgradeNum;
		m_nEvolutionNum	= m_Data.evolutionNum;
		m_bIsHave		= _isHave;

		set_UnitData( m_Data.unitTableData );
	}

	public void set_UnitData( UnitTableData _data )
	{
		// 아이템 데이타 set
		m_TableData	= _data;

		set_UnitCard();		
	}

	private void set_UnitCard()
	{
		// The unit icon is created on first use and afterwards only rebound to the current data.
		make_UnitIcon();

		// 유닛 이름
		m_UnitName.text = m_TableData.name;

		if( m_bIsHave ) {
			// 유닛 타입
			TextData.commonStringBuilder.Length = 0;
			TextData.commonStringBuilder.AppendFormat( TextData.JobTypeIcon, (int)m_TableData.attackType );
			m_UnitType.SetSprite( TextData.commonStringBuilder.ToString() );
			m_UnitName.color = Color.white;
			m_UnitNameBack.SetSprite( TextData.getSpriteName(TextData.Hero_nametag, 0) );
			m_UnitNameBack.transform.localPosition	= new Vector3( 0f, 65f, -2f );
			m_UnitNameBack2.SetActive( true );

			// 승급 기호
			set_UnitUpgradePlusNum();

			// 이름 배경 컬러
			set_UnitTitleColor();

			// 유닛 백
			m_UnitBack.SetSprite( "Hero_List_1" );
			
			// 콜렉션 갱신
			m_Data.check_ActiveAction();

			set_UpgradeMatState(m_bIsHave);
		}
		// 소환 가능
		else{
			// 유닛 타입
			m_UnitType.SetSprite( TextData.FormatText(TextData.Hero_JobType,  (int)m_TableData.attackType));
			m_UnitName.color = new Color( 24f/255f, 21f/255f, 20f/255f );
			m_UnitNameBack.SetSprite( TextData.getSpriteName(TextData.Hero_nametag, 1) );
			m_UnitNameBack.transform.localPosition	= new Vector3( 0f, 60f, -2f );
			m_UnitNameBack2.gameObject.SetActive( false );

			// 유닛 백
			m_UnitBack.SetSprite( "Hero_List_2" );

			// Unowned cards hide every material slot.
			for(int i = 0; i < m_aMat.Length; i++) m_aMat[i].SetActive( false );

			int myPiece = 0;
			if( m_Data != null ) {
 				myPiece = m_Data.piece;
			}

			m_HaveSoStone.text = myPiece + " / " + 10 + "";
			m_SoStoneBar.Value = myPiece * 0.1f;
			
			m_SoStoneBar.slicedSpriteBar.gameObject.SetActive( (myPiece > 0) );
		}
		// The summon-stone bar and count are visible only on unowned cards.
		m_SoStoneBar.gameObject.SetActive( !m_bIsHave );
		m_HaveSoStone.gameObject.SetActive( !m_bIsHave );
		

		// 알람
		if( m_Data != null ) {
			m_Alarm.SetActive( m_Data.check_ActiveAction() );
		}


		// The summon prompt and frame effect appear when an unowned unit's pieces reach the piece
		// count of evolution table entry 1.
		if( m_Data != null && !m_bIsHave && m_Data.piece >= TableDataManager.instance.get_UnitEvolutionTableData( 1 ).needPieceNum ) {

			m_SummonText.gameObject.SetActive( true );
			m_SummonText.text =  TextData.UnitUIText[29];
			
			// The effect is created once and sized to the icon's world scale. After Destroy,
			// Unity's null comparison treats the reference as null, so a later call creates it
			// again.
			if (m_UnitFrameEffect == null)
			{
				m_UnitFrameEffect = EffectManager.instance.addUIOneShotEffect("UI_Line_Size", this.m_UnitIconTr, new Vector3(0f, 0f, -8f));
				ParticleSize effSize = m_UnitFrameEffect.GetComponent<ParticleSize>();
				effSize.SetSize(m_UnitFrameEffect.transform.lossyScale.x);
			}
		}
		else{
			m_SummonText.gameObject.SetActive( false );
			
			if (m_UnitFrameEffect != null)
			{
				Destroy(m_UnitFrameEffect);
			}
		}
	}


	private void set_UnitUpgradePlusNum()
	{
		switch( m_Data.upgradeNum ) {
		// Upgrade numbers 3, 5, 7 and 10 add " +1", and 8 and 11 add " +2"; for example upgradeNum
		// 8 shows the name followed by +2, and other numbers leave it plain.
		case 3: case 5: case 7: case 10:	m_UnitName.text += " +1"; break;
		case 8: case 11:					m_UnitName.text += " +2"; break;
		}
	}

	private void set_UnitTitleColor()
	{
		// Reads the cached m_nUpgreadeNum, so callers update it first; tiers 1 to 12 map to six
		// colours, and any other value keeps the current colour.
		switch( m_nUpgreadeNum ) {
		case 1:
			m_UnitNameBack.color = new Color(191f/255f, 192f/255f, 215f/255f);
			break;
		case 2: case 3:
			m_UnitNameBack.color = new Color(70f/255f, 199f/255f, 40f/255f); break;
		case 4: case 5:
			m_UnitNameBack.color = new Color(71f/255f,184f/255f,1);	break;
		case 6: case 7: case 8:
			m_UnitNameBack.color = new Color(185f/255f,94f/255f,1); break;
		case 9: case 10: case 11:
			m_UnitNameBack.color = new Color(255f/255f, 200f/255f, 31f/255f);	break;
		case 12:
			m_UnitNameBack.color = new Color(224f/255f, 52f/255f, 52f/255f);	break;
		}
	}


	// 재료 보여준다.
	private void set_UpgradeMatState( bool _isHave )
	{
		if( m_Data.upgradeUnitMat != null ) {

			if( _isHave ) {
				// Slots follow the unit's material array, so m_aMat, m_aSp_MatPlus and m_aMatState
				// need at least that many entries; a null material leaves its slot as it was.
				for( int i=0; i<m_Data.upgradeUnitMat.Length; ++i ) {

					m_aMat[i].SetActive( true );

					if( m_Data.upgradeUnitMat[i] != null ) {

						if( m_Data.upgradeUnitMat[i].state != m_aMatState[i] || m_bRefreshFlg ) {
							m_aMatState[i] = m_Data.upgradeUnitMat[i].state;

							switch( m_Data.upgradeUnitMat[i].state ) {

							case UpgradeMatState.None :
								m_aSp_MatPlus[i].gameObject.SetActive( false );
								break;

							case UpgradeMatState.HAVE :
								m_aSp_MatPlus[i].gameObject.SetActive( true );
								// The plus marker uses common icon 10 once the unit's level
								// reaches the material's limit level and icon 17 below it; with
								// limit 20 and level 20 it shows icon 10.
								if( TableDataManager.instance.get_UpgradeUnitMatTableData( m_Data.upgradeUnitMat[i].tableID ).limitLevel <= m_Data.level ) {
									m_aSp_MatPlus[i].SetSprite( TextData.getSpriteName( TextData.CommonIcon, 10 ) );
								}
								else {
									m_aSp_MatPlus[i].SetSprite( TextData.getSpriteName( TextData.CommonIcon, 17 ) );
								}
								break;

							case UpgradeMatState.SET :
								m_aSp_MatPlus[i].gameObject.SetActive( false );
								// Each SET redraw replaces this slot's item icon in m_MatList; the
								// previous icon of the slot is destroyed first.
								for( int j = m_MatList.Count-1; j >= 0; j-- ) {
									if( m_MatList[j] != null && m_MatList[j].transform.parent == m_aMat[i].transform ) {
										m_MatList[j].Release();
										Destroy( m_MatList[j].gameObject );
										m_MatList.RemoveAt( j );
									}
								}
								// The new icon sits slightly in front of the slot at scale 0.59,
								// hides its count and reports presses through
								// EquipMatTouchDownDel.
								Item_IconObj TempItemIconObj = UIManager.instance.MakeItemIconObj( m_aMat[i].transform, new Vector3( 0f, -1f, -1f ) );
								TempItemIconObj.set_IconData( MoneyType.PmtMtr, m_Data.upgradeUnitMat[i].tableID );
								TempItemIconObj.set_TouchDel( EquipMatTouchDownDel, null );
								TempItemIconObj.hide_HaveNum(true);
								TempItemIconObj.transform.localScale = new Vector3( 0.59f, 0.59f, 1.0f );
								m_MatList.Add( TempItemIconObj );
								break;
							}
						}// end if
					}// end if
				}// end for
			}
		}// end if
	}

	// 아이템 아이콘 생성
	private void make_UnitIcon()
	{
		if(m_UnitIcon == null) {
			m_UnitIcon = UIManager.instance.MakeUnitIconObj( m_UnitIconTr, DefineClass.gUIZFrontPos );
		}
		if( m_Data != null ) {
			m_UnitIcon.set_UnitData( m_Data );
		}
		else {
			m_UnitIcon.set_UnitData( m_TableData );
		}
	}


	// touch
	private void Touch_Down()
	{
		// When a press on a material icon has set the flag, this card press is skipped once, and
		// the flag is cleared so the next card press counts again.
		if( !bItemIconTouch ) {
			bTouch			= true;
			touchStartPos	= Input.mousePosition;
			// Touch_Move is subscribed only for this press and removed again in Touch_Release.
			tk2dUIManager.Instance.OnInputUpdate	+=  Touch_Move;
		}
		bItemIconTouch		= false;
	}

	private void EquipMatTouchDownDel( Item_IconObj _obj )
	{
		// Cancels the card tap, so pressing a material icon does not also open a menu.
		bItemIconTouch		= true;
		bTouch				= false;
	}

	private void Touch_Move()
	{
		if( bTouch ) {
			float dis = Mathf.Abs( touchStartPos.y - Input.mousePosition.y );
			// A vertical movement of 20 pixels or more, as when scrolling the list, makes the
			// press a drag that no longer selects the card.
			if( dis >= 20f ) {
				bTouch = false;
			}
		}
	}

	private void Touch_Summon()
	{
		// The piece check uses the evolution table entry for the unit's next upgrade number.
		if( m_Data != null && m_Data.piece >= TableDataManager.instance.get_UnitEvolutionTableData( m_Data.upgradeNum+1 ).needPieceNum ) {

			PopupData pData = new PopupData( PopupType.Choise, (TextData.UnitUIText[4]+ " " + TextData.UnitUIText[3]),
				string.Format(TextData.UnitUIText[22],TextData.UnitUIText[3]), SummonUnitPopResult );

			PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, pData );
		}

	}

	private void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate	-=  Touch_Move;

		if( bTouch ) {

			// With neither unit data nor table data there is nothing to select.
			if( m_Data == null && m_TableData == null ) {
				return;
			}

			if( m_Data != null ) {
				GameData.SelectedUnit			= m_Data;
			}
			else {
				GameData.SelectedUnit			= null;
				GameData.SelectedUnsummonedUnit	= m_TableData.tableID;
			}

			// Owned units replace the current UI with the unit main menu; unowned ones open the
			// summon-stone window with the table ID selected.
			if( m_bIsHave ) {
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu( UI_InfoType.Unit_Main, null);
			}
			else {
				if( !m_bIsHave ) {
					GameData.SelectedUnit			= null;
					GameData.SelectedUnsummonedUnit	= m_TableData.tableID;
				}
				UIManager.instance.addUIMenu( UI_InfoType.SoStone_NaviWindow, null );
			}
		}
	}


	private void SummonUnitPopResult( PopResult _result, object _param )
	{
		if( _result == PopResult.Yes ) {
			NetManager.instance.SendEvolutionUnit( m_Data.unitTableID, false, ReceiveUnitSummon );
		}
	}

	// 소환
	private void ReceiveUnitSummon( Dictionary<string,object> _data  )
	{
		// 골드 감소
		long changeGold          = System.Convert.ToInt64( _data[JsonKey.Gold] );
		// The reply's gold, evolution index and summon-stone values are pushed to UserMain before
		// the card redraws.
		UserMain.instance.updateSeverPoint( MoneyType.Gold, changeGold );

		m_nEvolutionNum = System.Convert.ToInt32( _data[JsonKey.EvIdx] );
		// A fresh summon starts at upgrade 1.
		m_nUpgreadeNum	= 1;

		int soStoneCount = System.Convert.ToInt32( _data[JsonKey.SoStn] );

		UserMain.instance.set_NewUnit( m_Data.unitTableID, m_nEvolutionNum );
		UserMain.instance.updateSeverPoint( MoneyType.SoStn, m_Data.unitTableID, soStoneCount );

		// The card switches to the owned layout, and set_UnitCard then hides the summon prompt and
		// destroys the frame effect.
		m_bIsHave = true;

		set_UnitCard();

		// 사운드 실행
		SoundManager.instance.playFxSound( SoundIndex.Gacha_result );


		// The new evolution is reported to the third-party manager and announced over the chat
		// socket.
		ThirdPartyManager.instance.sendUnitEvolution( m_Data.unitTableID, m_nEvolutionNum );
		NetSockets.instance.Send_ChtNtcSht( ChtNtcKind.MON_EV, m_Data.unitTableID, m_nEvolutionNum );
	}


	/// <summary>
	/// Places the card in the list, shows it and records its table line.
	/// </summary>
	public void setUnitCardPosLine( Vector3 _pos, int _line )
	{
		transform.localPosition = _pos;
		gameObject.SetActive( true );
		Line = _line;
	}
}
