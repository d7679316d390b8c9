/*
 * Lists the star achievements for the stored dungeon type and world number as reward objects
 * spread evenly across a row. Each object's button sends a reward request. The reply shows the
 * item gained, marks the reward bit on the user's achievement data and refreshes that object. Any
 * new units or stones in the reply are queued, and each end callback opens the next unit popup in
 * the queue, so they appear one at a time.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClearStarAchievePopControl : PopupControl {
	

	public TextMesh m_TitleText;
	public Transform m_GetItemTr;
	public tk2dUIItem m_OkBtn;
	
	public tk2dSlicedSprite m_BigBackImg;
	public tk2dSlicedSprite m_SmallBackImg;
	
	public TextMesh m_InfoText;

	DungeonType m_DungeonType;
	int m_nWorldNum;

	List<ClearStarAchieveObj> m_ClearStarAchieveList = new List<ClearStarAchieveObj>();

	AchieveTableData m_ReceiveAchieveTable;

	float m_fItemWid = 155f;

	List<ClearStarAchieveObj> clearStarAchieveList{
		get{
			return m_ClearStarAchieveList;
		}
	}

	DungeonType dungeonType{
		get{
			return m_DungeonType;
		}
		set{
			m_DungeonType = value;
		}
	}

	int worldNum{
		get{
			return m_nWorldNum;
		}
		set{
			m_nWorldNum = value;
		}
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		m_OkBtn.OnClick += TouchOkButton;

		m_TitleText.text = TextData.StageUIText[41];
		m_InfoText.text = TextData.StageUIText[42];

		dungeonType = GameData.AchieveDungeonType;
		worldNum = GameData.AchieveWorldNum;

		// One object is built per table row, and each gets AchieveBtnDel as its button callback.
		List<AchieveTableData> AchieveTable = TableDataManager.instance.get_AchieveTableData(dungeonType, worldNum);

		Object itemObj = Resources.Load("UI_RH/ListItem/ClearStarAchieveObj");
		for(int index = 0; index < AchieveTable.Count; index++){
			GameObject obj = Instantiate(itemObj) as GameObject;
			ClearStarAchieveObj stageAchieveObj = obj.GetComponent<ClearStarAchieveObj>();
			obj.transform.parent = m_GetItemTr;
			obj.transform.localPosition = get_ItemPos(index, AchieveTable.Count);
			stageAchieveObj.set_ClearStarAchieveObj(AchieveTable[index], AchieveBtnDel);
			clearStarAchieveList.Add(stageAchieveObj);
		}
		
		if(clearStarAchieveList.Count > 0)
		{
			// The first object's get button is registered with the tutorial under step 30.
			TutoManager.instance.BtnAdd(30, clearStarAchieveList[0].m_GetBtn.gameObject);
		}

		BringIn();
	}

	public override void Release()
	{
		base.Release();
		// Release refreshes the current UI's values and then releases each achievement object.
		UIManager.instance.NowUiBase().refreshValue();

		for(int loop = 0; loop < clearStarAchieveList.Count; loop++)
		{
			clearStarAchieveList[loop].Release();
		}
	}

	Vector3 get_ItemPos(int _index, int _totalNum)
	{
		// Centers the row on x = 0 in steps of 155; with 3 items the width is 310, giving x values
		// of -155, 0 and 155.
		if (_totalNum <= 1) { return Vector3.zero; }
		
		float fTotalWidth	= m_fItemWid * (_totalNum - 1);
		float fStartXpos	= fTotalWidth / (-2f);
		
		return new Vector3(fStartXpos + (_index * m_fItemWid), 0, 0);
	}
	
	public void AchieveBtnDel(AchieveTableData _achieveTableData)
	{
		if(_achieveTableData == null)
			return;

		// The row is remembered so the reply handler knows which reward was granted.
		m_ReceiveAchieveTable = _achieveTableData;

		NetManager.instance.Send_GetAchiReward(_achieveTableData.achieveIndex, receive_GetAchiReward);
	}

	void receive_GetAchiReward(Dictionary<string, object> data)
	{
		UIManager.instance.make_GetItemPopup(new GetItemData(m_ReceiveAchieveTable.moneyType, m_ReceiveAchieveTable.itemID, m_ReceiveAchieveTable.itemCount, -1));	
		SoundManager.instance.playFxSound(SoundIndex.Menu_buy);
		AchieveData getAchieveData = UserMain.instance.get_AchieveData(m_ReceiveAchieveTable.achieveType, m_ReceiveAchieveTable.worldNum); 
		if(getAchieveData != null)
		{
			// The low five bits of achieveIndex choose the bit that is set; for example, index 37
			// sets bit 5.
			getAchieveData.rwdIndex |= 1 << ((m_ReceiveAchieveTable.achieveIndex & 0x7F) & 0x1F);
		}

		UserMain.instance.Receive_CommonGetItem(data, null);

		if(data.ContainsKey(JsonKey.MonLst))
		{
			List<object> list = JsonDecode.toList(JsonKey.MonLst, data);

			for(int i = 0; i < list.Count; ++i) {
				List<object> info = (List<object>) list[i];
				UserMain.instance.set_NewUnit(System.Convert.ToInt32(info[0]), System.Convert.ToInt32(info[1]));
				// A third entry, when present, is set to 0 before the entry is queued.
				if(info.Count > 2) { info[2] = 0; }
				m_GetUnitList.Add(info);
			}

		}

		if(data.ContainsKey(JsonKey.SoStnLog)) 
		{
			List<object> list = JsonDecode.toList(JsonKey.SoStnLog, data);
			for(int i = 0; i < list.Count; ++i) {
				m_GetUnitList.Add((List<object>) list[i]);
			}
		}

		GetUnitPopup();

		// Assumes smallNum counts from 1 in the same order that the objects were built.
		m_ClearStarAchieveList[m_ReceiveAchieveTable.smallNum - 1].Refresh(true);
	}

	/// <summary>
	/// GetUnitListIDX and m_GetUnitList last as long as the popup, so each call shows the next
	/// queued entry that has not been shown yet.
	/// </summary>
	int GetUnitListIDX = 0;
	List<List<object>> m_GetUnitList = new List<List<object>>();	// 새로 얻은 유닛 리스트
	void GetUnitPopup()
	{
		if(GetUnitListIDX<m_GetUnitList.Count)
		{
			List<object> GetUnitList = m_GetUnitList[GetUnitListIDX];
			PopupData popupData = new PopupData(string.Empty, GetUnitPopEndDel);
			popupData.set_Object(GetUnitList);
			PopUpManager.instance.addPopDialog(PopUpUI.GetUnitPopUp, popupData);
			GetUnitListIDX++;
		}

	}
	
	void GetUnitPopEndDel(PopResult _result, object _param)
	{
		GetUnitPopup();
	}
}
