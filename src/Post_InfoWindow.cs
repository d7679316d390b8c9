/*
 * Popup that shows a post's title, body and attachments and claims the attachments through
 * NetManager.GetAddedItem. set_Post picks the body text from pstPasIDX and pstTxt and lays out
 * reward icons in a centred row. It then either wires the OK button to claim, or, for posts
 * without items, claims at once and shows a delete button. ReceiveGetAddedItem applies every
 * reward list in the reply to UserMain, queues VIP level-up popups and shows unit popups one after
 * another. Results reach the caller through m_ReadDel, with true as the object only after a
 * delete.
 */
using UnityEngine;
using System.Collections.Generic;

public class Post_InfoWindow : PopupControl
{
	/// <summary>
	/// Horizontal spacing between reward icons in the row.
	/// </summary>
	const float TERM = 100f;

	private PostData m_PostData;

	public GameObject m_Window;
	public TextReSize m_TitleText;
	public TextLabel m_ContentText;
	public tk2dUIScrollableArea m_Scroll;
	public GameObject m_ScrollListBotMask;

	public GameObject m_AddedItem;
	public Transform m_ItemTr;
	public TextMesh m_BorderText;

	public tk2dUIItem m_Btn_OK;
	public tk2dUIItem m_Btn_Back;
	public tk2dUIItem m_Btn_Delete;
	public tk2dSprite m_Sp_OK;
	
	public tk2dUIItem m_Mask;
	public tk2dUIItem m_TopButton;
	public tk2dUIItem m_BotButton;

	/// <summary>
	/// Holds the x position of the leftmost reward icon.
	/// </summary>
	float START_Y;

	PopupResultDelegate m_ReadDel;
	List<Item_IconObj> m_ItemList = new List<Item_IconObj>();
	List<Unit_IconObj> m_unitIconList = new List<Unit_IconObj>();

	/// <summary>
	/// Index of the next GetUnitList entry to show. Each closed unit popup advances it by one.
	/// </summary>
	int GetUnitListIDX=0;
	/// <summary>
	/// The first two elements of each entry are converted to int and passed to CardBuyMessageSend.
	/// The whole entry becomes the unit popup's object.
	/// </summary>
	List< List<object>> GetUnitList = new List<List<object>>();

	void Start()
	{
		m_Btn_OK.OnClick += OutEvent;
		m_Mask.OnClick += OutEvent;
		m_TopButton.OnClick += OutEvent;
		m_BotButton.OnClick += OutEvent;

		m_Btn_Back.OnClick += OutEvent;
		m_Btn_Delete.OnClick += DeletePost;
	}

	public override void initPopUp(PopupData _popData)
	{
		base.initPopUp(_popData);
		set_Post( (PostData)m_pPopupData.popupObj, m_pPopupData.del );
	}

	void set_Post( PostData _data, PopupResultDelegate _del )
	{
		m_PostData = _data;
		m_ReadDel = _del;

		m_TitleText.text = m_PostData.tableData.title;
		// With no pstTxt, the body comes from content, formatted with oriSendName for codes 30, 36
		// and 37.
		if(string.IsNullOrEmpty(m_PostData.pstTxt))
		{
			if (m_PostData.pstPasIDX == 30 || m_PostData.pstPasIDX == 36 ||
			    m_PostData.pstPasIDX == 37 )
				m_ContentText.text = TextData.FormatText(m_PostData.content,m_PostData.oriSendName);
			else if(m_PostData.pstPasIDX == 35)
			{
				List<object> floorNameList = (List<object>)MiniJSON.Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));

				// oriSendName must parse as an integer, and the order is reversed: "2" selects
				// entry 4 and "6" selects entry 0.
				int index = 6 - int.Parse(m_PostData.oriSendName);
				var dic = (Dictionary<string,object>)floorNameList[index];

				string rank = JsonDecode.toString(JsonKey.FloorName, dic);
				
				// Only the first line of the floor name goes into the text.
				m_ContentText.text = TextData.FormatText(m_PostData.content,rank.Split('\n')[0]);
			}
			else
			{
				m_ContentText.text = m_PostData.content;
			}
				
		}
		else if (m_PostData.pstPasIDX == 11 || m_PostData.pstPasIDX == 28)
		{
			m_ContentText.text = m_PostData.get_ReplaceGuildRewardText(m_PostData.pstPasIDX, m_PostData.pstTxt);
		}
		else if (m_PostData.pstPasIDX == 30)
		{
			m_ContentText.text = TextData.FormatText(m_PostData.pstTxt,m_PostData.oriSendName);
		}
		else if (m_PostData.pstPasIDX == 33)
		{
			string stageName = string.Empty;
			// A stage ID with no table entry leaves stageName empty instead of failing.
			if( TableDataManager.instance.get_StageTableData(System.Convert.ToInt32(m_PostData.pstTxt)) != null)
			{
				stageName = TableDataManager.instance.get_StageTableData(System.Convert.ToInt32(m_PostData.pstTxt)).stageName;
			}

			m_ContentText.text = TextData.FormatText(m_PostData.tableData.content, m_PostData.oriSendName, stageName);
		}
		else
			m_ContentText.text = m_PostData.pstTxt;
		// The extra 20 pads the scroll content below the text.
		m_Scroll.ContentLength = m_ContentText.GetHeightSize()+20f;

		if( m_PostData.bHaveItem )
		{
			m_AddedItem.SetActive( true );
			//TextData.PostUIText[2] => "소장 첨부"
			m_BorderText.text = TextData.PostUIText[2];
			// The visible scroll area shrinks from 390 to 230 to leave room for the attachment
			// row, and the bottom mask moves to match.
			m_Scroll.VisibleAreaLength = 230f;
			m_ScrollListBotMask.transform.localPosition = new Vector3(0,-250f,-10);
			m_Sp_OK.SetSprite( TextData.getSpriteName( TextData.ButtonText , 71 ) ); // "Btn_GetItem_14"

			// Slots typed None are skipped. Mon slots become unit icons with itemNum as the
			// evolution value; all other slots become item icons showing their count.
			for( int i = 0 ; i < m_PostData.itemType.Length ; ++i )
			{
				if(m_PostData.itemType[i] != MoneyType.None)
				{
					if( m_PostData.itemType[i] == MoneyType.Mon )
					{
						make_UnitIcon( m_PostData.itemIDX[i], (int)m_PostData.itemNum[i] );
					}
					else
						make_ItemIcon( m_PostData.itemType[i], m_PostData.itemIDX[i], m_PostData.itemNum[i] );
				}
			}

			Vector3 baseV = new Vector3( 0 , -20 , 0 );
			// Centres the row: with three icons START_Y is -100, so the icons land at x -100, 0
			// and 100.
			START_Y = -50 * ( m_ItemList.Count + m_unitIconList.Count - 1 );

			int addX = 0;
			// Unit icons take the left positions and item icons follow, because addX keeps
			// counting across both loops.
			for( int i = 0 ; i < m_unitIconList.Count ; ++i )
			{
				baseV.x = START_Y + TERM * addX;
				m_unitIconList[i].transform.localPosition = baseV;
				addX++;
			}
			for( int i = 0 ; i < m_ItemList.Count ; ++i )
			{
				baseV.x = START_Y + TERM * addX;
				m_ItemList[i].transform.localPosition = baseV;
				addX++;
			}
			// OK now claims the items as well as running the OutEvent wired in Start.
			m_Btn_OK.OnClick += GetAddedItem;
		}
		else
		{
			m_AddedItem.SetActive( false );
			m_Scroll.VisibleAreaLength = 390f;
			m_ScrollListBotMask.transform.localPosition = new Vector3(0,-410f,-10);
			m_Sp_OK.SetSprite( TextData.getSpriteName( TextData.ButtonText , 57 ) ); // "Btn_CheckOK"
			// A post without items is claimed as soon as it opens, so OK only closes it.
			GetAddedItem();
			m_Btn_Delete.gameObject.SetActive(true);
			// Places the OK button on the opposite side of the delete button along x.
			m_Btn_OK.transform.localPosition = new Vector3(-m_Btn_Delete.transform.localPosition.x,m_Btn_OK.transform.localPosition.y,m_Btn_OK.transform.localPosition.z);
		}

		AnimateScale.Do( m_Window , EZAnimation.ANIM_MODE.FromTo , DefineClass.g0_1Vector 
		                , Vector3.one , new EZAnimation.Interpolator( EZAnimation.spring ) , 0.3f , 0 );
	}

	void make_ItemIcon( MoneyType _type, int _idx, long _num )
	{
		Item_IconObj Obj = UIManager.instance.MakeItemIconObj( m_ItemTr , Vector3.zero );
		Obj.transform.localScale = Vector3.one;

		Obj.set_IconData( _type, _idx );
		Obj.set_HaveNum( _num );

		m_ItemList.Add(Obj);
	}
	void make_UnitIcon( int _nTableID , int nEvolution )
	{
		Unit_IconObj Obj = UIManager.instance.MakeUnitIconObj( m_ItemTr , DefineClass.gUIZFrontPos );
		
		Obj.set_GetPopUpUnit( new UnitData( _nTableID , 1 , nEvolution , true));
		Obj.transform.localScale = DefineClass.g0_8Vectro;
		
		m_unitIconList.Add(Obj);
	}

	void DeletePost()
	{
		// Delete uses the same claim request, with flag 1.
		NetManager.instance.GetAddedItem( m_PostData.postIDX, m_PostData.cTime.Month, ReceiveDeletePost, 1);
	}

	void ReceiveDeletePost( Dictionary<string, object> data )
	{
		OutEvent();
		// The window closes first, then the caller gets true as the object, which PostListItem_Obj
		// reads as a delete.
		m_ReadDel(PopResult.Yes, (object)true);
	}

	void GetAddedItem()
	{
		NetManager.instance.GetAddedItem( m_PostData.postIDX
		                                 , m_PostData.cTime.Month, ReceiveGetAddedItem, 0);
	}

	void ReceiveGetAddedItem( Dictionary<string, object> data )
	{
		//획득 사운드 플레이
		if(UIManager.instance)
		{
			SoundManager.instance.playFxSound(SoundIndex.Star_result);
		}

		MoneyType type = MoneyType.None;
		int nTableID = 0;
		long nCount = 0;

		// Each of these lists holds [table ID, count] entries, added to the matching MoneyType
		// through updateSeverPoint.
		if( data.ContainsKey(JsonKey.SoStn) )
		{
			List<object> list = JsonDecode.toList( JsonKey.SoStn, data );
			
			for( int i = 0 ; i < list.Count ; ++i )
			{
				List<object> tmp = (List<object>)list[i];
				nTableID = System.Convert.ToInt32( tmp[0] );
				nCount = System.Convert.ToInt32( tmp[1] );
				
				UserMain.instance.updateSeverPoint( MoneyType.SoStn, nTableID, nCount);
			}
		}
		if( data.ContainsKey(JsonKey.PmtMtrLst) )
		{
			List<object> list = JsonDecode.toList( JsonKey.PmtMtrLst, data );
			
			for( int i = 0 ; i < list.Count ; ++i )
			{
				List<object> tmp = (List<object>)list[i];
				nTableID = System.Convert.ToInt32( tmp[0] );
				nCount = System.Convert.ToInt32( tmp[1] );
				
				UserMain.instance.updateSeverPoint( MoneyType.PmtMtr, nTableID, nCount );
			}
		}
		if( data.ContainsKey(JsonKey.UpMtrLst) )
		{
			List<object> list = JsonDecode.toList( JsonKey.UpMtrLst, data );
			
			for( int i = 0 ; i < list.Count ; ++i )
			{
				List<object> tmp = (List<object>)list[i];
				nTableID = System.Convert.ToInt32( tmp[0] );
				nCount = System.Convert.ToInt32( tmp[1] );
				
				UserMain.instance.updateSeverPoint( MoneyType.UpMtr, nTableID, nCount );
			}
		}
		if( data.ContainsKey(JsonKey.EtcItLst) )
		{
			List<object> list = JsonDecode.toList( JsonKey.EtcItLst, data );
			
			for( int i = 0 ; i < list.Count ; ++i )
			{
				List<object> tmp = (List<object>)list[i];
				nTableID = System.Convert.ToInt32( tmp[0] );
				nCount = System.Convert.ToInt32( tmp[1] );
				
				UserMain.instance.updateSeverPoint( MoneyType.EtcIt, nTableID, nCount );
			}
		}

		if( data.ContainsKey(JsonKey.Goods) )
		{
			// Goods entries instead hold [MoneyType value, amount], with the amount read as a
			// 64-bit number.
			List<object> list = JsonDecode.toList( JsonKey.Goods, data );
			
			for( int i = 0 ; i < list.Count ; ++i )
			{
				List<object> tmp = (List<object>)list[i];
				type = (MoneyType)System.Convert.ToInt32( tmp[0] );
				nCount = System.Convert.ToInt64( tmp[1] );
				
				UserMain.instance.updateSeverPoint( type, nCount );
			}
		}
		if(data.ContainsKey(JsonKey.VIPP))
		{
			// The level is read before setUserVipData so that the gain can be shown afterwards.
			int 	 lastVipLevel  = UserMain.instance.VIPLv;
			UserMain.instance.setUserVipData( data );
			if(UserMain.instance.VIPLv > lastVipLevel)
			{
				// Queues one popup per level gained, highest first: going from 2 to 4 queues the
				// popups for 4 and then 3.
				for( int i = UserMain.instance.VIPLv ; i>lastVipLevel; --i)
				{
					PopupData pdata = new PopupData( string.Empty );
					pdata.set_Object( i );
					PopUpManager.instance.addPopDialog( PopUpUI.VipLevelUpPopup, pdata );
				}
			}
			UIManager.instance.updatePlayerInfo( TopUIControl.UpdateUserInfo.All );
		}
		
		
		if( data.ContainsKey(JsonKey.MonLst) )
		{
			List<object> unitList = JsonDecode.toList( JsonKey.MonLst, data );
			
			for( int i = 0 ; i < unitList.Count ; ++i )
			{
				List<object>tmp = (List<object>) unitList[i];
				UserMain.instance.set_NewUnit( System.Convert.ToInt32(tmp[0]), System.Convert.ToInt32(tmp[1]) );
				
				// A trailing 0 is appended to MonLst entries. SoStnLog entries below are queued as
				// they arrive.
				tmp.Add(0);
				GetUnitList.Add( tmp );
				
				// Keeps GetGatchaNewUnit free of duplicate table IDs.
				if( !GameData.GetGatchaNewUnit.Contains( System.Convert.ToInt32(tmp[0]) ) )
				{
					GameData.GetGatchaNewUnit.Add( System.Convert.ToInt32(tmp[0]) );
				}
			}
		}
		
		//         soLogSrl	soPasIdx	outDt	       monLst		       mtLst	   pmtMtrLst	descriptions  etcItLst
		//"SoStnLog": [[105829141,1,"20140710200829",[[1000066,1]],[["WP_IC_009_1",3,1]],[],"Ancient Baal",[]]],
		if( data.ContainsKey(JsonKey.SoStnLog) )
		{
			List<object> unitList = JsonDecode.toList( JsonKey.SoStnLog, data );
			
			for( int i = 0 ; i < unitList.Count ; ++i )
			{
				GetUnitList.Add( (List<object>)unitList[i] );
			}
		}

		if( data.ContainsKey(JsonKey.Alchemys) )
		{
			List<object> newAlrcList = JsonDecode.toList( JsonKey.Alchemys, data );
			
			for( int i=0; i<newAlrcList.Count; ++i)
			{
				UserMain.instance.AddBagAlchemy( (List<object>)newAlrcList[i] );
			}
		}

		// Starts the unit popup chain. Each popup's end callback calls GetUnitPopup again until
		// GetUnitListIDX reaches the end of the list.
		GetUnitPopup();
		// Sent right after the chain starts, not after its last popup closes.
		m_ReadDel(PopResult.Yes,null);
	}

	void GetUnitPopup()
	{
		if( GetUnitListIDX < GetUnitList.Count )
		{
			SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
			
			List<object> setData = GetUnitList[ GetUnitListIDX ];
			
			NetSockets.instance.CardBuyMessageSend( MoneyType.Mon, System.Convert.ToInt32(setData[0]), System.Convert.ToInt32(setData[1]) );
			
			PopupData _pData = new PopupData( string.Empty , GetUnitPopEndDel );
			_pData.set_Object( setData );
			PopUpManager.instance.addPopDialog( PopUpUI.GetUnitPopUp, _pData );
			
			GetUnitListIDX++;
		}
	}

	void GetUnitPopEndDel(PopResult _result, object _param)
	{
		GetUnitPopup();
	}

	void OutEvent()
	{
		Release();
	}

	/// <summary>
	/// Icons are released before the base popup, and then the main UI is brought back.
	/// </summary>
	public override void Release()
	{
		for( int i = 0 ; i < m_ItemList.Count ; ++i )
		{
			m_ItemList[i].Release();
		}
		for( int i = 0 ; i < m_unitIconList.Count ; ++i )
		{
			m_unitIconList[i].Release();
		}
		
		base.Release();
		
		UIManager.instance.BringIn_UI();
	}
}
