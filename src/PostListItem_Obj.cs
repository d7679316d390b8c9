/*
 * Shows one mail entry in a post list and turns a tap on it into either an info popup or, when
 * pstPasIDX is 23, a network search for the sender followed by an invite popup. set_PostData must
 * run before any touch, because every handler reads m_PostData. Popups report back through
 * PostReadDel, which passes a flag to the list's PostReadDel delegate saying whether the entry is
 * done.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostListItem_Obj : MonoBehaviour 
{
	private PostData m_PostData;
	
	public Item_IconObj m_ItemIcon;
	public Transform m_IconTr;
	public TextMesh m_PostTitle;
	public TextMesh m_Sender;
	public TextMesh m_Date;
	public tk2dUIItem m_Obj;

	PostListItemDel m_ClickDel;
	PostReadDel m_PostReadDel;
	bool bTouch = false;
	Vector3 touchStartPos;

	public PostData postData
	{
		get{ return m_PostData; }
	}

	void Start()
	{
		// Down starts tap tracking and Release ends it. Between them, Touch_Move runs on every
		// input update and cancels the tap once the finger drifts.
		m_Obj.OnDown += Touch_Down;
		m_Obj.OnRelease += Touch_Release;
	}
	/// <summary>
	/// Re-picks the icon sprite, so a change in bHaveItem or isRead shows without rebuilding the
	/// item.
	/// </summary>
	public void Refresh()
	{
		m_ItemIcon.set_IconData( MoneyType.Post, SpriteIndex() );
	}

	#region Initialize
	public void set_PostData( PostData _data, PostReadDel _del )
	{
		m_PostData = _data;
		m_PostReadDel = _del;

		make_PostIcon();

		if( m_PostData.tableData != null )
		{
			m_PostTitle.text = m_PostData.tableData.title;
			m_Sender.text = string.Format("{0} : {1}",TextData.PostUIText[0],m_PostData.sendName);
		}

		m_Date.text = m_PostData.date;
	}
	private void make_PostIcon()
	{
		m_ItemIcon = UIManager.instance.MakeItemIconObj( m_IconTr , Vector3.zero );
		m_ItemIcon.set_IconData( MoneyType.Post, SpriteIndex() );
		m_ItemIcon.hide_HaveNum(true);
	}
	int SpriteIndex()
	{
		int SpriteIndex = 0;

		// Attachments outrank read state: a read post that still holds items keeps sprite 52.
		if( m_PostData.bHaveItem )
			SpriteIndex = 52;//"Post_HaveItem";
		else if( m_PostData.isRead )
			SpriteIndex = 51;//"Post_OpenLetter";
		else
			SpriteIndex = 50;//"Post_CloseLetter";

		return SpriteIndex;
	}
	#endregion

	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}
	void Touch_Move()
	{
		if( bTouch )
		{
			float moveY = Mathf.Abs( touchStartPos.y - Input.mousePosition.y );
			// A vertical drift of 20 or more turns the gesture into a scroll, so Release does
			// nothing. Horizontal movement is ignored.
			if( moveY >= 20f ) bTouch = false;
		}		
	}

	void Touch_Release()
	{
		// Unsubscribed on every release, tap or not, so each press adds exactly one Touch_Move
		// handler.
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if( bTouch )
		{
			if( m_PostData.pstPasIDX != 23 )
			{
				PopupData _data = new PopupData( PopupType.None, null, null, PostReadDel );
				_data.set_Object( m_PostData );
				PopUpManager.instance.addPopDialog( PopUpUI.Post_InfoWindow, _data);
			}
			else
			{
				NetManager.instance.SendBroSearch( m_PostData.sendName, BroUserSearch,BroUserSearchResultDel );
			}
		}
	}

	void PostReadDel(PopResult _res, object _o)
	{
		if( _res == PopResult.Yes )
		{
			bool bDelete = false;
			if( _o != null ) bDelete = (bool)_o;

			// The list callback gets true when the popup reported a delete. Otherwise it gets true
			// only when the post had items or pstPasIDX is 23, so a plain text post confirmed with
			// Yes gives false.
			m_PostReadDel(this, ( (bDelete)? true : m_PostData.bHaveItem || m_PostData.pstPasIDX == 23) );
		}
	}


	private void BroUserSearch( Dictionary<string, object> data )
	{
		
		Dictionary<string, object> rDic = JsonDecode.toDic(JsonKey.UserInfo, data);
		
		// Takes the first entry of the Data list and casts it to a list of its own; this row is
		// what BroData receives.
		List<object> rList = (List<object>)((List<object>)rDic[JsonKey.Data])[0];
				
		PopupData _data = new PopupData( PopupType.None, null, null, PostReadDel );
		_data.set_Object( m_PostData );
		_data.set_Object2( new BroData(rList, BroDataType.RecommendBro ) );//rList -> 추천할 소장 데이터(형태가 소장 검색했을때와 다르다)

		PopUpManager.instance.addPopDialog( PopUpUI.Post_BroInviteWindow, _data);
	}
	
	private void BroUserSearchResultDel( Dictionary<string, object> data )
	{
		int vDic = JsonDecode.toInt(JsonKey.ResultCode, data);
		if( vDic == 842 )//존재 하지 않는 이용자 입니다.
		{
			// The post is claimed with no callback and flag 0. The list is then told the entry is
			// done, without waiting for the claim's reply.
			NetManager.instance.GetAddedItem( m_PostData.postIDX, m_PostData.cTime.Month, null, 0 );
			if( m_PostReadDel != null )
				m_PostReadDel( this, true);
		}
	}
	
}
