/*
 * Shows one evolution step of a unit's polishing stats as a list row, and lets the player roll new
 * random stat changes through the server and then commit them. initData must run first: it hooks
 * up the buttons, loads the step's table data and draws the row. Polishing sends a roll, and
 * PolishingReceive stores the result in UserMain's roll history and shows the per-stat deltas.
 * ApplyPolishing commits, and ApplyPolishingReceive writes the new values into UnitData and
 * redraws. Auto mode loops roll, a timed wait in Update, then a commit or a reroll, until it is
 * cancelled, tickets run out or a stat hits its max.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPolishingListItem : MonoBehaviour {
	
	/// <summary>
	/// Seconds auto mode waits after each roll result before Update decides whether to commit or
	/// roll again.
	/// </summary>
	static float m_fAutoWaitTime = 0.5f;
	
	UnitData m_pUnitData;
	int m_nEvolNum;
	UnitPolishingTableData m_pTableData;
	
	/// <summary>
	/// Committed polishing value per stat for this step, rebuilt by set_UnitPolishingNumText;
	/// check_MaxPolishing reads it, so it is only valid after the row has been drawn.
	/// </summary>
	List<int> m_OptionNumList = new List<int>();
	
	bool m_bAutoOn = false;
	
	/// <summary>
	/// Rolls completed in the current auto run: reset when auto starts, incremented per roll reply,
	/// and shown in the summary popup from End_Auto.
	/// </summary>
	int m_nAutoPolishingCount;
	
	public GameObject m_openObj;
	public GameObject[] m_starObjArr;
	public Transform m_lockSpriteTrans;
	public tk2dUIItem m_polishingBtn;
	public tk2dUIItem m_applyBtn;
	public tk2dUIItem m_AutoBtn;
	public tk2dUIItem m_lockMaskObj;
	
	public TextMesh[] m_optionData;  
	public TextMesh[] m_optionMax;
	public TextMesh[] m_resultPolishingNum;
	
	public tk2dUIProgressBar[] m_GaugeBar;
	
	public GameObject m_FixPolishingObj;
	public TextMesh m_FixPolishingPrice;
	public GameObject m_PolishingTextImg;
	
	AutoPolishingUI m_AutoPolishingUI = null;
	/// <summary>
	/// Value of get_PolishingTk(1) captured when the auto overlay is created; passed to the overlay
	/// along with the running count.
	/// </summary>
	int m_nStartPolishingNum;
	
	bool m_bInit = false;
	
	/// <summary>
	/// The overlay is instantiated without a parent, so destroying this item does not remove it;
	/// this is the only place besides End_Auto that destroys it.
	/// </summary>
	public void Release()
	{
		if(m_AutoPolishingUI != null)
			Destroy(m_AutoPolishingUI.gameObject);
	}
	
	voidDel m_RefreshDel;
	/// <summary>
	/// Holds a single callback, replacing any earlier one; PolishingReceive invokes it on every
	/// roll reply, so it must be set before the first roll.
	/// </summary>
	public void add_RefreshDel(voidDel _del)
	{
		m_RefreshDel = _del;
	}
	
	/// <summary>
	/// Reuses the stored step index, so initData must already have run; the fix flag is stored
	/// first because set_UnitPolishingListItem reads it.
	/// </summary>
	public void refreshData(UnitData _unitData, bool _bFixPolishing)
	{
		m_bFixPolishing = _bFixPolishing;
		initData(_unitData, m_nEvolNum);
	}
	
	/// <summary>
	/// Returns false, after opening the cancel confirmation, while auto mode runs, so the back key
	/// is consumed; otherwise true.
	/// </summary>
	public bool Check_BackKeyEvent()
	{
		if(m_bAutoOn)
		{
			AutoCancelBtnUI();
			return false;
		}

		return true;
	}
	
	public void initData(UnitData _unitData, int _evolNum)
	{
		// The m_bInit guard attaches the click handlers once, so repeated calls through
		// refreshData do not stack duplicate subscriptions.
		if(!m_bInit)
		{
			m_bInit = true;
			m_polishingBtn.OnClick += Polishing;
			m_applyBtn.OnClick += ApplyPolishing;
			m_lockMaskObj.OnClick += LockPopup;
			m_AutoBtn.OnClick += AutoPolishing;
			
			m_bAutoOn = false;
		}
		
		m_pUnitData = _unitData;
		m_nEvolNum = _evolNum;
		
		m_pTableData = TableDataManager.instance.get_unitPolishingData(m_pUnitData.unitTableData.growType,
			m_nEvolNum);
		
		set_UnitPolishingListItem();

		
		// The roll history belongs to one unit (MonIdx); a pending, uncommitted roll is shown
		// again only when it is for this unit.
		if(UserMain.instance.getUnitPolHis().MonIdx == m_pUnitData.unitTableID)
		{
			int[] curPolishingHistory = UserMain.instance.getUnitPolHis().UnitPolHisDic[m_nEvolNum];
			
			bool bPolishing = false;
			
			for(int i=0; i<curPolishingHistory.Length; i++)
				if(curPolishingHistory[i] != 0)
				{
					bPolishing = true;
					break;
				}
			
			// An all-zero history means there is no pending roll, so the row stays as drawn, with
			// results and apply hidden.
			if(!bPolishing)
			{
				return;
			}
			
			string stat;
			for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
			{
				TextData.commonStringBuilder.Length = 0;
				
				// Non-negative deltas go through format template 4; negative ones use ToString,
				// which already carries the minus sign.
				if(curPolishingHistory[i] >= 0)
				{				
					TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[4],
						curPolishingHistory[i]);
					stat = TextData.commonStringBuilder.ToString();
				}
				else
				{
					stat = curPolishingHistory[i].ToString();
				}
				
				TextData.commonStringBuilder.Length = 0;
				TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[22],
					stat);
				
				stat = TextData.commonStringBuilder.ToString();
				
				// Positive deltas turn green and negative ones red; zero keeps the default colour.
				if(curPolishingHistory[i] > 0)
				{
					stat = TextData.UI_Green(stat);
				}
				
				if(curPolishingHistory[i] < 0)
				{
					stat = TextData.UI_Red(stat);
				}
				
				m_resultPolishingNum[i].gameObject.SetActive(true);
				
				m_resultPolishingNum[i].text = stat;
			}
			
			m_applyBtn.gameObject.SetActive(true);
		}
		
		
	}
	
	void set_UnitPolishingListItem()
	{
		// A step is locked when it is above the unit's evolutionNum; e.g. evolutionNum 2 locks
		// step 3.
		bool bLock = m_nEvolNum > m_pUnitData.evolutionNum;
		
		m_lockMaskObj.gameObject.SetActive(bLock);
		
		// The auto button is hidden in fixed mode as well as on locked rows.
		bool bNotPlay = m_bFixPolishing ? true : bLock;
		m_AutoBtn.gameObject.SetActive(!bNotPlay);
		
		m_openObj.SetActive(!bLock);
		
		m_lockSpriteTrans.gameObject.SetActive(bLock);
		
		for(int i = 0; i < m_starObjArr.Length; i++)
		{
			// Locked rows show as many stars as the step number; step 3 lights the first three.
			m_starObjArr[i].SetActive(bLock && i < m_nEvolNum);
		}
		
		if(bLock)
		{
			// The lock sprite x is -105 + 35 × step, e.g. step 1 gives -70 and step 3 gives 0.
			m_lockSpriteTrans.localPosition = new Vector3(-105f + 35f * m_nEvolNum, 0, 0);
		}
		
		// Results and apply start hidden; initData shows them again when a pending roll exists.
		m_applyBtn.gameObject.SetActive(false);
		
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			m_resultPolishingNum[i].gameObject.SetActive(false);
		}
		
		set_UnitPolishingNumText();

		m_FixPolishingObj.SetActive(m_bFixPolishing);
		m_PolishingTextImg.SetActive(!m_bFixPolishing);
	}
	
	void set_UnitPolishingNumText()
	{
		m_OptionNumList.Clear();
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			m_OptionNumList.Add( m_pUnitData.getUnitPolishingData(m_nEvolNum, i) );
		}
		
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			TextData.commonStringBuilder.Length = 0;
			TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[4],
				m_OptionNumList[i]);
			string stat = TextData.commonStringBuilder.ToString();
			
			TextData.commonStringBuilder.Length = 0;
			TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[0],
				TextData.StatTypeText[(int)(m_pTableData.statTypeList[i])],
				stat);
			
			stat = TextData.commonStringBuilder.ToString();
			
			m_optionData[i].text = TextData.UI_Orange(stat);
			m_GaugeBar[i].gameObject.SetActive(m_OptionNumList[i] > 0);
			// Gauge fill is current over max, e.g. 30 of 60 gives 0.5; the gauge is hidden when
			// the value is zero or below.
			m_GaugeBar[i].Value = (float)m_OptionNumList[i] / (float)m_pTableData.optionMaxList[i];
			
			TextData.commonStringBuilder.Length = 0;
			TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[0],
				TextData.GlovalText[3],
				m_pTableData.optionMaxList[i]);			
			m_optionMax[i].text = TextData.commonStringBuilder.ToString();
		}
		
		// bMaxNum is true only when every stat has reached its max; it covers the row with the
		// lock mask and selects the LockPopup message.
		bMaxNum = true;
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			if(m_OptionNumList[i] < m_pTableData.optionMaxList[i])
			{
				bMaxNum = false;
			}
		}
		
		if(bMaxNum)
		{
			m_lockMaskObj.gameObject.SetActive(true);
		}
	}
	
	void Polishing()
	{
		
		// When get_PolishingTk(1) is zero, auto mode ends the run and manual mode shows a popup;
		// no request is sent.
		if(UserMain.instance.get_PolishingTk(1) == 0)
		{
			if(m_bAutoOn)
			{
				End_Auto();
			}
			else
			{
				PopUpManager.instance.addTimePopDialog(TextData.PopUpText[99]);
			}
			
			return;
		}
		
		// Fixed mode needs FIX_POLISHING_PRICE GoBell; End_Auto returns at once when auto is off,
		// so a manual press just stops here.
		if(m_bFixPolishing)
		{
			if(!UserMain.instance.checkPlayerPoint(
			                                       MoneyType.GoBell,
				DefineClass.FIX_POLISHING_PRICE))
			{
				End_Auto();
				return;
			}
		}

		NetManager.instance.send_UnitPolsRand(m_pUnitData.unitTableID,
			m_nEvolNum,
			1,
			1,
			m_bFixPolishing,
			PolishingReceive);
	}
	
	/// <summary>
	/// Auto flags are cleared before check_LastAuto, so the ApplyPolishingReceive triggered by its
	/// commit sees auto off and does not start another roll.
	/// </summary>
	void End_Auto()
	{
		if(!m_bAutoOn) return;
		
		Destroy(m_AutoPolishingUI.gameObject);
		
		m_bAutoOn = false;
		
		m_bPause = false;
		
		m_fAutoWaitCount = 0;
		
		m_AutoPolishingUI = null;
		
		m_bWait = false;
		
		check_LastAuto();
		
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, 
		                                   		new PopupData(
		                                   			TextData.FormatText(
													TextData.PolishingUIText[4], 
														m_nAutoPolishingCount))
		                                  );
	}
	
	/// <summary>
	/// Commits the last pending roll of an auto run when it is for this unit, is nonzero and passes
	/// check_Good; m_bNoResultPopup suppresses the commit popup because End_Auto shows its own
	/// summary.
	/// </summary>
	void check_LastAuto()
	{
		bool havePolishingHistory = false;
		if(UserMain.instance.getUnitPolHis().MonIdx == m_pUnitData.unitTableID)
		{
			int[] curPolishingHistory = UserMain.instance.getUnitPolHis().UnitPolHisDic[m_nEvolNum];
			
			
			for(int i=0; i<curPolishingHistory.Length; i++)
				if(curPolishingHistory[i] != 0)
				{
					havePolishingHistory = true;
				}
		}
		
		if(havePolishingHistory && check_Good())
		{
			m_bNoResultPopup = true;
			ApplyPolishing();
		}
	}
	
	bool m_bWait = false;
	bool m_bPause = false;
	float m_fAutoWaitCount = 0f;
	/// <summary>
	/// The timer advances only while waiting and not paused, so an open cancel dialog freezes the
	/// loop; after the wait a good roll is committed, otherwise another roll is sent.
	/// </summary>
	void Update()
	{
		if(m_bAutoOn && m_bWait && !m_bPause)
		{
			m_fAutoWaitCount += Time.deltaTime;
			
			if(m_fAutoWaitCount > m_fAutoWaitTime)
			{
				m_bWait = false;
				
				if(check_Good())
				{
					ApplyPolishing();
				}
				else
				{
					Polishing();
				}
			}
		}
	}
	
	void PolishingReceive(Dictionary<string, object> _data)
	{
		// The result must be stored before UnitPolHisDic is read further down, since the displayed
		// deltas come from it.
		UserMain.instance.setUnitPolRandResult(_data);

		if(_data.ContainsKey(JsonKey.GoBell))
		{
			long lGoBell = JsonDecode.toLong(JsonKey.GoBell, _data);
			UserMain.instance.updateSeverPoint(MoneyType.GoBell, lGoBell);
		}
		
		// The reply's item index and count update the EtcIt balance.
		int lEtcItIdx 		= JsonDecode.toInt(JsonKey.EtcItIdx, _data);
		int lEtcItCnt 		= JsonDecode.toInt(JsonKey.EtcItCnt, _data);
		UserMain.instance.updateSeverPoint(MoneyType.EtcIt, lEtcItIdx, lEtcItCnt);

		m_RefreshDel();
		int[] curPolishingHistory = UserMain.instance.getUnitPolHis().UnitPolHisDic[m_nEvolNum];
		
		string stat;
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			TextData.commonStringBuilder.Length = 0;
			
			if(curPolishingHistory[i] >= 0)
			{				
				TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[4],
					curPolishingHistory[i]);
				stat = TextData.commonStringBuilder.ToString();
			}
			else
			{
				stat = curPolishingHistory[i].ToString();
			}
			
			TextData.commonStringBuilder.Length = 0;
			TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[22],
				stat);
			
			stat = TextData.commonStringBuilder.ToString();
			
			if(curPolishingHistory[i] > 0)
			{
				stat = TextData.UI_Green(stat);
			}
			
			if(curPolishingHistory[i] < 0)
			{
				stat = TextData.UI_Red(stat);
			}
			
			m_resultPolishingNum[i].gameObject.SetActive(true);
			
			m_resultPolishingNum[i].text = stat;
		}

		
		m_applyBtn.gameObject.SetActive(true);
		
		SoundManager.instance.playFxSound(SoundIndex.skillGaugeEffectSound);
		
		// In auto mode the count and overlay are updated, and set_WaitAuto hands control back to
		// Update for the next decision.
		if(m_bAutoOn)
		{
			m_nAutoPolishingCount++;
			
			m_AutoPolishingUI.set_Count(m_nAutoPolishingCount, m_nStartPolishingNum);
			
			set_WaitAuto();
		}
	}
	
	void set_WaitAuto()
	{
		m_bWait = true;
		
		m_fAutoWaitCount = 0;
	}
	
	void ApplyPolishing()
	{
		NetManager.instance.send_UnitPolsCommit(m_pUnitData.unitTableID, m_nEvolNum, ApplyPolishingReceive);
	}
	
	void ApplyPolishingReceive(Dictionary<string, object> _data)
	{
		List<object> lList = JsonDecode.toList(JsonKey.MonPol, _data);
		
		m_pUnitData.updateUnitPolishingData(lList);
		
		m_pUnitData.reset_UnitData();
		
		// Redrawing also refreshes m_OptionNumList, which check_MaxPolishing uses below.
		set_UnitPolishingNumText();
		
		UserMain.instance.setUnitPolRandResult(_data);
		
		// The popup appears only for manual commits; m_bNoResultPopup is one-shot and is cleared
		// on every reply.
		if(!m_bAutoOn && !m_bNoResultPopup)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[102]);
		}
		m_bNoResultPopup = false;
		
		applyBtnOff();

		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
		
		UIManager.instance.refreshMenuControl();
		
		if(m_bAutoOn)
		{
			EffectManager.instance.showTocuchEffect(m_applyBtn.transform.position);

			// Auto continues with a fresh roll unless some stat has reached its max.
			if(check_MaxPolishing())
			{
				End_Auto();
			}
			else
			{
				Polishing();
			}	
		}
	}
	
	void AutoPolishing()
	{
		if(check_MaxPolishing())
		{
			PopUpManager.instance.addTimePopDialog(TextData.PolishingUIText[5]);
			return;
		}
		
		if(UserMain.instance.get_PolishingTk(1) == 0)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[99]);
			return;
		}
		
		PopupData popData = new PopupData(PopupType.Choise,
		                                  string.Empty,
				                   		TextData.PolishingUIText[2],
		                         			AutoPolishingPopResult);
		
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop, popData);
	}
	
	/// <summary>
	/// On Yes the overlay is created only if none exists; a pending nonzero roll for this unit
	/// starts the wait timer so Update judges it first, otherwise a roll is sent right away.
	/// </summary>
	void AutoPolishingPopResult(PopResult res, object param)
	{
		if(res == PopResult.Yes)
		{
			m_bAutoOn = true;
			
			m_nAutoPolishingCount = 0;
			
			if(m_AutoPolishingUI == null)
			{
				m_nStartPolishingNum = UserMain.instance.get_PolishingTk(1);
				
				GameObject uiObj = Instantiate(
													Resources.Load("UI_RH/AutoPolishingUI")
											  )
											as GameObject;
				
				m_AutoPolishingUI = uiObj.GetComponent<AutoPolishingUI>();
				
				m_AutoPolishingUI.init(m_nAutoPolishingCount, m_nStartPolishingNum,
					AutoCancelBtnUI);
			}
			
			if(UserMain.instance.getUnitPolHis().MonIdx != m_pUnitData.unitTableID)
			{
				Polishing();
			}
			else
			{				
				int[] curPolishingHistory = UserMain.instance.getUnitPolHis().UnitPolHisDic[m_nEvolNum];
				
				
				bool havePolishingHistory = false;
				for(int i=0; i<curPolishingHistory.Length; i++)
					if(curPolishingHistory[i] != 0)
					{
						havePolishingHistory = true;
						break;
					}
				
				if(havePolishingHistory)
				{
					set_WaitAuto();
				}
				else
				{
					Polishing();
				}
			}
		}
	}

	bool m_bNoResultPopup = false;
	
	/// <summary>
	/// m_bPause stops Update's timer and blocks a second dialog; AutoEndResult either ends auto or
	/// unpauses.
	/// </summary>
	void AutoCancelBtnUI()
	{
		if(m_bPause) return;
		
		m_bPause = true;
		
		PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,
		                                new PopupData(
		                            	PopupType.Choise,
		                            	string.Empty,
		                            	TextData.PolishingUIText[3],
		                            	AutoEndResult
	                            		)
		                               );
	}
	
	void AutoEndResult(PopResult _res, object _o)
	{
		if(_res == PopResult.Yes)
		{
			End_Auto();
		}
		else
		{
			m_bPause = false;
		}
	}
	
	/// <summary>
	/// True when any single stat has reached its max, unlike bMaxNum, which needs all stats at max.
	/// </summary>
	bool check_MaxPolishing()
	{
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			if(m_OptionNumList[i] >= m_pTableData.optionMaxList[i])	return true;
		}

		return false;
	}
	
	/// <summary>
	/// Sums each delta as a fraction of its stat max; a positive total counts as good. E.g. +6 of
	/// 60 and -2 of 40 give 0.1 - 0.05 = 0.05, so it commits.
	/// </summary>
	bool check_Good()
	{
		int[] curPolishingHistory = UserMain.instance.getUnitPolHis().UnitPolHisDic[m_nEvolNum];
		float fValue = 0f;
		
		for(int i=0; i<DefineClass.UnitPolishingStatNum; i++)
		{
			fValue += (float)curPolishingHistory[i] / 
						(float)m_pTableData.optionMaxList[i];
		}
		
		if(fValue > 0f)
		{
			return true;
		}

		return false;
	}

	bool bMaxNum = false;
	
	bool m_bFixPolishing = false;
	
	/// <summary>
	/// Shows one message when all stats are maxed, otherwise one formatted with the step number.
	/// </summary>
	void LockPopup()
	{
		if(bMaxNum)
		{
			PopUpManager.instance.addTimePopDialog(TextData.PopUpText[100]);
		}
		else
		{
			PopUpManager.instance.addTimePopDialog(
					TextData.FormatText(TextData.PopUpText[101], m_nEvolNum)
			);
		}
	}
	
	public void applyBtnOff()
	{
		m_applyBtn.gameObject.SetActive(false);
		
		for(int i=0; i<m_resultPolishingNum.Length; i++)
		{
			m_resultPolishingNum[i].gameObject.SetActive(false);
		}
	}
}
