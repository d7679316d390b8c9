/*
 * Shows one guild join request from a server row and lets the guild accept or reject it. Each
 * button sends the decision with the user ID, and both result callbacks release the user icon and
 * pass the ID to the delete delegate stored by set_ListItem.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class RecruitListItem : MonoBehaviour 
{
		public Transform 		m_UserIconTr;
		public TextMesh			m_UserLv;
		public TextReSize		m_UserName;
		public TextReSize		m_TeamPower;
		public TextReSize		m_VIPLv;
		
		public tk2dUIItem		m_AcceptBtn;
		public tk2dUIItem		m_RejectBtn;
		
		private DateTime		m_RequestTime;
		
		private long				m_UserID;
		public long userID { get { return m_UserID; } }

		private DeleteDel		m_Del;
		
		private User_IconObj	m_UserIcon;
	
		void Start () 
		{
			m_AcceptBtn.OnClick += AcceptBtn;
			m_RejectBtn.OnClick += RejectBtn;
		}
		
		public void set_ListItem(List<System.Object> data, DeleteDel _del) 
		{
			// Values are read by position: index 0 is skipped, then user ID, battle power, level,
			// VIP level, frame ID, image ID and name follow in that order.
			int serialize = 0;
			
			++serialize;
			
			m_UserID = Convert.ToInt64(data[serialize++]);
			int totalBattlePoint = Convert.ToInt32(data[serialize++]);
			int userLv = Convert.ToInt32(data[serialize++]);
			int VIPLv = Convert.ToInt32(data[serialize++]);
			int profileFrameID = Convert.ToInt32(data[serialize++]);
			int profileImageID = Convert.ToInt32(data[serialize++]);
			string name = Convert.ToString(data[serialize++]);
			
			m_UserLv.text = userLv.ToString();
			m_UserName.text = name;
			m_TeamPower.text = string.Format(TextData.StatInfoText[0], TextData.RankBattleUIText[7], totalBattlePoint);
			m_VIPLv.text = string.Format(TextData.GuildUIText[18], VIPLv);
			
			m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
			// Scale is set back to one after the icon is made under the row.
			m_UserIcon.transform.localScale = Vector3.one;
			
			m_UserIcon.set_UserIcon(profileImageID, profileFrameID );
			
			m_Del = _del;
		}
		
		private void AcceptBtn()
		{
			NetManager.instance.SendGuildJoinAccept(m_UserID, ListItemDeleteDel, resultDel);
		}
		
		private void RejectBtn()
		{
			NetManager.instance.SendGuildJoinReject(m_UserID, ListItemDeleteDel, resultDel);
		}
		
		
		/// <summary>
		/// Both callbacks do the same thing, so the row is removed whichever one the server call
		/// invokes.
		/// </summary>
		private void resultDel(Dictionary<string, object> data)
		{
			Release_Asset();
			m_Del(m_UserID);
		}
		
		private void ListItemDeleteDel(Dictionary<string, object> data)
		{
			Release_Asset();
			m_Del(m_UserID);
		}


		/// <summary>
		/// m_UserIcon exists only after set_ListItem has run.
		/// </summary>
		public void Release_Asset()
		{
			m_UserIcon.Release_Asset();
		}
    
}
