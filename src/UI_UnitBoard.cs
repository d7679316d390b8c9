/*
 * Shows the message board for one unit: its icon and name, a five-star display, and a scrolling
 * list of posts held by UnitBoardMain, with buttons to write a post, load more posts, open a star
 * popup and open the unit's story. BringIn wires the buttons and loads the unit table once, then
 * each refreshValue redraws the stars and rebuilds the list. The list reuses pooled item objects:
 * makeBaseBoardList places items top-down through makeListItem, which advances m_nextListY, then
 * destroys pooled items past the number used. Writing opens the touch keyboard, a coroutine
 * mirrors its text, and the server reply goes to UnitBoardMain before the list is rebuilt.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_UnitBoard : UIBase {

	public tk2dUIItem m_writeBtn;
	public tk2dUIItem m_closeBtn;
	public tk2dUIItem m_addListBtn;
	public TextReSize m_unitName;
	public Transform m_unitIconTrans;
	public tk2dTiledSprite[] m_starSprite;
	public TextMesh m_starInfo;
	public tk2dUIItem m_starBtn;
	public tk2dUIScrollableArea m_list;
	public Transform m_listTrans;
	public GameObject m_pInputBack;
	public TextLabel m_pInputText;
	public tk2dUIItem m_storyBtn;

	private Unit_IconObj m_UnitIcon;
	private List <UnitBoardListItem> m_boardList = new List<UnitBoardListItem>();
	private UnitTableData m_pUnitTable;
	/// <summary>
	/// Shared position reused for every item and the add button; only y is rewritten, so z stays at
	/// -5.
	/// </summary>
	private Vector3 m_nListPos = new Vector3 (0f, 0f, -5f);
	private float m_nListStartY = 210f;
	/// <summary>
	/// Items stack downward from y = 210; m_nextListY sums the height used so far and becomes the
	/// scroll content length.
	/// </summary>
	private float m_nextListY = 0f;

	private Object m_pListObj;
	private TouchScreenKeyboard keyboard;
	private string keyBoardText;
	
	public override void BringIn()
	{
		base.BringIn();
		
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		UIManager.instance.hide_BotBtn(true);
		
		if(m_bInit == false)
		{
			m_bInit = true;
			
			m_pInputBack.SetActive(false);
			
			m_writeBtn.OnClick += TouchWrite;
			m_closeBtn.OnClick += TouchClose;
			m_addListBtn.OnClick += TouchAddList;
			m_starBtn.OnClick += TouchSetStar;
			m_storyBtn.OnClick += TouchStory;
			
			// If the table lookup fails, the UI is dismissed instead of building the icon and
			// name.
			m_pUnitTable = TableDataManager.instance.get_UnitTable(UnitBoardMain.instance.nTableID);
			
			if(m_pUnitTable != null)
			{
				m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_unitIconTrans,Vector3.zero);
				m_UnitIcon.set_UnitData(m_pUnitTable);
				m_UnitIcon.m_Mask2.SetActive(false);
				m_unitName.text = m_pUnitTable.name;
			}
			else
			{
				UIManager.instance.Dismiss_UI();
			}
			
		
		}
		refreshValue();
	}
	
	public override void refreshValue()
	{
		base.refreshValue();
		// Passing Yes reuses the popup callback to redraw the stars from the current ItrNum
		// without showing a popup.
		starPopResult(PopResult.Yes,null);
		
		makeBaseBoardList();
	}
	
	private void makeBaseBoardList()
	{
		int nNum = 0;
		m_nextListY = 0f;
		
		if(UnitBoardMain.instance.myBoardData != null)
		{
			// The user's own post always goes first, marked best only if checkBest says so. The
			// two loops below skip it through checkMyBoard, so it appears once.
			makeListItem(UnitBoardMain.instance.checkBest(UnitBoardMain.instance.myBoardData),UnitBoardMain.instance.myBoardData, nNum++);
		}
		
		for(int i=0;i<UnitBoardMain.instance.bestList.Count;i++)
		{
			if(!UnitBoardMain.instance.checkMyBoard(UnitBoardMain.instance.bestList[i]))
			{
				makeListItem(true,UnitBoardMain.instance.bestList[i],nNum++);
			}
		}
		
		for(int i=0;i<UnitBoardMain.instance.normalList.Count;i++)
		{
			if(!UnitBoardMain.instance.checkMyBoard(UnitBoardMain.instance.normalList[i]))
			{
				makeListItem(false,UnitBoardMain.instance.normalList[i],nNum++);
			}
		}
		
		m_addListBtn.gameObject.SetActive(UnitBoardMain.instance.isAddList);

		if(UnitBoardMain.instance.isAddList)
		{
			// The add button sits 30 below the bottom of the last item; with m_nextListY at 400, y
			// = 210 - 430 = -220, and 70 more is added to the content length for it.
			m_nListPos.y = m_nListStartY - (m_nextListY + 30);
			m_addListBtn.transform.localPosition = m_nListPos;
			m_nextListY += 70f;
		}
		
		m_list.ContentLength =  m_nextListY;
		
		// Writing is offered only while the user has no post of their own.
		m_writeBtn.gameObject.SetActive(UnitBoardMain.instance.myBoardData == null);
		
		// Trims pooled items past the number used, from the end; with 8 pooled and 5 used, indices
		// 7, 6 and 5 are destroyed.
		for(int i=m_boardList.Count-1;i>=nNum;i--)
		{
			Debug.Log("Remove board List");
			Destroy(m_boardList[i].gameObject);
			m_boardList.RemoveAt(i);
		}
	}
	
	private void makeListItem(bool _isBest, BoardData _pData,int nListNum)
	{
		// Indices arrive in order 0, 1, 2, so a new item is needed exactly when the index reaches
		// the pool size; the prefab is loaded once and cached.
		if(nListNum >= m_boardList.Count)
		{
			if(m_pListObj == null)
			{
				m_pListObj = Resources.Load("UI_RH/ListItem/UnitBoardListItem");
			}
			GameObject obj = Instantiate(m_pListObj) as GameObject;
			obj.transform.parent = m_listTrans;
			
			m_boardList.Add(obj.GetComponent<UnitBoardListItem>());
		}
		
		m_boardList[nListNum].setBoardData(_isBest,_pData);
		m_nListPos.y = m_nListStartY - m_nextListY;
		m_boardList[nListNum].transform.localPosition = m_nListPos;
		// The next item goes below this one's background height plus a 5 gap; a 100-high item
		// moves the next one to y = 210 - 105 = 105.
		m_nextListY += m_boardList[nListNum].m_backSprite.dimensions.y+5;
	}
	
	
	
	
	public override void backPopUp()
	{
		base.backPopUp();
		
		UIManager.instance.BringIn_UI();
	}
	
	private void TouchWrite()
	{
		TouchScreenKeyboard.hideInput = false;
		keyboard = TouchScreenKeyboard.Open(string.Empty,TouchScreenKeyboardType.Default,false,false,false,false);
		m_pInputBack.SetActive(true);
		// The coroutine polls the keyboard each frame; see the loop below.
		StartCoroutine(TouchScreenKeyboardLoop());
	}
	
	private IEnumerator TouchScreenKeyboardLoop ()
	{
		// Copies the live keyboard text into the input label each frame until the keyboard
		// finishes or closes; only a finished keyboard sends its text.
		while(keyboard != null && !keyboard.done && keyboard.active)
		{
			keyBoardText = keyboard.text;
			m_pInputText.text = keyBoardText;
			yield return null;
		}
		if(keyboard != null && keyboard.done)
		{
			sendWrite(keyboard.text);
		}
	}
	
	private void sendWrite(string _Text)
	{
		// The filtered text is kept in keyBoardText so reciveWrite later hands the same text to
		// UnitBoardMain. Empty text shows a popup and sends nothing; the input backdrop is hidden
		// in both cases.
		keyBoardText = ChattingData.checkWords(_Text);
		
		if(string.IsNullOrEmpty(keyBoardText) == true)
		{
			PopUpManager.instance.addTimePopDialog(TextData.ChattingUIText[0]);
			
		}
		else
		{
			NetManager.instance.Send_writeBoard(m_pUnitTable.tableID, UnitBoardMain.instance.EncodeBoardText(keyBoardText),new netReceiveDataDel(reciveWrite));
		}
		
		m_pInputBack.SetActive(false);
	}
	
	private void reciveWrite(Dictionary<string,object> _pData)
	{
		UnitBoardMain.instance.setWriteResult(keyBoardText,_pData);
		makeBaseBoardList();
		
		
	}
	
	private void TouchAddList()
	{
		Debug.LogError(UnitBoardMain.instance.m_nLastBrdIdx);

		// More posts are requested only while the last board index is positive, paging from the
		// last normal date and index.
		if(UnitBoardMain.instance.m_nLastBrdIdx > 0)
		{
			NetManager.instance.Send_UnitBoardList(UnitBoardMain.instance.nTableID, UnitBoardMain.instance.m_nLastNorDate,
			                                       UnitBoardMain.instance.m_nLastBrdIdx, new netReceiveDataDel(reciveAddBoardList));
		}
	}

	private void reciveAddBoardList(Dictionary<string,object> _pData)
	{
		UnitBoardMain.instance.addBoardData(_pData);
	    // refreshValue rather than makeBaseBoardList, so the stars are also redrawn.
	    refreshValue();
	}

	private void TouchClose()
	{
		UIManager.instance.release_UI();
	}
	
	private void TouchSetStar()
	{
		PopupData _data = new PopupData(PopupType.Choise,TextData.PopUpText[12],TextData.PopUpText[13],starPopResult);
		PopUpManager.instance.addPopDialog(PopUpUI.UnitBoardStarPop, _data);
	}
	
	private void TouchStory()
	{
		PopupData _data = new PopupData(PopupType.Notice,m_pUnitTable.name,TextData.get_heroStory(m_pUnitTable.tableID));
		_data.set_Object(m_pUnitTable.tableID);
		PopUpManager.instance.addPopDialog(PopUpUI.HeroStoryPopUp, _data);
	}
	
	private void starPopResult(PopResult _res, object _param)
	{
		if(_res == PopResult.Yes)
		{
			Vector2 _dimen = new Vector2(26,26);
			float _itrNum = (float)UnitBoardMain.instance.ItrNum;
			// Each of the five stars is 26 times the remaining count clamped to 0..1. For 3, stars
			// one to three are 26 wide and the rest 0; a fractional value leaves one star partly
			// filled.
			for(int i=0;i<5;i++)
			{
				_dimen.x = 26* Mathf.Clamp(_itrNum,0,1);
				m_starSprite[i].dimensions = _dimen;
				
				_itrNum--;
			}
			m_starInfo.text = TextData.FormatText(TextData.UnitUIText[9],UnitBoardMain.instance.ItrNum);
		}
	}
}
