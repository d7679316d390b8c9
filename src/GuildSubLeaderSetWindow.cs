/*
 * Builds a scrollable list of the guild's other members, lets up to two of them be marked as
 * sub-leaders, and sends any changed selection to the server. Initialize makes one row per member
 * except the local user, and records members already marked as sub-leaders in a working ID list
 * and a starting ID list. Row clicks add IDs to or remove them from the working list. The exit
 * button compares the two lists and either closes the window or sends the request, whose reply
 * writes the selection back into the guild data and calls the callback given to Initialize.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class GuildSubLeaderSetWindow : MonoBehaviour {
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public tk2dUIItem m_OutBtn;

	voidDel m_Del;

	List<GuildSubLeaderSetListItem> m_UserList = new List<GuildSubLeaderSetListItem>();

	readonly float START_Y = 180f;
	readonly float TERM = 115f;

	List<long> m_SubLeaderIDList = new List<long>();
	List<long> m_StartSubLeaderIDList = new List<long>();

	bool bInit = false;
	/// <summary>
	/// The click handler is hooked only on the first call, so calling Initialize again does not run
	/// SetBtn twice per click, while the callback is replaced on every call.
	/// </summary>
	public void Initialize(voidDel _del){
		if (!bInit) {
			bInit = true;
			m_OutBtn.OnClick += SetBtn;
		}
		m_Del = _del;

		List<GuildUserData> aList = GuildManager.instance.myGuildData.guildUserList;
		m_SubLeaderIDList.Clear ();
		int count = 0;
		for (int i = 0; i < aList.Count; i++) {
			if(aList[i].bMyUnit){
				continue;
			}
			// count advances only for rows actually made, so skipping the local user leaves no gap
			// in row positions.
			make_ListItem (aList [i], count++);
		}
		// For example, 4 rows give a content length of 4 * 115 = 460.
		m_Scroll.ContentLength = count * TERM;
	}

	void make_ListItem(GuildUserData _data, int _idx){
		GameObject gm = Instantiate( Resources.Load("UI_RH/ListItem/GuildSubLeaderSetListItem")) as GameObject;
		GuildSubLeaderSetListItem item = gm.GetComponent<GuildSubLeaderSetListItem> ();
		item.transform.parent = m_ListTr;
		item.transform.localPosition = get_Position (_idx);
		item.set_Data (_data, click_Del);
		item.check_Active (_data.bSubLeader);
		if (_data.bSubLeader) {
			m_SubLeaderIDList.Add (_data.userID);
			m_StartSubLeaderIDList.Add (_data.userID);
		}
	}

	Vector3 get_Position(int _idx){
		// Rows run downward from 180: index 0 sits at y 180, and index 2 at 180 - 230 = -50.
		float y = START_Y - (TERM * _idx);
		return new Vector3 (0f, y, 0f);
	}

	void click_Del(GuildSubLeaderSetListItem _del){
		if (_del.bCheck) {
			if (m_SubLeaderIDList.Contains (_del.guildUserData.userID)) {
				m_SubLeaderIDList.Remove (_del.guildUserData.userID);
			}
			_del.check_Active (false);
		}
		else{
			// An unchecked row can be checked only while fewer than two IDs are selected;
			// otherwise an alert is shown and the row stays unchecked.
			if(m_SubLeaderIDList.Count >= 2){
				PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[80]);
				return;
			}
			_del.check_Active(true);
			m_SubLeaderIDList.Add(_del.guildUserData.userID);
		}
	}

	void SetBtn(){
		// Sorting both lists makes the comparison ignore selection order, so unchecking and
		// rechecking the same members counts as no change.
		m_StartSubLeaderIDList.Sort ();
		m_SubLeaderIDList.Sort ();
		bool bSame = m_StartSubLeaderIDList.SequenceEqual (m_SubLeaderIDList);
		if (bSame) {
			Release();
			Destroy(gameObject);
		} else {
			NetManager.instance.SendChgSubHeadUser(m_SubLeaderIDList, Receive_ChgSubHeadUser);
		}
	}

	void Receive_ChgSubHeadUser(Dictionary<string , object> data){
		List<GuildUserData> aList = GuildManager.instance.myGuildData.guildUserList;

		GuildManager.instance.myGuildData.subLeaderUserID.Clear ();
		// From here the guild data and this window share the same list object.
		GuildManager.instance.myGuildData.subLeaderUserID = m_SubLeaderIDList;

		for (int i = 0; i < aList.Count; i++) {
			if(m_SubLeaderIDList.Contains(aList[i].userID)){
				aList[i].bSubLeader = true;
			}
			else{
				aList [i].bSubLeader = false;
			}
		}
		Release ();
		m_Del ();
	}

	void Release(){
		for (int i = 0; i < m_UserList.Count; i++) {
			m_UserList[i].Release();
		}
	}
}
