/*
 * Shows one reward row of the level event and lets the player claim it, reading
 * EventManager.instance.levelEventData each time. set_Data fills the texts and an item icon.
 * set_State then picks the row state from the pass flag, the player level and the mission's
 * subCategory against that of the last claimed mission. The next row to claim also gets a line
 * effect. A claim checks the state and the order, asks the server, records the new RwdIDX and
 * calls the owner's update delegate.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelEventListItem : MonoBehaviour 
{
	private enum LevelEventState
	{
		Clear = 0,
		Get = 1,
		NotComplete = 2,
	}
	
	private MissionTableData	m_MissionData;
	private LevelEventState		m_CurrentState;
	private int								RwdMsnIdx;
	private int								UserGwFlg;
	private	EventListUpdateDel m_UpdateDel = null;
	private Item_IconObj			m_Icon;
	
	public Transform				m_IconTr;
	public TextMesh					m_MainText;
	public TextMesh					m_SubText;
	public tk2dUIItem				m_BtnCmd;
	public tk2dSlicedSprite	m_BtnImg;
	public tk2dSprite				m_BtnText;
	public GameObject				m_CheckImg;
	public GameObject				m_LineEffect;
	
	void Start ()
	{
		m_BtnCmd.OnClick += GetLevelEventReward;
	}
	
	public void set_Data ( MissionTableData _data, EventListUpdateDel _del )
	{
		m_MissionData = _data;
		m_UpdateDel = _del;
		
		m_MainText.text = string.Format ( TextData.StatInfoText [0], TextData.UserPointText [ (int) m_MissionData.moneyType ], m_MissionData.rewardNum );
		m_SubText.text = m_MissionData.missionText;
		
		make_ItemIcon ( m_MissionData.moneyType, m_MissionData.rewardNum );
		
		set_State ();
	}
	
	private void make_ItemIcon ( MoneyType _type, int _num )
	{
		m_Icon = UIManager.instance.MakeItemIconObj ( m_IconTr, Vector3.zero );
		m_Icon.set_IconData ( _type, 0 );
		
		m_Icon.set_HaveNum ( _num );
	}
	
	private void set_State ()
	{
		LevelEventData userLevelEvent = EventManager.instance.levelEventData;
		
		// RwdIDX is turned into the claimed mission's subCategory, or 0 when nothing matches, so
		// rows compare by step.
		RwdMsnIdx = TableDataManager.instance.get_MissionTableData ( userLevelEvent.RwdIDX) != null ? TableDataManager.instance.get_MissionTableData ( userLevelEvent.RwdIDX).subCategory : 0;
		
		UserGwFlg = userLevelEvent.GwFlg;

		if ( UserGwFlg == 0 || UserMain.instance.playerLv < m_MissionData.GlCount )
		{
			m_BtnImg.SetSprite ( TextData.CommonButton_Disable );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 125 ) );
			m_BtnText.transform.localPosition = new Vector3 ( 0.0f, 0.0f, -1.0f );
			m_CheckImg.SetActive ( false );
			m_CurrentState = LevelEventState.NotComplete;
		}
		else if ( m_MissionData.subCategory > RwdMsnIdx )
		{
			// With the pass owned and the level met, a subCategory above the claimed step is still
			// open; e.g. with step 3, rows 4 and up are claimable and rows 1 to 3 are claimed.
			m_BtnImg.SetSprite ( TextData.CommonButton_02_off );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 124 ) );
			m_BtnText.transform.localPosition = new Vector3 ( 0.0f, 0.0f, -1.0f );
			m_CheckImg.SetActive ( false );
			m_CurrentState = LevelEventState.Clear;
		}
		else
		{
			m_BtnImg.SetSprite ( TextData.CommonButton_Disable );
			m_BtnText.SetSprite ( TextData.getSpriteName ( TextData.ButtonText, 123 ) );
			// Only the claimed label is set 20 units lower. The other states reset it to 0, so a
			// refreshed row does not keep the offset.
			m_BtnText.transform.localPosition = new Vector3 ( 0.0f, -20.0f, -1.0f );
			m_CheckImg.SetActive ( true );
			m_CurrentState = LevelEventState.Get;
		}
		
		// Only the next step (claimed step + 1) gets the effect, so step 3 lights row 4. The
		// effect is made once and kept while the row stays next. A destroyed effect compares equal
		// to null in Unity, so it can be made again.
		if ( UserGwFlg == 1 && m_MissionData.subCategory == RwdMsnIdx + 1 && UserMain.instance.playerLv >= m_MissionData.GlCount )
		{
			if ( m_LineEffect == null )
			{
				m_LineEffect = EffectManager.instance.addUIOneShotEffect ( "UI_Line_1", m_BtnCmd.transform, new Vector3 ( 0.0f, 0.0f, -5.0f ) );
			}
		}
		else
		{
			Destroy (m_LineEffect);
		}
	}
	
	private void GetLevelEventReward ()
	{
		if ( m_CurrentState == LevelEventState.NotComplete )
		{
			// Both messages can show when the pass is unowned and the level is also too low.
			if ( UserGwFlg == 0 )
			{
				PopUpManager.instance.addTimePopDialog (TextData.PopUpText[34]);
			}
			if ( UserMain.instance.playerLv < m_MissionData.GlCount )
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
		else if ( m_MissionData.subCategory != RwdMsnIdx + 1 )
		{
			// Only the next step may be claimed; with step 3, row 5 shows this message until row 4
			// is claimed.
			PopUpManager.instance.addTimePopDialog (TextData.PopUpText[36]);
			return;
		}
				
		NetManager.instance.GetMissionReward( m_MissionData.idx, MissionRewardReceive, null );
	}
	
	private void MissionRewardReceive (Dictionary < string, object > data)
	{
		// The shared event data is written here, so every row's next set_State sees the new step.
		EventManager.instance.levelEventData.RwdIDX = m_MissionData.idx;
		
		MoneyType _type = (MoneyType) JsonDecode.toInt ( JsonKey.ItTp, data );
		int _nItIdx = JsonDecode.toInt ( JsonKey.ItIdx, data );
		int _nItemNum = JsonDecode.toInt ( JsonKey.ItNum, data );
		// The gain is the new total minus the count before the update below, so this line must run
		// first.
		int _nSendNum = _nItemNum - (int) UserMain.instance.get_ItemCount ( _type, _nItIdx );
		
		bool _bActiveActionChange = UserMain.instance.updateSeverPoint ( _type, _nItIdx, _nItemNum );
		
		UIManager.instance.make_GetItemPopup ( new GetItemData ( _type, _nItIdx, _nSendNum ) );
		
		int _nWtBell = JsonDecode.toInt ( JsonKey.WtBell, data );
		GameData.PreTeamWtBell = (int) UserMain.instance.playerPoint ( MoneyType.WtBell );
		UserMain.instance.updateSeverPoint ( MoneyType.WtBell, _nWtBell );
		UIManager.instance.updatePlayerInfo ( TopUIControl.UpdateUserInfo.All );
		
		if ( _bActiveActionChange )
		{
			UserMain.instance.check_ActiveActionAllUnit();
		}
		
		m_UpdateDel();
	}

	public void Refresh ()
	{
		set_State ();
	}

	public void Release ()
	{
		// m_Icon is made in set_Data, so Release expects set_Data to have run.
		m_Icon.Release();
	}
}
