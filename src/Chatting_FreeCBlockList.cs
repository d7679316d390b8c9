/*
 * Shows the chat block list as a scrollable popup and lets each entry be unblocked.
 * Chatting_BlockList builds one BlockListItem row per entry in NetSockets.instance.BlockList. Each
 * row sends an unblock request, and on reply removes its user from that shared list and asks the
 * owning popup to rebuild, so the shared list alone decides which rows exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlockListItem : MonoBehaviour
{
	private long m_nUserID;
	
	public tk2dUIItem BlockBtn;
	public TextMesh BlockText;
	
	private Chatting_BlockList BlockListUI;
	
	// Use this for initialization
	void Start ()
	{
		BlockBtn.OnClick += EventBtnBlock;
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
	
	/// <summary>
	/// Must be called before the row can be clicked, because the reply handler reads both the owner
	/// popup and the user ID stored here.
	/// </summary>
	public void SetUI(Chatting_BlockList _listUI, long _userID, string _nick)
	{
		BlockListUI = _listUI;
		m_nUserID = _userID;
		BlockText.text = _nick;
	}
	
	void EventBtnBlock()
	{
		// The first argument false asks for the user to be taken off the block list; the long ID
		// is narrowed to int for this call.
		NetManager.instance.SendSetChatBlock(false, (int)m_nUserID, BlockReceive);
	}
	
	void BlockReceive(Dictionary<string, object> data)
	{
		// 지운다
		if( NetSockets.instance.Check_BlockUser(m_nUserID) ) {
			NetSockets.instance.BlockList.Remove(m_nUserID);
		}
		
		// Rebuilding destroys every existing row, this one among them, and creates fresh rows from
		// the updated shared list.
		BlockListUI.CreateBlockUserList();
	}	
}

public class Chatting_BlockList : MonoBehaviour
{
	
	public Transform ScrollParent;
	
	public GameObject Prefab_BlockUserListItem;
	
	public tk2dUITextInput m_InputText;
	public tk2dUIScrollableArea ScrollArea;
	
	public tk2dUIItem m_BlockAddUserBtn;
	public tk2dUIItem m_OutBtn;
	public tk2dUIItem m_Mask;
	
	public GameObject m_Window;
	
	private List<BlockListItem> m_LisItem = new List<BlockListItem>();

	// Use this for initialization
	void Start ()
	{
		// Moves the popup far to the left at depth -1200; the opening scale animation below then
		// plays on m_Window.
		transform.localPosition = new Vector3(-2000,0,(-10*120));
		
		m_BlockAddUserBtn.OnClick += BtnEventBlockListAddUser;
		m_Mask.OnClick += OutEvent;
		m_OutBtn.OnClick += OutEvent;
		
		// 유저리스트 
		CreateBlockUserList();
		
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, DefineClass.g0_1Vector, Vector3.one, EZAnimation.spring, 0.3f);
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Closes the popup on every frame while a tutorial is playing.
		if( TutoManager.instance.IsPlay ) {
			OutEvent();
		}
	}
	
	/// <summary>
	/// Rows are spaced 85 apart from y = 205 downward, and the scroll length is one row more than
	/// the count. With 3 blocked users the rows sit at 205, 120 and 35, and ContentLength is 340.
	/// </summary>
	public void CreateBlockUserList()
	{
		// Remove 
		for( int i = 0; i < m_LisItem.Count; ++i ) {
			GameObject.Destroy(m_LisItem[i].gameObject);
		}
		m_LisItem.Clear();
		
		// 유저 리스트 
		foreach(KeyValuePair<long, string> _kv in NetSockets.instance.BlockList) {
			GameObject _obj = GameObject.Instantiate(Prefab_BlockUserListItem) as GameObject;
			Transform _tran = _obj.transform;
			_tran.parent = ScrollParent;
			_tran.localScale = Vector3.one;
			_tran.localPosition = new Vector3(0,205 + (-85 * m_LisItem.Count), -14);
			
			BlockListItem _ui = _obj.GetComponent<BlockListItem>();
			
			_ui.SetUI(this, _kv.Key, _kv.Value);
			
			m_LisItem.Add(_ui);
		}

		ScrollArea.ContentLength = (85 * m_LisItem.Count)+85;
	}
	
	void BtnEventBlockListAddUser()
	{
		string _name = m_InputText.Text;
		// Empty input and input over 60 characters both return without showing a message.
		if (_name.Length == 0) {
			// 아무것도 입력하지 않았을때 
			return;
		}
		
		// 60자까지 허용한다.
		if (_name.Length > 60) {
			// 너무 많이 입력했을때 
			return;
		}
	}

	void OutEvent()
	{
		// Shrinks the window to zero over 0.2 seconds, after which AnimateComDel destroys the
		// whole popup object.
		AnimateScale.Do(m_Window, EZAnimation.ANIM_MODE.FromTo, Vector3.one, Vector3.zero, EZAnimation.spring, 0.2f, 0f, null, AnimateComDel);
	}
	
	void AnimateComDel(EZAnimation _anim)
	{
		GameObject.Destroy(gameObject);
	}
}
