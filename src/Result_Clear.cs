using UnityEngine;
using System.Collections.Generic;

// 스테이지 클리어.
public class Result_Clear : UIBase 
{
	/// <summary>
	/// States advance in declaration order: WaitGetItem, GetItem, EndWait, End. Update acts only on
	/// the middle three, so End and None are idle.
	/// </summary>
	private enum UIState
	{
		None,
		WaitGetItem,
		GetItem,
		EndWait,
		End,
	}
	private const float waitEndTime = 0.5f;			// 주는 연출들 끝나고, 기다리는 텀.
	private const float itemPunchTime = 0.3f;		// 아이템 펀치 연출. 0.3 하면, 입체적으로 보입니다.
	private const float effectTime = 0.3f;
	
	// 클리어 하앤 후의 UI.
	public GameObject m_ResultObj;
	public GameObject m_TopObj;
	public GameObject m_BottomObj;
	
	public tk2dSprite[] m_aStar;
	public tk2dSprite[] m_aStarBack;
		
	public GameObject m_GoldIcon;
	public GameObject m_ExpIcon;
	
	public GameObject m_EventGoldIcon;
	public GameObject m_EventExpIcon;
	
	public TextMesh m_getExp;
	public tk2dTextMesh m_EventExpPer;
	public TextMesh m_getGold;
	public TextMesh m_getBonusGold;
	public tk2dTextMesh m_EventGoldPer;
	
	public TextMesh m_WtBell;
	
	public Transform m_UnitListTr;
	public Transform m_RewardListTr;	// 리워드 리스트 TR
	public tk2dUIScrollableArea m_GetItemListScrollableArea;// 획득한 아이템 리스트.
	
	public GameObject	m_AddSkinIcon;	// 스킨샵 아이콘
	private Result_Gamble m_ResultGamble;	// 가챠 연출용.
	
	// 가챠를 돌리는 보스아이템. 돌린 결과로 리스트에 들어간다.
	private GetItemData m_BossItem;	
	
	public tk2dUIItem		m_Btn_Retry;	// 다시하기	.
	public tk2dUIItem		m_Btn_Next;		// 다음스테이지 도전하기	.
	public tk2dUIItem		m_Btn_Ok;		// 확인(나가기)	.
	
	
	public tk2dUIItem		m_GameGuideBtn;	// 게임 정보얻기.
	public tk2dUIItem		m_BtnDamageInfo;	// 데미지랭킹
	private StageData	m_StageData;		// 클리어 한 스테이지.
	private EventIconObj	evtIconObj;		// 이벤트 아이콘.
	
	// 클리어 appear 연출들이 끝나고, 누르면 무언가를 할 수 있게되는 대기상태길이.
	private UIState m_UIState;		// 현재 상태.
		private UIState uiState{ get { return m_UIState; } }
		
		/// <summary>
		/// Entering any state restarts its timer at zero, so every state measures its own time from
		/// entry.
		/// </summary>
		private void set_UIState(UIState _state)
		{ 
			m_fRunTime = 0;
			m_UIState = _state; 
		}
	private float m_fRunTime;		// 상태 진행 시간.
		private float runTime{ get { return m_fRunTime; } set { m_fRunTime = value; } }
	
	// 파티 유닛 리스트.
	private List<StageClear_IconObj> m_aUnitList = new List<StageClear_IconObj>();
	private List<Item_IconObj> m_aItemList = new List<Item_IconObj>();	// 얻은 아이템 리스트. 
	private List<GetItemData> m_GetItemList = new List<GetItemData>();	// 얻은 아이템.
	private List<UnitData> m_UpUnitData = new List<UnitData>();			// 유닛의 업데이트된 데이터.
	
	private List<CardColor> m_RdColoLog = new List<CardColor>();	// 가챠에서 뽑은 리스트.
		
	
	// 아이템 아이콘, gap width.
	private float 	getItemWid = 90;
	private float	getItemGap = 5;
	
	// 유닛 아이콘 리스트 gab width.
	private float 	UNITLIST_GAP = 125;
	
	private Vector3 EventTextPos = Vector3.zero;
	private float   EventTextGap = 5;			// 이벤트 텍스트 간격.
	
	private StageData stageData
	{
		get { return m_StageData; }
	}
	
	public override void BringIn ()
	{
		base.BringIn ();
		if (m_bInit == false)
		{
			m_StageData = GameData.SelectStage;

			m_Btn_Ok.OnClick += OkBtnUI;
			m_Btn_Retry.OnClick += RetryBtnUI;
			m_Btn_Next.OnClick += NextBtnUI;
			m_GameGuideBtn.OnClick += GameGuideUI;
			m_BtnDamageInfo.OnClick += TouchDamageInfo;
			
			m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);
			
			TutoManager.instance.BtnAdd(79, m_Btn_Ok.gameObject);
		
			// 일반 또는 엘리트던전 클리어면,  사운드.	
			if(stageData.dungeonType == DungeonType.Normal || stageData.dungeonType == DungeonType.Elite
				 || stageData.dungeonType == DungeonType.TribeDungeon
				 || stageData.dungeonType == DungeonType.CaptureDungeon)
			{
				SoundManager.instance.playFxSound(SoundIndex.Gacha_hero);
			}
			else// 그 외는 success.
			{
				SoundManager.instance.playFxSound(SoundIndex.in_success);
			}
			
			m_bInit = true;
			
			// 스페셜 던전 입장 횟수 미션 체크.
			if(stageData.dungeonType == DungeonType.Sp)
			{
				SpDungeonType type = TableDataManager.instance.get_WorldTableData(stageData.worldIndex).spType;
				MissionManager.instance.missionSpDungeonEnter(type);
			}
			
			// The result panel stays hidden until the server answers. receive_StageEnd shows it
			// only long enough to measure text widths, then hides it again until set_ClearUI.
			m_ResultObj.SetActive(false);	// 결과 화면 숨김.  - update로 넘어가면서 화면 꺼벅 거림.
			
			// 파티중에 유닛 하나를 무작위로 선택.
			int index = Random.Range(0, GameData.battlePartyList.Count);
			
			if(GameData.isRequestStage())		// 난입 참가자는 별도 req.
			{
				// For a request stage, fewer than three stars is reported to the server as zero.
				// For example, two stars sends 0 and three sends 3.
				int nStar = GameData.StageStarNum >= 3 ? GameData.StageStarNum : 0;	// 별 3개 주차만 경험치 획득.
				NetManager.instance.Send_ReqStageEnd(stageData.stageIndex, nStar, 
						UserMain.instance.get_UnitData(GameData.battlePartyList[index]).unitTableID,
						UserMain.instance.get_UnitData(GameData.battlePartyList[index]).get_CheckData(),
						GameData.SelRequestData.requestUserID, GameData.SelRequestData.requestIdx,
						receive_StageEnd, receive_ResultDel);
			}
			else
			{
				// 서버로 스테이지 끝났다는 패킷을 보내고, 응답을 기다립니다.
				NetManager.instance.Send_StageEnd(stageData.stageIndex,GameData.StageStarNum,
						UserMain.instance.get_UnitData(GameData.battlePartyList[index]).unitTableID,
						UserMain.instance.get_UnitData(GameData.battlePartyList[index]).get_CheckData(),
					receive_StageEnd, receive_ResultDel
				);
			}
				
			// 다시하기 버튼 on/off 판단.
			bool bNextOff = (stageData.dungeonType == DungeonType.Sp);
			bool bScreenOffButton = ((stageData.dungeonType == DungeonType.Normal ) && 
									 (TableDataManager.instance.get_StageTableData(stageData.stageIndex).stageType == 0));
			bool bBonus = false;
			
			
			if(bScreenOffButton == true)
			{
				bNextOff = true;
			}
			
			// 장비, 일일, 시간의 탑 던전은 처음 입장일 경우. 다시하기 비활성화.
			if(stageData.dungeonType == DungeonType.Equip || stageData.dungeonType == DungeonType.Daily ||
				stageData.dungeonType == DungeonType.TimeTower)
			{
				if(UserMain.instance.get_DungeonEnterCount(stageData.worldIndex) <= 1)
				{
					bNextOff = true;
				}
			}

			
			// 온보딩 강제 튜토리얼 중이면, 다시시작 비활성화.
			if( TutoManager.instance.CheckGet_CompulsionTuto()	)
			{
				bNextOff = true;
				bBonus = true;
			}
			
			// 첫 클리어 중.
			bool bBonusDayOver = true; // 보수 일차 초과되지 않음.
			if(GameData.bFirstClear)
			{
				// 온보딩,세계관 스토리,초보자 안내 튜토리얼 중이면 'retry' 버튼 없음
				string strTutoKey = string.Format("{0}_{1}", m_StageData.stageIndex, "0");

				if(TutoManager.instance.StoryTutoPoint.ContainsKey(strTutoKey))
				{
					bNextOff = true;
					bBonus = true;
					bBonusDayOver = false;
				}
			}
			
			if(bBonus == false)
			{
				// 다음 도전이 없는 상황에서는 다시하기 없음.
				StageData pData = UserMain.instance.get_NextStage(m_StageData);
				if(pData == null)
				{
					bBonus = true;
				}
			}
			
			// request 스테이지는 다시도전 없음.
			if(GameData.isRequestStage())
			{
				bNextOff = true;
				bBonus = true;
			}
			
			
			// 버튼 활성화 , 비활성화.
			m_Btn_Retry.gameObject.SetActive(bNextOff == false);
			m_Btn_Next.gameObject.SetActive(bBonus == false);
			
			Vector3 vPos = Vector3.zero;
			
			// Button layout depends on the flags. bNextOff hides Retry and bBonus hides Next. OK
			// is centred when it is alone, and shares fixed x offsets otherwise.
			if(bNextOff == true && bBonus == true)
			{
				m_Btn_Ok.transform.localPosition = Vector3.zero;	// 혼자서는 중앙에 놓는다.
			}
			else if(bNextOff == false && bBonus == true)
			{
				vPos.x = - 104.0f;
				m_Btn_Retry.transform.localPosition = vPos;
				vPos.x = 114.0f;
				m_Btn_Ok.transform.localPosition = vPos;
			}
				else if(bNextOff == true && bBonus == false)
				{
					vPos.x = - 114.0f;
					m_Btn_Next.transform.localPosition = vPos;
					vPos.x = 114.0f;
					m_Btn_Ok.transform.localPosition = vPos;
				}
				else
				{
					vPos.x = - 192.0f;
					m_Btn_Retry.transform.localPosition = vPos;
					vPos.x = -5.0f;
					m_Btn_Next.transform.localPosition = vPos;
					vPos.x = 174.0f;
					m_Btn_Ok.transform.localPosition = vPos;
				}
				
			
			m_GameGuideBtn.gameObject.SetActive(GameData.StageStarNum < 3 && bBonusDayOver);
			
			// 세상 채팅용 - 최초 클리어 공지.
			bool final = (GameData.bFirstClear == true);
			if(final == true)
			{
				// 과제에도 들어간다. 최초 클리어. //MsgSocial.cs
				NetSockets.instance.Send_ChtNtcSht(ChtNtcKind.STG_CLEAR, m_StageData.stageIndex);
			}
		}
		
		
	}
	
	
	// 결과기 날라옴.
	private void receive_ResultDel(Dictionary<string, object> _pData)
	{
		if(GameData.bAutoRetry == true)
		{
			UIManager.instance.stop_AutoRetry();
		}
		
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
	}
	
	// 특정 종류의 id 타입의 아이템의 총 획득갯수.
	private int get_GetItemCount(MoneyType _type, int _index)
	{
		int nCount = 0;
		for(int i = 0 ; i < m_GetItemList.Count; ++i)
		{
			if(_type == m_GetItemList[i].itemIconType && _index == m_GetItemList[i].itemID)
			{
				nCount += (int)m_GetItemList[i].itemCount;
			}
		}
		return nCount;
	}
	
	
	
	private void receive_StageEnd(Dictionary<string, object> _pData)
	{
		// 스테이지 요청자는 별 갯수에 따라 팝업 bi과 함꼐에 끝낸다.
		if(GameData.isRequestStage())
		{
			if(GameData.StageStarNum >= 3)
			{
				PopUpManager.instance.addTimePopDialog(TextData.RequestText[16]);
			}
			else
			{
				PopUpManager.instance.addTimePopDialog(TextData.RequestText[17]);
			}
		}
		
		// 엘리트 던전 이나 시전던전이면 횟수 감소.
		if(m_StageData.dungeonType == DungeonType.Elite 
				|| m_StageData.dungeonType == DungeonType.TribeDungeon )
		{
			UserMain.instance.add_EliteStageEnterCount(m_StageData.stageIndex, 1);
		}
		if(m_StageData.dungeonType == DungeonType.CaptureDungeon)
		{
			GuildManager.instance.dayCaptureCtn--;
		}
		
		// The star count is taken before this response updates user data and compared after
		// set_ClearUI. Each newly gained star then triggers its own tutorial check.
		int nBeforeAchieveStarCount = 0;
		if(GameData.AchieveWorldNum == 1 && GameData.AchieveDungeonType == DungeonType.Normal)
		{
			nBeforeAchieveStarCount = UserMain.instance.get_ClearWorldStarAchieveCount(DungeonType.Normal, GameData.AchieveWorldNum);
		}
		
		Dictionary<string, object> pUserInfo = (Dictionary<string, object>)_pData[JsonKey.UserInfo];	// 결과
		
		int exp = 0; 			// 플레이어 경험치.
		int level = 0; 			// 플레이어 레벨.
		int nWtBell = 0;		// 바벨탑 코인.
		int nBeforeExp = UserMain.instance.playerExp; 	// 경험치 업 하기 전의 경험치 데이타.
		
			
		JsonDecode.Decode(ref level, 	JsonKey.UserLv, pUserInfo);
		JsonDecode.Decode(ref exp, 	JsonKey.UserExp, pUserInfo);
		JsonDecode.Decode(ref nWtBell, 	JsonKey.WtBell, pUserInfo);
		
			// 마석, 골드 등 결과물.
			UserMain.instance.Receive_CommonGetItem(_pData, m_GetItemList);
		
			// 바벨 타워 코인 기존 기록 백업.
			GameData.PreTeamWtBell = (int)UserMain.instance.playerPoint(MoneyType.WtBell);
			
			// 스테이지 클리어했다고 판단되면 소모 공격대 코인 차감.
			StageTableData pStgData = TableDataManager.instance.get_StageTableData(m_StageData.stageIndex);
			if(pStgData.dungeonType == DungeonType.Normal 
					|| pStgData.dungeonType == DungeonType.Elite
					|| pStgData.dungeonType == DungeonType.TribeDungeon)
			{
				int nCost = 1;		// 공용 소모 비용 1코인.
				GameData.PreTeamWtBell -= nCost;		// 감소 기록.
			}
		
			// 바벨 타워 코인 최신 기록 갱신.
			UserMain.instance.updateSeverPoint(MoneyType.WtBell, nWtBell);
			
		
			// 스페셜 스테이지 개방 정보 갱신.
			UserMain.instance.update_SpDoyeonData( pUserInfo );
			
			// The experience shown is the server's new total minus the local value captured before
			// updatePlayerLvExp runs further down. Those two steps must stay in this order.
			m_getExp.text = string.Format(TextData.StatInfoText[4], (exp - nBeforeExp));	// get exp.
			// Must run before the gold entries are removed below, or the gold total would read 0.
			m_getGold.text = string.Format(TextData.StatInfoText[4], (get_GetItemCount(MoneyType.Gold, 0)));	// get gold.
			
			
		// 골드는 이벤트 레퍼런스에 보이지 않도록. 지운다.
		if(m_GetItemList.Count > 0)
		{
			// Iterates backwards so RemoveAt does not shift indices that are still to be visited.
			// Gold is counted into m_getGold before this, so removing it here only keeps gold out
			// of the item icon list.
			for(int i = m_GetItemList.Count-1; i >= 0; --i)
			{
				if(m_GetItemList[i].itemIconType == MoneyType.Gold)
				{
					m_GetItemList.RemoveAt(i);
				}
			}
		}
		
		
		if(m_StageData != null)
		{
			// Renderer bounds are used below to place the event percentage text. The panel is
			// switched on here so those sizes can be read, and it is hidden again at the end of
			// the block.
			m_ResultObj.SetActive(true);	// 결과 화면 보임.
			
			// 경험치 이벤트.
			m_EventExpIcon.SetActive(GameData.StageEventData.bAddExpEvent);
			int nAddExp = GameData.StageEventData.AddExpPer ;
			m_EventExpPer.gameObject.SetActive(nAddExp > 0);
			if(nAddExp > 0)
			{
				m_EventExpPer.text = TextData.FormatText(TextData.StatInfoText[45],	GameData.StageEventData.AddExpPer);
				// The percentage label goes just right of the gained-experience text. For example,
				// a text 80 units wide puts the label at x = 85.
				EventTextPos.x =  m_getExp.renderer.bounds.size.x + EventTextGap;
				m_EventExpPer.transform.localPosition = EventTextPos;
			}
				
			// 골드 이벤트.
			m_EventGoldIcon.SetActive(GameData.StageEventData.bAddGoldEvent);
			int nAddGold =  GameData.StageEventData.AddGoldPer;
			m_EventGoldPer.gameObject.SetActive(nAddGold > 0);
			if(nAddGold > 0)
			{
				m_EventGoldPer.text = TextData.FormatText(TextData.StatInfoText[45],	GameData.StageEventData.AddGoldPer);	
				EventTextPos.x = m_getGold.renderer.bounds.size.x + EventTextGap;
				m_EventGoldPer.transform.localPosition = EventTextPos;
			}
			
			m_ResultObj.SetActive(false);	// 결과 화면 숨김.
			
		}
		else
		{
			// 스토리 등 무작위 이벤트 종료된 경우.
			
			// 경험치 이벤트.
			m_EventGoldIcon.SetActive(false);
			m_EventExpIcon.SetActive(false);
			m_EventExpPer.gameObject.SetActive(false);
			m_EventGoldPer.gameObject.SetActive(false);
		}
		
		UserMain.instance.updatePlayerLvExp(level,exp);	// 플레이어 
		
		
		//보셋의 상점 갱신 시간 정보 갱신.
		if(_pData.ContainsKey(JsonKey.GoblinShopTime))
		{
			System.DateTime closeTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.GoblinShopTime, _pData));
			UserMain.instance.GoblinShopCloseTime = closeTime;
		}
		// 블랙 마켓 정보 갱신.
		if(_pData.ContainsKey(JsonKey.BlackShopTime))
		{
			System.DateTime closeTime = TimeManager.instance.ParseExact(JsonDecode.toString(JsonKey.BlackShopTime, _pData));
			UserMain.instance.BlackMarketCloseTime = closeTime;
		}
		
		if(_pData.ContainsKey(JsonKey.MonLst))
		{
			List<object> pUnitDataList = (List<object>)_pData[JsonKey.MonLst];
			for(int i = 0 ; i < pUnitDataList.Count ; ++i)
			{
				// 유닛 각각의 데이터.
				Dictionary<string, object> pUnitData = (Dictionary<string, object>)pUnitDataList[i];
				
				int nMonIdx = 0;
				int nMonExp = 0;
				int nMonLv = 0;
				
				JsonDecode.Decode(ref nMonIdx, 	JsonKey.MonIdx, pUnitData);
				JsonDecode.Decode(ref nMonExp, 	JsonKey.MonExp, pUnitData);
				JsonDecode.Decode(ref nMonLv, 	JsonKey.MonLv, pUnitData);
				
				m_UpUnitData.Add(new UnitData(nMonIdx, nMonExp, nMonLv));
			}
		}
		
		if(_pData.ContainsKey(JsonKey.AchiLst))
		{
			List<object> pAchiDataList = JsonDecode.toList(JsonKey.AchiLst, _pData);
			for(int i = 0 ; i < pAchiDataList.Count ; ++i)
			{
				// 업적 각각의 데이터.
				Dictionary<string, object> pAchiData = (Dictionary<string, object>)pAchiDataList[i];
				
				int nAchiIdx 		= JsonDecode.toInt(JsonKey.AchiIdx, pAchiData);
				int nRwdAchiIdx 	= JsonDecode.toInt(JsonKey.RwdAchiIdx, pAchiData);
				int nExeCnt 		= JsonDecode.toInt(JsonKey.ExeCnt, pAchiData);
				UserMain.instance.set_AchiData( nAchiIdx, nRwdAchiIdx, nExeCnt );
			}
		}
		
		if(_pData.ContainsKey( JsonKey.RdChoCheck) )		// 가챠 결과 있는지 확인.
		{
			bool bIsGamble = JsonDecode.toBool(JsonKey.RdChoCheck, _pData);
			if(bIsGamble)
			{
				// 최대 가챠 횟수.
				int nMaxGamble = JsonDecode.toInt(JsonKey.MaxRdCho, _pData);
				
				// 가챠 결과 리스트.
				string strRdCho = JsonDecode.toString(JsonKey.RdChoList, _pData);
				// Tokens other than "B" or "R" are ignored. For example, "B_R_X" logs Blue and
				// Red.
				string[] aRdSplit = strRdCho.Split('_');	// _로 분할.
				
				for(int i=0 ; i< aRdSplit.Length;++i)
				{
					if(aRdSplit[i] == "B")
					{
						m_RdColoLog.Add(CardColor.Blue);
					}else if(aRdSplit[i] == "R")
					{
						m_RdColoLog.Add(CardColor.Red);
					}
				}
				
				// 보스 몹의 드랍템 정보.
				Dictionary<string, object> dropItemData = null;
				if(_pData.ContainsKey(JsonKey.BossDrop) == false)
				{
					// Without a boss drop entry no boss item is read, so the clear UI is built
					// directly from this response.
					dropItemData = new Dictionary<string, object>();
				}
				else
				{
					dropItemData = JsonDecode.toDic(JsonKey.BossDrop, _pData);
				}
				
				// 키값 : 포맷{오브젝트[아이템 인덱스.아이템 수.,....],....}. 예 : "DrEqLst":[{201:[7.3,]},{201:[7.3,]}]
				// 드랍 장비들 - 업그레이드 재료.
				Dictionary<string, MoneyType> pDropListName = new Dictionary<string, MoneyType>();
				pDropListName.Add(JsonKey.DrEquiLst, MoneyType.UpMtr);			
				pDropListName.Add(JsonKey.DrPmtMtrLst, MoneyType.PmtMtr);			
				pDropListName.Add(JsonKey.DrSoStnLst, MoneyType.SoStn);			
				pDropListName.Add(JsonKey.DrEtcItLst, MoneyType.EtcIt);			
				pDropListName.Add(JsonKey.Alchemys, MoneyType.Alchemy);
				
				// Each list that is present overwrites m_BossItem. The goblin, ticket and powder
				// checks below overwrite it again, so the last matching entry wins and only the
				// first element of each list is read.
				foreach( KeyValuePair<string, MoneyType> pair in pDropListName)
				{
					if(dropItemData.ContainsKey(pair.Key) == false)
					{
						continue;
					}
					
					List<object> pDropData = JsonDecode.toList(pair.Key, dropItemData);
					if( pDropData.Count <= 0)
					{
						continue;
					}
					
					List<object> aDropEquip = (List<object>)pDropData[0];
					
					// 문자열로 used된다. 숫자로 변환해준다.
					long nIdx = System.Convert.ToInt32(aDropEquip[0]);
					long nCount = System.Convert.ToInt32(aDropEquip[1]);
					
					m_BossItem = new GetItemData(pair.Value, (int)nIdx, nCount, -1);	
				}
				
				// 고블린(경험치 물약,돌연변이 물약)
				if(dropItemData.ContainsKey(JsonKey.DrGoBell))
				{
					int nCnt = JsonDecode.toInt(JsonKey.DrGoBell, dropItemData);
					if(nCnt > 0)
					{
						m_BossItem = new GetItemData(MoneyType.Gold, 0, nCnt, -1);
					}
				}
				
				// 블랙 마켓.
				if(dropItemData.ContainsKey(JsonKey.DrClrTk))
				{
					int nCnt = JsonDecode.toInt(JsonKey.DrClrTk, dropItemData);
					if(nCnt > 0)
					{
						m_BossItem = new GetItemData(MoneyType.ClrTk, 0, nCnt, -1);
					}
				}
				
				// 연금 가루.
				if(dropItemData.ContainsKey(JsonKey.DrAcmPwd))
				{
					int nCnt = JsonDecode.toInt(JsonKey.DrAcmPwd, dropItemData);
					if(nCnt > 0)
					{
						m_BossItem = new GetItemData(MoneyType.AlchemyPowder, 0, nCnt, -1);						
					}
				}
				
				
				
				// 가챠 리스트를 데이타에 넣는다.
				GameData.GambleData = new GambleData(nMaxGamble, m_RdColoLog, m_BossItem);
				
			}
		}
		
		// With a boss drop, the clear UI waits until the gamble animation ends (GambleEnd_Del).
		// Without one it is built immediately.
		if(m_BossItem != null)
		{
			set_GambleUI();
		}
		else
		{
			set_ClearUI();
		}
		
		// 특별 이벤트중 1-1에 별 하나 혹은 둘일 경우 튜토 호출.
		if(GameData.AchieveWorldNum == 1 && GameData.AchieveDungeonType == DungeonType.Normal)
		{
			int nAfterAchieveStarCount = UserMain.instance.get_ClearWorldStarAchieveCount(DungeonType.Normal, GameData.AchieveWorldNum);
			
			if(nBeforeAchieveStarCount < nAfterAchieveStarCount)
			{
				// 획득한 모든 별에 대해서,
				for(int i = nBeforeAchieveStarCount+1 ; i <= nAfterAchieveStarCount; ++i)
				{
					TutoManager.instance.TutoLvUpCheck("STAR_" + i);
				}
			}
				
		}
		
		
		// 첫번재 월드 첫번째 노멀 스테이지 데이터 기록.
		if(m_StageData != null)
		{
			if(m_StageData.dungeonType == DungeonType.Normal && m_StageData.worldNum == 1)
			{
				ThirdPartyManager.instance.sendFirstTimeExperience(m_StageData.stageNum + 10);
			}
		}
		
	}
	
	public override bool Check_BackKeyEvent()
	{
		// During auto-retry the back key does nothing. Otherwise it acts like the OK button. It
		// always returns false.
		if(GameData.bAutoRetry == true)
		{
			return false;
		}
		OkBtnUI();
		return false;
	}
	
	public override void backPopUp ()
	{
		// The icons created for this screen are released before the screen closes, and the gamble
		// object is destroyed if one was made.
		for(int i = 0 ; i < m_aUnitList.Count; ++i)
		{
			m_aUnitList[i].Release();
		}
		for(int i = 0 ; i < m_aItemList.Count; ++i)
		{
			m_aItemList[i].Release();
		}
		UserMain.instance.check_ActiveActionAllUnit();
		
		if(m_ResultGamble != null)
		{
			DestroyObject(m_ResultGamble.gameObject);
		}
		
		base.backPopUp ();
	}
	
	private void Update()
	{
		if(uiState == UIState.WaitGetItem)
		{
			runTime += Time.deltaTime;
			// The one-second wait is a literal and not waitEndTime. Items are revealed one second
			// after set_GetItemList enters WaitGetItem.
			if(1 < runTime)
			{
				set_UIState(UIState.GetItem);
				// This runs after set_UIState has zeroed the timer, so GetItem starts at 0.5
				// instead of zero. GetItem does not read the timer, so the value has no effect in
				// the code shown.
				runTime = waitEndTime;
			}
		} 
		else if(uiState == UIState.GetItem)
		{
			if(m_aItemList.Count > 0)
			{
				EffectManager.instance.addUIOneShotEffect("HorizonEffect", m_RewardListTr, new Vector3(0, 0, -10.0f));
				SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
			}
			
			// 연출.
			for(int i = 0 ; i < m_aItemList.Count; ++i)
			{
				m_aItemList[i].gameObject.SetActive(true);
				PunchScale.Do( m_aItemList[i].gameObject,
				 	Vector3.one*2.0f, 0.5f, 0.0f);
			}
			
			// 시간의 탑이면,
			// 스킨 추가 연출 아이템.
			if( m_StageData.dungeonType == DungeonType.TimeTower && get_SkinPlusDia() > 0)
			{
				m_AddSkinIcon.SetActive(true);
				PunchScale.Do( m_AddSkinIcon, Vector3.one*2.0f, 0.5f, 0.0f);
			}
			
			set_UIState(UIState.EndWait);
		}
		else if(uiState == UIState.EndWait)
		{
			if(GameData.bAutoRetry == true)
			{
				// 자동 도전 횟수 체크.
				if(20 <= GameData.nAutoRetryCount  || TutoManager.instance.IsPlay || TutoManager.instance.CheckReadyTuto())
				{
					UIManager.instance.stop_AutoRetry();
				}
				else
				{
					RetryBtnUI();
				}
			}
			
			set_UIState(UIState.End);
			
		}
	}
	
	private void set_GambleUI()	// 보스드랍템의 가챠
	{
		m_ResultGamble = ((GameObject)GameObject.Instantiate(Resources.Load("UI_RH/ResultUI/Result_Gamble"))).GetComponent<Result_Gamble>();
		m_ResultGamble.transform.localScale = Vector3.zero;
		
		// 결과 가챠 보여줌.
		TransAni.Scale(m_ResultGamble.gameObject).set(Vector3.one, 0.3f, 0.0f, new EasingFunction(TransType.spring), null,null, GambleUIStartDel);
	}
	
	// 결과 연출 시작.
	private void GambleUIStartDel(Trans _tr)
	{
		m_ResultGamble.set_ResultGamble(m_BossItem, GambleEnd_Del);
	}
	
	private void set_ClearUI()		// 스테이지 결과 표시	
	{
		m_ResultObj.SetActive(true);
		set_StageClearStar();
		set_PartyUnitList();
		set_GetItemList();
		
		set_EventIcon();
		
		int needPoint = TableDataManager.instance.get_StageTableData(stageData.stageIndex).needPoint;
		m_WtBell.text = needPoint.ToString();
	}
	
	private void GambleEnd_Del( List<GetItemData> _getItemData)	// gamble 연출 종료.
	{
		if(_getItemData != null)
		{
			// 연금석만 getItemList에 추가해줍니다.
			for(int i = 0 ; i < _getItemData.Count; ++i)
			{
				if(_getItemData[i].itemIconType == MoneyType.Alchemy)
				{
					m_GetItemList.Add(_getItemData[i]);
				}
			}
		}
		
		// Must run before set_BonusUI, which looks up the icons and gold text that this call
		// creates.
		set_ClearUI();	// 스테이지 결과 클리어 룩 표시.
		
		if(_getItemData != null)
		{
			for(int i = 0 ; i < _getItemData.Count; ++i)
			{
				set_BonusUI(_getItemData[i]); // 보너스는 발생 시 순차 표시. 
			}
		}
	}
	
	private void set_BonusUI(GetItemData _bonusItemData)	// 이벤트 보너스 후 연출.
	{
		if(_bonusItemData == null)
		{
			return;
		}
		
		MoneyType type = _bonusItemData.itemIconType;
		int nId = _bonusItemData.itemID;
		long nCnt = _bonusItemData.itemCount;
		
		if(nCnt <= 0)
		{
			return;
		}
		
		// 골드는 별도 표시.
		if(_bonusItemData.itemIconType == MoneyType.Gold )
		{
			m_getBonusGold.gameObject.SetActive(true);
			long nGold = nCnt;
			m_getBonusGold.text = string.Format(TextData.StatInfoText[4], (nGold));
			EventTextPos.x = m_getGold.renderer.bounds.size.x;
			m_getBonusGold.transform.localPosition = EventTextPos;
			
			// 골드 이벤트 퍼센트 텍스트 위치 보정.


			if(GameData.StageEventData.AddGoldPer > 0)
			{
				// When bonus gold is shown, the event percentage label moves right past both gold
				// texts.
				EventTextPos.x = m_getGold.renderer.bounds.size.x + m_getBonusGold.renderer.bounds.size.x +  EventTextGap;
				m_EventGoldPer.transform.localPosition = EventTextPos;
			}
			
			// 하드코드방식. 조건이 불동등하갛ㄴ 것으로 드러난다면, 연출까지 지정해준다.
			m_getBonusGold.transform.localScale = Vector3.zero;
			TransAni.Scale(m_getBonusGold.gameObject).set(Vector3.one, 0.5f,
				new EasingFunction(TransType.easeInBounce), 0.0f);
			return;
		}
		
		// 경험치, 수리석, 강화석 등 나머지 타입들은 아이템 아이콘 객체(지금은 경험치 박스가 됨). 업데이트
		
		if(_bonusItemData.itemIconType != MoneyType.Alchemy ) // 획득 연금석은 아이템 아이콘의 갱신으로 치지 않음.			
		{
			bool recordfind = false;
			for(int j = 0 ; j < m_aItemList.Count; ++j)
			{
				if(m_aItemList[j].type == type
					 && m_aItemList[j].tableID == nId)
				{
					long cnt = nCnt;
					// This adds to the icon's count and does not add a new icon. If no icon
					// matches, only an error is logged.
					m_aItemList[j].set_HaveNum((int)(m_aItemList[j].have + cnt));
					
					m_aItemList[j].m_Have.transform.localScale = Vector3.zero;
					TransAni.Scale(m_aItemList[j].m_Have.gameObject).set(Vector3.one, 0.5f, new EasingFunction( TransType.easeInBounce), 0.0f);
					recordfind = true;
					break;
				}
			}
			
			if(recordfind == false)
			{ 
				Debug.LogError("Not Found GetItemList :" + type + " : " + nId + " : " + nCnt);
			}
		}
		
	}
	
	private void set_StageClearStar()	// Star 연출.	
	{
		// StageStarNum must not exceed the length of m_aStar. Each star starts 0.3 s after the
		// previous one.
		for(int i = 0 ; i < GameData.StageStarNum; ++i)
		{
			
			// 별 쪼로로록
			m_aStar[i].gameObject.transform.localScale = Vector3.one * 3.0f;
			m_aStar[i].gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0,0,50.0f));
			TransAni.Scale(m_aStar[i].gameObject).set( Vector3.one,
				0.3f, i* 0.3f, new EasingFunction(TransType.easeInOutQuint),
				starStartDel, null, starEndDel
				);
			
			// 첫 별만 연출 먼저.
			if( i == 0)
			{
				m_aStar[i].gameObject.SetActive(true);
				TransAni.Rotate(m_aStar[i].gameObject).set(Vector3.zero,	0.3f);		// 회전은 연출 함께.
			}
		}
	}
	
	private void starStartDel(Trans _tr)
	{
		_tr.Obj.SetActive(true);
		TransAni.Rotate(_tr.Obj).set(Vector3.zero,	0.3f);		// 회전은 연출 함께.
	}
	
	private void starEndDel(Trans _tr)
	{
		SoundManager.instance.playFxSound(SoundIndex.Star_result);
		
		EffectManager.instance.addUIOneShotEffect("star_ui_StgClear", _tr.Obj.transform, Vector3.zero);
		GameObject starEff = EffectManager.instance.addUIOneShotEffect("star_ui_00", _tr.Obj.transform, Vector3.zero);
		starEff.transform.localRotation = Quaternion.identity;
		PunchScale.Do(_tr.Obj, Vector3.one*2.0f, 0.7f, 0.0f);
	}
	
	private void set_EventIcon()	// 이벤트 아이콘 예약.
	{
		Con_Nomal_Idx conIdx = EventManager.instance.get_SysOpStgRwdIdx(m_StageData.dungeonType);
		if(conIdx != 0)
		{
			evtIconObj = EventManager.instance.set_SysOpEventIcon(conIdx, evtIconObj, this.transform,
				new Vector3(0, -99, -20), 1.0f, Vector3.zero);
		}
	}
	
	private void set_PartyUnitList()
	{
		UnityEngine.Object pRefUnitIcon = Resources.Load("UI_RH/ResultUI/StageClear_IconObj");
		
		for(int i = 0 ; i < GameData.battlePartyList.Count; ++i)
		{
			// Indexed in parallel with battlePartyList. This assumes the server's unit list has at
			// least as many entries, in party order, or this throws.
			int unitId =  m_UpUnitData[i].unitTableID;
			int lv = m_UpUnitData[i].level;
			int exp = m_UpUnitData[i].exp;
			
			GameObject IconObj = (GameObject)Instantiate(pRefUnitIcon);
			StageClear_IconObj obj 	= IconObj.GetComponent<StageClear_IconObj>();
			
			obj.transform.parent = m_UnitListTr;
			obj.transform.localScale =  Vector3.one;	// 스케일은 이미지에서 1로 맞춰져 있다.
			obj.transform.localPosition = get_PartyListItemPos(i, GameData.battlePartyList.Count);
			
			// 데이타 셋팅.
			obj.set_Data(GameData.battlePartyList[i], true);
			
			obj.testExpIncrease(m_UpUnitData[i].exp);
			m_aUnitList.Add(obj);
			UserMain.instance.get_UnitData(unitId).setUpdateExp(lv, exp);	// 유닛 임시 데이타 갱신.
			
		}
	}
	
	// ㅠㅠㅠㅠㅠ 알고리즘 부족.
	private Vector3 get_PartyListItemPos(int _index, int _totalNum)
	{
		// Centres the icons on x = 0. For example, 3 units at a gap of 125 start at -125, giving
		// -125, 0 and 125.
		float fStart = (_totalNum - 1) * -UNITLIST_GAP / 2.0f;
		// 센터 배치, 없는 빈칸의 반 + ( 유닛 확인의 반).
		
		return new Vector3(fStart + _index * UNITLIST_GAP,0,0);
	}
	
	
	private void set_GetItemList()
	{
		// The default start is the left edge of the visible area plus the gap and half an icon,
		// used when the list can scroll.
		float startPosX = (-m_GetItemListScrollableArea.VisibleAreaLength / 2.0f) + getItemGap + getItemWid/2.0f;
		if(m_GetItemList.Count <= 5) // 스크롤 영역에 벗어나지 않을 수 있는 작은 갯수면, 스크롤 시킬 필요 없이 센터로 배치.
		{
			// Up to five items are centred on zero. For example, 3 items with a step of 95 start
			// at -95, giving -95, 0 and 95.
			startPosX = ((getItemGap + getItemWid)*m_GetItemList.Count)/ -2.0f + (getItemGap + getItemWid)/2.0f;
		}
		
		for(int i = 0 ; i < m_GetItemList.Count; ++i)
		{
			Item_IconObj obj = UIManager.instance.MakeItemIconObj(  m_RewardListTr,new Vector3(startPosX + i*(getItemWid + getItemGap), 0, 0));
			obj.transform.localScale = Vector3.one;	// 스케일은 이미지에서 1로 맞춰져 있다.
			
			obj.set_IconData(m_GetItemList[i].itemIconType, m_GetItemList[i].itemID);
			obj.set_HaveNum((int)m_GetItemList[i].itemCount);
			m_aItemList.Add(obj);
			
			// 이 상태에서 off. 업데이트에서 연출 순서대로 활성화 시킨다.
			obj.gameObject.SetActive(false);	
		}
		
		
		// 시간의 탑에서 스킨 있을 경우,
		float fTimeTowerWidthPlus = 0;
		if(m_StageData.dungeonType == DungeonType.TimeTower)
		{
			// 스킨을 보유하고 있는 사람은 별도 아이콘을 추가하여 배치해준다.
			int nSkinPlusDia = get_SkinPlusDia();
			
			if(nSkinPlusDia > 0)
			{
				// GO Bell에서 스킨 다이아분을 차감해준다.
				for(int i = 0 ; i < m_aItemList.Count; ++i)
				{
					if(m_aItemList[i].type == MoneyType.GoBell)
					{
						// The skin share is moved out of the existing GoBell count into a separate
						// icon, so the total shown stays the same.
						m_aItemList[i].set_HaveNum(m_aItemList[i].have - nSkinPlusDia);
						break;
					}
				}
				
				// 스킨 연출 아이콘은 조건에 맞을 때만 보여준다.
				m_AddSkinIcon.SetActive(true);
				// The skin icon takes the slot after the last item. The extra GoBell icon takes
				// the slot after that, and the whole row is then shifted left by one step.
				m_AddSkinIcon.transform.localPosition = new Vector3(startPosX + m_aItemList.Count*(getItemWid + getItemGap), 0, 0);
				
				// 보상 아이템에 추가해준다.
				Item_IconObj obj = UIManager.instance.MakeItemIconObj(  m_RewardListTr,new Vector3(startPosX + (m_aItemList.Count+1)*(getItemWid + getItemGap), 0, 0));
				obj.transform.localScale = Vector3.one;	// 스케일은 이미지에서 1로 맞춰져 있다.
				
				obj.set_IconData(MoneyType.GoBell, 0);
				obj.set_HaveNum(nSkinPlusDia);
				m_aItemList.Add(obj);
				
				obj.gameObject.SetActive(false);	
				m_AddSkinIcon.SetActive(false);
				
				// 오른쪽 정렬을 위한, 스킨 연출 텍스트가 차지한 부분.
				fTimeTowerWidthPlus += (getItemWid + getItemGap) * 2;
				
				// 새 아이템이 가운에에 추가되어서, 위치 보정: . Gobell보다 오른쪽으로 밀어준다.
				for(int i = 0 ; i < m_aItemList.Count; ++i)
				{
					EventTextPos = m_aItemList[i].transform.localPosition;
					EventTextPos.x -= (getItemWid + getItemGap);
					m_aItemList[i].transform.localPosition = EventTextPos;
				}
				EventTextPos = m_AddSkinIcon.transform.localPosition;
				EventTextPos.x -= (getItemWid + getItemGap);
				m_AddSkinIcon.transform.localPosition = EventTextPos;
				EventTextPos = Vector3.zero;
				
			}
			
		}
		
		// 아이템 아이콘 마지막 여백까지 포함하여 계산해준다.
		m_GetItemListScrollableArea.ContentLength = ( m_GetItemList.Count*(getItemWid + getItemGap) )+ getItemGap + fTimeTowerWidthPlus;
		
		set_UIState(UIState.WaitGetItem);
	}
	
	// 이 게임에서 진행 중이던 유닛들에 의해 바뀐 스킨플러스 다이아 총 량을 리턴. 없으면 0.
	private int get_SkinPlusDia()
	{
		int ret = 0;
		for(int unitIdx = 0 ; unitIdx < GameData.battlePartyList.Count; ++unitIdx )
		{
			// A party slot of 0 is treated as empty and skipped.
			if(GameData.battlePartyList[unitIdx] != 0)
			{
				UnitData pUnitData = UserMain.instance.get_UnitData( GameData.battlePartyList[unitIdx] );
				
				List<UnitSkinTableData> pList = pUnitData.unitTableData.getSkinList();
				// 기본 스킨 0 은 없다는 전제를 포함해야한다.
				for(int i = 1 ; i < pList.Count; ++i)	
				{
					if(pUnitData.haveSkinNum(i) && pList[i].optionType == SkinOptionType.Dia)
					{
						ret += pList[i].optionValue;
					}
				}
			}
		}
		
		return ret;
	}
	
	
	
	private void OkBtnUI()	// Ok버튼 눌렀을 때 복귀
	{
		// 해당 스테이지에서 다음 6-1으로 가고자 다시 6-4로 장비창을 띄워대는 경우를 막기 위해. 해당 변수 체크.
		StageData nStageData = UserMain.instance.get_NextStage(m_StageData);
		// bNextWorld is set only when the next stage lies in a later world and has no stars yet.
		if(nStageData != null &&  nStageData.worldNum >  m_StageData.worldNum
			&& UserMain.instance.get_StageStarNum(nStageData.stageIndex) <= 0)
		{
		GameData.bNextWorld = true;
		}
		
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
		
		
		bool final = (GameData.bFirstClear == true);
		if(final == true)
		{
			TutoManager.instance.TutoLvUpCheck(string.Format("{0}_{1}",m_StageData.stageIndex,  "0"));
		}
		
		if(GameData.SelectStage.dungeonType == DungeonType.CtAtk)
		{
			UIManager.instance.addUIMenu( UI_InfoType.UI_CtAtkStgLst );
		}
	}
	
	private void NextBtnUI()	// 다음 스테이지 돌격
	{
		// 다음스테이지 정보를 읽어, 다음 스테이지 입장.
		StageData nStageData = UserMain.instance.get_NextStage(m_StageData);
		if(nStageData == null)
		{
			return;
		}
		
		if(nStageData.worldNum >  m_StageData.worldNum)
		{
			GameData.bNextWorld = true;
		}
		
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
		
		
		// 인포 UI돌려보내지 않는다. 씬은 결과 연출씬에 완전히 언로드됨..
		GameData.SelectStage = nStageData;
		
		// 시전 던전은 시전 스테이지 리스트로 돌린다.
		if(GameData.SelectStage.dungeonType == DungeonType.CtAtk)
		{
			UIManager.instance.addUIMenu( UI_InfoType.UI_CtAtkStgLst );
		}
		else
		{
			// 다음 스테이지 도전.
			UIManager.instance.addUIMenu(check_EliteUI() ? UI_InfoType.EliteStgInfo : UI_InfoType.StageInfo);
		}
	}
	
	private void RetryBtnUI()	// 다시하기
	{
		BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
		Main.instance.set_State(MainState.EndGame);
		
		// 시전 던전은 시전 스테이지 리스트로 돌린다.
		if(GameData.SelectStage.dungeonType == DungeonType.CtAtk)
		{
			UIManager.instance.addUIMenu( UI_InfoType.UI_CtAtkStgLst );
		}
		else
		{
			if(m_StageData.dungeonType == DungeonType.Daily 
				|| m_StageData.dungeonType == DungeonType.Equip ||
				m_StageData.dungeonType == DungeonType.TimeTower)			
			{
				// 교체창으로 간다.
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.EliteStageInfoEnter );	
				// 다음 스테이지 도전.
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(UI_InfoType.EliteStageSetPartyEnter);	
			}
			else
			{
				// 스테이지 정보창을 거쳐 파티 설정창으로 간다.
				UIManager.instance.addUIMenu(check_EliteUI() ? UI_InfoType.EliteStgInfo : UI_InfoType.StageInfo);
				UIManager.instance.Dismiss_UI();
				UIManager.instance.addUIMenu(check_EliteUI() ? UI_InfoType.EliteStageSetPartyEnter : UI_InfoType.StageSetParty);
			}
		}
	}
	
	// 엘리트 계열 인터페이스 지정 체크.
	private bool check_EliteUI()
	{
		// 스테이지는 일반 사양의 인터페이스, 엘리트는 엘리트 인터페이스.
		if(m_StageData != null)
		{
			switch(m_StageData.dungeonType )
			{
			case DungeonType.Elite:
			case DungeonType.CaptureDungeon:
			case DungeonType.TribeDungeon:
				return true;
			}
		}
		
		return false;
	}
	
	// 가이드 정보 출력.
	private void GameGuideUI()
	{
		PopUpManager.instance.addPopDialog(
			PopUpUI.GameGuidePopUp, 
			new PopupData(string.Empty, guidePopResult));
	}
	private void guidePopResult(PopResult _res, object _param)
	{
		if( _res == PopResult.Yes)
		{
			OkBtnUI();
		}
	}
	
	private void make_InfoObj()
	{
	}

	
	private void ItemIcon_TouchDownDel(Item_IconObj _obj)
	{
		if(_obj == null)
		{
			return;
		}
	}
	
	private void TouchDamageInfo()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingPopUp);
	}
}
