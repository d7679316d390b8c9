/*
 * Popup that lets the player accept or refuse an invitation carried by a post, showing the
 * sender's info from BroData. Both buttons go through InviteEvent, which stores flag and sends it
 * with the claim request. The reply shows a matching timed message, reports Yes to the caller and
 * closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class Post_BroInviteWindow : PopupControl
{
	private PostData m_PostData;
	private BroData m_BroData;

	public GameObject m_Window;
	public BroInfo m_BroInfo;
	public TextMesh m_TitleText;
	public TextLabel m_MainText;
	public tk2dUIItem m_PermitBtn;
	public tk2dUIItem m_RejectBtn;
	public tk2dUIItem m_BackBtn;
	public tk2dUIItem m_OutRectBtn;
	PopupResultDelegate m_Del;

	/// <summary>
	/// Set to 1 by the permit button and 0 by reject. InviteEventReceive reads it again to choose
	/// the message, so it must not change while the request is pending.
	/// </summary>
	int flag;

	void Start()
	{
		m_PermitBtn.OnClickUIItem += InviteEvent;
		m_RejectBtn.OnClickUIItem += InviteEvent;

		m_OutRectBtn.OnClick += OutEvent;
		m_BackBtn.OnClick += OutEvent;
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		set_Post( (PostData)m_pPopupData.popupObj,(BroData)m_pPopupData.popupObj2 ,m_pPopupData.del);
	}

	public void set_Post( PostData _postData, BroData _broData,PopupResultDelegate _del )
	{
		m_PostData = _postData;
		m_BroData = _broData;
		m_Del = _del;

		m_BroInfo.set_Data( m_BroData );
		m_TitleText.text = m_PostData.tableData.title;
		m_MainText.text = string.Format( TextData.BroUIText[18], m_PostData.sendName );
		AnimateScale.Do( m_Window , EZAnimation.ANIM_MODE.FromTo , DefineClass.g0_1Vector 
		                , Vector3.one , new EZAnimation.Interpolator( EZAnimation.spring ) , 0.3f , 0 );
	}
	void InviteEvent( tk2dUIItem _btn )
	{
		if( _btn == m_PermitBtn )
			flag = 1;
		else if( _btn == m_RejectBtn )
			flag = 0;
		
		// flag is the last argument of the claim request, so accepting and refusing share one
		// call.
		NetManager.instance.GetAddedItem( m_PostData.postIDX, m_PostData.cTime.Month, InviteEventReceive,flag );
	}

	void InviteEventReceive( Dictionary<string, object> data )
	{
		//result와 result 각각에 맞는 멘션 출력
		if(flag == 1)
		{
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.BroUIText[19],m_PostData.sendName));
			SoundManager.instance.playFxSound(SoundIndex.Star_result);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog(TextData.BroUIText[20]);
		}
		// Yes with a null object. When the window was opened from PostListItem_Obj, this reaches
		// its PostReadDel with no delete flag.
		m_Del(PopResult.Yes,null);

		OutEvent();	
	}

	void OutEvent()
	{
		m_BroInfo.Release();
		Release();

		UIManager.instance.BringIn_UI();
	}
}
