/*
 * Tracks auras around a unit. The unit's own aura is shown as a ground effect, and auras received
 * from other units are turned into short buffs. The own aura comes from unit data in init, or from
 * set_InGameMyAuraData as a timed aura that Update counts down and removes. set_AuraData records
 * each received aura by skill ID and, depending on its command type and the skill's damage type
 * flags, either adds buffs through controller.add_Buff or remembers the owner for ReplaceDamage.
 * reset_AuraDataDic forgets received auras so that later calls apply them again.
 */
using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// Holds one aura's values; only auraTime can change after construction, and AuraComponent
/// decrements it for timed auras.
/// </summary>
public class AuraData {
	int m_nAuraSkillID;			// SkillTable의 skillID
	SkillCommandType m_AuraCmdType;	// Atk, Def, AtkSpeed..
									// ATK는 Fixed / PER 여부 판단하여 같이 적용
									// Da 는 ATK, DEF 중 skill damage type에 따라 적용
	float m_AuraValue;			// 수치..
	int m_nAuraRange;			// Aura 범위
	
	/// <summary>
	/// Seconds left for a timed aura; 0 for auras set by set_MyAura.
	/// </summary>
	float m_fAuraTime;
	
	public AuraData(int _auraSkillID, SkillCommandType _cmdType, float _value, int _range, float _time) {
		m_nAuraSkillID = _auraSkillID;
		m_AuraCmdType = _cmdType;
		m_AuraValue = _value;
		m_nAuraRange = _range;
		
		m_fAuraTime = _time;
	}
	
	public int auraSkillID {
		get { return m_nAuraSkillID; }
	}
	
	public SkillCommandType auraCmdType {
		get { return m_AuraCmdType; }
	}
	
	public float auraValue {
		get { return m_AuraValue; }
	}
	
	public int auraRange {
		get { return m_nAuraRange; }
	}

    public float auraTime { 
		get { return m_fAuraTime; }
		set { m_fAuraTime = value; }
	}
	
	
}

public class AuraComponent : ComponentBase 
{
	private AuraData m_MyAuraData;
	private GameObject m_EffectObj;
	
	private ComponentController m_ReplaceDmgCon = null;
	/// <summary>
	/// True only while m_MyAuraData is a timed aura, which is the only kind that can expire or be
	/// dispelled.
	/// </summary>
	private bool m_bMyTimeAura = false;
	
	/// <summary>
	/// Received auras keyed by skill ID; a second aura with the same ID is ignored until the
	/// dictionary is cleared.
	/// </summary>
	private Dictionary<int, AuraData> m_AuraDic = new Dictionary<int, AuraData>();
	private Dictionary<BuffSkillType, float> m_AuraBuffDic = new Dictionary<BuffSkillType, float>();
	/// <summary>
	/// Duration passed to add_Buff for every aura buff.
	/// </summary>
	float auraBuffTime = 0.6f;
	
	public AuraComponent(ComponentController control) : base(control) {
		// The constructor runs init itself.
		init ();
	}
	
	public void set_MyAura(int _skillID, SkillCommandType _type, float _value, int _range) {
		m_MyAuraData = new AuraData(_skillID, _type, _value, _range, 0f);
	}
	
	public void set_InGameMyAuraData(int _skillID, SkillCommandType _type, float _value, int _range, float _time) {
		m_MyAuraData = new AuraData(_skillID, _type, _value, _range, _time);
		// Returning to Init makes Update create the aura effect if none exists yet.
		m_State = CompState.Init;
		m_bMyTimeAura = true;
	}
	
	public override ComponentController get_ReplaceDmgCon() {
		return m_ReplaceDmgCon;
	}
	
	public override AuraData get_MyAuraData() 
	{
		return m_MyAuraData;
	}
	
	public override void reset_AuraDataDic() 
	{
		m_AuraDic.Clear();
		m_AuraBuffDic.Clear();
		// Also forgets the owner recorded for ReplaceDamage.
		m_ReplaceDmgCon = null;
	}
	
	public override Dictionary<BuffSkillType, float> get_AuraBuffDataDic() {
		return m_AuraBuffDic;
	}

	public void updateDispell(){
		// A dispel removes only a timed aura; a permanent one stays.
		if(m_bMyTimeAura && m_MyAuraData != null){
			set_DestoryTimeAura();
		}
	}
	
	public override void set_AuraData(AuraData _data, ComponentController _owner) 
	{
		if(!m_AuraDic.ContainsKey(_data.auraSkillID)) 
		{
			// The ID is recorded before the table lookup, so an ID with no table data is still
			// marked and skipped on later calls.
			m_AuraDic.Add(_data.auraSkillID, _data);
			
			SkillTableData skillTable = TableDataManager.instance.get_SkillTableData(_data.auraSkillID);
			if ( skillTable == null)	return;
				
			SkillDamageType damageType = skillTable.damageType;
			// The stat type comes from the skill's damage type and is passed with every buff
			// below.
			BuffStatType statType = controller.get_BuffStatType(damageType);
			
			switch(_data.auraCmdType) 
			{
				case SkillCommandType.ReplaceDamage:
					// Stores the aura's owner, which get_ReplaceDmgCon returns; a later
					// ReplaceDamage aura with another ID overwrites it.
					m_ReplaceDmgCon = _owner;
					break;
					
				case SkillCommandType.Buff_Atk:
					// Atk, Def, Dodge and ReduceDef check the AD and AP flags separately: a skill
					// with both kinds of flag adds both buffs, and one with neither adds none.
					if((damageType & SkillDamageType.ADPer) != 0 || (damageType & SkillDamageType.ADFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_AdUp, BuffType.Buff, statType, _data.auraValue);
					}
					if((damageType & SkillDamageType.APPer) != 0 || (damageType & SkillDamageType.APFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ApUp, BuffType.Buff, statType, _data.auraValue);
					}
					break;
				case SkillCommandType.Buff_AtkSpeed:
					add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_AttackSpeedUp, BuffType.Buff, statType, _data.auraValue);
					break;
				case SkillCommandType.Buff_AtkVamp:
					add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_LifeSteal, BuffType.Buff, statType, _data.auraValue);
					break;
				case SkillCommandType.Buff_Cri:
					add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_CriUp, BuffType.Buff, statType, _data.auraValue);
					break;
				case SkillCommandType.Buff_Def:
					if((damageType & SkillDamageType.ADPer) != 0 || (damageType & SkillDamageType.ADFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_AdDefenseUp, BuffType.Buff, statType, _data.auraValue);
					}
					if((damageType & SkillDamageType.APPer) != 0 || (damageType & SkillDamageType.APFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ApDefenseUp, BuffType.Buff, statType, _data.auraValue);
					}
					break;
				case SkillCommandType.Buff_Dodge:
					if((damageType & SkillDamageType.ADPer) != 0 || (damageType & SkillDamageType.ADFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_AdAvoidUp, BuffType.Buff, statType, _data.auraValue);
					}
					if((damageType & SkillDamageType.APPer) != 0 || (damageType & SkillDamageType.APFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ApAvoidUp, BuffType.Buff, statType, _data.auraValue);
					}
					break;
				case SkillCommandType.Buff_Move:
					add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_MoveSpeedUp, BuffType.Buff, statType, _data.auraValue);
					break;
				case SkillCommandType.Buff_ReduceDef:
					if((damageType & SkillDamageType.ADPer) != 0 || (damageType & SkillDamageType.ADFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ReduceAdDefUp, BuffType.Buff, statType, _data.auraValue);
					}
					if((damageType & SkillDamageType.APPer) != 0 || (damageType & SkillDamageType.APFixed) != 0) {
						add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ReduceApDefUp, BuffType.Buff, statType, _data.auraValue);
					}
					break;
				case SkillCommandType.buff_ReduceDmg:
					add_AuraBuffDic(_data.auraSkillID, BuffSkillType.Buff_ReduceDmg, BuffType.Buff, statType, _data.auraValue);
					break;
			}
		}
	}

	private void add_AuraBuffDic(int _skillID, BuffSkillType _type, BuffType _buffType, BuffStatType _statType, float _value){
		controller.add_Buff(_skillID, _type, _buffType, _statType, _value, auraBuffTime);
	}
	
	public override void init() 
	{
		this.comType = ComponentType.AuraComponent;
		
		m_State = CompState.Init;
		m_AuraDic.Clear();
		
		// Only a unit whose data names an aura command gets a permanent aura of its own.
		if(controller.get_UnitData() != null 
			&& controller.get_UnitData().AuraCmdType != SkillCommandType.none) 
		{
			set_MyAura(controller.get_UnitData().AuraSkillID, 
				controller.get_UnitData().AuraCmdType, controller.get_UnitData().AuraValue,
				controller.get_UnitData().AuraRange);
		}
	}
	
	public override void InitRound()
	{
		set_DestoryTimeAura();
	}

	public override void pauseUnit(bool isPause)
	{
		// Pausing saves the current state in m_pauseState and moves to Pause, which Update
		// ignores; resuming restores the saved state.
		if(isPause)
		{
			m_pauseState = m_State;
			m_State = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}
	
	
	public override void Update () 
	{
		switch(m_State) {
		case CompState.Init:
			// The effect is made once and scaled to the aura range. Init then moves to Run even
			// when there is no aura or no effect.
			if(m_EffectObj == null && m_MyAuraData != null) 
			{			
				m_EffectObj = EffectManager.instance.make_AuraCmdEffect(m_MyAuraData.auraCmdType, controller, UnitEffPos.Ground);
				if(m_EffectObj != null)
				{
					AuraEffect ae = m_EffectObj.GetComponent<AuraEffect>();
					if(ae != null)
					{
						ae.set_Scale(m_MyAuraData.auraRange);
					}
				}
			}

			m_State = CompState.Run;
			break;
		case CompState.Run : 
			if(m_bMyTimeAura && m_MyAuraData != null) {
				// For example, an auraTime of 3 drops by each frame's delta, and the aura is
				// removed on the first frame it reaches 0 or below.
				m_MyAuraData.auraTime -= Time.deltaTime;
				
				if(m_MyAuraData.auraTime <= 0f) {
					set_DestoryTimeAura();
				}
			}
			break;
		
		}
	}
	
	private void set_DestoryTimeAura() {
		// Does nothing for a permanent aura, so InitRound keeps it; a timed aura loses both its
		// data and its effect.
		if(m_bMyTimeAura) {
			m_MyAuraData = null;
			m_bMyTimeAura = false;
			
			if(m_EffectObj != null){
				Object.Destroy(m_EffectObj);
				m_EffectObj = null;
			}
		}
	}
	
	public void set_Destroy() {
		
	}
	
	public override void destroy () 
	{
		// After the effect is destroyed, the End state leaves Update with nothing to do.
		if(m_EffectObj != null){
			Object.Destroy(m_EffectObj);
			m_EffectObj = null;
		}
		m_State = CompState.End;
		m_AuraDic.Clear();
	}
}
