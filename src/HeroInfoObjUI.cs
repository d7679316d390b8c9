/*
 * Builds and drives two rows of icons for the hero controllers: a bottom row of skill icons
 * (InGameBotUnitIconObj) and a side row of HP icons (InGameLeftUnitIconObj). set_HeroIcon first
 * orders the controllers, then creates both icons for each of them. Later battle events such as
 * HP, cooldown, selection and skill failures are routed to whichever icon holds the matching
 * controller. update_Hp pairs the two icon lists by index, so the bottom list gets a null
 * placeholder wherever no bottom icon is created. remove_HeroIcon releases and destroys every icon
 * and then sets the controller and side lists to null.
 */
using UnityEngine;
using System.Collections.Generic;

public class HeroInfoObjUI : MonoBehaviour
{
	private List<ComponentController> m_HeroConList = new List<ComponentController>();
	public List<ComponentController> heroConList { get { return m_HeroConList; } }
	private List<InGameBotUnitIconObj> m_HeroIconObjList = new List<InGameBotUnitIconObj>();
	public List<InGameBotUnitIconObj> heroIconObjList { get { return m_HeroIconObjList; } }
	private List<InGameLeftUnitIconObj> m_LeftHeroIconObjList = new List<InGameLeftUnitIconObj>();
	public List<InGameLeftUnitIconObj> leftHeroIconObjList{ get { return m_LeftHeroIconObjList; } }
	
	public Transform[] m_HeroIconObjTr;
	public Transform m_lefrHeroIconTr;

	#region 스킬 설명 info
	public tk2dSlicedSprite m_SkillInfoBack;
	public TextMesh m_SkillInfoName;
	public TextLabel m_SkillInfoSub;
	private Vector3 unitIconPos;
	private Vector3 leftUnitIconPos;
	public Vector3 testPos = new Vector3(40f, 160f, -150f);
	private float m_InfoWid = 400F;
	#endregion

	/// <summary>
	/// Updates only the first side icon whose controller has a netUnitKey equal to _raidIndex. The
	/// cast needs that icon to be a raid icon, which exists only when set_HeroIcon ran in
	/// InitRealRaidBattle.
	/// </summary>
	public void set_DamageRank(int _raidIndex, int _rank, int _damagePer)
	{
		for (int i = 0; i < m_LeftHeroIconObjList.Count; ++i)
		{
			if (m_LeftHeroIconObjList[i] != null && m_LeftHeroIconObjList[i].con != null && m_LeftHeroIconObjList[i].con.netUnitKey == _raidIndex)
			{
				((InGameRealRaidRightUnitIcon)m_LeftHeroIconObjList[i]).set_DamageRank(_damagePer, _rank);
				break;
			}
		}
	}

	/// <summary>
	/// Appends to m_HeroConList without clearing it. In a real raid every unit is kept, with my
	/// unit moved to the front; in other states tower units are left out.
	/// </summary>
	public void set_HeroIcon(List<ComponentController> _heroConList, bool _isInputOn)
	{
		// 레이드 에서 나의 컨트롤러 가 가장 상단으로 와야됨
		if (BattleManager.instance.battleState == BattleState.InitRealRaidBattle)
		{
			for (int i = 0; i < _heroConList.Count; ++i)
			{
				if (_heroConList[i].netUnitKey == RaidManager.instance.MyUnitIndex)
				{
					m_HeroConList.Add(_heroConList[i]);
					break;
				}
			}
			for (int i = 0; i < _heroConList.Count; ++i)
			{
				if (_heroConList[i].netUnitKey != RaidManager.instance.MyUnitIndex)
				{
					m_HeroConList.Add(_heroConList[i]);
				}
			}
		}
		else
		{
			for (int i = 0; i < _heroConList.Count; i++)
			{
				if (!_heroConList[i].isTowerUnit)
					m_HeroConList.Add(_heroConList[i]);
			}
		}

		// The tribe debuff applies only when input is on, the main state is neither Elba state,
		// and the selected stage's dungeon type passes the check. worldTable is read later only
		// when isTribeBuff is true.
		bool isTribeBuff = false;
		WorldTableData worldTable = null;
		if (_isInputOn && Main.instance.mainState != MainState.ElbaBattle && Main.instance.mainState != MainState.LoadElbaBattle)
		{
			if (GameData.SelectStage != null && BattleManager.check_TribeBuffDungeon(GameData.SelectStage.dungeonType))
			{
				worldTable = TableDataManager.instance.get_WorldTableData(GameData.SelectStage.worldIndex);
				if(worldTable.tribeType != TribeType.None)
					isTribeBuff = true;
			}
		}
		GameObject obj;

		var gameUnitIconobjTo = Resources.Load("UI_RH/InGameUI/InGameBotUnitIconObj");
		// In a real raid the side row uses the raid prefab, which set_DamageRank later casts to.
		var lefrUnitIconobj = Resources.Load(BattleManager.instance.battleState == BattleState.InitRealRaidBattle? "UI_RH/InGameUI/InGameRealRaidRightUnitIconObj" : "UI_RH/InGameUI/InGameLeftUnitIconObj");

		// The loop runs from the last controller down to the first, so both icon lists end up in
		// reverse controller order. Positions still use i, so screen order follows the controller
		// list.
		for (int i = m_HeroConList.Count - 1; i >= 0; i--)
		{
			// In a real raid only the controller whose RaidAIType is My gets a bottom icon.
			bool generateTheHeroIcon = true;
			if (BattleManager.instance.battleState == BattleState.InitRealRaidBattle)
				if(m_HeroConList[i].get_RaidAIType() != RaidAIType.My) {
					generateTheHeroIcon = false;
				}

			InGameBotUnitIconObj gameUnitIcon = null;
			if(generateTheHeroIcon){
				obj = GameObject.Instantiate(gameUnitIconobjTo) as GameObject;
				obj.name += i;
				obj.transform.parent = m_HeroIconObjTr[2];
				obj.transform.localScale = DefineClass.g0_8Vectro;
				obj.transform.localPosition = get_IconLocalPos(i);
				
				gameUnitIcon = obj.GetComponent<InGameBotUnitIconObj>();
				gameUnitIcon.set_InGameUnitIcon(m_HeroConList[i], showSkillInfo, _isInputOn);

				// Registers the skill button as a tutorial target; for example, i = 2 gives id
				// 9502.
				TutoManager.instance.BtnAdd(9500+i, gameUnitIcon.m_SkillBtn.gameObject);
			}
			// Null is added when no icon was made, so this list stays index-aligned with the side
			// list that update_Hp pairs it with.
			m_HeroIconObjList.Add (gameUnitIcon); //null
			// Side icons are skipped in the ColosseumOfBlood boss range, in the
			// InitTW_Attack..TW_Boss_wait range and in InitColosseumOfBloodBattle. In those states
			// the side list stays shorter than the bottom list.
			if(!(BattleManager.instance.battleState >= BattleState.ColosseumOfBloodBossIn && BattleManager.instance.battleState <= BattleState.ColosseumOfBloodBossPracticeEndDelay) &&
			   !(BattleManager.instance.battleState >= BattleState.InitTW_Attack && BattleManager.instance.battleState <= BattleState.TW_Boss_wait)
			   &&
				BattleManager.instance.battleState != BattleState.InitColosseumOfBloodBattle) {
				obj = GameObject.Instantiate(lefrUnitIconobj) as GameObject;
				obj.name += i;
				obj.transform.parent = m_lefrHeroIconTr;
				obj.transform.localScale = DefineClass.g0_8Vectro;
				obj.transform.localPosition = get_LeftIconLocalPos(i);

				InGameLeftUnitIconObj leftUnitIcon;
				if (BattleManager.instance.battleState == BattleState.InitRealRaidBattle) {
					leftUnitIcon = obj.GetComponent<InGameRealRaidRightUnitIcon>();
                    ((InGameRealRaidRightUnitIcon)leftUnitIcon).set_Init(RaidManager.instance.RoomUser[m_HeroConList[i].netUnitKey].NickName, i + 1);
				}
				else {
					leftUnitIcon = obj.GetComponent<InGameLeftUnitIconObj>();
				}
				leftUnitIcon.set_InGameUnitIcon(m_HeroConList[i], _isInputOn);
				if(isTribeBuff) {
					// The debuff is shown when the unit's tribe differs from the world's tribe.
					leftUnitIcon.showTribeDebuff(worldTable.tribeType != m_HeroConList[i].get_UnitTable().tribeType);
				}
				else {
					leftUnitIcon.showTribeDebuff(false);
				}
				
				m_LeftHeroIconObjList.Add (leftUnitIcon);
			}
		}
	}

	/// <summary>
	/// Appends a single controller and always creates both icons, using the default side prefab
	/// whatever the battle state. Its slot index Count - 1 places it after the existing icons. No
	/// tutorial button is registered and the object name is not suffixed.
	/// </summary>
	public void add_HeroIcon(ComponentController _heroCon, bool _isInputOn)
	{
		m_HeroConList.Add(_heroCon);

		var gameUnitIconobjTo = Resources.Load("UI_RH/InGameUI/InGameBotUnitIconObj");
		var lefrUnitIconobj = Resources.Load("UI_RH/InGameUI/InGameLeftUnitIconObj");

		GameObject obj;

		obj = GameObject.Instantiate(gameUnitIconobjTo) as GameObject;
		obj.transform.parent = m_HeroIconObjTr[2];
		obj.transform.localScale = DefineClass.g0_8Vectro;
		obj.transform.localPosition = get_IconLocalPos(m_HeroConList.Count - 1);

		InGameBotUnitIconObj gameUnitIcon = obj.GetComponent<InGameBotUnitIconObj>();
		gameUnitIcon.set_InGameUnitIcon(_heroCon, showSkillInfo, _isInputOn);
		m_HeroIconObjList.Add(gameUnitIcon);
		
		obj = GameObject.Instantiate(lefrUnitIconobj) as GameObject;
		obj.transform.parent = m_lefrHeroIconTr;
		obj.transform.localScale = DefineClass.g0_8Vectro;
		obj.transform.localPosition = get_LeftIconLocalPos(m_HeroConList.Count - 1);

		InGameLeftUnitIconObj leftUnitIcon = obj.GetComponent<InGameLeftUnitIconObj>();
		leftUnitIcon.set_InGameUnitIcon (_heroCon, _isInputOn);
		m_LeftHeroIconObjList.Add (leftUnitIcon);
	}

	/// <summary>
	/// Replaces the controller and side lists with empty ones without destroying any icons; the
	/// bottom list is left as it is.
	/// </summary>
	public void reset_RankBattle15()
	{
		m_HeroConList = new List<ComponentController>();
		m_LeftHeroIconObjList = new List<InGameLeftUnitIconObj>();
	}

	/// <summary>
	/// Bottom entries are null-checked because set_HeroIcon can store null placeholders; side
	/// entries are not checked. Release runs before Destroy on each icon.
	/// </summary>
	public void remove_HeroIcon()
	{
		for(int index = 0,fCount = m_HeroIconObjList.Count;index < fCount;index++)
		{
			if (m_HeroIconObjList[index] != null)
			{
				m_HeroIconObjList[index].Release();
				GameObject.Destroy(m_HeroIconObjList[index].gameObject);
			}
		}

		for (int index = 0,fCount = m_LeftHeroIconObjList.Count;index < fCount;index++)
		{
			m_LeftHeroIconObjList[index].Release();
			GameObject.Destroy(m_LeftHeroIconObjList[index].gameObject);
		}

		m_HeroIconObjList.Clear();
		m_HeroConList = null;
		m_LeftHeroIconObjList.Clear();
		m_LeftHeroIconObjList = null;
	}

	/// <summary>
	/// Only marks the bottom icon dead, and only when the unit is not alive and is on the Hero
	/// team; a living unit never gets set_Die(false) here.
	/// </summary>
	public void ColosseumBattleUpdateHp(ComponentController _con)
	{
		if (_con.check_UnitLive() == false && _con.get_TeamType() == TeamType.Hero)
		{
			for (int index = 0, fCount = m_HeroIconObjList.Count; index < fCount; ++index)
			{
				if (m_HeroIconObjList[index].con == _con)
				{
					m_HeroIconObjList[index].set_Die(true);
				}
			}
		}
	}

	/// <summary>
	/// In ColosseumOfBloodBattle, HP changes only affect the death state. Otherwise the matched
	/// side icon's update_Hp returns the death flag, which goes to the bottom icon at the same
	/// index.
	/// </summary>
	public void update_Hp(float _hp, ComponentController _con)
	{
		if (BattleManager.instance.battleState == BattleState.ColosseumOfBloodBattle)
		{
			ColosseumBattleUpdateHp(_con);
			return;
		}

		for (int index = 0,fCount = m_LeftHeroIconObjList.Count;index < fCount;index++)
		{
			if (m_LeftHeroIconObjList[index].con == _con)
			{
				bool isDie = m_LeftHeroIconObjList[index].update_Hp (_hp);
				if (m_HeroIconObjList[index] != null)
				{
					m_HeroIconObjList[index].set_Die (isDie);
				}
            }
		}
	}

	public void skillCoolTimeEvent(ComponentController _pCon)
	{
		for (int i=0; i<m_HeroIconObjList.Count; ++i)
		{
			if (m_HeroIconObjList[i] == null)
				continue;
			
			if (m_HeroIconObjList[i].con == _pCon)
			{
				m_HeroIconObjList[i].skillCoolTimeEvent();				
			}
		}
	}

	/// <summary>
	/// Icons step left by 100 per slot, e.g. index 3 gives x = -300. The y and z values keep
	/// whatever unitIconPos already holds, and the field is reused on each call.
	/// </summary>
	Vector3 get_IconLocalPos (int _index)
	{
		unitIconPos.x = _index * -100f;
		return unitIconPos;
	}

	/// <summary>
	/// Raid rows step down 72 per slot, with every slot after the first pushed down a further 16
	/// (index 2 gives -160). Colosseum and challenge-tower rows step 58, and all other rows step
	/// 70.
	/// </summary>
	Vector3	get_LeftIconLocalPos(int _index)
	{
		if (BattleManager.instance.battleState == BattleState.InitRealRaidBattle) {
			leftUnitIconPos.y = _index * -72;
			if(_index != 0) {
				leftUnitIconPos.y -= 16;
			}
		}
		else if(BattleManager.instance.battleState == BattleState.InitColosseumOfBloodBattle){
			leftUnitIconPos.y = _index * -58;
		}
		else if(BattleManager.instance.battleState == BattleState.initChallengeTowerBattle){
			leftUnitIconPos.y = _index * -58;
		}
		else {
			leftUnitIconPos.y = _index*-70f;
		}

		return leftUnitIconPos;
	}

	/// <summary>
	/// Falls back to the bottom row's parent position when no bottom icon holds the controller.
	/// </summary>
	public Vector3 get_UnitIconPos(ComponentController _pCon)
	{
		for( int i=0; i< m_HeroIconObjList.Count; ++i )
		{
			if( m_HeroIconObjList[i] != null && m_HeroIconObjList[i].con == _pCon )
			{
				return m_HeroIconObjList[i].transform.position;
			}
		}		
		return m_HeroIconObjTr[2].position;
	}
	
	/// <summary>
	/// Stops at the first bottom icon that matches.
	/// </summary>
	public void set_SkillCondiFailActive(bool _bActive, ComponentController _con)
	{
		for (int i=0; i<m_HeroIconObjList.Count; ++i)
		{
			if (m_HeroIconObjList[i] == null)
				continue;
			
			if (m_HeroIconObjList[i].con == _con)
			{
				m_HeroIconObjList[i].active_Condifail(_bActive);
				break;
			}
		}
	}
	/// <summary>
	/// The loop is bounded by the bottom list, so side icons whose index is beyond its count are
	/// not updated.
	/// </summary>
	public void set_selectHero(ComponentController _pCon)
	{
		for (int i=0; i<m_HeroIconObjList.Count; ++i)
		{
			if(m_HeroIconObjList[i]!=null)
			{
				m_HeroIconObjList[i].set_selectHero(_pCon);
			}

			if(i < m_LeftHeroIconObjList.Count && m_LeftHeroIconObjList[i]!=null)
			{
				m_LeftHeroIconObjList[i].set_selectHero(_pCon);
			}
		}
	}
	/// <summary>
	/// Scratch position reused by showSkillInfo on every call.
	/// </summary>
	private Vector3 tempInfoPos;
	/// <summary>
	/// Callback handed to each bottom icon. It shows the controller's first skill with its level
	/// and sizes the panel to 400 wide and the text height plus 80 tall. The panel is placed at the
	/// icon plus testPos.
	/// </summary>
	void showSkillInfo(bool _on, ComponentController con)
	{
		if (m_SkillInfoBack != null)
		{
			m_SkillInfoBack.gameObject.SetActive(_on);
			
			if (_on)
			{
				SkillTableData table = TableDataManager.instance.get_SkillTableData(con.get_UnitTable().aSkill[0]);
				int lvl = (int)con.get_UnitData().skillLevelArr[0];
				m_SkillInfoName.text = string.Format(TextData.StatInfoText[2], table.skillName, lvl);
				m_SkillInfoSub.text = table.get_InfoText(lvl, 0, con.get_UnitData().level);
				m_SkillInfoBack.dimensions = new Vector2(400f, m_SkillInfoSub.GetHeightSize() + 80f);
				
				m_SkillInfoBack.transform.position = get_UnitIconPos(con) + testPos;

				tempInfoPos = m_SkillInfoBack.transform.position;
				
				// Left clamp at -2492: a panel at x = -2300 has its left edge at -2700, which is
				// past -2492, so x moves to -2092.
				var leftMargin =  -2000f - 492f;

				if (tempInfoPos.x - m_InfoWid < leftMargin)
				{
					tempInfoPos.x = leftMargin + m_InfoWid;
				}
				m_SkillInfoBack.transform.position = tempInfoPos;
			}
		}
	}
}
