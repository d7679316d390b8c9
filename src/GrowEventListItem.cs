/*
 * Shows one reward row of the grow pass and lets the player claim it. The owning screen calls
 * set_Data with the shared LevelEventData, this row's mission and a callback. set_State then picks
 * a state from three inputs: the pass-owned flag, the player level against the mission's GlCount,
 * and the mission idx against eventData.RwdIDX, the last claimed mission. A click checks that
 * state before asking the server for the reward. The reply handler moves RwdIDX forward, updates
 * the player's points and runs the callback so the owner refreshes every row.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrowEventListItem : MonoBehaviour 
{
	/// <summary>
	/// As set_State assigns them, Clear marks a row that can be claimed, Get one already claimed,
	/// and NotComplete one locked by an unowned pass or a low level.
	/// </summary>
	private enum LevelEventState
	{
		Clear = 0,
		Get = 1,
		NotComplete = 2,
	}
	
	public	tk2dUIItem				m_CmdBtn;
	public	TextLabel					m_CondiText;
	public	TextMesh					m_GetDiaNum;
	public	tk2dSprite				m_MoneyTypeSp;
	public	tk2dSlicedSprite	m_BtnImg;
	public	tk2dSprite				m_BtnText;
	public	GameObject				m_CheckImg;
	
	private Delegate_Void			m_Del;
	private MissionTableData	m_MissionData;
	private LevelEventState		m_CurrentState;
	private int								RwdMsnIdx;
	private int								UserGwFlg;
	/// <summary>
	/// The same object is held by the screen and by every other row, so RwdIDX written by one row's
	/// claim is seen by all rows on their next Refresh.
	/// </summary>
	private LevelEventData	eventData;
	
	void Start ()
	{
		m_CmdBtn.OnClick += GetGrowEventReward;
	}
	
	public void set_Data ( LevelEventData _eventdata, MissionTableData _data, Delegate_Void _del )
	{
		eventData = _eventdata;
		m_MissionData = _data;
		m_Del = _del;
		
		m_CondiText.text = TextData.FormatText ( TextData.EventUIText[14], m_MissionData.GlCount );
		
		m_MoneyTypeSp.SetSprite ( TextData.UserPointSpriteName [ (int)m_MissionData.moneyType ] );
		m_GetDiaNum.text = m_MissionData.rewardNum.ToString();
		
		set_State ();
	}
	
	private void set_State ()
	{
		// Holds the last claimed mission's subCategory, or 0 when no mission row matches RwdIDX.
		RwdMsnIdx = TableDataManager.instance.get_MissionTableData ( eventData.RwdIDX ) != null ? TableDataManager.instance.get_MissionTableData ( eventData.RwdIDX ).subCategory : 0;
		UserGwFlg = eventData.GwFlg;

		// The lock is checked first: an unowned pass (GwFlg 0) or a level below GlCount wins over
		// any claim state.
		if ( UserGwFlg == 0 || UserMain.instance.playerLv < m_MissionData.GlCount )
		{
			m_BtnImg.SetSprite ( TextData.CommonButton_Disable );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 25 ) );
			m_CheckImg.SetActive ( false );
			m_CurrentState = LevelEventState.NotComplete;
		}
		else if ( m_MissionData.idx > eventData.RwdIDX )
		{
			// Reached only with the pass owned and the level met. With RwdIDX 1003, mission 1004
			// is open here, while 1003 and below fall to the claimed branch.
			m_BtnImg.SetSprite ( TextData.CommonButton_02_off );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 108 ) );
			m_CheckImg.SetActive ( false );
			m_CurrentState = LevelEventState.Clear;
		}
		else
		{
			m_BtnImg.SetSprite ( TextData.CommonButton_Disable );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 125 ) );
			m_CheckImg.SetActive ( true );
			m_CurrentState = LevelEventState.Get;
		}
	}
	
	private void GetGrowEventReward ()
	{
		if ( m_CurrentState == LevelEventState.NotComplete )
		{
			// The level message shows only for an owned pass, so a row locked by an unowned pass
			// returns with no message.
			if ( UserGwFlg != 0 && UserMain.instance.playerLv < m_MissionData.GlCount )
			{
				PopUpManager.instance.addTimePopDialog (TextData.UnitUIText [19]);
			}
			
			return;
		}
		else if ( m_CurrentState == LevelEventState.Get )
		{
			PopUpManager.instance.addTimePopDialog (TextData.PopUpText[35]);
			return;
		}
		// Claims go in order: with RwdIDX 1003, mission 1004 passes and 1005 is refused. A
		// subCategory of 0 or 1 skips this check.
		if (m_MissionData.idx > eventData.RwdIDX + 1  && m_MissionData.subCategory > 1)//이전거 보상 안받은 상태
		{
			PopUpManager.instance.addTimePopDialog (TextData.PopUpText[36]);
			return;
		}
				
		// RwdIDX changes only in MissionRewardReceive, after the server answers.
		NetManager.instance.GetMissionReward( m_MissionData.idx, MissionRewardReceive, null );
	}
	
	private void MissionRewardReceive (Dictionary < string, object > data)
	{
		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);

		eventData.RwdIDX = m_MissionData.idx;
		
		MoneyType _type = (MoneyType) JsonDecode.toInt ( JsonKey.ItTp, data );
		int _nItIdx = JsonDecode.toInt ( JsonKey.ItIdx, data );
		long _lItemNum = JsonDecode.toLong ( JsonKey.ItNum, data );
		// ItNum is the new total, so the gain is that total minus the count held now; e.g. 150
		// returned with 100 held shows 50. This must run before updateSeverPoint overwrites the
		// count.
		long _lSendNum = _lItemNum - UserMain.instance.get_ItemCount ( _type, _nItIdx );
		
		bool _bActiveActionChange = UserMain.instance.updateSeverPoint ( _type, _nItIdx, _lItemNum );
		
		UIManager.instance.make_GetItemPopup ( new GetItemData ( _type, _nItIdx, _lSendNum ) );
		
		int _nWtBell = JsonDecode.toInt ( JsonKey.WtBell, data );
		// The old bell total is kept before the server value replaces it.
		GameData.PreTeamWtBell = (int) UserMain.instance.playerPoint ( MoneyType.WtBell );
		UserMain.instance.updateSeverPoint ( MoneyType.WtBell, _nWtBell );
		UIManager.instance.updatePlayerInfo ( TopUIControl.UpdateUserInfo.All );
		
		if ( _bActiveActionChange )
		{
			UserMain.instance.check_ActiveActionAllUnit();
		}
		
		// Runs the screen's update_List, which calls Refresh on every row, this one included.
		m_Del ();
	}
	
	public void Release ()
	{
		
	}
	
	public void Refresh ()
	{
		set_State ();
	}
}
