/*
 * Shows one help request: requester icon and name, stage name colored by dungeon type, remaining
 * time, and the price taken from the stage's world table. Own requests hide the help button;
 * received ones swap the button and timer for a completion mark once cleared. init supplies the
 * delegate that the help button calls with the current request.
 */
using UnityEngine;


public class RequestListItem : MonoBehaviour 
{
	public RequestData requestData { get; private set; }
	public StageTableData requestStageTable { get; private set; }

	public Transform 	m_UserIconTr;
	
	public TextReSize 	m_NickNameText;
	public TextReSize 	m_RequestAreaName;
	public TextReSize 	m_LeftTime;

	public tk2dUIItem 	m_HelpBtn;
	public tk2dSprite 	m_RequestPriceIcon;
	public TextReSize 	m_RequestPriceNum;
	
	public GameObject 	m_ComObj;
	
	private User_IconObj 	m_UserIcon; 
	
	private RequestClickDel	m_Del;

	void Start () {
		m_HelpBtn.OnClick += TouchHelpBtn;
	}

	public void init( RequestClickDel _del )
	{
		m_Del = _del;
	}
	
	public void set_RequestListItem( RequestData _requestData )
	{
		requestData = _requestData;
		// A null request or a stage missing from the table stops here, leaving the texts from the
		// previous fill on screen.
		if( requestData == null )
			return;

		requestStageTable = TableDataManager.instance.get_StageTableData( requestData.stgIdx );
		if( requestStageTable == null )
			return;
		
		// The icon is made once and reused when the row is filled again.
		if( m_UserIcon == null ){
			m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
		}
		m_UserIcon.set_UserIcon( requestData.requestRepMonIdx, requestData.requestUserFrmIdx, 1f, false, null );
		// The icon border's collider is turned off so it takes no touches.
		m_UserIcon.m_UserBorder.collider.enabled = false;
		
		m_NickNameText.text = TextData.FormatText( TextData.StatInfoText[8], TextData.ChattingText[4], TextData.Yellow(_requestData.requestUserNick) );
		
		reset_TimeText();
		
		m_RequestAreaName.text = TextData.FormatText( TextData.StatInfoText[8],
												 TextData.RequestText[24], 
												 TextData.get_RequestTypeColorText(requestStageTable.stageName, _requestData.requestDungeonType) );

		WorldTableData _wtd = TableDataManager.instance.get_WorldTableData( requestStageTable.stageData.worldIndex );
		m_RequestPriceIcon.SetSprite( TextData.UserPointSpriteName[ (int)_wtd.requestMoneyType ] );
		m_RequestPriceNum.text = TextData.FormatText( TextData.StatInfoText[6], _wtd.requestMoneyNum );
		
		if( UserMain.instance.UserID == requestData.requestUserID )
		{ // Send Request
			m_HelpBtn.gameObject.SetActive(false);	
		}
		else
		{ // Receive Request
			bool _bRequestClear = (requestData.requestState == RequestState.Clear);
			m_ComObj.SetActive( _bRequestClear );
			m_HelpBtn.gameObject.SetActive( !_bRequestClear ); 
			m_LeftTime.gameObject.SetActive( !_bRequestClear ); 
		}
	}
	
	/// <summary>
	/// Public so the countdown can be refreshed; requestData must already be set.
	/// </summary>
	public void reset_TimeText()
	{
		m_LeftTime.text = TextData.FormatText( TextData.StatInfoText[8], 
											  TextData.RequestText[28], 
											  TimeManager.instance.get_RequestLeftTimeText( requestData.requestEndTime ) );
	}
	
	public void Release()
	{
		if( m_UserIcon != null ) m_UserIcon.Release_Asset();
	}
    
    private void TouchHelpBtn()
    {
        if( m_Del != null ) m_Del( requestData );
    }
}
