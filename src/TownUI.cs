/*
 * Drives the town screen: each showing sets the top bar and event icons, the first also fills the
 * room objects from TownManager's town data and wires the info, defence-log and attack buttons,
 * and later ones only reset the rooms and their units. A poll in Update keeps the remaining PdCnt
 * text current. Button presses either open menus or send plunder requests whose replies are stored
 * in TownManager before the matching popup opens, so the popup finds its data there.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownUI : UIBase
{	
	public TownRoomObj[] m_TownRoomObjArr;
	public tk2dUIItem m_InfoBtn;
	public tk2dUIItem m_DefenceInfoBtn;
	public tk2dUIItem m_AttackBtn;
	
	public TextMesh m_LeftAttackText;
	public GameObject m_BlockUI;
	public GameObject m_BlockCamera;
	
	private TownRoomObj m_SelectTownRoom;
	/// <summary>
	/// Last PdCnt value shown; Update compares the live value against it so the text is rebuilt
	/// only when it changed.
	/// </summary>
	private int m_nUserPoint;
	private string str;

	private float m_fCheckTime;
	/// <summary>
	/// Poll interval in seconds for the PdCnt check in Update.
	/// </summary>
	private float m_fUpdateCnt = 1;

	/// <summary>
	/// Event icon cache owned by this screen, handed to EventManager on every BringIn.
	/// </summary>
	Dictionary<Con_Nomal_Idx, EventIconObj> dic_evtIconObj = new Dictionary<Con_Nomal_Idx, EventIconObj>();

	TownRoomObj[] townRoomObjArr
	{
		get{ return m_TownRoomObjArr; }
	}

	void set_LeftCountText()
	{
		m_nUserPoint = (int)(UserMain.instance.playerPoint(MoneyType.PdCnt));
		m_LeftAttackText.text = TextData.FormatText(TextData.StageUIText[60], m_nUserPoint);
	}
	
	public override void BringIn()
	{
		base.BringIn();		

		UIManager.instance.set_AllUI(TopUIType.GoBell_Gold_PdCnt);
		UIManager.instance.hide_BotBtn(true);
		set_LeftCountText();
		
		// Handlers and room setup run once; subscribing again on each showing would make every
		// click fire its handler several times.
		if( m_bInit == false)
		{
			m_bInit = true;
			m_InfoBtn.OnClick += InfoBtnUI;
			m_DefenceInfoBtn.OnClick += DefenceInfoBtnUI;
			m_AttackBtn.OnClick += AttackBtnUI;
			
			make_Town();
		}
		else
		{
			// town reset
			for( int i = 0 ; i < m_TownRoomObjArr.Length ; i++ )
			{
				if( m_TownRoomObjArr[i] != null )
				{
					m_TownRoomObjArr[i].m_TownUnitCon.Load_LobbyUnit();
					m_TownRoomObjArr[i].m_TownUnitCon.reset_Ani();
				}
			}
			
			refreshValue();
		}
		
		//----event icon----
		EventManager.instance.set_SysOpEventDicIcon( new Con_Nomal_Idx[]{ Con_Nomal_Idx.PLUNDER_REWARD, Con_Nomal_Idx.ALBA_REWARD_GOLD, Con_Nomal_Idx.ALBA_REWARD_EXP, Con_Nomal_Idx.ALBA_REWARD_REF }, dic_evtIconObj, transform, new Vector3(19, 189, -900), tk2dBaseSprite.Anchor.LowerLeft, 1.0f);
	}

	// town make
	void AutoTownMake()
	{

	}

	public override void refreshValue()
	{
		base.refreshValue();
		for( int i = 0 ; i < m_TownRoomObjArr.Length ; i++ )
		{
			if( m_TownRoomObjArr[i] != null )
				m_TownRoomObjArr[i].reset_TownData(m_TownRoomObjArr[i].townData);
		}
	}

	void make_Town()
	{
		List<TownData> li = TownManager.instance.townDataList;
		for( int i = 0 ; i < li.Count ; i++ )
		{
			// townIndex selects the slot directly, so it must lie within m_TownRoomObjArr; data
			// whose slot holds no room object is skipped.
			if( townRoomObjArr[li[i].townIndex] != null )
				townRoomObjArr[li[i].townIndex].set_TownRoom(li[i], TownMakeBtnClickDel);
		}
	}

	public override void backPopUp()
	{
		base.backPopUp();
		Release();
	}

	void Update ()
	{
		m_fCheckTime += Time.deltaTime;
		// With the 1 s interval the point check runs about once per second rather than every
		// frame; the timer resets to 0 instead of subtracting, so leftover time is dropped.
		if( m_fCheckTime > m_fUpdateCnt )
		{
			m_fCheckTime = 0;
			if( UserMain.instance.playerPoint(MoneyType.PdCnt) != m_nUserPoint )
			{
				set_LeftCountText();
			}
		}
	}
	
	void Release()
	{
		if( townRoomObjArr == null )
			return;
		
		for( int i = 0 ; i < townRoomObjArr.Length ; i++ )
		{
			if( townRoomObjArr[i] != null )
				townRoomObjArr[i].Release();
		}
	}

	public void TownMakeBtnClickDel(TownRoomObj _obj, int _makeHour)
	{
		// The selection lives in TownManager, where the TownMakeUI opened next reads it, so it
		// must be set before the menu is added.
		TownManager.instance.selectTownData = _obj.townData;
		TownManager.instance.selectTownData.set_MakeTime(_makeHour);
		UIManager.instance.addUIMenu(UI_InfoType.TownMakeUI, null);
	}
	
	
	void InfoBtnUI()
	{
		UIManager.instance.addUIMenu(UI_InfoType.TownRuleUI, null);
	}

	void DefenceInfoBtnUI()
	{
		NetManager.instance.Send_PlunderLog(Receive_PlunderLog);
	}
	
	void AttackBtnUI()
	{
		// Attack needs at least one PdCnt point and at least one own room that is built (bMake)
		// and holds a real town type; otherwise a notice popup is shown instead of a request.
		if( UserMain.instance.checkPlayerPoint(MoneyType.PdCnt, 1) == true )
		{
			bool bChk = false;
			for( int i = 0 ; i < m_TownRoomObjArr.Length ; i++ )
			{
				if( m_TownRoomObjArr[i] != null && m_TownRoomObjArr[i].townData.townType != TownType.Empty && m_TownRoomObjArr[i].townData.townType != TownType.TownType_None && m_TownRoomObjArr[i].bMake == true )
				{
					bChk = true;
					break;
				}
			}
			
			if( bChk == true )
			{
				NetManager.instance.Send_PlunderLst( Receive_PlunderLst );
			}
			else
			{
				PopUpManager.instance.addTimePopDialog( TextData.TownText[2] );
			}
		}
	}

	void Receive_PlunderLog(Dictionary<string, object> _data)
	{
		// Stores the log first so the popup opened next reads the fresh data.
		TownManager.instance.Receive_PlunderLog(_data);
		
		PopUpManager.instance.addPopDialog(PopUpUI.TownLopListPopup, null);
	}
	
	void Receive_PlunderLst(Dictionary<string, object> _data)
	{
		TownManager.instance.Receive_PlunderLst(_data);
		
		PopUpManager.instance.addPopDialog(PopUpUI.TownAtkLstPopup, null);
	}
}
