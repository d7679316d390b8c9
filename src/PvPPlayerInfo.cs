/*
 * Shows one side's player in a PvP battle: nickname, user icon and a team HP gauge summed over the
 * player-owned units of the hero or monster list. Each setup method sets the max HP and starting
 * gauge, then loads the icon. update_Hp recomputes the target fill, and Update eases the bar
 * toward it. The three-battle setup tracks a single main tower instead and fills waiting-unit
 * slots that Update counts down.
 */
using UnityEngine;
using System.Collections.Generic;

public class PvPPlayerInfo : MonoBehaviour
{
	public tk2dSprite[] m_RankBattle15Result;
	public Transform  m_UserIconTrans;
	
	private string m_sAssetTexName;
	public TextReSize m_userName;
	public tk2dUIProgressBar m_hpGauge;
	
	private float m_nMaxHp;
	private float m_nNowHp;
	private float m_nGauge; 
	private float m_nUpdateTime;
	
	private User_IconObj m_pUserIcon;
	private PlyerInfoType m_type;
	public PvpWaitUnitControl[] m_pWaitUnitList;
	private TeamType m_teamType;
	private int m_teamUnitCnt;
	private int m_nNowUnitCnt;
	private int m_nRuntime;
	private List<ComponentController> m_teamList = new List<ComponentController>();
	
	public void setPlayer(string _nick, TeamType _team, int _repMonIdx, int _nFrmIdx)
	{
		m_userName.text = _nick;
		m_teamList = (_team == TeamType.Hero)? UnitManager.instance.heroUnitList : UnitManager.instance.monUnitList;
		m_nMaxHp = 0f;
		m_nNowHp = 0f;
		for(int i = 0; i < m_teamList.Count; i++)
		{
			if(m_teamList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				m_nMaxHp += m_teamList[i].get_UnitData(StatType.MaxHp);
				m_nNowHp += m_teamList[i].get_UnitData(StatType.Hp);
			}
		}
		// For example, units at 300/500 and 200/500 give 500/1000, a gauge of 0.5.
		m_hpGauge.Value = m_nNowHp/m_nMaxHp;
		m_nGauge = m_nNowHp/m_nMaxHp;
		
		Load_Asset(_repMonIdx, _nFrmIdx);
	}

	public void set_RankBattle15RoundResult(RankBattle15Round _round, bool bWin)
	{
		// Shows the win or loss image in that round's slot, then scales it up from zero with a
		// spring.
		m_RankBattle15Result[(int)_round].gameObject.SetActive(true);
		m_RankBattle15Result[(int)_round].SetSprite(TextData.FormatText(TextData.ImageText, (bWin) ? 244 : 245));
		
		m_RankBattle15Result[(int)_round].transform.localScale = Vector3.zero;
		TransAni.Scale(m_RankBattle15Result[(int)_round].gameObject).@set(Vector3.one, 0.5f, new EasingFunction(TransType.spring));
	}
	
	public void setPlayer(RankBattle15_UserData _pData, TeamType _team)
	{
		m_userName.text = _pData.nickName;
		m_teamList = (_team == TeamType.Hero)? UnitManager.instance.heroUnitList : UnitManager.instance.monUnitList;
		m_nMaxHp = 0f;
		for(int i = 0; i < m_teamList.Count; i++)
		{
			if(m_teamList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				m_nMaxHp += m_teamList[i].get_UnitData(StatType.MaxHp);
			}
		}
		// These overloads assume full HP at the start, so the gauge is set to 1 without reading
		// current HP.
		m_nNowHp = m_nMaxHp;
		m_hpGauge.Value = 1f;
		m_nGauge = 1f;
		
		Load_Asset(_pData.repMonIdx, _pData.frmIdx);
	}
	
	public void setPlayer(RankUserData _pData, TeamType _team)
	{
		m_userName.text = _pData.NkNm;
		m_teamList = (_team == TeamType.Hero)? UnitManager.instance.heroUnitList : UnitManager.instance.monUnitList;
		m_nMaxHp = 0f;
		for(int i = 0; i < m_teamList.Count; i++)
		{
			if(m_teamList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				m_nMaxHp += m_teamList[i].get_UnitData(StatType.MaxHp);
			}
		}
		m_nNowHp = m_nMaxHp;
		m_hpGauge.Value = 1f;
		m_nGauge = 1f;
		
		Load_Asset(_pData.RepMonIdx, _pData.FrmIdx);
	}
	
	public void setThreeBattlePlayer(RankUserData _pData, TeamType _team)
	{
		m_userName.text = _pData.NkNm;
		m_teamList = new List<ComponentController>();
		m_nMaxHp = 0f;
		// update_Hp only looks at this one-item list, so only the main tower's HP counts.
		ComponentController tCon = (_team == TeamType.Hero)? ThreeBattleManager.instance.myMainTower : ThreeBattleManager.instance.enemyMainTower;
		m_teamList.Add(tCon);
		m_nMaxHp = tCon.get_UnitData(StatType.MaxHp);
		
		m_nNowHp = m_nMaxHp;
		m_hpGauge.Value = 1f;
		m_nGauge = 1f;
		
		Load_Asset(_pData.RepMonIdx, _pData.FrmIdx);
		
		m_teamType = _team;
		m_nNowUnitCnt = 1;
		if(m_teamType == TeamType.Hero)
		{
			m_teamUnitCnt = GameData.battlePartyList.Count;
			int time = DefineClass.NEXT_ThreeBattleUnitTime;
			// Index 0 is skipped to match m_nNowUnitCnt starting at 1. Each later slot waits one
			// more step, so with a step of 10 the slots get 10 and 20.
			for(int i = 0; i < m_teamUnitCnt - 1; i++)
			{
				m_pWaitUnitList[i].setUnit(UserMain.instance.get_UnitData(GameData.battlePartyList[i + 1]), time);
				time += DefineClass.NEXT_ThreeBattleUnitTime;
			}
		}
		else
		{
			m_teamUnitCnt = _pData.unitList.Count;
			int time = DefineClass.NEXT_ThreeBattleUnitTime;
			for(int i = 0; i < m_teamUnitCnt - 1; i++)
			{
				m_pWaitUnitList[i].setUnit(_pData.unitList[i + 1], time);
				time += DefineClass.NEXT_ThreeBattleUnitTime;
			}
		}
	}
	
	public void update_Hp()
	{
		m_nNowHp = 0f;
		for(int i = 0; i < m_teamList.Count; i++)
		{
			if(m_teamList[i].unitOwnerType == UNIT_OWNER.Player)
			{
				m_nNowHp += m_teamList[i].get_UnitData(StatType.Hp);
			}
		}
		// Only the target fill changes here; setting the timer to 1 lets Update ease the bar
		// toward it.
		m_nGauge = m_nNowHp/m_nMaxHp;
		m_nUpdateTime = 1f;
	}
	
	void Update()
	{
		if(m_nUpdateTime >= 0f)
		{
			// The timer runs down at twice real time, so the lerp factor climbs from 0 to 1 in
			// about half a second; Lerp clamps factors past 1 onto the target.
			m_nUpdateTime -= Time.deltaTime*2f;
			
			m_hpGauge.Value = Mathf.Lerp(m_hpGauge.Value, m_nGauge, 1f-m_nUpdateTime);
		}
			
		// Runs until the units in play reach the team size. Slot 0 counts down once one step or
		// less of the round remains, and slot 1 once two steps remain. The equality checks rely on
		// the truncated runtime hitting those exact seconds.
		if(m_nNowUnitCnt < m_teamUnitCnt)
		{
			m_nRuntime = (int)(DefineClass.MAX_ThreeBattleTime - BattleManager.instance.roundPlayTime);
			if(m_nRuntime <= DefineClass.NEXT_ThreeBattleUnitTime)
			{
				m_pWaitUnitList[0].setTime(m_nRuntime);
				if(m_nRuntime == DefineClass.NEXT_ThreeBattleUnitTime && m_nNowUnitCnt == 1)
				{
					m_pWaitUnitList[0].gameObject.SetActive(false);
					TransAni.position(m_pWaitUnitList[1].gameObject).@set(m_pWaitUnitList[0].transform.localPosition, 0.5f);
					m_nNowUnitCnt++;
				}
			}
			if(m_nRuntime <= DefineClass.NEXT_ThreeBattleUnitTime*2)
			{
				m_pWaitUnitList[1].setTime(m_nRuntime);
				if(m_nRuntime == DefineClass.NEXT_ThreeBattleUnitTime*2)
				{
					m_pWaitUnitList[1].gameObject.SetActive(false);
					m_nNowUnitCnt++;
				}
			}
		}
	}
	
	private void Load_Asset(int nMonIdx, int nFrmIdx)
	{
		// The icon object is created once and reused, and later loads release the previous asset
		// before setting the new one.
		if(m_pUserIcon == null)
		{
			m_pUserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTrans, Vector3.zero);
		}
		else
		{
			m_pUserIcon.Release_Asset();
		}
		m_pUserIcon.set_UserIcon(nMonIdx, nFrmIdx);
	}
	
	public void Release()
	{
		if(m_pUserIcon != null) 
		{
			m_pUserIcon.Release_Asset();
		}
		// Dropping the reference makes the next Load_Asset create a new icon object.
		m_pUserIcon = null;
	}
}
