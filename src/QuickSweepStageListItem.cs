/*
 * Shows one stage row in a quick-sweep list. set_ListItem stores the stage row, shows the stage's
 * first nonzero unit piece as an icon, and calls refresh_Count. refresh_Count chooses one of three
 * button states from the star count and today's remaining entries, then draws that state. A tap
 * starts the sweep flow in Sweep or the entry-reset flow in NoCount, and a reset reply triggers
 * another refresh.
 */
using UnityEngine;

public class QuickSweepStageListItem : MonoBehaviour 
{
	public Transform	m_ItemTr;
	public tk2dUIItem	m_SweepBtn;
	public tk2dSprite	m_SweepTextSp;
	public tk2dSlicedSprite m_BtnSliceSp;

	public TextLabel	m_SweepText;
	public FontShadow 	m_FontShadow;

	private Item_IconObj 	m_ItemIcon;
	private StageTableData  m_StageTableData;
	private StageData		m_StageData;
	private int				m_nEnterCount;
	
	/// <summary>
	/// NotClear means fewer than 3 stars, NoCount means no entries are left today, and Sweep means
	/// entries remain.
	/// </summary>
	private enum BtnState { NotClear = 0, NoCount = 1, Sweep = 2 }
	private BtnState		m_BtnState;
	private StageTableData stageTable { get { return m_StageTableData; } }

	string [] resizeText;
	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}

	bool bTouch = false;
	Vector3 touchStartPos = Vector3.zero;

	private void Touch_Move()
	{
		// 유닛 리스트를 터치했고 일정치 이상 움직이면 정보창 띄우는것을 취소한다.
		if(bTouch)
		{
			// Horizontal travel of 20 units or more, for example x 300 to 280, cancels the tap, so
			// SweepBtnUI does not run on release.
			float yPos = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
			
			if(yPos >= 20.0f)
			{
				bTouch = false;
			}
		}
	}	
	
	private void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if(bTouch)
		{
			SweepBtnUI();
		}
	}

	public void set_ListItem(StageTableData _tableData)
	{
		m_StageTableData = _tableData;
		m_StageData = new StageData(_tableData.stageIndex);
		
		// Handlers are attached before the piece check. If that check returns early, no icon is
		// made, refresh_Count is not called and m_BtnState keeps its default NotClear, so taps do
		// nothing.
		m_SweepBtn.OnDown 		+= Touch_Down;
		m_SweepBtn.OnRelease 	+= Touch_Release;

		// 유닛조각 확인...
		if( stageTable.aUnitPiece == null )
		{
			Debug.LogError("Not Found Unit Piece:" + stageTable.stageIndex);
			return;
		}

		int pieceID = get_monID();

		// item icon 생성
		m_ItemIcon = UIManager.instance.MakeItemIconObj(m_ItemTr, Vector3.zero);
		m_ItemIcon.transform.localScale = Vector3.one;
		m_ItemIcon.set_IconData( MoneyType.SoStn, pieceID );
		m_ItemIcon.hide_HaveNum(true);
		
		refresh_Count();
	}

	private int get_monID()
	{
		// 몬스터 조각 ID 설정
		for(int i = 0; i < stageTable.aUnitPiece.Length; i++)
		{
			// Returns the first nonzero entry, so {0, 0, 1203} gives 1203; an all-zero or empty
			// array gives 0.
			if( stageTable.aUnitPiece[i] != 0 )
				return stageTable.aUnitPiece[i];
		}

		return 0;
	}

	public void refresh_Count()
	{
		// A stage needs 3 stars before it can be swept, and below that the entry count is not
		// computed.
		if( UserMain.instance.get_StageStarNum(stageTable.stageIndex) < 3 )
		{
			m_BtnState = BtnState.NotClear;
		}
		else
		{
			int maxEnterNum = 0;
			switch(stageTable.dungeonType)
			{
				case DungeonType.Elite:				maxEnterNum = DefineClass.MAX_ELITENUM;				break;
				case DungeonType.TribeDungeon:		maxEnterNum = DefineClass.MAX_TRIBEENTERNUM;		break;
				default:							maxEnterNum = DefineClass.MAX_ELITENUM;				break;
			}

			// Remaining entries are the maximum minus today's used count. With a maximum of 3 and
			// 1 used, 2 remain and the state is Sweep; with 3 used, 0 remain and the state is
			// NoCount.
			m_nEnterCount = maxEnterNum - UserMain.instance.get_EliteTribeStageEnterCount( stageTable.stageIndex );
			m_BtnState = (m_nEnterCount > 0) ? BtnState.Sweep : BtnState.NoCount;
		}

		// 상태에 따른 다른 표현
		switch(m_BtnState)
		{
		case BtnState.NotClear:			// 도전이 불가능한 상태			
			m_SweepTextSp.gameObject.SetActive(true);
			m_SweepText.gameObject.SetActive(false);
			
			m_SweepTextSp.SetSprite ( TextData.FormatText(TextData.ButtonText, 25) );	// 스테이지 미클리어
			m_BtnSliceSp.SetSprite ( TextData.CommonButton_Disable );					// Border
			m_BtnSliceSp.color = Color.white;
			break;
		case BtnState.NoCount:			// 도전이 불가능한 상태			
			// In NoCount, tribe dungeons show the count text, which then reads 0 or less, and
			// other stages show a finished sprite. Both cases gray the border.
			if(m_StageData.dungeonType == DungeonType.TribeDungeon)
			{
				m_SweepTextSp.gameObject.SetActive(false);
				m_SweepText.gameObject.SetActive(true);
				
				m_SweepText.text = TextData.FormatText(TextData.StageUIText[11],  m_nEnterCount);	// 오늘 도전 횟수
				m_BtnSliceSp.SetSprite ( TextData.CommonButton_eOn );					// Border
				m_BtnSliceSp.color = Color.gray;
			}
			else
			{
				m_SweepTextSp.gameObject.SetActive(true);
				m_SweepText.gameObject.SetActive(false);
				
				m_SweepTextSp.SetSprite ( TextData.FormatText(TextData.ButtonText, 27) );	// 도전 횟수 종료
				m_BtnSliceSp.SetSprite ( TextData.CommonButton_eOn );						// Border
				m_BtnSliceSp.color = Color.gray;
			}
			break;
		case BtnState.Sweep:			// 도전이 가능한 상태
			m_SweepTextSp.gameObject.SetActive(false);
			m_SweepText.gameObject.SetActive(true);
			
			m_SweepText.text = TextData.FormatText(TextData.StageUIText[11],  m_nEnterCount);	// 오늘 도전 횟수
			resizeText = m_SweepText.text.Split(TextSize.charNewLine);
			
			// When the formatted text runs past two lines, the font drops to 15 and the same text
			// is set again.
			if(resizeText.Length > 2)
			{
				m_SweepText.textMesh.fontSize = 15;
				m_SweepText.text = TextData.FormatText(TextData.StageUIText[11], m_nEnterCount);
			}
			m_FontShadow.text = m_SweepText.text;
				
			m_BtnSliceSp.SetSprite ( TextData.CommonButton_eOn );								// Border
			m_BtnSliceSp.color = Color.white;
			break;
		}
	}
	
	// Sweep Button Event.
	private void SweepBtnUI()
	{
		switch(m_BtnState)
		{
		// NotClear ignores taps. Tribe dungeons in NoCount also do nothing, because reset_Count
		// returns at once for them.
		case BtnState.NotClear:			// not touch.			
			break;
		case BtnState.NoCount:			// Open RestCount Popup.			
			reset_Count();
			break;
		case BtnState.Sweep:			// Open Sweep UI.			
			OpenSweepUI();
			break;
		}
	}
	
	// Release
	public void Release()
	{
		if(m_ItemIcon != null)
		{
			m_ItemIcon.Release();
		}
	}


	#region Reset Count Event
	private void reset_Count()
	{
		if(m_StageData.dungeonType == DungeonType.TribeDungeon)		return;
		
		// There are three outcomes. A VIP level below the shop's openVIPLv shows a VIP guide; no
		// resets left shows an alert or a VIP guide; otherwise a Yes/No popup shows the GoBell
		// cost and the resets left.
		ShopTableData shopTable = TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt);
		
		// ViP Lv 확인
		if( UserMain.instance.VIPLv < shopTable.openVIPLv)
		{
			PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData( string.Format(TextData.PopUpText[7], shopTable.openVIPLv ) ));
		}
		else if(TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite - UserMain.instance.EliteStgResetCnt(stageTable.stageIndex) <= 0)
		{
			// This branch is reached when resetElite for the current VIP level minus this stage's
			// used resets is 0 or less, for example 2 allowed with 2 used. At the maximum VIP
			// level only an alert is shown.
			if(UserMain.instance.VIPLv >= TableDataManager.instance.MaxVIPLv)
			{
				PopUpManager.instance.addAlertPopDialog( TextData.StageUIText[26] );
			}
			else
			{
				PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData( string.Format(TextData.PopUpText[8], 
				                                                                                     string.Format(TextData.StatInfoText[0], TextData.GlovalText[23], TextData.GlovalText[24]),
				                                                                                     TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite)));
			}
		}
		else
		{
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, new PopupData(PopupType.Choise, null, 
			                                                                    string.Format(TextData.PopUpText[90], TextData.GlovalText[23], get_EliteResetGobell(stageTable.stageIndex), 
			                                                                    (TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).resetElite - UserMain.instance.EliteStgResetCnt(stageTable.stageIndex))),
			                                                                    resetPopResult ));
		}
	}
	
	private int get_EliteResetGobell(int _nStgIDX)
	{
		// The GoBell price comes from the reset shop row, selected by how many resets this stage
		// has already had.
		return TableDataManager.instance.get_ShopTableData(ShopType.RsElCnt).get_ResetNum(UserMain.instance.EliteStgResetCnt(_nStgIDX) );
	}
	
	// 스테이지 잠김... 선택된 스테이지 초기화 & 팝업.
	private void resetPopResult(PopResult _res, object _param)
	{
		// When Yes is pressed, the price is computed again and the GoBell balance is checked
		// against it before the request is sent.
		if( _res == PopResult.Yes && UserMain.instance.checkPlayerPoint(MoneyType.GoBell, get_EliteResetGobell(stageTable.stageIndex)) )
		{
			NetManager.instance.SendEliteEnterReset(stageTable.stageIndex, receiveCntResetDel);
		}
	}
	
	/// <summary>
	/// Event the stage enter reset recive delete.
	/// </summary>
	/// <param name="_pData">_p data.</param>
	private void receiveCntResetDel(System.Collections.Generic.Dictionary<string, object> _pData)
	{
		UserMain.instance.reset_ElitStageEnterCount(stageTable.stageIndex, _pData);
		
		refresh_Count();
	}
	#endregion
	
	// 스윕 UI 오픈
	private void OpenSweepUI()
	{
		// A sweep first requires check_1WorldClear for normal dungeons, then a VIP row with
		// open10Sweep set.
		if(!UserMain.instance.check_1WorldClear(DungeonType.Normal))
		{
			PopUpManager.instance.addTimePopDialog( TextData.PopUpText[50] );
			return;
		}
		
		VIPTableData vipTable = TableDataManager.instance.get_VIPTableData( UserMain.instance.VIPLv );
		
		if( !vipTable.open10Sweep )
		{
			PopUpManager.instance.addPopDialog(PopUpUI.VIPGuidePop, new PopupData(TextData.PopUpText[61]));
		}
		else if( check_ClearTkCount(m_nEnterCount) && UserMain.instance.checkPlayerPoint(MoneyType.WtBell, TableDataManager.instance.get_StageTableData(stageTable.stageIndex).needPoint * m_nEnterCount))
		{
			// Tickets for all remaining entries and WtBell of needPoint times entries must both be
			// available; for example, needPoint 6 with 3 entries needs 18.
			Call_SweepUI(m_nEnterCount);
		}
	}
	
	private bool check_ClearTkCount(int _useCount)
	{
		if(_useCount == 0)
		{
			_useCount = 10;
		}
		
		return UserMain.instance.checkPlayerPoint(MoneyType.ClrTk, _useCount);
	}
	
	// Sweep UI Call.
	private void Call_SweepUI(int _ticketNum)
	{
		// The ticket count, the cleared request and the stage are all stored before the
		// ResultSweep menu is added.
		GameData.UseTicketNum = _ticketNum;
		GameData.SelRequestData = null;
		GameData.SelectStage = m_StageData;
		
		UIManager.instance.addUIMenu(UI_InfoType.ResultSweep, null);
		
		UserMain.instance.set_DungeonEnterCount(m_StageData.dungeonType, m_StageData.worldIndex, UserMain.instance.get_EliteTribeStageEnterCount(stageTable.stageIndex) - GameData.UseTicketNum);
	}
}
