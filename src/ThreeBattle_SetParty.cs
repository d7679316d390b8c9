/*
 * Lets the player pick a party of up to three units for three-player PVP and then start a match or
 * invite a friend. Units with a nonzero upgradeNum become icons in a grid filtered by job type.
 * Tapping an icon adds or removes its table ID in partyUnitTableList, and that list drives the
 * three preview models, the combination icons and the power total. Start saves the party, points
 * GameData.battlePartyList at it and sends a match join. In a friendly match the start and invite
 * buttons are hidden, and Update counts down to the invite deadline. At that deadline the screen
 * either returns to the lobby or starts the battle and opens ThreeBattle_GameEnter.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ThreeBattle_SetParty : UIBase
{
	UserMain m_pUser;
	public Transform m_UserIconTrans;
	User_IconObj m_pUserIcon;
	public TextReSize m_UserName;
	public TextMesh m_UserRankTitle;
	public tk2dSprite[] m_aUserCombieIcon;
	public tk2dUIItem[] m_aTypeBtn;
	public tk2dSlicedSprite[] m_aSp_TypeBtn;
	public tk2dSprite[] m_aSp_TypeText;
	public List<Unit_IconObj> m_aUnitList;

	public Transform m_List;
	public tk2dUIScrollableArea m_Scroll;

	/// <summary>
	/// Grid layout of the unit icons: the first cell's position and the spacing of cells in both
	/// directions.
	/// </summary>
	const float START_X = -230.0f;
	const float START_Y = 170.0f;
	const float TERM = 115.0f;
	JobType m_CurrentType;
	public tk2dTextMesh m_PartyPower;
	public List<int> partyUnitTableList;



	/// <summary>
	/// Three preview slots: unitIdList[i] keeps the asset ID loaded in slot i, so LoadUnit can skip
	/// slots that already show the wanted unit.
	/// </summary>
	public Transform[] unitPos = new Transform[3];
	private GameObject[] unitObjList = new GameObject[3];
	private string[] unitAssetName = new string[3];
	private int[] unitIdList = new int[3];


	public tk2dUIItem m_Btn_Start;
	public tk2dUIItem m_Bnt_Invite;
	public TextMesh m_Wtbell;

	public GameObject m_wtbellObj;

	Vector3 paritUnitListPos;
	Vector3 m_typeBtnPos;

	public GameObject[] m_Effect;

	private int m_nFreeCount;

	public tk2dUIItem RuleBtn;

	#region Friendly
	public GameObject FriendMatchObj;
	public TextMesh ChoiceText;
	public TextMesh TimerText;
	private bool FriendlyMatch;
	private bool FriendMatchOutCheck;
	#endregion
	public override void BringIn()
	{
		bool val = true;
		base.BringIn();
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		m_pUser = UserMain.instance;
		
		// Handlers are subscribed and the lists built only on the first BringIn. Later entries
		// only reset the top and bottom UI, so handlers are never added twice.
		if( !m_bInit )
		{
		for( int i=0; i<m_aTypeBtn.Length; ++i)
		{
				m_aTypeBtn[i].OnClickUIItem += click_TypeBtn;
		}

			m_UserRankTitle.text = TextData.RankBattleUIText[7];

			m_Btn_Start.OnClick += BattleStartUI;

			m_Bnt_Invite.OnClick += TouchInvite;
			RuleBtn.OnClick += TouchRuleUI;

			// The unbraced if makes the tutorial-flag request happen only outside a friendly
			// match.
			if (!ThreeBattleManager.instance.FriendlyMatch)
			if (TutoManager.instance.Get_TutoFlagCheck(TutoBitFlag.TUTO_FIRST_PVP_ENTER))
			{
				NetManager.instance.Send_SetTabUI(VisitFlag.TTL_PVP_DUNGEON, ReceiveFirstUIEnter);
			}
			// Max is the filter that shows every job type, as sort_UnitList treats it.
			m_CurrentType = JobType.Max;
			set_UserInfo();
			// Icons must exist before load_PartyData marks the selected ones, and the party list
			// must be loaded before set_PartyData reads it.
			set_UnitList();
			set_TypeBtn();
			load_PartyData();
			set_PartyData();
			reset_EnterPrice();
			ThreeBattleManager.instance.endBattle();
			SetFriendlyMatch(ThreeBattleManager.instance.FriendlyMatch == val);
			m_bInit = true;
		}
	}

	private void Update()
	{
		if (FriendlyMatch == true)
		{
			SetFriendlyMatchTimerText();

			if (FriendMatchOutCheck == false)
			{
				// Out-of-room checking starts only after an opponent with a nonzero UserID has
				// appeared; from then on it runs every frame.
				if (ThreeBattleManager.instance.battleEnemyUser != null && ThreeBattleManager.instance.battleEnemyUser.UserID != 0)
				{
					FriendMatchOutCheck = true;
				}
			}
			else
			{
                ThreeBattleManager.instance.UpdateFriendMatchOutCheck();
			}
		}
	}

	private void SetFriendlyMatch(bool _FriendlyMatch)
	{
		FriendlyMatch = _FriendlyMatch;
		FriendMatchObj.SetActive(_FriendlyMatch);
		m_Btn_Start.gameObject.SetActive(!_FriendlyMatch);
		m_Bnt_Invite.gameObject.SetActive(!_FriendlyMatch);

		if(_FriendlyMatch==true)
		{
			ChoiceText.text = TextData.RaidText[19];
			SetFriendlyMatchTimerText();
		}
	}

	private void SetFriendlyMatchTimerText()
	{
		// TotalSeconds counts the whole time remaining, so 1 min 5 s remaining reads as 65.
		int Time = (int)(NetSockets.instance.InvteTimer - System.DateTime.Now).TotalSeconds;
		// InvteTimer is the deadline. Once it passes, FriendlyMatch is cleared in both branches,
		// so Update stops calling this.
		if (Time <= 0)
		{
			// With fewer than three units the room is left and the player goes back to the lobby
			// with an alert; with a full party the battle starts without a popup.
			if (partyUnitTableList.Count < 3)
			{
				// 이때는 방제 처리를 하고. 작별하자.
				NetSockets.instance.PvpRoomOut();
				FriendlyMatch = false;
				UIManager.instance.release_UI();
				UIManager.instance.addUIMenu(UI_InfoType.Lobby_Menu, null);
				PopUpManager.instance.addAlertPopDialog(TextData.RaidText[24]);
			}
			else
			{
				BattleStart();
				NetSockets.instance.SendFriendPvpMatchUnitData();
				UIManager.instance.release_UI();
				UIManager.instance.addUIMenu(UI_InfoType.ThreeBattle_GameEnter, null);
				// Only the start branch clamps the label to 0; in the lobby branch a negative
				// count can be formatted.
				Time = 0;
				FriendlyMatch = false;
			}
		}

		TimerText.text = string.Format(TextData.RaidText[20], Time);
	}

	void ReceiveFirstUIEnter(Dictionary<string, object> _data)
	{
		// Stores the title flags from the response, then starts the first-PVP tutorial story.
		JsonDecode.CheckDecode(ref UserMain.instance.m_TtlFlg, JsonKey.TtlFlg, _data);
		TutoManager.instance.TutoStoryStartCheck(Con_Tuto.FIRST_PVP_ENTER .ToString());
	}
	
	public override void backPopUp()
	{
		Release();

		base.backPopUp();
	}

	void set_UserInfo()
	{
		m_UserName.text = m_pUser.playerNickName;
		// The icon is made once and reused later, with its previous asset released before the new
		// icon is set.
		if( m_pUserIcon == null)
			m_pUserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTrans, Vector3.zero);
		else
			m_pUserIcon.Release_Asset();

		m_pUserIcon.set_UserIcon( m_pUser.RepMonIdx, m_pUser.FrmIdx);
	}
	
	void Release()
	{
		// Releases every icon, the three preview models and the user icon; the icon reference is
		// nulled so set_UserInfo makes a new one.
		for (int i = m_aUnitList.Count - 1; i >= 0; --i )
		{
			m_aUnitList[i].Release();
		}

		for( int i=0; i<unitAssetName.Length; ++i)
		{
			ReleaseUnit(i);
		}


		if( m_pUserIcon != null)
			m_pUserIcon.Release_Asset();
		m_pUserIcon = null;
	}
	void reset_EnterPrice()
	{
		// The label shows the remaining free-entry count, which BattleStartUI then checks before
		// starting.
		m_nFreeCount = UserMain.instance.get_RealPVPFreeCnt();

		m_wtbellObj.SetActive(false);
		m_Wtbell.text = TextData.FormatText( TextData.RaidText[5], m_nFreeCount );
	}

	void set_UnitList()
	{
		Dictionary<int, UnitData>.Enumerator enumer = UserMain.instance.get_UnitDataDic.GetEnumerator();

		while( enumer.MoveNext() )
		{
			if( enumer.Current.Value == null )
				continue;

			// Units with upgradeNum 0 get no icon and so can't be chosen.
			if( enumer.Current.Value.upgradeNum == 0 )
				continue;

			make_UnitIcon( enumer.Current.Value );
		}

		sort_UnitList();
	}
	void make_UnitIcon( UnitData _data )
	{
		Unit_IconObj icon = UIManager.instance.MakeUnitIconObj(m_List, Vector3.zero);
		icon.set_UnitData( _data, set_InOutPartyUnit);
		m_aUnitList.Add( icon );
	}


	void set_TypeBtn()
	{
		bool val;
		for( int i=0; i<m_aTypeBtn.Length; ++i)
		{
			val = i == (int)m_CurrentType;
			m_aSp_TypeBtn[i].SetSprite( val ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
			m_aSp_TypeText[i].SetSprite( TextData.getSpriteName( TextData.ButtonText_JobTypeOn, i ) );
		
			m_typeBtnPos = m_aSp_TypeBtn[i].transform.localPosition;
			m_typeBtnPos.y = val ? 5f : 3f;
			m_aSp_TypeBtn[i].transform.localPosition = m_typeBtnPos;
		}
		sort_UnitList();

	}
	void sort_UnitList()
	{
		// Every icon is parked at x -500 and hidden first, so icons filtered out stay off the
		// grid.
		for( int i = m_aUnitList.Count - 1; i>=0; --i)
		{
			m_aUnitList[i].transform.localPosition = new Vector3(-500,0,0);
			m_aUnitList[i].gameObject.SetActive(false);
		}

		m_aUnitList.Sort(new UnitIconCompare(SortType.Power));

		int line = 0;
		int num = 0;
		for( int i=0; i<m_aUnitList.Count; ++i)
		{
			if( m_aUnitList[i].m_Data.unitTableData.jobType == m_CurrentType
			   || m_CurrentType == JobType.Max)
			{
				// Five icons per row: seven matching icons fill cells 0–4 of row 0 and cells 0–1
				// of row 1, giving a ContentLength of 2*115+20 = 250; with no matches it is 135.
				if( num >= 5 )
				{
					num = 0;
					++line;
				}
				
				m_aUnitList[i].transform.localPosition = get_Position( num ++, line );
				m_aUnitList[i].gameObject.SetActive(true);
			}
		}
		
		m_Scroll.ContentLength = (line + 1) * TERM + 20.0f;
	}


	/// <summary>
	/// Cell (4,1) gives x = -230+4*115 = 230 and y = 170-1*115 = 55. The shared field is a struct,
	/// so each caller gets its own copy.
	/// </summary>
	Vector3 get_Position( int _wid, int _line )
	{
		paritUnitListPos.x = START_X + _wid * TERM;
		paritUnitListPos.y = START_Y - _line * TERM;
		return paritUnitListPos;
	}

	void load_PartyData()
	{
		// Loads the saved party for DungeonType.Three, slot 0, and marks each icon whose tableID
		// is in it.
		partyUnitTableList = UserMain.instance.get_PartyInfo(DungeonType.Three, 0);
		
		for (int i = 0; i < m_aUnitList.Count; ++i)
		{
			if (partyUnitTableList.Contains(m_aUnitList[i].tableID))
			{
				m_aUnitList[i].set_CheckSelect(true);
			}
		}
		LoadUnit(partyUnitTableList);


	}
	

	void set_PartyData()
	{
		UserMain.instance.setPartyCombieData( partyUnitTableList );
		bool bValue = false;
		for( int i=0; i<m_aUserCombieIcon.Length; ++i)
		{
			bValue = false;
			// bValue is true only for an icon that was hidden and is now shown, so only newly
			// gained combinations get the punch effect.
			if( i < UserMain.instance.partyCombieList.Count 
			   && !m_aUserCombieIcon[i].gameObject.activeSelf )
			{
				bValue = true;
			}
			m_aUserCombieIcon[i].gameObject.SetActive( i < UserMain.instance.partyCombieList.Count );

			if( i < UserMain.instance.partyCombieList.Count )
			{
				m_aUserCombieIcon[i].SetSprite( TextData.getSpriteName( TextData.CombieIcon, (int)TableDataManager.instance.get_PartyCombieData( UserMain.instance.partyCombieList[i] ).statType ) );
				if( bValue )
				{
					PunchScale.Do(m_aUserCombieIcon[i].gameObject, DefineClass.gJJumOVector, 0.5f);
				}
			}
		}

		int value = 0;
		for( int i=0; i<partyUnitTableList.Count; ++i)
		{
			// Party power adds each unit's power and its combination battle points.
			value += UserMain.instance.get_UnitData( partyUnitTableList[i] ).power + UserMain.instance.get_UnitData( partyUnitTableList[i] ).get_UnitCombieBattlePoint();
		}
		
		m_PartyPower.text = value.ToString();

	}

	void set_InOutPartyUnit( Unit_IconObj _obj )
	{
		if( _obj.m_bIsSelect )
		{
			set_OutPartyUnit();
		}
		else if( partyUnitTableList.Count < 3 )
		{
			_obj.set_CheckSelect( !_obj.m_bIsSelect );
			partyUnitTableList.Add( GameData.PartySelectUnit.unitTableID );
			LoadUnit(partyUnitTableList);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog( TextData.StageUIText[4] );
		}
		
		set_PartyData();
	}
	void set_OutPartyUnit()
	{
		// Every icon with the matching table ID is unselected, but only the first copy of the ID
		// is removed from the list. If the ID is not in the party, only set_PartyData runs.
		for( int i=0; i<partyUnitTableList.Count; ++i)
		{
			if( partyUnitTableList[i] == GameData.PartySelectUnit.unitTableID )
			{
				for( int j=0; j<m_aUnitList.Count; ++j)
				{
					if( partyUnitTableList[i] == m_aUnitList[j].m_Data.unitTableID )
					{
						m_aUnitList[j].set_CheckSelect( false );
					}
				}
				partyUnitTableList.Remove( GameData.PartySelectUnit.unitTableID );
				LoadUnit(partyUnitTableList);
				break;
			}
		}
		
		set_PartyData();
	}



	/// <summary>
	/// Only slots whose wanted asset differs from the loaded one are reloaded. For example,
	/// removing B from [A,B,C] keeps slot 0, reloads slot 1 with C and empties slot 2, whose effect
	/// goes off because its assetId is 0.
	/// </summary>
	void LoadUnit(List<int> partyList)
	{
		for (int i = 0; i < unitAssetName.Length; ++i)
		{
			int assetId = i < partyList.Count ? UserMain.instance.get_UnitData(partyList[i]).assetID : 0;

			if (unitIdList.Length <= i || partyList.Count <= i || unitIdList[i] != assetId)
			{
				ReleaseUnit(i);

				if (i < partyList.Count)
				{
					unitAssetName[i] = assetId.ToString();
					AssetManager.instance.LoadUnit(unitAssetName[i], unitLoadComDel);
					unitIdList[i] = assetId;
					m_Effect[i].SetActive(true);
				}
			}

			if (assetId == 0)
			{
				m_Effect[i].SetActive(false);
			}
		}

	}
	void ReleaseUnit(int i)
	{
		if (unitObjList[i] != null)
		{
			GameObject.Destroy(unitObjList[i]);
			unitObjList[i] = null;
		}

		if (!String.IsNullOrEmpty(unitAssetName[i]))
		{
			AssetManager.instance.ReleaseAsset(unitAssetName[i]);
			unitAssetName[i] = null;
		}
		// Zeroing the ID makes the next LoadUnit treat the slot as empty.
		unitIdList[i] = 0;
	}
	/// <summary>
	/// Returns the first slot holding this asset name, or 0 when none does.
	/// </summary>
	int getUnitAssetIdx(string _name)
	{
		for (int i = 0; i < unitAssetName.Length; ++i)
		{
			if (unitAssetName[i] == _name)
			{
				return i;
			}
		}
		return 0;
	}
	void unitLoadComDel(string _name)
	{
		int target = getUnitAssetIdx(_name);

		GameObject modelObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero, Vector3.zero, unitPos[target], TextData.GUILayer, false);
		if (modelObj != null)
		{
			Animation anim = modelObj.GetComponentInChildren<Animation>();
			if (anim != null)
			{
				anim.CrossFadeQueued(TextData.Unit_AniName[1]);
			}
			unitObjList[target] = modelObj;
		}
	}


	/// <summary>
	/// Buttons 0–3 choose Tanker, Dealer, Supporter and all types; an unknown button also gives all
	/// types. The grid is rebuilt only when the filter changes.
	/// </summary>
	void click_TypeBtn(tk2dUIItem _typeBtn)
	{
		JobType val = JobType.Max;
		if( _typeBtn == m_aTypeBtn[0] )
		{
			val = JobType.Tanker;
		}
		else if( _typeBtn == m_aTypeBtn[1] )
		{
			val = JobType.Dealer;
		}
		else if( _typeBtn == m_aTypeBtn[2] )
		{
			val = JobType.Supporter;
		}
		else if( _typeBtn == m_aTypeBtn[3] )
		{
			val = JobType.Max;
		}

		if( val != m_CurrentType )
		{
			m_CurrentType = val;
			set_TypeBtn();
		}
	}


	private void BattleStartUI()
	{
		// A start needs a full party of three and at least one free entry.
		if (partyUnitTableList.Count < 3)
		{
			PopUpManager.instance.addTimePopDialog(TextData.StageUIText[8]);
			return;
		}

		if (!TutoManager.instance.IsPlay && partyUnitTableList.Count < 3)
		{
			PopupData data = new PopupData(PopupType.Choise, string.Empty, TextData.StageUIText[44], receiveStartResult);
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, data);
			return;
		}


		if (m_nFreeCount > 0)
		{
			BattleStart();
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(TextData.StageUIText[26]);
		}
	}

	private void receiveStartResult(PopResult _res, object _param)
	{
		if (_res == PopResult.Yes)
		{
			BattleStart();
		}
	}

	private void BattleStart()
	{
		UserMain.instance.set_PartyInfo(DungeonType.Three, 0, partyUnitTableList);

		UserBattleStart();
	}

	void UserBattleStart()
	{
		// This shares the list instance rather than copying it, so later edits to
		// partyUnitTableList also show in battlePartyList.
		GameData.battlePartyList = partyUnitTableList;

		if (NetSockets.instance.Check_RaidConnect() == false)
			return;
		
		// A friendly match sends no match join, but JoinPvp is still set for both kinds of match.
		if (!FriendlyMatch)
		{
			NetSockets.instance.SendPvpMatchJoin();
		}
		ThreeBattleManager.instance.JoinPvp = true;

	}

	private void TouchInvite()
	{
		PopupData tmp = new PopupData(PopupType.None, "ButtonText_210", TextData.RaidText[21]);
		tmp.TextCheckDel = FriendIdCheck;

		PopUpManager.instance.addPopDialog(PopUpUI.RealRaidInvitePopUp, tmp);
	}

	private void FriendIdCheck(string _text, PopupTextCheckReturn _del)
	{
		// Empty text returns without calling _del. Otherwise the party is saved and the invite
		// sent, and _del(true) is called only after the raid connection check passes.
		if (string.IsNullOrEmpty(_text))
		{
			return;
		}

		UserMain.instance.set_PartyInfo(DungeonType.Three, 0, partyUnitTableList);
		GameData.battlePartyList = partyUnitTableList;

		if (NetSockets.instance.Check_RaidConnect() == false)
		{
			return;
		}

		NetSockets.instance.SendPvpFriendInvite(_text);
		ThreeBattleManager.instance.JoinPvp = true;

		if (_del != null)
		{
			_del(true);
		}
	}

	private void TouchRuleUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.PvpRuleUI, null);
	}
}
