/*
 * A login event reward row built on EventListItem. set_MissionData makes the reward icons once,
 * centred on the icon parent, and takes its state from the login event data. A click asks for the
 * reward only in the Complete state. The reply refreshes the button and runs the alarm callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoginEventListItem : EventListItem 
{
	public LoginEventData m_LoginEventData = null;
	
	public LoginEventListItem ()
	{

	}

	public override void set_MissionData (GSEventData _data, voidDel _del)
	{
		base.set_MissionData ( _data, _del );

		m_LoginEventData = (LoginEventData) _data;

		if ( m_ItemList.Count == 0 )
		{
			// Icons are 75 apart, so the parent shifts left by half the row's width; e.g. 3
			// rewards shift it by 75.
			m_ItemIconTr.localPosition = new Vector3 ( ( m_LoginEventData.rewardItemList.Count - 1 ) * -( 75.0f / 2.0f ), 0.0f, 0.0f );
			for ( int i = 0; i < m_LoginEventData.rewardItemList.Count; i ++ )
			{
				make_ItemIconObj ( m_LoginEventData.rewardItemList[i], i );
			}
		}
		
		m_ComSta = m_LoginEventData.getEventState();
		set_GetRewardBtn ();
		m_EventText.gameObject.SetActive (false);
	}
	
	public override void TouchCmdBtn ()
	{
		if ( m_ComSta == KEventComSta.Complete )
		{
			NetManager.instance.SendGetLoginEventReward ( m_LoginEventData.nIDX, RewardReceive );
		}
	}
	
	public override void RewardReceive (Dictionary <string, object> data)
	{
		base.RewardReceive ( data );
		set_GetRewardBtn ();
		
		m_EventBtnAlarmDel ();
	}

	public override void Refresh ()
	{
		if (m_LoginEventData != null) {
			set_MissionData ( m_LoginEventData, m_EventBtnAlarmDel );
		}
	}
	
	public override void Release ()
	{
		for ( int i = 0; i < m_ItemList.Count; i ++ )
		{
			m_ItemList[i].Release ();
		}
	}
}
