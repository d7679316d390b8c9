/*
 * Guild browser for players without a guild, with two tabs: searching and paging through
 * recommended guilds, and creating a guild. Recommended guilds are fetched in server pages, sorted
 * within each batch, and added to m_aGuildListItem. set_GuildList then shows PageViewCount items
 * for the current page m_nCallCnt. Refresh moves to the next page, fetching more while
 * m_bRefreshFlag is true and wrapping back to page 1 once the server has no more. A search result
 * is shown as a separate item that replaces the visible page.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_GuildList : UIBase
{
	public TextLabel	m_GuildMakeInfoText;
	public tk2dUIItem	m_GuildMakeBtn;
	public TextMesh		m_MakeCost;

	public tk2dUITextInput	m_NameInputText;
	public tk2dUITextInput	m_IntroInputText;

	public tk2dUITextInput	m_SearchText;
	public tk2dUIItem		m_SearchBtn;

	public tk2dUIScrollableArea m_Scroll;
	public Transform		m_ListTr;

	public tk2dUIItem[] m_MenuTapBtn;
	public GameObject[] m_MenuObj;
	public tk2dSlicedSprite[] m_MenuBtnBack;

	public tk2dUIItem m_RefreshBtn;

	// 길드 검색
	GuildListItem m_SearchListItem;

	/// <summary>
	/// None is -1, so no panel index matches it until a tab is picked.
	/// </summary>
	GuildMenuType m_MenuType = GuildMenuType.None;
	List<GuildListItem> m_aGuildListItem = new List<GuildListItem>();	
	List<GuildListItem>	m_TempList = new List<GuildListItem>();

	/// <summary>
	/// True while the server may still have more recommended guilds to send.
	/// </summary>
	bool m_bRefreshFlag;
	/// <summary>
	/// Page number counted from 1. It is reset to 0 on the last page so the next Refresh goes to
	/// page 1.
	/// </summary>
	int m_nCallCnt;
	int m_CreateGuildCost;

	const float START_Y	= 166;
	const float TERM = 120;
	
	const int PageViewCount = 10;

	void Start()
	{
		m_SearchBtn.OnClick += GuildSearch;

		for(int i=0;i< m_MenuTapBtn.Length;i++)
		{
			m_MenuTapBtn[i].OnClickUIItem += GuildMenuBtnUI;
		}

		m_RefreshBtn.OnClick += Refresh;

		m_GuildMakeBtn.OnClick += GuildMakeBtnUI;
	}

	public override void BringIn ()
	{
		base.BringIn();

		UIManager.instance.hide_BotBtn(true);
		
		// 재화및 ui.
		UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_WtBell);
		
		// Applied on every BringIn, not just the first.
		m_SearchText.maxCharacterLength = 9;

		if(!m_bInit)
		{
			m_bInit = true;

			m_bRefreshFlag = true;
			m_nCallCnt = 1;

			// m_MenuType is still None here, so set_GuildMenu returns without changing any panel.
			set_GuildMenu(m_MenuType);

			NetManager.instance.SendRecommendGuildList(m_nCallCnt, RecommendGuildListReceive);
		}
	}

	void RecommendGuildListReceive(Dictionary<string, object> data)
	{
		m_CreateGuildCost = JsonDecode.toInt(JsonKey.GuildCrtCost, data);

		if(data.ContainsKey(JsonKey.GudIdx))
		{
			int nGuildIndex = JsonDecode.toInt(JsonKey.GudIdx, data);
			
			// If the server reports a guild the client did not know of, the index is stored and
			// the player is sent to the guild main screen instead.
			if(UserMain.instance.GuildIdx == 0 && nGuildIndex != 0)
			{
				UserMain.instance.GuildIdx = nGuildIndex;
				UIManager.instance.release_UI();
				UIManager.instance.addBotUIMenu(UI_InfoType.GuildMain);
				return;
			}
		}

		Dictionary<string, object> data_dic = JsonDecode.toDic(JsonKey.GudLst, data);
		List<object> _list = (List<object>)data_dic[JsonKey.Data];

		// 데이터가 없으면 첫페이지로.
		if(_list.Count == 0)
		{
			m_bRefreshFlag = false;
			m_nCallCnt = 1;
		}
		else
		{
			m_TempList.Clear();

			for(int i = 0 ; i < _list.Count ; i++)
			{
				List<object> _temp_list = (List<object>)_list[i];

				make_GuildListItem(_temp_list, i);
			}

			// Sorting covers only this batch; earlier batches keep their place ahead of it.
			m_TempList.Sort(new RcmdGuildListCompare_1());

			for(int i = 0; i < m_TempList.Count; i++)
			{
				m_aGuildListItem.Add(m_TempList[i]);
			}
		}

		set_GuildList();
	}

	void make_GuildListItem(List<object> data, int _idx)
	{
		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/GuildListItem")) as GameObject;
		
		GuildListItem _item = obj.GetComponent<GuildListItem>();
		_item.transform.parent = m_ListTr;
		
		_item.set_Data(data);
		
		m_TempList.Add(_item);
	}

	Vector3 get_Position(int _idx)
	{
		float _y = START_Y - TERM*_idx;
		
		return new Vector3(0, _y, 0);
	}
	
	void GuildMenuBtnUI(tk2dUIItem item)
	{
		// 길드 만들기.
		if(item == m_MenuTapBtn[1])
		{
			set_GuildMenu(GuildMenuType.GuildMake);
		}
		else
		{
			set_GuildMenu(GuildMenuType.GuildSearch);
		}
	}

	void set_GuildMenu(GuildMenuType _type)
	{
		if(_type == m_MenuType)
		{
			return;
		}

		m_MenuType = _type;
		
		for(int i = 0;i < m_MenuObj.Length; i++)
		{
			// Panel and tab-background indexes must match the enum values, and m_MenuBtnBack needs
			// at least as many entries as m_MenuObj.
			m_MenuObj[i].SetActive(i == (int)m_MenuType);
			m_MenuBtnBack[i].SetSprite(i == (int)m_MenuType ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);
		}

		if(m_MenuType == GuildMenuType.GuildMake)
		{
			init_MakeGuild();
		}
	}

	void Refresh()
	{
		// 검색된 list제거
		if(m_SearchListItem != null)
		{
			Destroy(m_SearchListItem.gameObject);
			m_SearchListItem = null;
		}
		
		m_nCallCnt++;

		// 더 불러올 데이터가 있다.
		if(m_bRefreshFlag)
		{
			NetManager.instance.SendRecommendGuildList(m_nCallCnt, RecommendGuildListReceive);
		}
		else
		{
			set_GuildList();
		}
	}

	void set_GuildList()
	{
		m_SearchText.inputLabel.text = string.Empty;
		m_SearchText.emptyDisplayLabel.text = TextData.GuildUIText[4];

		int count = 0;
		for(int i = 0;i < m_aGuildListItem.Count; i++)
		{
			// Page p shows items from (p-1)*10 to p*10-1, e.g. page 2 shows items 10 to 19, placed
			// in slots 0 to 9 at y = 166 - 120*slot.
			if( (m_nCallCnt-1)*PageViewCount <= i && m_nCallCnt*PageViewCount > i )
			{
				m_aGuildListItem[i].gameObject.SetActive(true);
				m_aGuildListItem[i].transform.localPosition = get_Position(i-((m_nCallCnt-1)*PageViewCount));
				++count;
			}
			else
			{
				m_aGuildListItem[i].gameObject.SetActive(false);
			}
		}

		// 보여줄 데이터가 없을경우
		if(m_aGuildListItem.Count != 0 && count == 0)
		{
			Refresh();
			return;
		}
		
		m_Scroll.ContentLength = TERM*count + 15;
		
		// On the last page after fetching has stopped, the counter is set to 0 so the next Refresh
		// wraps to page 1. With 25 items, page 3 shows 20 to 24, and 25 <= 30 resets it.
		if(m_aGuildListItem.Count <= m_nCallCnt*PageViewCount && !m_bRefreshFlag)
		{
			m_nCallCnt = 0;
		}
	}

	void GuildSearch()
	{
		if(!string.IsNullOrEmpty(m_SearchText.Text))
		{
			for(int i = 0 ; i < m_aGuildListItem.Count ; i++)
			{
				// The recommended list is hidden while the search request is pending.
				m_aGuildListItem[i].gameObject.SetActive(false);
			}

			NetManager.instance.SendGuildSearch(m_SearchText.Text, GuildSearchReceive);
		}
		else
		{
			PopUpManager.instance.addAlertPopDialog(TextData.GuildUIText[17]);
		}
	}

	void GuildSearchReceive(Dictionary<string, object> data)
	{
		Dictionary<string, object> data_dic = JsonDecode.toDic(JsonKey.GudInfo, data);
		List<object> _list = (List<object>)data_dic[JsonKey.Data];

		if(m_SearchListItem != null)
		{
			Destroy(m_SearchListItem.gameObject);
			m_SearchListItem = null;
		}

		// When nothing is found, the current recommended page is shown again.
		if(_list.Count == 0)
		{
			set_GuildList();
			return;
		}

		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/GuildListItem")) as GameObject;
		m_SearchListItem = obj.GetComponent<GuildListItem>();
		m_SearchListItem.transform.parent = m_ListTr;
		m_SearchListItem.transform.localPosition = get_Position(0);
		
		m_SearchListItem.set_Data((List<object>)_list[0], true);
		
		// Only the single search result is shown, so the scroll length is set to 0.
		m_Scroll.ContentLength = 0;
	}

	void init_MakeGuild()
	{
		m_MakeCost.text = m_CreateGuildCost.ToString();
		m_NameInputText.emptyDisplayLabel.text = TextData.GuildUIText[9];
		m_IntroInputText.emptyDisplayLabel.text = TextData.GuildUIText[10];
		
		m_GuildMakeInfoText.text = TextData.FormatText(TextData.GuildUIText[8], m_CreateGuildCost);
	}

	void GuildMakeBtnUI()
	{
		// The create request is sent only if checkPlayerPoint accepts the gold cost.
		if(UserMain.instance.checkPlayerPoint(MoneyType.Gold, m_CreateGuildCost))
		{
			NetManager.instance.SendCreateGuild(m_NameInputText.inputLabel.text, m_IntroInputText.inputLabel.text, CreateGuildReceive);
		}
	}

	void CreateGuildReceive(Dictionary<string, object> data)
	{
		UserMain.instance.GuildIdx = JsonDecode.toInt(JsonKey.GudIdx, data);
		
		// 재화보유 금액증가
		UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, data));

		// With the new guild index stored, the UI stack is reset and opens on the guild main
		// screen.
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addBotUIMenu(UI_InfoType.GuildMain);
	}

	enum GuildMenuType
	{
		GuildSearch,
		GuildMake,
		None = -1,
	}
}
