/*
 * Fetches the guild encourage history from the server once per BringIn cycle and shows it as a
 * scrolling list, newest order reversed from the reply. Going back releases every row and clears
 * the list, but m_bInit stays set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UI_GuildEncourageHis : UIBase
{
	public tk2dUIItem		m_BackBtn;
	public Transform		m_ScrollTr;
	
	public tk2dUIScrollableArea m_ScrollArea;
	public TextMesh m_EmptyText;

	List<EncourageHisListItem> m_HisList = new List<EncourageHisListItem>();
	/// <summary>
	/// Reused for each row; only y changes.
	/// </summary>
	Vector3 listPos = Vector3.zero;

	UnityEngine.Object tempObj;

	int START_Y = 118;
	int GAP_Y = 126;

	void Start ()
	{
		m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
	}
	
	public override void BringIn ()
	{
		base.BringIn();

		if(!m_bInit)
		{
			m_bInit = true;
			NetManager.instance.Send_BldAlcEncgHis(Receive_BldAlcEncgHis);
		}
	}

	public override void backPopUp ()
	{
		base.backPopUp();
		
		Release();
	}

	void Release()
	{
		for(int i = 0;i < m_HisList.Count; i++)
		{
			m_HisList[i].Release();
		}
		
		m_HisList.Clear();
	}

	void Receive_BldAlcEncgHis(Dictionary<string, object> _data)
	{
		List<object> _list = JsonDecode.toList(JsonKey.RevWspHis, _data);
		m_EmptyText.text = TextData.GuildUIText[33];
		// The empty message is shown only when the reply has no entries.
		m_EmptyText.gameObject.SetActive(_list.Count == 0);
		
		_list.Reverse();

		tempObj = Resources.Load("UI_RH/ListItem/EncourageHisListItem");

		for(int i = 0 ; i < _list.Count ; i++)
		{
			Dictionary<string, object> _tempDic = (Dictionary<string, object>)_list[i];

			GameObject _obj = Instantiate(tempObj) as GameObject;

			_obj.transform.parent	= m_ScrollTr;
			_obj.transform.localScale = Vector3.one;
			// Rows go downward from START_Y, e.g. row 2 sits at 118 - 252 = -134.
			listPos.y				= START_Y + -GAP_Y*i;
			_obj.transform.localPosition = listPos;

			EncourageHisListItem _item = _obj.GetComponent<EncourageHisListItem>();
			_item.set_ListItem(_tempDic);
			m_HisList.Add(_item);
		}

		// Scroll length is one gap per row plus 10 units of padding.
		m_ScrollArea.ContentLength = GAP_Y * m_HisList.Count + 10;
	}
}
