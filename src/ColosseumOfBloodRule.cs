/*
 * Shows a rules popup with two tabs: a rank-floor table built from a local JSON text and a
 * basic-rules text read in the current support language. BringIn hooks up buttons once, but on
 * every call it rereads both texts, destroys and rebuilds the floor rows, and resets to the
 * rank-floor tab. set_TabButton and set_Tab switch which tab root is shown and restyle the tab
 * buttons.
 */
using System.Collections.Generic;
using MiniJSON;

using UnityEngine;

public class ColosseumOfBloodRule : UIBase 
{
	public tk2dUIItem m_closeBtn;
	public TextMesh		TxtTitle;
	public TextReSize 	TxtDisTitle;
	
	private enum RuleTabType : int
	{		
		RankFloor,					//단계별 분포 
		BasicRule,					//기본 규칙
	}
	
	RuleTabType	m_CurrentTab;

	public GameObject[] 	m_aRuleTab;
	public tk2dUIItem[] 	m_aBtn_RuleTab;

	public tk2dSlicedSprite[] 	m_aSp_RuleTab;
	public TextReSize[]	m_aSp_RuleTabText;		
	
	public tk2dUIScrollableArea BasicRuleScroll;
	public TextLabel	m_BasicRule;

	List<RankBattleRankFloor_Obj> m_aRankFloorList;
	
	public GameObject m_RankFloorPrefab;
	public Transform m_RankFloorTr;
	
	public tk2dUIScrollableArea m_RankFloorScroll;

	public override void BringIn(){
		base.BringIn();

		if(!m_bInit)
		{
			m_bInit = true;
			
			TxtTitle.text = TextData.RankBattleUIText[8];
			m_aSp_RuleTabText[0].text = TextData.CounterAttackUIText[23];
			m_aSp_RuleTabText[1].text = TextData.CounterAttackUIText[24];
			
			TxtDisTitle.text = TextData.CounterAttackUIText[22];
			m_closeBtn.OnClick += TouchCloseBtn;
			
			for(int i = 0; i < m_aBtn_RuleTab.Length; ++i)
				m_aBtn_RuleTab[i].OnClickUIItem += set_TabButton;
		}

		// The basic-rule tab is turned on while its text is set and measured; set_Tab at the end
		// hides it again.
		m_aRuleTab[1].SetActive(true);

		m_BasicRule.text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "ColosseumOfBloodRule");
		
		// The scroll length follows the measured text height minus 20.
		BasicRuleScroll.ContentLength = m_BasicRule.GetHeightSize() - 20;

		/////////////////////////////////
		//단계별 분포
		/////////////////////////////////
		List<object> test = (List<object>)Json.Deserialize(ResourceManager.instance.LoadLocalText("ColosseumOfBloodRankFloor"));

		// Rows from an earlier opening are destroyed before new ones are made, so repeated
		// openings do not stack duplicate rows.
		if(m_aRankFloorList == null)
			m_aRankFloorList = new List<RankBattleRankFloor_Obj>();
		for(int i = 0; i < m_aRankFloorList.Count; ++i)
		{
			if(m_aRankFloorList[i] != null)
				Destroy(m_aRankFloorList[i].gameObject);
		}
		m_aRankFloorList.Clear();
		
		for(int i = 0; i < test.Count; ++i)
		{
			var dictionary = (Dictionary<string, object>)test[i];
			make_RankFloorObj(dictionary, i);	
		}

		// Each row takes 67 units, e.g. eight entries give a content length of 536.
		m_RankFloorScroll.ContentLength = test.Count * 67;

		m_CurrentTab = RuleTabType.RankFloor;
		set_Tab();
	}
	void TouchCloseBtn(){
		UIManager.instance.release_UI();
	}

	void make_RankFloorObj(Dictionary<string, object> _data, int _index)
	{
		string[]	_string	= new string[3];
		
		_string[0]	= JsonDecode.toString(JsonKey.RankName, _data);
		
		string floorNam = JsonDecode.toString(JsonKey.FloorName, _data);

		// Only the floor name's first line is kept when it spans several lines.
		string[] floorNams = floorNam.Split('\n');

		_string[1]	= floorNams[0];
		
		_string[2]	= JsonDecode.toString(JsonKey.Distribution, _data);
		
		GameObject _obj = Instantiate(m_RankFloorPrefab) as GameObject;
		RankBattleRankFloor_Obj _floor_obj = _obj.GetComponent<RankBattleRankFloor_Obj>();
		// The flag is false for the first row only and true for all others.
		_floor_obj.set_Data(_string, _index == 0 ? false : true);
		_floor_obj.transform.parent = m_RankFloorTr;
		_floor_obj.transform.localPosition = get_Position(_index);
		m_aRankFloorList.Add(_floor_obj);
	}
	
	Vector3 listPos = new Vector3();
	Vector3 get_Position(int _index){
		// Row 0 is at y 125 and each next row 67 lower, so row 2 is at -9.
		listPos.y = 125f - _index * 67;		
		return listPos;
	}

	void set_TabButton(tk2dUIItem _Btn){
		// Buttons other than the two tab buttons fall back to the basic-rule tab.
		RuleTabType _tab = RuleTabType.BasicRule;
		
		if(_Btn == m_aBtn_RuleTab[0])
			_tab = RuleTabType.RankFloor;		
		else if(_Btn == m_aBtn_RuleTab[1])
			_tab = RuleTabType.BasicRule;
		
		if(m_CurrentTab == _tab) return;
		m_CurrentTab = _tab;
		set_Tab();
	}
	void set_Tab(){
		bool _Sele = false;
		for (int i = 0; i < m_aBtn_RuleTab.Length; ++i) {
			_Sele = (i == (int)m_CurrentTab);
			m_aRuleTab[i].SetActive(_Sele);
			m_aSp_RuleTab[i].SetSprite(_Sele ? "CommonButton_02_off" : "CommonButton_Disable");
			m_aSp_RuleTab[i].color = _Sele ? Color.white : new Color(79f/255f, 79f/255f, 79f/255f);
			m_aSp_RuleTabText[i].color = _Sele ? Color.black : Color.white;
		}
		
	}	
}
