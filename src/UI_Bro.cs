/*
 * Hosts the three bro tabs. m_aBotBtn and m_aBroUIBase are both indexed in BroTabType order.
 * BringIn loads the bro data and wires the buttons on first use, then picks MyBro if there are
 * bros and BroList otherwise. Later calls only refresh the current tab. Switching tabs moves the
 * buttons to the x positions for the new tab, deactivates and releases every panel, and then
 * initializes the chosen one.
 */
using UnityEngine;

public class UI_Bro : UIBase
{
	/// <summary>
	/// The values double as indexes into both arrays and as row indexes into TopBtnXPos.
	/// </summary>
	private enum BroTabType
	{
		BroList,
		MyBro,
		BroReward,
	}
	
	public BroUIBase[]	m_aBroUIBase;
	public tk2dUIItem[]	m_aBotBtn;

	private Vector3		m_SelectBtnPos ;
	private Vector3		m_TopBtnPos;

	public GameObject	m_SelectTitleObj;
	/// <summary>
	/// The row is the current tab and the column is the button. With MyBro selected, the buttons
	/// sit at -5, 196 and 395, and the marker sits at 196.
	/// </summary>
	private float[,] TopBtnXPos = 
	{ 
		{ -5,   200,    390 } , 
		{ -5,	 196,  395 },
		{ -5,	 185,  387 },
	};

	public GameObject	m_BroRewardAlarm;
		
	private BroTabType m_CurrentType = BroTabType.BroList;

	/// <summary>
	/// Keeps y and z from the scene, because set_TypeBtn changes only x.
	/// </summary>
	private void init()
	{
		m_TopBtnPos = m_aBotBtn[0].transform.localPosition;
		m_SelectBtnPos = m_SelectTitleObj.transform.localPosition;
	}

	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.SetTopUserKind( TopUIType.GoBell_Gold_WtBell );
		UIManager.instance.hide_BotBtn( true );
		BroManager.instance.load_BroDataList();
		
		if( m_bInit == false ) 
		{
			m_bInit = true;
			init();

			for( int i = 0; i < m_aBotBtn.Length; i++ )
			{
				m_aBotBtn[ i ].OnClickUIItem += set_Type;
			}

			m_CurrentType =  BroManager.instance.myBroDataList.Count > 0 ? BroTabType.MyBro : BroTabType.BroList;	
			set_TypeBtn();
		}
		else
		{
			m_aBroUIBase[ (int)m_CurrentType ].Refresh();
		}

		m_BroRewardAlarm.SetActive( BroManager.instance.check_BroReward() );
	}

	public override void refreshValue()
	{
		base.refreshValue();

		m_aBroUIBase[ (int)m_CurrentType ].Refresh();

		m_BroRewardAlarm.SetActive( BroManager.instance.check_BroReward() );
	}



	private void set_Type( tk2dUIItem _btn )
	{	
		BroTabType _type = BroTabType.BroList;

		// Buttons are matched by reference, and any button other than 1 or 2 maps to BroList.
		if( _btn == m_aBotBtn[ 1 ] )
		{
			_type = BroTabType.MyBro;	
		}
		else if( _btn == m_aBotBtn[ 2 ] )
		{
			_type = BroTabType.BroReward;	
		}

		// my Bro 카운트 0 일떄
		if( ( _type == BroTabType.MyBro ) && ( BroManager.instance.myBroDataList.Count == 0 ) )
		{	
			// 초 미입력
			PopUpManager.instance.addTimePopDialog(  TextData.PopUpText[ 103 ] );

			return;
		}

		// 값이 같을때 
		if( _type == m_CurrentType )
		{
			return;
		}

		m_CurrentType = _type;

		set_TypeBtn();
	}

	private void set_TypeBtn()
	{
		bool _bSelect = false;

		for( int i = 0; i < m_aBotBtn.Length; i++ )
		{
			_bSelect = ( i == (int)m_CurrentType );

			// 버튼 위치 (X축이 일정하지 않음
			m_TopBtnPos.x = TopBtnXPos[ (int)m_CurrentType, i ];
			m_aBotBtn[ i ].transform.localPosition = m_TopBtnPos;

			// 윗 버튼 위치 
			if( _bSelect )
			{
				m_SelectBtnPos.x = TopBtnXPos[ (int)m_CurrentType, i ];
				m_SelectTitleObj.transform.localPosition =  m_SelectBtnPos;
			}

			m_aBroUIBase[ i ].gameObject.SetActive( _bSelect );
			// Every panel is released, the chosen one included, so Initialize rebuilds it from
			// scratch.
			m_aBroUIBase[ i ].Release();
		}

		m_aBroUIBase[ (int)m_CurrentType ].Initialize();
	}
}
