/*
 * Shows the ranked-battle rules popup with two tabs: a rank-floor table read from a JSON text and
 * a basic-rule text. Title texts and handlers are set up on the first open only. The rule text and
 * the floor rows are reloaded on every open, and the popup always reopens on the RankFloor tab.
 * set_Tab keeps the tab panels, buttons and labels in step with m_CurrentTab.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class RankBattle_Rule : UIBase 
{
	private enum RuleTabType
	{
		RankFloor,
		BasicRule,
	}
	private RuleTabType m_CurrentTab;

	public tk2dUIItem m_closeBtn;

	public TextMesh m_RankTitle;	
	public TextMesh m_FloorTitle;	
	public TextMesh m_DisTitle;	

	public GameObject[] m_aRuleTab;
	public tk2dUIItem[] m_aBtn_RuleTab;
	public tk2dSlicedSprite[] m_aSp_RuleTab;
	public tk2dSprite[] m_aSp_RuleTabText;

	public TextLabel m_BasicRule;

	private List<RankBattleRankFloor_Obj> m_aRankFloorList;
	public GameObject m_RankFloorPrefab;
	public Transform m_RankFloorTr;
	public tk2dUIScrollableArea m_RankFloorScroll;
	Vector3 listPos;

	public override void BringIn() 
	{
		base.BringIn ();

		if(m_bInit == false)
		{
			m_closeBtn.OnClick += TouchCloseBtn;

			m_RankTitle.text = TextData.RankBattleUIText[6];
			m_FloorTitle.text = TextData.RankBattleUIText[5];
			m_DisTitle.text = TextData.RankBattleUIText[12];

			for(int i=0; i<m_aBtn_RuleTab.Length; ++i)
				m_aBtn_RuleTab[i].OnClickUIItem += set_TabButton;
			m_bInit = true;
		}

		m_BasicRule.text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage,"RankBattleBasicRule");

		// RankBattleRankFloor rows are rebuilt on every BringIn, outside the m_bInit guard, so
		// the rows from the previous opening are destroyed before the new set is made under
		// m_RankFloorTr.
		if(m_aRankFloorList == null)
			m_aRankFloorList = new List<RankBattleRankFloor_Obj>();
		for(int i=0; i<m_aRankFloorList.Count; ++i)
			Destroy(m_aRankFloorList[i].gameObject);
		m_aRankFloorList.Clear();
		// The text is expected to parse to a list of objects, and each one becomes a row. The
		// scroll length is 85 per row, so 6 rows give 510.
		var lst = (List<object>)Json.Deserialize(ResourceManager.instance.LoadLocalText("RankBattleRankFloor"));
		for(int i=0; i<lst.Count; ++i)
		{
			Dictionary<string, object> data = (Dictionary<string, object>)lst[i];
			make_RankFloorObj(data, i);
		}
		m_RankFloorScroll.ContentLength = lst.Count * 85;

		m_CurrentTab = RuleTabType.RankFloor;
		set_Tab();
	}

	private void TouchCloseBtn()
	{
		UIManager.instance.release_UI();
	}

	/// <summary>
	/// Reads the rank, floor and distribution strings. Odd-indexed rows get the alternate style
	/// flag.
	/// </summary>
	private void make_RankFloorObj(Dictionary<string, object> _data, int _index)
	{
		string[] data = new string[3];
		data[0] = JsonDecode.toString(JsonKey.RankName, _data);
		data[1] = JsonDecode.toString(JsonKey.FloorName, _data);
		data[2] = JsonDecode.toString(JsonKey.Distribution, _data);

		GameObject listObj = Instantiate (m_RankFloorPrefab) as GameObject;
		RankBattleRankFloor_Obj pScr = listObj.GetComponent<RankBattleRankFloor_Obj>();
		pScr.set_Data(data, _index%2==1);
		pScr.transform.parent = m_RankFloorTr;
		pScr.transform.localPosition = get_Position(_index);
		m_aRankFloorList.Add(pScr);
	}

	private Vector3 get_Position(int _index)
	{
		// Row n sits at y = 210 - 85 * n. For example, row 2 is at y = 40.
		listPos.y = (210f) - (_index * 85f);
		return listPos;
	}

	private void set_TabButton(tk2dUIItem _Btn)
	{
		// A button that matches neither tab counts as BasicRule. Clicking the tab that is already
		// shown does nothing.
		RuleTabType selType = RuleTabType.BasicRule;
		if(m_aBtn_RuleTab[0] == _Btn)
			selType = RuleTabType.RankFloor;
		else if(m_aBtn_RuleTab[1] == _Btn)
			selType = RuleTabType.BasicRule;

		if(m_CurrentTab == selType)
			return;

		m_CurrentTab = selType;
		set_Tab();
	}

	private void set_Tab()
	{
		bool bSelTab = false;
		// Relies on the four tab arrays being parallel and on each index equalling its RuleTabType
		// value. Only the matching panel is active, with the on sprite and a white label.
		for(int i=0; i<m_aBtn_RuleTab.Length; ++i)
		{
			bSelTab = (i == (int)m_CurrentTab) ? true : false; 
			m_aRuleTab[i].SetActive(bSelTab);
			m_aSp_RuleTab[i].SetSprite(bSelTab ? TextData.CommonButton_nOn : TextData.CommonButton_nOff);			
			m_aSp_RuleTabText[i].color = bSelTab ? UnityEngine.Color.white : UnityEngine.Color.gray;	
		}
	}
}
