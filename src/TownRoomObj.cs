/*
 * Shows and controls one town room in the lobby. reset_TownData chooses one of four looks: locked
 * when the player's level is too low, empty for choosing a type, time selection for picking a
 * production length, or running production with a countdown, an optional guard countdown and hero
 * units. Type and back buttons change the TownData type and redraw. Time buttons pass the choice
 * to the delegate given to set_TownRoom. Once production ends, the completion button claims the
 * reward from the server and, on OK, empties the slot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class TownRoomObj : MonoBehaviour {
	
	TownRoomMakeDel m_MakeBtnDel;
	/// <summary>
	/// Production hours by button index. The make button labels and icons use the same index.
	/// </summary>
	int[] m_MakeTimeArr = {1,3,6};
	
	public LobbyRoomUnitCon m_TownUnitCon;
	
	public tk2dUIItem m_MakeComBtn;
	public tk2dUIItem[] m_MakeBtn;
	public tk2dUIItem[] m_TownTypeBtn;
	public tk2dUIItem m_BackBtn;
	
	public TextMesh m_EndTimeText;
	
	public Transform m_CenterTr;
	
	public GameObject m_MakeObj;
	public GameObject m_TownTypeObj;
	public GameObject m_ComObj;
	
	public GameObject m_ComItemObj;
	public GameObject m_ComDiaObj;
	
	public GameObject m_TimeObj;
	public tk2dSprite m_TitleTextImg;
	public tk2dSprite[] m_MakeObjImg;
	public tk2dSprite[] m_MakeTextImg;
	public tk2dSprite m_RoomBackImg;
	public tk2dSprite m_ComImg;
	
	public GameObject m_LockObj;
	public TextMesh m_LockLevelText;
	
	public GameObject	m_GuardObj;
	public TextMesh		m_GuardTimeText;
	
	TownData m_TownData;
	
	bool m_bMake = false;
	
	public EasyFontTextMesh[] MenuEasyTextLst;
	
	public TownData townData {
		get { return m_TownData; }
	}

	public bool bMake {
		get{ return m_bMake; }
	}
	
	int[] makeTimeArr {
		get{ return m_MakeTimeArr; }
	}
	
	public TextLabel	m_TitleText;
	
	public tk2dSprite ChoiceInfoImg;
	
	EventIconObj rwdEvtIconObj;
	
	void Start()
	{
		// Assumes at least three MenuEasyTextLst entries, one per make time.
		for(int i=0; i<3; ++i)
		{
			MenuEasyTextLst[i].Text = string.Format(TextData.TownText[18],m_MakeTimeArr[i]);
		}
		
		for(int i=0; i< m_MakeBtn.Length; ++i)
			m_MakeBtn[i].OnClickUIItem += make_BtnUI;
		for(int i=0; i< m_TownTypeBtn.Length; ++i)
			m_TownTypeBtn[i].OnClickUIItem += select_TownTypeBtnUI;
		m_BackBtn.OnClick += backBtnUI;
		
		m_MakeComBtn.OnClick += comBtnUI;
	}
	
	/// <summary>
	/// make_BtnUI calls the delegate stored here, so this must run before a time button is used.
	/// </summary>
	public void set_TownRoom(TownData _townData, TownRoomMakeDel _del)
	{
		m_TitleText.text = TextData.FormatText(TextData.TownText[17],_townData.townIndex);
		
		reset_TownData(_townData);
		m_MakeBtnDel = _del;
	}
	
	public void reset_TownData(TownData _data)
	{
		m_TownData = _data;
		set_ActiveGuardObj(false);
		
		// The limit row is looked up with the slot index cast to TownType, together with the
		// current player level. Lock takes priority over every other look.
		TownLimitTableData limitData = TableDataManager.instance.get_TownLimitTableData((TownType)_data.townIndex, UserMain.instance.playerLv);
		if(limitData.userLevel > UserMain.instance.playerLv)
		{
			set_LockRoom(limitData.userLevel);
		}
		else
		{
			// Empty type shows type choice. A running production shows the make view. A type
			// chosen but not started shows time choice.
			if(townData.townType == TownType.Empty)
			{
				set_EmptyRoom();
			}
			else if(townData.bMake == true )
			{
				set_MakeRoom();
			}
			else 
			{
				set_SelectTimeRoom();
			}
		}
	}
	
	void set_LockRoom(int _limitLevel)
	{
		m_bMake = false;
		// The locked, empty and time-select looks release the hero units. Only set_MakeRoom builds
		// them.
		m_TownUnitCon.Release();
		
		m_RoomBackImg.SetSprite(TownManager.get_TownLockImg());
		
		m_TownTypeObj.SetActive(false);
		m_MakeObj.SetActive(false);
		m_ComObj.SetActive(false);
		
		m_EndTimeText.gameObject.SetActive(false);
		m_BackBtn.gameObject.SetActive(false);
		
		m_LockObj.SetActive(true);
		m_LockLevelText.text = string.Format(TextData.TownText[14], _limitLevel);
	}
	
	void set_EmptyRoom()
	{
		m_bMake = false;
		m_TownUnitCon.Release();
		
		m_RoomBackImg.SetSprite(TownManager.get_TownRoomBackImgName(townData.townType));
		
		m_TownTypeObj.SetActive(true);
		m_MakeObj.SetActive(false);
		m_ComObj.SetActive(false);
		
		m_TitleTextImg.SetSprite(TownManager.get_TownTitleImgIconName(townData.townType));
		
		m_EndTimeText.gameObject.SetActive(false);
		m_BackBtn.gameObject.SetActive(false);
		
		m_LockObj.SetActive(false);
		
		ChoiceInfoImg.gameObject.SetActive(true);
		ChoiceInfoImg.SetSprite("ImageText_257");
	}
	
	/// <summary>
	/// Maps the numeric town type 1, 2 or 3 to a reward event id. Any other value gives NONE.
	/// </summary>
	Con_Nomal_Idx get_sysOpEvtIdx(int _makeIdx)
	{
		switch(_makeIdx)
		{
			case 1: return Con_Nomal_Idx.ALBA_REWARD_GOLD;
			case 2: return Con_Nomal_Idx.ALBA_REWARD_EXP;
			case 3: return Con_Nomal_Idx.ALBA_REWARD_REF;
			default: return Con_Nomal_Idx.NONE; 
		}
	}
	
	void set_SelectTimeRoom()
	{
		m_bMake = false;
		m_TownUnitCon.Release();
		
		m_RoomBackImg.SetSprite(TownManager.get_TownRoomBackImgName(townData.townType));
		
		m_TownTypeObj.SetActive(false);
		m_MakeObj.SetActive(true);
		m_ComObj.SetActive(false);
		
		m_TitleTextImg.SetSprite(TownManager.get_TownTitleImgIconName(townData.townType));

		m_EndTimeText.gameObject.SetActive(false);
		m_BackBtn.gameObject.SetActive(true);
		
		m_LockObj.SetActive(false);
		ChoiceInfoImg.gameObject.SetActive(true);
		ChoiceInfoImg.SetSprite("ImageText_258");
		
		for(int i=0; i< m_MakeBtn.Length; ++i)
			m_MakeObjImg[i].SetSprite(TownManager.get_IconSpName(townData.townType, m_MakeTimeArr[i]));
	}
	
	/// <summary>
	/// The completion object stays hidden until update_LeftTimeText sees the end time pass. The
	/// guard object shows only while guardTime is still in the future.
	/// </summary>
	void set_MakeRoom()
	{
		m_bMake = true;
		m_RoomBackImg.SetSprite(TownManager.get_TownRoomBackImgName(townData.townType));
		
		m_TownTypeObj.SetActive(false);
		m_MakeObj.SetActive(false);
		m_ComObj.SetActive(false);
		
		m_ComImg.SetSprite(TownManager.get_IconSpName(townData.townType, townData.makeHour));
		
		m_TitleTextImg.SetSprite(TownManager.get_TownTitleImgIconName(townData.townType));

		m_EndTimeText.gameObject.SetActive(true);
		m_BackBtn.gameObject.SetActive(false);
		
		m_LockObj.SetActive(false);
		
		ChoiceInfoImg.gameObject.SetActive(false);
		
		StartCoroutine(update_LeftTimeText());
		
		if(m_TownData.guardTime > TimeManager.instance.Now)
		{
			set_ActiveGuardObj(true);
			StartCoroutine(update_GuardTimeText());
			
		}
		
		m_TownUnitCon.set_LobbyUnit(townData.heroList, m_CenterTr);
	}
	
	IEnumerator update_LeftTimeText()
	{
		// Checks immediately, then every 5 s. It stops after showing the completion icon.
		while(true)
		{
			if(set_LeftTime())
			{
				// 아이템 iCon
				set_ActiveComIcon();
				
				break;
			}
			
			yield return new WaitForSeconds(5.0f);
		}
	}
	
	IEnumerator update_GuardTimeText()
	{
		// Refreshes the guard text every second and hides the guard object once it expires.
		while(true)
		{
			if(set_LeftGuardTime())
			{
				set_ActiveGuardObj(false);
				break;
			}
			
			yield return new WaitForSeconds(1.0f);
		}	
	}
	
	void set_ActiveComIcon()
	{
		m_ComObj.SetActive(true);
		
		
		// The icon returned here is kept and passed back in on the next call.
		rwdEvtIconObj = EventManager.instance.set_SysOpEventIcon (get_sysOpEvtIdx((int)townData.townType), rwdEvtIconObj, m_ComObj.transform, new Vector3(110, 110, -5), 1.0f);
		// With defences, the second object is shown and the item is centred at x 0. Otherwise the
		// item alone is shifted to x 50.
		if(townData.defCount > 0)
		{
			m_ComDiaObj.SetActive(true);
			m_ComItemObj.transform.localPosition = new Vector3(0.0f, m_ComItemObj.transform.localPosition.y, m_ComItemObj.transform.localPosition.z);
		}
		else
		{
			m_ComDiaObj.SetActive(false);
			m_ComItemObj.transform.localPosition = new Vector3(50, m_ComItemObj.transform.localPosition.y, m_ComItemObj.transform.localPosition.z);
		}
	}
	
	bool set_LeftTime()
	{
		// A start of 10:00 with makeHour 3 ends at 13:00. At 12:15 the text shows 45 minutes left
		// and returns false. After 13:00 the span is negative, so the text shows 00:00 and returns
		// true.
		DateTime EndTime = townData.startTime.AddHours(townData.makeHour);
		DateTime NowTime = TimeManager.instance.Now;
		
		TimeSpan LeftTime = EndTime - NowTime;
		
		
		if(LeftTime.TotalMinutes < 0)
		{
			m_EndTimeText.text = string.Format(TextData.TownText[0], "00:00");
			return true;
		}
		
		string strTime = TimeManager.instance.get_TimeSpanText(LeftTime);
		
		m_EndTimeText.text = string.Format(TextData.TownText[0],strTime);
		return false;
	}
	
	bool set_LeftGuardTime()
	{
		DateTime NowTime = TimeManager.instance.Now;
		
		TimeSpan LeftTime = townData.guardTime - NowTime;
		
		if(LeftTime.TotalSeconds < 0)
		{
			m_GuardTimeText.text = "00:00:00";
			return true;
		}
		
		// Uses the TimeSpan components, so whole days are dropped: a span of 25 h shows 01 hours.
		m_GuardTimeText.text = TextData.FormatText(TextData.TimeInfoText, 
			LeftTime.Hours.ToString(TextData.TimeNumFormat), 
			LeftTime.Minutes.ToString(TextData.TimeNumFormat), 
			LeftTime.Seconds.ToString(TextData.TimeNumFormat));
		return false;
	}
	
	void set_ActiveGuardObj(bool _bActive)
	{
		m_GuardObj.SetActive(_bActive);
	}
	
	public void Release()
	{
		m_TownUnitCon.Release();
	}
	
	void select_TownTypeBtnUI(tk2dUIItem _item)
	{
		for(int i=0; i<m_TownTypeBtn.Length; ++i)
		{
			if(_item == m_TownTypeBtn[i])
			{
				// Button i selects the type with numeric value i+1. Because the type is no longer
				// Empty and bMake is false, the redraw shows time choice unless the room is
				// locked.
				townData.change_TownType((TownType)(i+1));
				reset_TownData(townData);
			}
		}
	}
	
	void make_BtnUI(tk2dUIItem _item)
	{
		for(int i=0; i< m_MakeBtn.Length; ++i)
		{
			if (_item == m_MakeBtn[i])
			{
				// The delegate receives this room and the hours, so the second button passes 3.
				m_MakeBtnDel(this, makeTimeArr[i]);
			}
		}
	}
	
	void backBtnUI()
	{
		// Clearing the type sends the room back to the type-choice look.
		townData.change_TownType(TownType.Empty);
		
		reset_TownData(townData);
	}
	
	void comBtnUI()
	{
		NetManager.instance.Send_AlbaReward (townData.townIndex, Receive_AlbaReward);
	}
	
	void Receive_AlbaReward(Dictionary<string, object> _data)
	{
		SoundManager.instance.playFxSound(SoundIndex.Star_result);
		PopUpManager.instance.rewardItemList.Clear ();
		
		// The server sends new totals, so the popup shows the difference. With 1000 gold held and
		// 1500 returned, the reward is 500 and the stored gold becomes 1500. A currency appears
		// only when it increased.
		long gold = JsonDecode.toLong (JsonKey.Gold, _data);
		long goBell = JsonDecode.toLong (JsonKey.GoBell, _data);
		if (UserMain.instance.playerPoint (MoneyType.GoBell) < goBell) {
			long getGoBell = goBell-UserMain.instance.playerPoint (MoneyType.GoBell);
			PopUpManager.instance.rewardItemList.Add (new GetItemData (MoneyType.GoBell, 0, getGoBell, -1));
			UserMain.instance.updateSeverPoint (MoneyType.GoBell, goBell);
		}
		if (UserMain.instance.playerPoint (MoneyType.Gold) < gold) {
			long getGold = gold-UserMain.instance.playerPoint (MoneyType.Gold);
			PopUpManager.instance.rewardItemList.Add (new GetItemData (MoneyType.Gold, 0, getGold, -1));
			UserMain.instance.updateSeverPoint (MoneyType.Gold, gold);
		}
		
		// Every entry the server sends is listed, each with a count equal to the new total minus
		// the amount held.
		List<object> etcItemDataLst = JsonDecode.toList(JsonKey.EtcItLst, _data);
		for(int i=0; i<etcItemDataLst.Count; ++i)
		{
			List<object> etcItemData = (List<object>)etcItemDataLst[i];
			int index = Convert.ToInt32(etcItemData[0]);
			long count = Convert.ToInt32(etcItemData[1]);
			long getCount = count - UserMain.instance.get_EtcItemCount(index);
			
			PopUpManager.instance.rewardItemList.Add(new GetItemData(MoneyType.EtcIt, index, getCount, -1));
			UserMain.instance.updateSeverPoint(MoneyType.EtcIt, index, count);
		}
		
		PopUpManager.instance.addPopDialog(PopUpUI.RewardPopUp, new PopupData(PopupType.Notice, "", TextData.ElbaText[4], PopupResultReward));
	}

	void PopupResultReward(PopResult _result, System.Object _param)
	{
		// Only OK empties the slot, redraws it and refreshes the town alarm.
		if(_result == PopResult.OK)
		{
			townData.set_EmptyTownData();
			reset_TownData(townData);
			TownManager.instance.set_TownAlarm();
		}
	}
}
