/*
 * Base battle HUD that the mode HUDs derive from. It links itself to UIManager's game UI control
 * in Awake, hooks its buttons in Start, and is then driven by calls from battle code. Hero data
 * goes to HeroInfoObjUI and versus data to the two PvPPlayerInfo panels. The auto and speed
 * buttons flip BattleManager's settings and copy them into GameData. Waiting monster icons are
 * kept in a list for their layout and in a dictionary for lookup, both keyed by WaveMonData.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Battle HUD (GameUIControl drives it): hero icons, HP and cooldowns through HeroInfoObjUI,
/// gold and box counters, wave percent, waiting monsters, round text, and the auto, speed and
/// pause buttons. Mode HUDs (guild battle, RB15, real raid, world boss) derive from it.
/// </summary>
public class InGameUI : UIBase
{
	public HeroInfoObjUI m_HeroInfoObjUI;

	public tk2dUIItem m_AutoBtn;
	public tk2dUIItem m_SpeedBtn;
	public tk2dUIItem m_PauseBtn;
	public GameObject m_AutoOnImg;
	public tk2dTextMesh m_SpeedText;

	public tk2dTextMesh m_GoldText;
	public tk2dTextMesh m_BoxText;
	public Transform m_GoldIconTr;
	public Transform m_BoxIconTr;

	public tk2dTextMesh m_WavePerText;
	public tk2dTextMesh m_RoundText;
	public GameObject m_NextBtnObj;
	public GameObject m_TimeTowerDebuffObj;
	public Transform m_EnterMonIconTr;
	// The versus panels of the PvP HUDs: the player's side, then the rival's.
	public PvPPlayerInfo[] m_PlayerInfoArr;

	protected float m_fResetIconPosTime = 0.3f;

	/// <summary>
	/// The list gives each new waiting icon its place in the row. The dictionary finds an icon to
	/// destroy and keeps the same WaveMonData from getting two icons.
	/// </summary>
	List<WaveMonData> m_EnterMonList = new List<WaveMonData>();
	Dictionary<WaveMonData, GameObject> m_EnterMonIcon = new Dictionary<WaveMonData, GameObject>();

	void Awake()
	{
		// The link is made in Awake, before any Start, so the control can call this HUD at once.
		// When the control doesn't exist yet, nothing is linked.
		if (UIManager.instance.m_pGameUI != null)
			UIManager.instance.m_pGameUI.set_InGameUI(this);
	}

	void Start()
	{
		if (m_AutoBtn != null) m_AutoBtn.OnClick += Touch_Auto;
		if (m_SpeedBtn != null) m_SpeedBtn.OnClick += Touch_Speed;
		if (m_PauseBtn != null) m_PauseBtn.OnClick += Touch_Pause;
		// Running refresh_Buttons once here makes the auto image and speed text match
		// BattleManager before any touch.
		refresh_Buttons();
	}

	public virtual void Update()
	{
	}

	#region buttons
	void Touch_Auto()
	{
		BattleManager.instance.bAuto = !BattleManager.instance.bAuto;
		// GameData.bBattleAuto mirrors the flipped value.
		GameData.bBattleAuto = BattleManager.instance.bAuto;
		refresh_Buttons();
	}

	void Touch_Speed()
	{
		// The speed cycles 1, 2, 3 and back to 1, since 3 % 3 + 1 = 1 and 1 % 3 + 1 = 2. A value
		// of 3 selects SpeedUp3, 2 selects SpeedUp2, and anything else selects Normal time.
		int _speed = BattleManager.instance.nSpeedUp % 3 + 1;
		BattleManager.instance.nSpeedUp = _speed;
		GameData.nSpeedUp = _speed;
		TimeManager.instance.set_TimeState(_speed == 3 ? TimeState.SpeedUp3 : _speed == 2 ? TimeState.SpeedUp2 : TimeState.Normal);
		refresh_Buttons();
	}

	void Touch_Pause()
	{
		BattleManager.instance.pauseGamePop();
	}

	void refresh_Buttons()
	{
		if (m_AutoOnImg != null)
			m_AutoOnImg.SetActive(BattleManager.instance.bAuto);
		if (m_SpeedText != null)
			m_SpeedText.text = "x" + BattleManager.instance.nSpeedUp;
	}
	#endregion

	#region heroes
	public virtual void init_InGameUI()
	{
		m_EnterMonList.Clear();
		set_HeroUnitIcon(UnitManager.instance.heroUnitList);
		set_MonUnitIcon(UnitManager.instance.monUnitList);
		// Both counters start at 0. MoneyType.None is routed to the box counter, like every type
		// except Gold.
		set_ItemText(MoneyType.Gold, 0);
		set_ItemText(MoneyType.None, 0);
		set_ActiveNextBtn(false);
		refresh_Buttons();
		set_PlayerInfo();
	}

	/// <summary>Each side's versus panel, set with the mode's player data as the battle (or a RB15 round) starts.</summary>
	void set_PlayerInfo()
	{
		// Both panels are needed. Index 0 is always the player and index 1 the rival, and other UI
		// types leave the panels untouched.
		if (m_PlayerInfoArr == null || m_PlayerInfoArr.Length < 2)
			return;
		switch (uiInfoType)
		{
		case UI_InfoType.InGamePvpUI:
			m_PlayerInfoArr[0].setPlayer(RankBattleManager.instance.myRankData, TeamType.Hero);
			m_PlayerInfoArr[1].setPlayer(RankBattleManager.instance.battleEnemyUser, TeamType.Monster);
			break;
		case UI_InfoType.InGameRankBattle15UI:
			m_PlayerInfoArr[0].setPlayer(RankBattle15Manager.instance.myRankData, TeamType.Hero);
			m_PlayerInfoArr[1].setPlayer(RankBattle15Manager.instance.battleEnemyUser, TeamType.Monster);
			break;
		case UI_InfoType.InGameThreeBattleUI:
			m_PlayerInfoArr[0].setThreeBattlePlayer(ThreeBattleManager.instance.myRankData, TeamType.Hero);
			m_PlayerInfoArr[1].setThreeBattlePlayer(ThreeBattleManager.instance.battleEnemyUser, TeamType.Monster);
			break;
		}
	}

	public virtual void set_HeroUnitIcon(List<ComponentController> _conList)
	{
		if (m_HeroInfoObjUI != null)
			m_HeroInfoObjUI.set_HeroIcon(_conList, true);
	}

	public virtual void set_MonUnitIcon(List<ComponentController> _monConList)
	{
	}

	public void addIngameUnit(int _index, ComponentController _pCon)
	{
		if (m_HeroInfoObjUI != null)
			m_HeroInfoObjUI.add_HeroIcon(_pCon, true);
	}

	public virtual void reset_CtBossGameUI()
	{
		set_ActiveNextBtn(false);
	}

	public virtual void reset_RankBattle15()
	{
		if (m_HeroInfoObjUI != null)
		{
			// For RB15, the hero icons are removed before HeroInfoObjUI resets for the next round.
			m_HeroInfoObjUI.remove_HeroIcon();
			m_HeroInfoObjUI.reset_RankBattle15();
		}
	}

	public virtual void update_Hp(float _hp, ComponentController _con)
	{
		// Only Hero-team units update the hero icons. Every unit refreshes a versus panel: 0 for
		// heroes and 1 for any other team.
		if (m_HeroInfoObjUI != null && _con != null && _con.get_TeamType() == TeamType.Hero)
			m_HeroInfoObjUI.update_Hp(_hp, _con);
		if (m_PlayerInfoArr != null && m_PlayerInfoArr.Length > 1 && _con != null)
			m_PlayerInfoArr[_con.get_TeamType() == TeamType.Hero ? 0 : 1].update_Hp();
	}

	public virtual void set_SkillCondiFailActive(bool _bActive, ComponentController _con)
	{
		if (m_HeroInfoObjUI != null && _con != null && _con.get_TeamType() == TeamType.Hero)
			m_HeroInfoObjUI.set_SkillCondiFailActive(_bActive, _con);
	}

	public void set_selectHero(bool bHero, ComponentController _con)
	{
		if (m_HeroInfoObjUI != null && bHero)
			m_HeroInfoObjUI.set_selectHero(_con);
	}

	public Vector3 get_UnitIconPos(ComponentController _pCon)
	{
		// Returns Vector3.zero when the HUD has no hero info object.
		return m_HeroInfoObjUI != null ? m_HeroInfoObjUI.get_UnitIconPos(_pCon) : Vector3.zero;
	}

	public void skillCoolTimeEvent(ComponentController _pCon)
	{
		if (m_HeroInfoObjUI != null)
			m_HeroInfoObjUI.skillCoolTimeEvent(_pCon);
	}

	public void set_DamageRank(int _raidIndex, int _rank, int _damagePer)
	{
		if (m_HeroInfoObjUI != null)
			m_HeroInfoObjUI.set_DamageRank(_raidIndex, _rank, _damagePer);
	}

	public virtual void set_GuildBattleUnitDie(ComponentController _dieCon, ComponentController _changeCon, bool _bHero)
	{
	}

	public virtual void set_GuildBattleKillInfo(ComponentController _killUnit, ComponentController _attackUnit)
	{
	}

	public virtual void set_GuildBattleAtkUp(int _addPer)
	{
	}

	// The fight goes on: the device back doesn't close the HUD (its pause button pauses).
	public override bool Check_BackKeyEvent()
	{
		return false;
	}

	public override void backPopUp()
	{
		base.backPopUp();
		// The hero icons are removed after the base close runs.
		if (m_HeroInfoObjUI != null)
			m_HeroInfoObjUI.remove_HeroIcon();
	}
	#endregion

	#region round / wave
	public void set_RoundStart()
	{
		if (m_RoundText != null)
			m_RoundText.text = ((int)BattleManager.instance.battleRound).ToString();
	}

	public void set_WavePerText(int _per)
	{
		if (m_WavePerText != null)
			m_WavePerText.text = _per + "%";
	}

	public void remove_RoundMon(BattleRound _round)
	{
		init_EnterMonIcon();
	}

	public void set_RoundResult(RankBattle15Round _round, bool _bUserWin)
	{
		if (m_RoundText != null)
			m_RoundText.text = ((int)_round + 1) + (_bUserWin ? " WIN" : " LOSE");
		if (m_PlayerInfoArr != null && m_PlayerInfoArr.Length > 1)
		{
			m_PlayerInfoArr[0].set_RankBattle15RoundResult(_round, _bUserWin);
			// The rival panel gets the opposite result, so exactly one side shows the win.
			m_PlayerInfoArr[1].set_RankBattle15RoundResult(_round, !_bUserWin);
		}
	}

	public void set_ActiveNextBtn(bool _bActive)
	{
		if (m_NextBtnObj != null)
			m_NextBtnObj.SetActive(_bActive);
	}

	/// <summary>Called at each round's start; the debuff shows while the time tower's buff is on.</summary>
	public void set_TimeTowerDebuff()
	{
		if (m_TimeTowerDebuffObj != null)
			m_TimeTowerDebuffObj.SetActive(UnitManager.instance.m_bTimeTowerBuff);
	}

	/// <summary>Icons of the monsters still waiting to enter this round.</summary>
	public void init_EnterMonIcon()
	{
		// Destroys every waiting icon and empties both collections, so the next set_EnterMonIcon
		// starts again at offset 0.
		foreach (GameObject _obj in m_EnterMonIcon.Values)
			if (_obj != null) Destroy(_obj);
		m_EnterMonIcon.Clear();
		m_EnterMonList.Clear();
	}

	public void set_EnterMonIcon(WaveMonData _data)
	{
		if (_data == null || m_EnterMonIcon.ContainsKey(_data))
			return;
		m_EnterMonList.Add(_data);
		// Each new icon goes 40 units left of the one before: the first sits at x 0 and the third
		// at x -80. It is parented to m_EnterMonIconTr, or to the HUD itself when that is missing.
		Unit_IconObj _icon = UIManager.instance.MakeUnitIconObj(m_EnterMonIconTr != null ? m_EnterMonIconTr : transform, new Vector3(-(m_EnterMonList.Count - 1) * 40f, 0f, 0f));
		if (_icon != null)
			m_EnterMonIcon[_data] = _icon.gameObject;
	}

	public void remove_EnterMonIcon(WaveMonData _data)
	{
		GameObject _obj;
		if (_data != null && m_EnterMonIcon.TryGetValue(_data, out _obj))
		{
			if (_obj != null) Destroy(_obj);
			m_EnterMonIcon.Remove(_data);
		}
		// The list entry is removed even when no icon was stored, and the remaining icons keep
		// their positions.
		m_EnterMonList.Remove(_data);
	}
	#endregion

	#region items
	Transform itemIconTr(MoneyType _type)
	{
		// Gold uses the gold icon. Every other type, None included, uses the box icon.
		return _type == MoneyType.Gold ? m_GoldIconTr : m_BoxIconTr;
	}

	public Vector3 get_ItemIconPos(MoneyType _type)
	{
		Transform _tr = itemIconTr(_type);
		// Without the icon transform, the HUD's own position is returned, so flying items still
		// get a target.
		return _tr != null ? _tr.position : transform.position;
	}

	public void set_ItemText(MoneyType _type, int _count)
	{
		tk2dTextMesh _text = _type == MoneyType.Gold ? m_GoldText : m_BoxText;
		if (_text != null)
			_text.text = _count.ToString();
	}

	public void set_IconAni(MoneyType _type)
	{
		Transform _tr = itemIconTr(_type);
		if (_tr != null)
			PunchScale.Do(_tr.gameObject, Vector3.one * 0.3f, 0.3f, 0f);
	}
	#endregion
}
