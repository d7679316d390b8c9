/*
 * Shows one ranking battle participant as a card. It fills in name, level, rank, points and
 * per-party power, and places unit icons for three rounds, or placeholder icons for rounds two and
 * three when m_bHideRound is set. Data arrives through set_Data, which first calls Release to tear
 * down the icons from the previous call. Alchemy buttons open a detail popup for the party whose
 * index matches the button's position.
 */
using UnityEngine;
using System.Collections.Generic;


public class RankBattle15UIObj : MonoBehaviour {

	public TextMesh[] m_PartyPowerTitle, m_PartyPowerText;
	public TextMesh m_UserLevel;
	public Transform m_UserIconTr;
	public TextMesh m_NickName;
	public TextMesh m_Point;
	public TextMesh m_Rank;
	public Transform[] m_Round1Tr,m_Round2Tr,m_Round3Tr;
	public bool		  m_bHideRound;

	RankBattle15_UserData m_UserData;
	Object m_HideUnitIcon;
	/// <summary>
	/// Every unit icon created by set_Data is kept here so Release can destroy it.
	/// </summary>
	List<Unit_IconObj> m_RoundUnit = new List<Unit_IconObj>();
	User_IconObj m_UserIcon;
	/// <summary>
	/// Guards the one-time setup in set_Data, so text, the user icon and the button handlers are
	/// created and subscribed only on the first call.
	/// </summary>
	bool m_bInit = false;


	RankBattle15_UserData userData { get { return m_UserData; }}

	public void set_Data(RankBattle15_UserData _data) {

		// Clears the icons left by a previous call before new ones are created for the new data.
		Release();

		m_UserData = _data;

		if (m_bInit == false) {

			m_bInit = true;
			
			m_NickName.text = userData.nickName;

			if(m_UserLevel != null)
				m_UserLevel.text = userData.userLv.ToString(); 

			m_Rank.text = TextData.FormatText(TextData.StatInfoText[8], TextData.RankBattleUIText[3], userData.rkNum );
			m_Point.text = TextData.FormatText(TextData.RankBattleUIText[16], userData.point);

			
			for(int i=0 ; i<m_PartyPowerTitle.Length; i++)
			{
				m_PartyPowerTitle[i].text = TextData.StageUIText[3];
			}



			if(m_UserIconTr != null)
			{
				m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
				m_UserIcon.transform.localScale = Vector3.one;
				m_UserIcon.set_UserIcon( userData.repMonIdx, userData.frmIdx);
			}

			// Subscribed only inside the one-time block; subscribing on every call would open the
			// popup once per call made so far.
			for(int i=0; i<BtnsAlchemyInfo.Count; i++) BtnsAlchemyInfo[i].OnClickUIItem += OnClick_AlchemyInfo;
		}


		// Party power is recalculated only when all rounds are shown.
		if(m_bHideRound == false)
			userData.reset_BattlePoint();

		for(int i=0; i<m_PartyPowerText.Length; i++)
		{
			// Reads partyDataList by the text index, so the list must hold at least as many
			// parties as there are power labels.
			m_PartyPowerText[i].text = userData.partyDataList[i].power.ToString();
		}

		
		List<UnitData> _UnitList = userData.partyDataList[0].unitLIst;
		
		int _index = 0;
	
		// Empty entries (null or table ID 0) are skipped and the rest are packed into consecutive
		// slots: units [A, null, B] land in m_Round1Tr[0] and m_Round1Tr[1].
		for(int i=0; i<_UnitList.Count; i++)
		{
			if(_UnitList[i] != null && _UnitList[i].unitTableID != 0)
			{
				Unit_IconObj _icon = UIManager.instance.MakeUnitIconObj(m_Round1Tr[_index++], DefineClass.gUIZFrontPos);
				_icon.set_UnitData(_UnitList[i]);
				m_RoundUnit.Add(_icon);
			}
		}
		
		if(m_bHideRound)
		{
			for(int i=0; i<m_Round2Tr.Length; i++)
			{
				make_HideIcon(m_Round2Tr[i]);
			}
			
			for(int i=0; i<m_Round3Tr.Length; i++)
			{
				make_HideIcon(m_Round3Tr[i]);
			}
		}
		else
		{		
			_UnitList = userData.partyDataList[1].unitLIst;
			_index = 0;
			
			for(int i=0; i<_UnitList.Count; i++)
			{
				if(_UnitList[i] != null && _UnitList[i].unitTableID != 0)
				{
					Unit_IconObj _icon = UIManager.instance.MakeUnitIconObj(m_Round2Tr[_index++], DefineClass.gUIZFrontPos);
					_icon.set_UnitData(_UnitList[i]);
					m_RoundUnit.Add(_icon);
				}
			}
			

			_UnitList = userData.partyDataList[2].unitLIst;
			_index = 0;
			
			for(int i=0; i<_UnitList.Count; i++)
			{
				if(_UnitList[i] != null && _UnitList[i].unitTableID != 0)
				{
					Unit_IconObj _icon = UIManager.instance.MakeUnitIconObj(m_Round3Tr[_index++], DefineClass.gUIZFrontPos);
					_icon.set_UnitData(_UnitList[i]);
					m_RoundUnit.Add(_icon);
				}
			}
		}
		for(int i=0; i<BtnsAlchemyInfo.Count; i++)
		{
            // A button is shown only when its party has at least one unit entry.
            if (userData.partyDataList[i].unitLIst.Count >0)
                BtnsAlchemyInfo[i].gameObject.SetActive(true);
            else
                BtnsAlchemyInfo[i].gameObject.SetActive(false);

		}
	}

	void make_HideIcon(Transform _tr)
	{
		// The prefab is loaded on first use and reused for later placeholders.
		if(m_HideUnitIcon == null) {
			m_HideUnitIcon = Resources.Load("UI_RH/ListItem/HideUnitIconObj");
		}
		
		GameObject _itemObj = Instantiate(m_HideUnitIcon) as GameObject;
		
		_itemObj.transform.parent = _tr;
		_itemObj.transform.localPosition = Vector3.zero;
		_itemObj.transform.localScale = Vector3.one;		
	}
	
	
	public void Release() {

		for(int i = m_RoundUnit.Count-1; i>=0; i--)
		{
			if(m_RoundUnit[i] != null)
			{
				m_RoundUnit[i].Release();
				Destroy(m_RoundUnit[i].gameObject);
			}
		}

		if(m_UserIcon != null)
			m_UserIcon.Release_Asset();

	}



	[Header("[Alchemy Btns]")]
	public List<tk2dUIItem> BtnsAlchemyInfo = new List<tk2dUIItem>();
	void OnClick_AlchemyInfo(tk2dUIItem _item)
	{
		// Compares the clicked item against the first three buttons; the matching index selects
		// both the party and its equipped alchemy data for the popup.
		for(int i=0;i < 3; i++)
		{
			if(BtnsAlchemyInfo[i] == _item)
			{
				GameObject uiObject = Instantiate(Resources.Load("UI_RH/RankBattleUI/UI_RankAlchemyInfo")) as GameObject;
				uiObject.transform.parent = transform.parent;
				uiObject.transform.localPosition = new Vector3(0, 0, -1100);
				
				UI_RankAlchemyInfo  Ref_uiObject = uiObject.GetComponent<UI_RankAlchemyInfo>();

				List< UnitData> units = userData.partyDataList[i].unitLIst;
				Dictionary<int, List<AlchemyData>> pEquipDic = userData.GetEquipAlchemyDic( i);
				Ref_uiObject.SetData( units, pEquipDic);
			}
		}
	}
}
