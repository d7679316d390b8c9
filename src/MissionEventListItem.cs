/*
 * Fills a list row for a mission-type event: the mission text, a green progress count, and reward
 * icons built once. A tap requests the reward only when the mission is complete. The reply
 * refreshes the button and then invokes m_EventBtnAlarmDel. Refresh re-reads the event by index
 * and fills the row again.
 */
using UnityEngine;

public class MissionEventListItem : EventListItem {

	public MissionEventData		 m_MissionEventData;

	public override void set_MissionData(GSEventData _data, voidDel _del )
	{
		base.set_MissionData(_data, _del );

		m_MissionEventData = (MissionEventData)_data;

		m_ComSta = _data.getEventState();


		// An empty mission text yields -1, so getMissionText gets no replace index.
		int nStrindID = string.IsNullOrEmpty(m_MissionEventData.Text)? -1 : TextData.getMissionReplaceIDX(m_MissionEventData.Text);
		
		// Progress is clamped to the goal, so a count of 7 against a goal of 5 shows 5 of 5.
		m_EventText.text = string.Format(TextData.StatInfoText[0], TextData.getMissionText(m_MissionEventData.Text, nStrindID, m_MissionEventData.nGlCount) , TextData.Green(string.Format(TextData.StatInfoText[35], (m_MissionEventData.nCount < m_MissionEventData.nGlCount ? m_MissionEventData.nCount : m_MissionEventData.nGlCount), m_MissionEventData.nGlCount)));
		
		// Centres the icon group by shifting left 37.5 per extra reward; 3 rewards give x = -75.
		m_ItemIconTr.localPosition = new Vector3((m_MissionEventData.rewardItemList.Count - 1) * -37.5f, -15f, 0f);
		
		// Icons are built only on the first fill, so Refresh does not duplicate them.
		if(m_ItemList.Count == 0)
		{
			for ( int i = 0; i < m_MissionEventData.rewardItemList.Count; ++i)
			{
				make_ItemIconObj(m_MissionEventData.rewardItemList[i], i);
			}
		}

		set_GetRewardBtn();
	}
	
	public override void TouchCmdBtn ()
	{
		if(m_ComSta == KEventComSta.Complete)
		{
			NetManager.instance.SendGetEventMissionReward( m_MissionEventData.nIDX, RewardReceive );
		}
	}

	public override void RewardReceive(System.Collections.Generic.Dictionary<string, object> data)
	{
		base.RewardReceive(data);
		
		set_GetRewardBtn();
		
		m_EventBtnAlarmDel();
	}

	public override void Refresh ()
	{
		set_MissionData(EventManager.instance.get_MissionEventData( m_MissionEventData.nIDX ), m_EventBtnAlarmDel);
	}

	public override void Release ()
	{
		for(int i = 0; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].Release();
		}
	}
}
