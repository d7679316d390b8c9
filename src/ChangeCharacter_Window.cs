/*
 * Builds a pop-up that lists the user's portrait icons in two groups, lets the user pick one as
 * the representative icon, and then closes itself. BringIn wires the close button and fills both
 * lists once, then springs the window in. make_UserIcon sends each icon to the unit grid or to the
 * special row by its table id, and every icon reports taps to IconSelectDel. Picking an icon that
 * can be used goes through IconChange, which stores the choice, refreshes the menus and the top
 * bar, tears the window down in OutEvent and sends a lobby move.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ChangeCharacter_Window : UIBase
{
    public GameObject m_Window;
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public Transform m_SpecialIconListTr;
	public TextLabel m_GuideText;
	public GameObject m_HintBox;
	public TextLabel m_HintText;
	public tk2dUIItem m_OutBtn;

	/// <summary>
	/// Grid origin and spacing in local units. get_Position steps right by TERM for each column and
	/// down by TERM for each row.
	/// </summary>
	const float START_X = -220.0f;
	const float START_Y = 200.0f;
	const float TERM = 110.0f;
	List<User_IconObj> m_UnitList = new List<User_IconObj>();
	List<int> haveSpecialIconList;

	List<User_IconObj> m_SpecialIconList = new List<User_IconObj>();

	#region >>---- Main
    public override void BringIn()
    {
        base.BringIn();
		
		// The handler and the lists are set once; a bring-in after a screen over it keeps them.
		if(!m_bInit)
		{
			m_bInit = true;
			m_OutBtn.OnClick += OutEvent;

			set_UnitList();
			set_SpecialIconList();
		}

        AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f, 0f);
    }

	/// <summary>
	/// Lays unit icons out five to a row. For example, seven icons put five in row 0 and two in row
	/// 1, the guide text goes to row 2 at (0, -20), and the scroll length becomes 110 * 3 = 330.
	/// </summary>
	void set_UnitList()
	{
		List<int> unitTableIndexs = UserMain.instance.get_haveThumbnailList(0);
		for(int i=0; i < unitTableIndexs.Count; i ++)
		{
			make_UserIcon(unitTableIndexs[i], 0, false);
		}
		
		int wCnt = 0;
		int hCnt = 0;
		for(int i=0;i<m_UnitList.Count;i++)
		{
			if(wCnt >= 5) {wCnt=0;hCnt++;}
			m_UnitList[i].transform.localPosition = get_Position(wCnt++, hCnt);
		}
		m_GuideText.text = TextData.UserInfoText[2];
		m_GuideText.transform.localPosition = get_Position(2, ++hCnt);

		m_Scroll.ContentLength = TERM * (hCnt + 1);
	}

	void set_SpecialIconList()
	{
		// An icon is created locked when its id, minus 128, is not in the owned list.
		haveSpecialIconList = UserMain.instance.get_haveThumbnailList(1);

		foreach(KeyValuePair<int, string> iconData  in TableDataManager.instance.Dic_VIPThumnailTable)
		{
			int tableIndex = iconData.Key;
			bool isLock = (haveSpecialIconList.Contains(tableIndex - 128)) == false;
			make_UserIcon(tableIndex, (int)UserItemBorder.None, isLock);
		}

		int wCnt = 0;
		int hCnt = 0;
		int listLen = TableDataManager.instance.Dic_VIPThumnailTable.Count;
		for(int i=0; i < listLen; i ++)
		{
			if(wCnt >= listLen) {wCnt=0;hCnt++;}
			// Places the special icons side by side in one row at y = 0, 110 units apart.
			m_SpecialIconList[i].transform.localPosition = new Vector3(START_X + TERM * wCnt ++, 0, 0);
		}
	}

	void make_UserIcon(int _tableID, int _borderID, bool _isLock)
	{
		User_IconObj iconObj = null;
		// Ids from 0 to 127 go to the unit grid; any other id goes to the special row.
		if(_tableID >> 7 == 0)
		{
			iconObj = UIManager.instance.MakeUserIconObj(m_ListTr, Vector3.zero);
			m_UnitList.Add(iconObj);
		}
		else
		{
			iconObj = UIManager.instance.MakeUserIconObj(m_SpecialIconListTr, Vector3.zero);
			m_SpecialIconList.Add(iconObj);
		}
		iconObj.set_UserIcon(_tableID, _borderID, 0.9f, _isLock, IconSelectDel);
	}

	Vector3 get_Position(int _wid, int _line)
	{
		float x = START_X + TERM * _wid;
		float y = START_Y - TERM * _line;
		return new Vector3(x, y, -10);
	}

	void IconChange(int _tableID)
	{
		UserMain.instance.RepMonIdx = _tableID;
		UIManager.instance.refreshMenuControl();

		//// 상단 정보 업데이트 무조건 호출됨
		UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Icon);

		OutEvent();
        NetSockets.instance.Send_LOBBY_MOVE();
	}

	/// <summary>
	/// An unlocked icon changes the portrait when _isOn is false. A locked icon shows the hint box
	/// while pressed, filled with the table's hint text if the id is not owned. On release the box
	/// hides, and the portrait changes only if the id is owned.
	/// </summary>
	void IconSelectDel(int _tableID, bool _isLock, bool _isOn)
	{
		if(_isLock == false && _isOn == false)
		{
			IconChange(_tableID);
		}
		else if(_isLock)
		{
			m_HintBox.SetActive(_isOn);
			if(_isOn)
			{
				if(haveSpecialIconList.Contains(_tableID) == false)
				{
					m_HintBox.transform.localPosition = new Vector3(0, 50, -15);
					m_HintText.text = TableDataManager.instance.Dic_VIPThumnailTable[_tableID];
				}
			}
			else
			{
				if(haveSpecialIconList.Contains(_tableID))
				{
					IconChange(_tableID);
				}
			}
		}
	}

	void OutEvent()
	{	
		//// 유닛 리스트 푸드
		for(int i=0; i<m_UnitList.Count; i++)
		{
			m_UnitList[i].Release_Asset();
			Destroy(m_UnitList[i].gameObject);
		}

		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
	}
	#endregion
}
