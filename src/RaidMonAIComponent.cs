/*
 * Runs the raid boss. Update compares BattleManager's per-slot boss skill counters with a local
 * copy, and a slot whose counter rose supplies the next skill index and level. Casting skills
 * (Meteor, MultiLaser, RotateLaser, TimeBomb) first fill skillAreaData, draw warning sprites, then
 * count castingRunTime up to the casting time while tinting the sprites and updating time bomb
 * countdowns. Other skills fire at once. When casting ends, the warnings are removed and
 * run_RealRaidBossSkill spawns the follow-up skill's effect at each area. A castingRunTime of -1
 * means no cast; DIE and destroy clear all areas.
 */
using UnityEngine;
using System.Collections.Generic;

public class RaidMonAIComponent : AIComponent
{
	private RaidBossSkillAreaData[]	m_SkillAreaData;
	private GameObject[]			m_SkillAreaArr;
	private tk2dSprite[]			m_BossSkillAreaSp;

	private List<TimeBombControl>	m_TimeBombConList	= new List<TimeBombControl>();

	private SkillTableData			m_UseSkillTable;

	private int						m_nSkillCntIndex;
	/// <summary>
	/// Local copy of BattleManager.bossSkillCntArr with five slots. A slot whose global count
	/// exceeds this copy triggers its skill once and is then synced.
	/// </summary>
	private int[]					m_nSkillCntArr	 = new int[5];
	private float					m_fSkillCastingTime;
	/// <summary>
	/// Seconds since casting began, or -1 when idle; a new skill is only chosen while this is -1 or
	/// less.
	/// </summary>
	private float					m_fCastingRunTime = -1.0f;

	private int						m_nUseSkillIndex;
	private int						m_nUseSkillLevel;

	private float					challengeTowerBattleLaserRunTime;

	/// <summary>
	/// Whole seconds shown on the time bomb countdowns, kept so they are only updated when the
	/// truncated value changes.
	/// </summary>
	private float timeBoomCountTime;

	private AttackData				testAttackData;

	public RaidMonAIComponent(ComponentController _con):base(_con)
	{}

	public int useSkillIndex
	{
		get { return m_nUseSkillIndex;	} set { m_nUseSkillIndex = value;	}
	}

	public int useSkillLevel
	{
		get { return m_nUseSkillLevel;	} set { m_nUseSkillLevel = value;	}
	}

	public int skillCntIndex
	{
		get { return m_nSkillCntIndex;	} set { m_nSkillCntIndex = value; }
	}

	public int[] skillCntArr
	{
		get { return m_nSkillCntArr;	} set { m_nSkillCntArr = value; 	}
	}

	public float skillCastingTime
	{
		get { return m_fSkillCastingTime;	} set { m_fSkillCastingTime = value; }
	}
	
	private float castingRunTime
	{
		get { return m_fCastingRunTime; }	set { m_fCastingRunTime = value; }
	}

	private RaidBossSkillAreaData[] skillAreaData
	{
		get { return m_SkillAreaData; }	set { m_SkillAreaData = value; }
	}
	
	public override void set_AIState(AIState state)
	{
		base.set_AIState(state);
		// Checks the resulting m_aiState rather than the argument; on death any cast in progress
		// is cancelled and its warnings removed.
		if(m_aiState == AIState.DIE)
		{
			castingRunTime = -1.0f;
			remove_AllSkillArea();
		}
	}
	
	private void set_CastingArea()
	{
		// Each casting type computes its areas before drawing, because the draw step reads
		// skillAreaData.
		switch(m_UseSkillTable.cmdType)
		{
		case SkillCommandType.Meteor:
			set_AllCastingSkillArea();
			draw_AllCastingSkillArea();
			break;
		case SkillCommandType.MultiLaser:
			set_MultiLaserSkillArea();
			draw_MultiLaserSkillArea();
			break;
		case SkillCommandType.RotateLaser:
			set_RotateLaserSkillArea();
			draw_RotateLaserSkillArea();
			break;
		case SkillCommandType.TimeBomb:
			set_TimeBombSkillArea();
			draw_TimeBombSkillArea();
			break;
		}
	}

	private void set_RotateLaserSkillArea()
	{
		skillAreaData = new RaidBossSkillAreaData[1];

		skillAreaData[0] = new RaidBossSkillAreaData(0, get_CenterPos(), null);
	}

	private void set_MultiLaserSkillArea()
	{
		// The laser count comes from the skill table, and each laser takes a distinct slot out of
		// ten fixed positions.
		int laserCnt = (int)m_UseSkillTable.get_SkillValue(1, 1);

		skillAreaData = new RaidBossSkillAreaData[laserCnt];

		List<int> randomBox = new List<int>();
		List<int> resultValue = new List<int>();
		for(int i = 0; i < 10; i++)
		{
			randomBox.Add(i);
		}

		for(int i = 0; i < laserCnt; i++)
		{
			// Draws without repeats: each picked slot is removed from randomBox, so three lasers
			// might take slots 7, 0 and 4.
			int itemsID = RaidManager.instance.raidRandom.Next(0, randomBox.Count);
			resultValue.Add(randomBox[itemsID]);
			randomBox.RemoveAt(itemsID);
		}

		for(int i = 0; i < skillAreaData.Length; i++)
		{
			skillAreaData[i] = new RaidBossSkillAreaData(0, get_MultiLaserPos(resultValue[i]) + get_CenterPos(), null);
		}
	}

	private Vector3 get_CenterPos()
	{
		return Vector3.zero;
	}

	private Vector3 get_MultiLaserPos(int index)
	{
		// Slot 0 to 9 maps to x = -108 + 24 * index, so slot 0 sits at -108 and slot 9 at 108, at
		// height 2.
		float startPos = -108;
		return new Vector3(startPos + (24 * index), 2.0f, 0);
	}

	private bool check_SetRaidSkillTarget(ComponentController _con)
	{
		if(_con == null)
		{
			return false;
		}
		
		if(!_con.check_UnitLive())
		{
			return false;
		}

		return true;
	}

	private void set_TimeBombSkillArea()
	{
		skillAreaData = null;
		
		// Sized to all heroes; a dead or null hero leaves a null entry that the draw and fire
		// loops skip.
		skillAreaData = new RaidBossSkillAreaData[UnitManager.instance.heroUnitList.Count];

		// The countdown starts at the full casting time, which set_RaidBossSkill assigns before
		// calling set_CastingArea.
		timeBoomCountTime = skillCastingTime;

		for( int i = 0;  i < UnitManager.instance.heroUnitList.Count;  ++i )
		{
			if(!check_SetRaidSkillTarget(UnitManager.instance.heroUnitList[i]))
			{
				continue;
			}
			
			// Time bomb areas keep the hero controller, so the marker follows the hero and the
			// blast uses the hero's position at firing time.
			skillAreaData[i] = new RaidBossSkillAreaData(0, UnitManager.instance.heroUnitList[i].get_Pos(), UnitManager.instance.heroUnitList[i]);
		}
	}

	private void set_AllCastingSkillArea()
	{
		skillAreaData = null;

		skillAreaData = new RaidBossSkillAreaData[UnitManager.instance.heroUnitList.Count];
		
		for( int i = 0;  i < UnitManager.instance.heroUnitList.Count;  ++i )
		{
			if(!check_SetRaidSkillTarget(UnitManager.instance.heroUnitList[i]))
			{
				continue;
			}

			// Meteor areas store only the hero's position at cast start, so the strike lands where
			// the hero stood.
			skillAreaData[i] = new RaidBossSkillAreaData(0, UnitManager.instance.heroUnitList[i].get_Pos(), null);
		}
	}
	
	public override void destroy()
	{
		remove_AllSkillArea();
	}


	private void make_RealRaidSkillArea(Transform _parent, ref GameObject _skillAreaObj, ref tk2dSprite _skillAreaSp, SkillShape _shape, Vector3 _pos, Vector3 _scale)
	{
		// Instantiates the shared area prefab and fills the caller's array slots through ref; the
		// shape selects the sprite and base sprite scale.
		_skillAreaObj = Object.Instantiate(Resources.Load(TextData.SkillAreaPath)) as GameObject;
		_skillAreaSp = _skillAreaObj.GetComponent<tk2dSprite>();
		_skillAreaSp.SetSprite(_shape == SkillShape.Circle ? TextData.SkillAreaCircle : TextData.SkillAreaRect);
		_skillAreaSp.scale = (_shape == SkillShape.Circle ? DefineClass.gCircleAreaScale : DefineClass.gRectAreaScale);
		_skillAreaObj.transform.parent = _parent;
		_skillAreaObj.transform.localPosition = _pos;
		_skillAreaObj.transform.localRotation = DefineClass.Rotate90;
		_skillAreaObj.transform.localScale = _scale;
	} 


	private void draw_RotateLaserSkillArea()
	{
		remove_AllSkillArea();

		m_SkillAreaArr	= new GameObject[1];
		m_BossSkillAreaSp	= new tk2dSprite[1];

		// RotateLaser uses one 24 by 240 rect at the centre position.
		make_RealRaidSkillArea(null, ref m_SkillAreaArr[0], ref m_BossSkillAreaSp[0], SkillShape.Rect, skillAreaData[0].targetPos, new Vector3(24.0f, 240.0f, 1.0f));
	}

	private void draw_MultiLaserSkillArea()
	{
		remove_AllSkillArea();
		
		m_SkillAreaArr		= new GameObject[skillAreaData.Length];
		m_BossSkillAreaSp 	= new tk2dSprite[skillAreaData.Length];

		if(skillAreaData != null)
		{
			for( int i = 0;  i < skillAreaData.Length;  ++i )
			{
				if(skillAreaData[i] == null)
				{
					continue;
				}

				make_RealRaidSkillArea(null, ref m_SkillAreaArr[i], ref m_BossSkillAreaSp[i], SkillShape.Rect, skillAreaData[i].targetPos, new Vector3(24.0f, 240.0f, 1.0f));
			}
		}
	}

	private void draw_TimeBombSkillArea()
	{
		remove_AllSkillArea();
		
		m_SkillAreaArr		= new GameObject[skillAreaData.Length];
		m_BossSkillAreaSp 	= new tk2dSprite[skillAreaData.Length];
		
		if(skillAreaData != null)
		{
			float skillArea	= m_UseSkillTable.skillArea;
			for(int i = 0; i < skillAreaData.Length; ++i)
			{
				if(skillAreaData[i] == null)
				{
					continue;
				}

				make_RealRaidSkillArea(skillAreaData[i].targetCon.get_transform, ref m_SkillAreaArr[i], ref m_BossSkillAreaSp[i], SkillShape.Circle, Vector3.zero, Vector3.one);

				// The marker is parented to the hero, so dividing by the world scale keeps the
				// circle at skillArea world units; area 30 under a hero scaled 2 gives local scale
				// 15.
				float parentScale =m_SkillAreaArr[i].transform.lossyScale.x;
				
				m_SkillAreaArr[i].transform.localScale = new Vector3(skillArea / parentScale,skillArea / parentScale,1.0f / parentScale);
				
				// Each targeted hero gets a countdown effect, tracked so remove_AllSkillArea can
				// destroy it later.
				TimeBombControl add_effect	= EffectManager.instance.get_TimeBombEffect(skillAreaData[i].targetCon);
				add_effect.setTime(timeBoomCountTime);
				m_TimeBombConList.Add( add_effect );
			}
		}
	}

	private void draw_AllCastingSkillArea()
	{
		remove_AllSkillArea();
		
		m_SkillAreaArr		= new GameObject[skillAreaData.Length];
		m_BossSkillAreaSp 	= new tk2dSprite[skillAreaData.Length];
		
		if(skillAreaData != null)
		{
			float skillArea	= m_UseSkillTable.skillArea;
			for(int i = 0; i < skillAreaData.Length; ++i)
			{
				if(skillAreaData[i] == null)
				{
					continue;
				}

				make_RealRaidSkillArea(null, ref m_SkillAreaArr[i], ref m_BossSkillAreaSp[i], SkillShape.Circle, skillAreaData[i].targetPos, new Vector3(skillArea, skillArea, 1.0f));
			}
		}
	}
	
	public void remove_AllSkillArea()
	{
		// Clearing the sprite array stops update_CastingSkillArea from tinting; the countdowns and
		// area objects are then destroyed and their lists reset, so the method can run repeatedly.
		m_BossSkillAreaSp = null;
		timeBoomCountTime = 0.0f;
		if(m_TimeBombConList.Count > 0)
		{
			for(int i = 0; i < m_TimeBombConList.Count; i++)
			{
				if(m_TimeBombConList[i] != null)
				{
					Object.Destroy(m_TimeBombConList[i].gameObject);
				}
			}
			m_TimeBombConList.Clear();
		}

		if(m_SkillAreaArr == null)
		{
			return;
		}

		for( int i = 0;  i < m_SkillAreaArr.Length;  ++i )
		{
			if( m_SkillAreaArr[i] != null )
			{
				Object.Destroy(m_SkillAreaArr[i]);
				m_SkillAreaArr[i] = null;
			}
		}
		m_SkillAreaArr	= null;
	}

	public override void set_TargetUnit(ComponentController targetUnit)
	{
		// Normal targeting only applies in ChallengeTowerBattle; otherwise the boss target is set
		// through set_RaidBossTarget.
		if(BattleManager.instance.battleState == BattleState.ChallengeTowerBattle)
		{
			base.set_TargetUnit(targetUnit);	
		}
	}
	
	public void set_RaidBossTarget(ComponentController _targetUnit)
	{
		m_targetUnitCon = _targetUnit;
	}

	public override RaidAIType get_RaidAIType()
	{
		return RaidAIType.Mon;
	}
	
	public override void Update()
	{
		switch(m_aiState)
		{
		// No new skill starts while the boss is in a skill, dead, destroyed or reviving; the cast
		// timer below still advances.
		case AIState.SKILL:
		case AIState.DIE:
		case AIState.DESTROY:
		case AIState.Revival:
			break;
		default:
			if(castingRunTime <= -1.0f)
			{
				// Only the first slot with a higher counter starts per frame; other pending slots
				// are taken on later frames once this cast has ended.
				for(int i = 0; i < skillCntArr.Length; i++)
				{
					if(skillCntArr[i] < BattleManager.instance.bossSkillCntArr[i])
					{
						skillCntArr[i]		= BattleManager.instance.bossSkillCntArr[i];
						skillCntIndex		= i;
						int skillIndex     	= BattleManager.instance.bossSkillIdxArr[skillCntIndex];
						int skillLevel     	= BattleManager.instance.bossSkillLevelArr[skillCntIndex];
						set_RaidBossSkill(skillIndex, skillLevel);
						break;
					}
				}
			}
			break;
		}


		if(castingRunTime >= 0.0f)
		{
			castingRunTime += Time.deltaTime;

			// With a casting time of 3, the warnings go and the skill fires on the first frame at
			// or past 3 seconds elapsed.
			if(castingRunTime >= skillCastingTime)
			{
				remove_AllSkillArea();
				run_RealRaidBossSkill();
			}
			else
			{
				// The int cast truncates the time left, for example 3 - 1.4 = 1.6 gives 1, so
				// setTime runs only when the whole second changes.
				if(m_TimeBombConList.Count > 0 && timeBoomCountTime != (int)(skillCastingTime - castingRunTime))
				{
					for(int i = 0; i < m_TimeBombConList.Count; i++)
					{
						timeBoomCountTime = (int)(skillCastingTime - castingRunTime);
						m_TimeBombConList[i].setTime(timeBoomCountTime);
					}
				}
				// Progress from 0 to 1 fades the sprites from white to red, since green and blue
				// become 1 - progress.
				update_CastingSkillArea(castingRunTime / skillCastingTime);
			}
		}

		base.Update();
	}

	private void set_RaidBossSkill(int _skillIndex, int _skillLevel)
	{
		set_RealRaidSkill(_skillIndex);

		useSkillLevel = _skillLevel;

		// Non-casting skills fire immediately without warning areas.
		if(check_CastingSkill(m_UseSkillTable.cmdType))
		{
			skillCastingTime 		= get_CastingTime();
			castingRunTime			= 0.0f;
			set_CastingArea();
		}
		else
		{
			run_RealRaidBossSkill ();
		}
	}

	private float get_CastingTime()
	{
		//여기서 시전 시간을 리턴 해 준다
		float castingTime 		= m_UseSkillTable.get_SkillValue(0, 1);
		// The table value is scaled by 0.1, so 30 gives a 3-second cast.
		castingTime				*= 0.1f;

		return castingTime;
	}

	private void set_RealRaidSkill(int _skillIndex)
	{
		useSkillIndex			= _skillIndex;
		m_UseSkillTable			= TableDataManager.instance.get_SkillTableData(useSkillIndex);
	}

	private string get_RealRaidEffectName(SkillCommandType _type)
	{
		string effectName = null;
		switch(_type)
		{
		case SkillCommandType.Meteor:
			effectName = "RealRaidSkill/MeteorEffect";
			break;
		case SkillCommandType.MultiLaser:
			effectName = "RealRaidSkill/MultiLaser";
			break;
		case SkillCommandType.RotateLaser:
			effectName = "RealRaidSkill/RotateLaser";
			break;
		case SkillCommandType.TimeBomb:
			effectName = "RealRaidSkill/TimeBombEffect";
			break;
		}

		return effectName;
	}
	
	private void run_RealRaidBossSkill()
	{
		// Returning to idle first lets Update choose the next skill.
		castingRunTime = -1.0f;

		if(m_UseSkillTable.cmdType == SkillCommandType.Meteor)
		{
			// The damaging skill is the table entry right after the casting skill, and
			// useSkillIndex now points to it.
			set_RealRaidSkill(useSkillIndex + 1);
			string effectName = get_RealRaidEffectName(SkillCommandType.Meteor);
			for(int i = 0; i < skillAreaData.Length; i++)
			{
				List<UnitSkillData> skillDataTmp = new List<UnitSkillData>();
				skillDataTmp.Add(new UnitSkillData(m_nUseSkillIndex, useSkillLevel));

				UnitSkillCmdData skillData = new UnitSkillCmdData(controller, skillDataTmp, null, false, false);

				if(skillAreaData[i] == null)
				{
					continue;
				}
				SkillManager.instance.makeLinkSkill(effectName, skillAreaData[i].targetPos, skillData, Quaternion.identity);
			}
		}
		else if(m_UseSkillTable.cmdType == SkillCommandType.TimeBomb)
		{
			set_RealRaidSkill(useSkillIndex + 1);
			string effectName = get_RealRaidEffectName(SkillCommandType.TimeBomb);
			for(int i = 0; i < skillAreaData.Length; i++)
			{
				List<UnitSkillData> skillDataTmp = new List<UnitSkillData>();
				skillDataTmp.Add(new UnitSkillData(m_nUseSkillIndex, useSkillLevel));
				
				UnitSkillCmdData skillData = new UnitSkillCmdData(controller, skillDataTmp, null, false, false);

				if(skillAreaData[i] == null)
				{
					continue;
				}

				// Fires at the hero's current position rather than the one stored when casting
				// began.
				SkillManager.instance.makeLinkSkill(effectName, skillAreaData[i].targetCon.get_Pos(), skillData, Quaternion.identity);
			}
		}
		else if(m_UseSkillTable.cmdType == SkillCommandType.MultiLaser)
		{
			set_RealRaidSkill(useSkillIndex + 1);
			string effectName = get_RealRaidEffectName(SkillCommandType.MultiLaser);
			//위치를 랜덤으로 선정해서 레이져를 뿌려준다
			for(int i = 0; i < skillAreaData.Length; i++)
			{
				List<UnitSkillData> skillDataTmp = new List<UnitSkillData>();
				skillDataTmp.Add(new UnitSkillData(m_nUseSkillIndex, useSkillLevel));
				
				UnitSkillCmdData skillData = new UnitSkillCmdData(controller, skillDataTmp, null, false, false);
				SkillManager.instance.makeLinkSkill(effectName, skillAreaData[i].targetPos, skillData, Quaternion.identity);
			}
		}
		else if(m_UseSkillTable.cmdType == SkillCommandType.RotateLaser)
		{
			set_RealRaidSkill(useSkillIndex + 1);
			string effectName = get_RealRaidEffectName(SkillCommandType.RotateLaser);
			for(int i = 0; i < skillAreaData.Length; i++)
			{
				List<UnitSkillData> skillDataTmp = new List<UnitSkillData>();
				skillDataTmp.Add(new UnitSkillData(m_nUseSkillIndex, useSkillLevel));
				
				UnitSkillCmdData skillData = new UnitSkillCmdData(controller, skillDataTmp, null, false, false);
				
				SkillManager.instance.makeLinkSkill(effectName, skillAreaData[i].targetPos, skillData, Quaternion.identity);
			}
		}
	}

	private void CheckChallengeTowerBattleLaserRunTime()
	{
	}

	private void InitChallengeTowerLaser()
	{
		challengeTowerBattleLaserRunTime = -1.0f;
	}

	private bool check_CastingSkill(SkillCommandType _commandType)
	{
		switch(_commandType)
		{
		case SkillCommandType.Meteor:
		case SkillCommandType.MultiLaser:
		case SkillCommandType.RotateLaser:
		case SkillCommandType.TimeBomb:
			return true;
		default:
			return false;
		}
	}

	public void update_CastingSkillArea(float value)
	{
		if(m_BossSkillAreaSp == null)
		{
			return;
		}
		
		for(int i	= 0;i < m_BossSkillAreaSp.Length;i++)
		{
			if(m_BossSkillAreaSp[i] != null)
			{
				m_BossSkillAreaSp[i].color = new Color(1, 1 - value, 1 - value);
			}
		}
	}
}
