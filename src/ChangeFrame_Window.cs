/*
 * Shows a scrolling list with one row for every entry in the border table and lets the player
 * equip a frame they own. On the first bring-in, set_FrameList creates one FrameListItem per table
 * entry, tells it whether the frame is owned, and passes updateAll as its callback. When any row
 * changes the equipped frame, updateAll redraws every row and refreshes the top bar icon.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeFrame_Window : UIBase
{
	public GameObject m_Window;

	public tk2dUIScrollableArea	m_Scroll;
	public Transform m_ListTr;

	public tk2dUIItem	m_OutBtn;

	private List<FrameListItem> m_FrameList = new List<FrameListItem>();

	/// <summary>
	/// Row height in local units; it sets both the spacing between rows and the scroll length.
	/// </summary>
	private float m_nListHei = 130f;
	/// <summary>
	/// Position of the next row; it starts at y 200 and drops by m_nListHei for each row made.
	/// </summary>
	private Vector3 listPos = new Vector3(0, 200, 0);

	List<int> m_haveBorderList;


	public override void BringIn ()
	{
		base.BringIn ();

		// The handler and the list are set once; a bring-in after a screen over it keeps them.
		if(!m_bInit)
		{
			m_bInit = true;
			m_OutBtn.OnClick += OutEvent;

			set_FrameList ();
		}
		
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f, 0, null);
	}

	void set_FrameList()
	{
		int i = 0;

		m_haveBorderList = UserMain.instance.get_haveThumbnailList(2);

		foreach(KeyValuePair<int, string> kvp in TableDataManager.instance.Dic_BorderTable)
		{
			make_FrameListItem(i++, kvp.Key, m_haveBorderList.Contains( kvp.Key ));
		}
		
		// The scroll length covers every row; for example, 5 borders give 130 × 5 = 650.
		m_Scroll.ContentLength = m_nListHei * i;
	}
	
	void make_FrameListItem(int _nIndex, int nFrameKey, bool isHave)
	{
		GameObject obj = Instantiate( Resources.Load("UI_RH/UserInfoUI/FrameListItem") ) as GameObject;
		obj.transform.parent = m_ListTr;
		obj.transform.localPosition = listPos;
		
		FrameListItem scp = obj.GetComponent<FrameListItem>();
		
		scp.set_ListItem( nFrameKey, isHave, updateAll );
		m_FrameList.Add(scp);
		
		// Rows stack downward, so the first three sit at y 200, 70 and -60.
		listPos.y -= m_nListHei;
	}
	
	
	void OutEvent()
	{
		UIManager.instance.release_UI();
		UIManager.instance.refreshMenuControl();
	}

	/// <summary>
	/// Called by an owned row after it changes UserMain.FrmIdx, so that the mark on the previously
	/// equipped row is also cleared.
	/// </summary>
	void updateAll(){
		for(int i =0;i < m_FrameList.Count; i++){
			m_FrameList[i].updateListItem();
		}
		UIManager.instance.TopUiCont.userInfoUpdate(TopUIControl.UpdateUserInfo.Icon);
	}
}
