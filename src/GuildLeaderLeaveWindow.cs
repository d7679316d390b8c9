/*
 * Lists every member of the player's guild except the player, one item per member, each given
 * LeaveDel as its callback. Picking a member closes the window and then calls the delegate passed
 * to Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildLeaderLeaveWindow : MonoBehaviour
{
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public tk2dUIItem m_OutBtn;

	private voidDel m_Del = null;

	private List<GuildLeaderLeaveListItem> m_UserList = new List<GuildLeaderLeaveListItem>();

	private float START_Y = 180.0f;
	private float TERM = 115.0f;

	void Start()
	{	
		m_OutBtn.OnClick += OutBtn;
	}

	public void Initialize(voidDel _del)
	{
		m_Del = _del;

		List<GuildUserData> userList = GuildManager.instance.myGuildData.guildUserList;
		int idx = 0;
		// idx counts only listed members, so the player leaves no gap: the third listed item sits
		// at y 180 - 2*115 = -50, and the scroll length is idx*115.
		for (int i = 0; i < userList.Count; i++)
		{
			if (userList[i].bMyUnit)
				continue;
			make_ListItem(userList[i], idx++);
		}

		m_Scroll.ContentLength = idx * TERM;
	}

	private void make_ListItem(GuildUserData _data, int _idx)
	{
		GameObject TblObj = Instantiate(Resources.Load("UI_RH/ListItem/GuildLeaderLeaveListItem")) as GameObject;
		GuildLeaderLeaveListItem script = TblObj.GetComponent<GuildLeaderLeaveListItem>();
		script.transform.parent = m_ListTr;
		script.transform.localPosition = get_Position(_idx);
		script.set_Data(_data, new voidDel(LeaveDel));
	}

	private Vector3 get_Position(int _idx)
	{
		float ypos = START_Y - TERM * _idx;
		return new Vector3(0.0f, ypos, 0.0f);
	}

	private void LeaveDel()
	{
		OutBtn();
		// The delegate is called after the window is queued for destruction. Initialize must have
		// set it, because invoking a null delegate throws.
		m_Del();
	}

	private void OutBtn()
	{
		for (int i = 0; i < m_UserList.Count; i++)
		{
			m_UserList[i].Release();
		}
		Destroy(this.gameObject);
	}
	
}
