/*
 * Holds one unit's progress and rebuilds its stats from it. Each constructor or set_ method writes
 * the progress fields, and init_Default fills empty equipment slots, the promotion material slots
 * and zero skill levels. reset_UnitData then zeroes and recomputes every stat from the
 * UnitTableData row found by unitTableID, in a fixed order: primary stats, the secondary stats
 * derived from them, equipment, polishing, battle buffs, attack delay, passive skills, then power.
 * A change to progress shows in the stats only after reset_UnitData runs; setUnitPiece, updateSkin
 * and updateUnitPolishingData do not call it. Without a table row, the cleared stats and power
 * stay zero.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One unit as owned (or met in battle): its progress (level, evolution, promotion, transcend, skills,
/// equipment, promotion materials, polishing, skins, alchemy) and the stats computed from its
/// UnitTableData row and that progress by reset_UnitData.
/// Server form: { MonIdx, MonLv, MonExp, EvIdx, PmtRare, SoStn, "TrsCnt", SkLv [7], PmtMtrLst [6 states],
/// EquiGrds [6 table ids], EquiRefs [6], MonPol [values], SknNumLst (bits), ApySknNum, SpcLst, SvSpcLst }.
/// </summary>
public class UnitData
{
	/// <summary>
	/// Length of skillLevelArr. Slot i holds the level of the table row's aSkill[i], as
	/// set_SkillPassive reads it.
	/// </summary>
	public const int MaxSkillSlot = 7;
	/// <summary>
	/// Number of promotion material slots. reset_UpgradeUnitMat reads recipe.aMatID[0] through
	/// aMatID[5].
	/// </summary>
	public const int MatSlot = 6;

	public int unitTableID;
	/// <summary>
	/// reset_UnitData treats a level below 1 as 1.
	/// </summary>
	public ObscuredInt level = 1;
	public ObscuredInt exp;
	public ObscuredInt evolutionNum;
	public ObscuredInt upgradeNum;
	public ObscuredInt TranscendCount;
	public ObscuredInt piece;
	public int useSkinNo;
	/// <summary>
	/// Bit n set means skin n is held. Every write ORs in 1, so skin 0 always counts as held.
	/// </summary>
	int m_nSkinBit = 1;
	public ObscuredInt[] skillLevelArr = new ObscuredInt[MaxSkillSlot];
	/// <summary>
	/// Starts empty. set_SkillPassive uses only the first entry that has a skill table row.
	/// </summary>
	public ObscuredInt[] spSkillIdx = new ObscuredInt[0];
	public ObscuredInt[] SvSpSkillIdx = new ObscuredInt[0];
	public EquipmentData[] equipmentArr = new EquipmentData[(int)EquipmentType.Max];
	public UpgradeUnitMatData[] upgradeUnitMat = new UpgradeUnitMatData[MatSlot];
	public List<int> polishingList = new List<int>();
	public List<AlchemyOptionData> alchemyOptionList = new List<AlchemyOptionData>();
	/// <summary>
	/// Applied to AD and AP only by the copy constructor, after its reset_UnitData; reset_UnitData
	/// itself never reads this field.
	/// </summary>
	public float CopyUnitAttper = 1f;
	public List<GetItemData> dropItemDataList = new List<GetItemData>();
	public List<ObscuredInt> PassiveBuffSkillList = new List<ObscuredInt>();
	/// <summary>
	/// Flat pairs appended by add_CheckData: max target HP, then max damage. Nothing in this class
	/// clears it.
	/// </summary>
	List<int> m_CheckData = new List<int>();

	// Primary stats
	public int defaultStr, defaultDex, defaultInt, defaultCon;
	/// <summary>
	/// Primary stats after promotion materials and alchemy options. The default* fields hold the
	/// values before those are added.
	/// </summary>
	public int STR, DEX, INT, CON;
	// Secondary stats
	public int maxHp, AD, AP, AdDefence, ApDefence, reduceAdDefence, reduceApDefence, cri, adAvoid, apAvoid, regenHp;
	public float attackSpeed, attackDelay, moveSpeed, reduceCoolTime, lifeSteal, reflectDamage, mainSkillDelay;
	public float adAvoidPer, apAvoidPer, criPer, reduceDmg, increaseHitDamage, stunUnitAddDmg;
	public float ManAddDmg, WomanAddDmg, DevilAddDmg, MonAddDmg, ManAddDef, WomanAddDef, DevilAddDef, MonAddDef;
	public float counterDamageUp, counterReduceDamage, reversCounterDamageUp, reversCounterReduceDamage;
	public float Incapacitation, IncapacitationTime, BleedingAddReduceDef, BleedingAddReduceDefTime;
	public float BuffAtkSpeedMaxPer, BuffAtkSpeedMaxPerMax, BuffAdAtkMaxTime, BuffAdAtkMaxPer, BuffAdAtkMaxPerMax;
	public int incapacitationSkillID, bleedingAddReduceDefSkillID, buffAtkSpeedSkillID, buffAdAtkSkillID;
	// Passive and aura skills found among the unit's skills
	public int AuraSkillID;
	public SkillCommandType AuraCmdType = SkillCommandType.none;
	public float AuraValue;
	public int AuraRange;
	public int SpPassiveSkillID;
	public SkillCommandType SpPassiveType = SkillCommandType.none;
	public float SpPassiveValue, SpPassiveTime;
	/// <summary>
	/// Sum of the main secondary stats, with HP counted at one tenth; set at the end of
	/// reset_UnitData.
	/// </summary>
	public int power;

	#region 생성
	public UnitData( Dictionary<string, object> _data )
	{
		// Missing keys keep the field initialisers, for example level 1.
		set_Unit( _data );
	}

	public UnitData( Dictionary<string, object> _data, int _ownerType ) : this( _data )
	{
	}

	/// <summary>
	/// A unit the player has pieces of but does not own yet.
	/// </summary>
	public UnitData( int _tableID, int _piece )
	{
		unitTableID = _tableID;
		piece = _piece;
		// init_Default must run before reset_UnitData, which reads every equipmentArr slot and
		// upgradeUnitMat entry.
		init_Default();
		reset_UnitData();
	}

	public UnitData( int _tableID, int _exp, int _level )
	{
		unitTableID = _tableID;
		exp = _exp;
		level = _level;
		init_Default();
		reset_UnitData();
	}

	public UnitData( int _tableID, int _level, int _evolutionNum, bool _bGet )
	{
		unitTableID = _tableID;
		level = _level;
		evolutionNum = _evolutionNum;
		init_Default();
		reset_UnitData();
	}

	public UnitData( int _tableID, int _evolutionNum, int _skillLv, int _transcend, int _upgrade )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		TranscendCount = _transcend;
		upgradeNum = _upgrade;
		init_Default();
		// Runs after init_Default, so a _skillLv of 0 leaves every skill at level 0 rather than 1.
		for( int i = 0; i < skillLevelArr.Length; ++i )	skillLevelArr[i] = _skillLv;
		reset_UnitData();
	}

	/// <summary>
	/// An icon-only unit (ranking and history lists): table id, evolution, upgrade, level.
	/// </summary>
	public UnitData( int _tableID, int _evolutionNum, int _upgrade, int _level, int _transcend, int _unused )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		upgradeNum = _upgrade;
		level = Mathf.Max( 1, _level );
		TranscendCount = _transcend;
		init_Default();
		reset_UnitData();
	}

	/// <summary>
	/// A copy or summon of a unit that deals the given share of its attack.
	/// </summary>
	public UnitData( int _tableID, int _evolutionNum, int _level, int _transcend, float _attPer, int _upgrade, ObscuredInt[] _skillLevel )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		level = _level;
		TranscendCount = _transcend;
		CopyUnitAttper = _attPer;
		upgradeNum = _upgrade;
		init_Default();
		// Passed levels overwrite the 1s that init_Default set, including any zeros. Slots beyond
		// the array's length keep 1.
		set_SkillLevel( _skillLevel );
		reset_UnitData();
		// Truncates: with AD 250 and _attPer 0.5, AD becomes 125.
		AD = (int)( AD * _attPer );
		AP = (int)( AP * _attPer );
	}

	/// <summary>
	/// A unit built from wave or challenge data: every equipment slot at one grade and reinforce count.
	/// </summary>
	public UnitData( int _tableID, int _evolutionNum, int _level, int _transcend, int _upgrade, ObscuredInt[] _skillLevel, int _equipGrade, long _equipUpgrade, int _polishing, List<int> _spSkill )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		level = _level;
		TranscendCount = _transcend;
		upgradeNum = _upgrade;
		init_Default();
		set_SkillLevel( _skillLevel );
		// With a grade of 0 or less, every equipment slot stays empty (table id 0).
		if( _equipGrade > 0 )	fill_Equipment( _equipGrade, _equipUpgrade );
		// Fills the list with _polishing ones. With 15, entries 0–14 are 1, so evolution step 1
		// (indices 10–14) reads 1 for its first five stats.
		for( int i = 0; i < _polishing; ++i )	polishingList.Add( 1 );
		if( _spSkill != null )
		{
			spSkillIdx = new ObscuredInt[ _spSkill.Count ];
			for( int i = 0; i < _spSkill.Count; ++i )	spSkillIdx[i] = _spSkill[i];
		}
		reset_UnitData();
	}

	/// <summary>
	/// A guild member's unit as the guild list sends it; its grade flag is the unit's upgrade.
	/// </summary>
	public UnitData( int _tableID, int _evolutionNum, int _pattern, int _skill, int _exp, ObscuredInt[] _skillLevel, int _intimacy, long _comeDate, int _gradeFlag, List<object> _equip, int _potentialFail, int _userLv, int[] _svSpSkill )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		upgradeNum = _gradeFlag;
		exp = _exp;
		// Level comes from _userLv and is at least 1; _exp is stored but not used to derive it.
		level = Mathf.Max( 1, _userLv );
		init_Default();
		set_SkillLevel( _skillLevel );
		// Overwrites the empty slots init_Default made. Reinforce is 0 for each, and slots past
		// the list's end stay empty.
		for( int i = 0; _equip != null && i < _equip.Count && i < equipmentArr.Length; ++i )
			equipmentArr[i] = new EquipmentData( i, Convert.ToInt32( _equip[i] ), 0 );
		// Unlike _equip, _svSpSkill is read with no null check, so it must be an array, possibly
		// empty.
		SvSpSkillIdx = new ObscuredInt[ _svSpSkill.Length ];
		for( int i = 0; i < _svSpSkill.Length; ++i )	SvSpSkillIdx[i] = _svSpSkill[i];
		reset_UnitData();
	}

	/// <summary>
	/// A unit read from a socket packet: table id, level, evolution, upgrade, transcend, skill levels.
	/// </summary>
	public UnitData( byte[] _data, ref int _index )
	{
		int tableID = 0, lv = 1, evol = 0, upgrade = 0, trans = 0;
		// Reads five values in this fixed order, then MaxSkillSlot skill levels. _index moves past
		// each one, so the caller continues after this unit.
		NETPACKET.OutPutVariable( _data, ref _index, ref tableID );
		NETPACKET.OutPutVariable( _data, ref _index, ref lv );
		NETPACKET.OutPutVariable( _data, ref _index, ref evol );
		NETPACKET.OutPutVariable( _data, ref _index, ref upgrade );
		NETPACKET.OutPutVariable( _data, ref _index, ref trans );
		unitTableID = tableID;
		level = lv;
		evolutionNum = evol;
		upgradeNum = upgrade;
		TranscendCount = trans;
		init_Default();
		for( int i = 0; i < skillLevelArr.Length; ++i )
		{
			int sk = 0;
			NETPACKET.OutPutVariable( _data, ref _index, ref sk );
			skillLevelArr[i] = sk;
		}
		reset_UnitData();
	}

	/// <summary>
	/// Only null equipment slots are filled, but the promotion materials are rebuilt with state
	/// None on every call.
	/// </summary>
	void init_Default()
	{
		for( int i = 0; i < equipmentArr.Length; ++i )
			if( equipmentArr[i] == null )	equipmentArr[i] = new EquipmentData( i, 0, 0 );
		reset_UpgradeUnitMat( null );
		for( int i = 0; i < skillLevelArr.Length; ++i )
			if( skillLevelArr[i] == 0 )	skillLevelArr[i] = 1;
	}

	// Each empty equipment slot gets that grade's equipment of its type.
	void fill_Equipment( int _grade, long _upgrade )
	{
		// The first table row of the given grade for each type wins; later rows see the slot
		// filled and skip it. Every placed item gets the same reinforce value.
		foreach( EquipmentTableData t in TableDataManager.instance.get_EquipmentTableList() )
			if( (int)t.grade == _grade && equipmentArr[ (int)t.equipmentType ].tableID == 0 )
				equipmentArr[ (int)t.equipmentType ] = new EquipmentData( (int)t.equipmentType, t.tableID, _upgrade );
	}

	void set_SkillLevel( ObscuredInt[] _skillLevel )
	{
		// null leaves the levels as they are; entries past the array's length are ignored.
		if( _skillLevel == null )	return;
		for( int i = 0; i < _skillLevel.Length && i < skillLevelArr.Length; ++i )
			skillLevelArr[i] = _skillLevel[i];
	}

	void reset_UpgradeUnitMat( List<object> _states )
	{
		// The recipe comes from the row's growType and the current upgradeNum, so upgradeNum must
		// be set first. With no recipe, every slot gets material id 0.
		UpgradeUnitMatRecipeTableData recipe = unitTableData != null ? TableDataManager.instance.get_UpgradeUnitMatRecipeTableData( unitTableData.growType, upgradeNum ) : null;
		for( int i = 0; i < MatSlot; ++i )
		{
			int matID = recipe != null ? recipe.aMatID[i] : 0;
			// Example: a states list of length 4 sets slots 0–3 from it; slots 4 and 5 get None.
			UpgradeMatState state = ( _states != null && i < _states.Count ) ? (UpgradeMatState)Convert.ToInt32( _states[i] ) : UpgradeMatState.None;
			upgradeUnitMat[i] = new UpgradeUnitMatData( matID, state, 0 );
		}
	}

	static List<object> get_List( Dictionary<string, object> _data, string _key )
	{
		// Returns null when the key is absent or its value is not a List<object>.
		return _data.ContainsKey( _key ) ? _data[_key] as List<object> : null;
	}

	static int get_Int( Dictionary<string, object> _data, string _key, int _default )
	{
		// A present key is converted; an absent one gives _default.
		return _data.ContainsKey( _key ) ? Convert.ToInt32( _data[_key] ) : _default;
	}

	/// <summary>
	/// Reads the server form (see the class note).
	/// </summary>
	public void set_Unit( Dictionary<string, object> _data )
	{
		// Each absent key keeps the current value, so a partial dictionary updates only what it
		// carries.
		unitTableID = get_Int( _data, JsonKey.MonIdx, unitTableID );
		level = get_Int( _data, JsonKey.MonLv, Mathf.Max( 1, level ) );
		exp = get_Int( _data, JsonKey.MonExp, exp );
		evolutionNum = get_Int( _data, JsonKey.EvIdx, evolutionNum );
		upgradeNum = get_Int( _data, JsonKey.PmtRare, upgradeNum );
		piece = get_Int( _data, JsonKey.SoStn, piece );
		TranscendCount = get_Int( _data, "TrsCnt", TranscendCount );
		// Forces bit 0 so skin 0 stays held.
		m_nSkinBit = get_Int( _data, JsonKey.SknNumLst, m_nSkinBit ) | 1;
		useSkinNo = get_Int( _data, JsonKey.ApySknNum, useSkinNo );
		List<object> lst = get_List( _data, JsonKey.SkLv );
		for( int i = 0; lst != null && i < lst.Count && i < skillLevelArr.Length; ++i )
			skillLevelArr[i] = Convert.ToInt32( lst[i] );
		lst = get_List( _data, JsonKey.EquiGrds );
		List<object> refs = get_List( _data, JsonKey.EquiRefs );
		// Every slot is rebuilt. Missing grade or reinforce entries become 0; reinforce exp is
		// applied to the new objects just below.
		for( int i = 0; i < equipmentArr.Length; ++i )
			equipmentArr[i] = new EquipmentData( i, ( lst != null && i < lst.Count ) ? Convert.ToInt32( lst[i] ) : 0,
				( refs != null && i < refs.Count ) ? Convert.ToInt64( refs[i] ) : 0 );
		lst = get_List( _data, JsonKey.EquiRefExp );
		for( int i = 0; lst != null && i < lst.Count && i < equipmentArr.Length; ++i )
			equipmentArr[i].equipUpgradeExp = Convert.ToInt64( lst[i] );
		lst = get_List( _data, JsonKey.MonPol );
		if( lst != null )
		{
			// A present MonPol replaces the whole list; an absent one keeps it.
			polishingList.Clear();
			for( int i = 0; i < lst.Count; ++i )	polishingList.Add( Convert.ToInt32( lst[i] ) );
		}
		lst = get_List( _data, JsonKey.SpcLst );
		if( lst != null )	spSkillIdx = to_Obscured( lst );
		lst = get_List( _data, JsonKey.SvSpcLst );
		if( lst != null )	SvSpSkillIdx = to_Obscured( lst );
		// init_Default resets the materials to None, so the server's material states must be
		// applied after it. The recipe uses the upgradeNum read above.
		init_Default();
		reset_UpgradeUnitMat( get_List( _data, JsonKey.PmtMtrLst ) );
		reset_UnitData();
	}

	static ObscuredInt[] to_Obscured( List<object> _lst )
	{
		ObscuredInt[] arr = new ObscuredInt[ _lst.Count ];
		for( int i = 0; i < _lst.Count; ++i )	arr[i] = Convert.ToInt32( _lst[i] );
		return arr;
	}
	#endregion

	#region 조회
	/// <summary>
	/// Looked up on every access; null when the table has no row for the id. reset_UnitData reads
	/// it once into a local.
	/// </summary>
	public UnitTableData unitTableData { get { return TableDataManager.instance.get_UnitTable( unitTableID ); } }
	/// <summary>
	/// Example: row assetID 1000 with skin 2 gives 1002. With no row, table id 55 with skin 2 gives
	/// 552.
	/// </summary>
	public int assetID { get { return unitTableData != null ? unitTableData.assetID + useSkinNo : unitTableID * 10 + useSkinNo; } }
	public int attackRange { get { return unitTableData != null ? unitTableData.attackRange : 0; } }

	/// <summary>
	/// Skill slots opened by evolution: one per evolution step beyond the first, up to the table's count.
	/// </summary>
	public int haveSkillNum
	{
		get
		{
			int max = unitTableData != null ? unitTableData.maxSkillNum : 1;
			// Example: evolution 0 gives 1; evolution 4 with maxSkillNum 3 gives 3. With no row,
			// the max is 1.
			return Mathf.Clamp( evolutionNum + 1, 1, max );
		}
	}

	public int get_UseSkillNum() { return haveSkillNum; }

	public int getSkillLv( int _skillID )
	{
		int slot = unitTableData != null ? unitTableData.getSkSlotIdx( _skillID ) : -1;
		// A skill the row does not list, or a slot outside the array, counts as level 1.
		return ( slot >= 0 && slot < skillLevelArr.Length ) ? (int)skillLevelArr[slot] : 1;
	}

	/// <summary>
	/// Example: m_nSkinBit 5 (bits 0 and 2) holds skins 0 and 2 but not 1.
	/// </summary>
	public bool haveSkinNum( int _num ) { return ( m_nSkinBit & ( 1 << _num ) ) != 0; }

	public float get_ExpGaugeValue()
	{
		ExpTableData t = TableDataManager.instance.get_ExpTableData( level );
		return t != null ? t.get_UnitExpPer( exp ) : 0f;
	}

	/// <summary>
	/// Attack delay at an attack speed: the table's base delay shortened by the speed above 100.
	/// </summary>
	public float get_AttackDelay( float _attackSpeed )
	{
		float baseDelay = unitTableData != null ? unitTableData.DefAtkCool : 1f;
		// Example: base 1.0 at speed 125 gives 0.8, and at speed 50 gives 2.0. A speed of 0 or
		// less keeps the base.
		return _attackSpeed > 0f ? baseDelay * 100f / _attackSpeed : baseDelay;
	}

	/// <summary>
	/// Battle point of the party combos this unit belongs to with the current party.
	/// </summary>
	public int get_UnitCombieBattlePoint()
	{
		// power comes from the last reset_UnitData, so that must have run first.
		if( unitTableData == null )	return 0;
		int ret = 0;
		for( int i = 0; i < unitTableData.aPartyCombie.Length; ++i )
		{
			PartyCombieTableData combie = TableDataManager.instance.get_PartyCombieData( unitTableData.aPartyCombie[i] );
			if( combie != null && UserMain.instance.partyCombieList.Contains( combie.idx ) )
				ret += (int)( power * combie.value * 0.01f );
		}
		return ret;
	}

	public int getUnitPolishingData( int _evolNum, int _index )
	{
		// Ten entries per evolution step: evolution 2, index 3 reads entry 23. Past the end reads
		// 0.
		int i = _evolNum * 10 + _index;
		return i < polishingList.Count ? polishingList[i] : 0;
	}

	public List<int> get_CheckData() { return m_CheckData; }
	public void add_CheckData( int _maxTargetHp, int _maxTargetDamage )
	{
		m_CheckData.Add( _maxTargetHp );
		m_CheckData.Add( _maxTargetDamage );
	}

	public UnitStatData get_UnitStatData() { return new UnitStatData( this ); }

	/// <summary>
	/// True when the equipment slot is open at the promotion number: from its DefineClass.UnLock_EquipUPGRADE
	/// rank, the one the locked slot's message names and its unlock spin plays at.
	/// </summary>
	public bool check_UnLockEquipment( EquipmentType _type, int _upgradeNum )
	{
		UnitEvolutionTableData t = TableDataManager.instance.get_UnitEvolutionTableData( evolutionNum );
		// The slot is open once the promotion number reaches the slot's unlock rank, or when the
		// evolution row's unlockEquipment is at or past this type in enum order.
		return DefineClass.UnLock_EquipUPGRADE[(int)_type] <= _upgradeNum || ( t != null && t.unlockEquipment >= _type );
	}

	/// <summary>
	/// True when the pieces for the next evolution are held.
	/// </summary>
	public bool Check_EvolutionHaveSoStn()
	{
		UnitEvolutionTableData t = TableDataManager.instance.get_UnitEvolutionTableData( evolutionNum + 1 );
		// False when the next evolution has no row.
		return t != null && piece >= t.needPieceNum;
	}

	/// <summary>
	/// True when an equipment upgrade can be made now.
	/// </summary>
	public bool reset_EquipmentState()
	{
		for( int i = 0; i < equipmentArr.Length; ++i )
		{
			EquipmentTableData t = equipmentArr[i].table;
			// Skips empty slots and items with no next grade.
			if( t == null || t.nextTableID == 0 )	continue;
			EquipmentTableData next = TableDataManager.instance.get_EquipmentTableData( t.nextTableID );
			// The first slot whose next item the level allows and the player can make returns
			// true.
			if( next != null && level >= next.needLevel && UserMain.instance.check_MakeEvolutionEquipment( t.nextTableID ) )
				return true;
		}
		return false;
	}

	/// <summary>
	/// Marks held or makeable promotion materials as HAVE; true when a slot can be filled.
	/// </summary>
	public bool reset_UpgradeUnitMatState()
	{
		bool ret = false;
		for( int i = 0; i < upgradeUnitMat.Length; ++i )
		{
			UpgradeUnitMatData mat = upgradeUnitMat[i];
			// SET slots and slots with no material are left alone. Other slots are re-evaluated on
			// each call, so HAVE can go back to None.
			if( mat.state == UpgradeMatState.SET || mat.tableID == 0 )	continue;
			mat.state = UserMain.instance.get_UpgradeUnitMatCount( mat.tableID ) > 0 || UserMain.instance.check_MakeUpgradeUnitMat( mat.tableID ) ? UpgradeMatState.HAVE : UpgradeMatState.None;
			if( mat.state == UpgradeMatState.HAVE )	ret = true;
		}
		return ret;
	}

	/// <summary>
	/// True when the unit can be promoted (every material set, below the top promotion) or a material slot filled.
	/// </summary>
	public bool check_ActiveAction()
	{
		// Starts true only below the top promotion. Any slot with a material that is not SET makes
		// it false; slots with id 0 do not count.
		bool allSet = upgradeNum < DefineClass.MAX_UNIT_UPGRADE_NUM;
		for( int i = 0; i < upgradeUnitMat.Length; ++i )
			if( upgradeUnitMat[i].tableID != 0 && upgradeUnitMat[i].state != UpgradeMatState.SET )	allSet = false;
		// Short-circuits: when every material is set, the material states are not refreshed and
		// pieces are not checked.
		return allSet || reset_UpgradeUnitMatState() || Check_EvolutionHaveSoStn();
	}
	#endregion

	#region 갱신
	public void setUnitPiece( int _piece ) { piece = _piece; }

	public void set_NewUnit( int _tableID, int _evolutionNum )
	{
		unitTableID = _tableID;
		evolutionNum = _evolutionNum;
		// Fields already above 1 are kept.
		level = Mathf.Max( 1, level );
		// A new hero (drawn or summoned) is held at promotion 1 with the Normal equipment, as the server keeps it.
		upgradeNum = Mathf.Max( 1, upgradeNum );
		init_Default();
		// After init_Default, only slots with table id 0 get the Normal item, at reinforce 0.
		fill_Equipment( (int)EquipmentGrade.Normal, 0 );
		// Rebuilds the materials for the possibly raised upgradeNum.
		reset_UpgradeUnitMat( null );
		reset_UnitData();
	}

	public void setUpdateExp( int _level, int _exp )
	{
		level = _level;
		exp = _exp;
		reset_UnitData();
	}

	public void setEvolutionUnit( int _evolutionNum, int _piece )
	{
		evolutionNum = _evolutionNum;
		piece = _piece;
		reset_UnitData();
	}

	/// <summary>
	/// Promotion: the new number's materials start empty.
	/// </summary>
	public void setUpgradeUnit( int _upgradeNum )
	{
		upgradeNum = _upgradeNum;
		// Material slots are rebuilt for the new rank with state None, then refreshed to HAVE
		// where held or makeable, before the stats are computed.
		reset_UpgradeUnitMat( null );
		reset_UpgradeUnitMatState();
		reset_UnitData();
	}

	public void setUpgradeEquipment( int _slot, int _tableID )
	{
		equipmentArr[_slot].tableID = _tableID;
		// Called with zeros for the new item before the stats are recomputed.
		equipmentArr[_slot].set_UpgradeEquipment( 0, 0 );
		reset_UnitData();
	}

	public void set_UnitSkillLevel( int _slot, int _level )
	{
		// An out-of-range slot is ignored, but the stats are still recomputed.
		if( _slot >= 0 && _slot < skillLevelArr.Length )	skillLevelArr[_slot] = _level;
		reset_UnitData();
	}

	public void SetSvSpcLst( Dictionary<string, object> _data )
	{
		// A list missing from _data keeps its current value.
		List<object> lst = get_List( _data, JsonKey.SvSpcLst );
		if( lst != null )	SvSpSkillIdx = to_Obscured( lst );
		lst = get_List( _data, JsonKey.SpcLst );
		if( lst != null )	spSkillIdx = to_Obscured( lst );
		reset_UnitData();
	}

	public void updateSkin( int _skinBit )
	{
		// Stats do not read the skin bits, so no recompute follows. assetID uses useSkinNo, not
		// these bits.
		m_nSkinBit = _skinBit | 1;
	}

	public void updateUnitPolishingData( List<object> _values )
	{
		polishingList.Clear();
		// Replaces the list without recomputing; the stats reflect it only after the next
		// reset_UnitData.
		for( int i = 0; i < _values.Count; ++i )	polishingList.Add( System.Convert.ToInt32( _values[i] ) );
	}

	public void reset_AlchemyOptionList( List<AlchemyOptionData> _list )
	{
		alchemyOptionList.Clear();
		// null clears every alchemy option.
		if( _list != null )	alchemyOptionList.AddRange( _list );
		reset_UnitData();
	}

	public void set_DropItem( WaveMonData _data )
	{
		dropItemDataList.Clear();
		// Gold comes first, if any. Item entries pair the two arrays up to the shorter length and
		// skip ids of 0 or less.
		if( _data.dropGold > 0 )	dropItemDataList.Add( new GetItemData( MoneyType.Gold, 0, _data.dropGold, -1 ) );
		for( int i = 0; i < _data.dropEtcItemIdx.Length && i < _data.dropEtcItemCnt.Length; ++i )
			if( _data.dropEtcItemIdx[i] > 0 )
				dropItemDataList.Add( new GetItemData( MoneyType.EtcIt, _data.dropEtcItemIdx[i], _data.dropEtcItemCnt[i], -1 ) );
	}

	/// <summary>
	/// Holds only until the next reset_UnitData rebuilds maxHp.
	/// </summary>
	public void setRaidBossHP( int _maxHp ) { maxHp = _maxHp; }

	public void set_UnitStatDirect( StatType _type, float _value )
	{
		// Adds the difference: maxHp 1000 set to 1500 adds 500. A type get_Stat does not list
		// reads as 0, so the full value is added to the field.
		add_Stat( _type, _value - get_Stat( _type ) );
	}
	#endregion

	#region 능력치
	/// <summary>
	/// The secondary stat that primary stats give: HP from CON, attack from STR/INT, defence from CON
	/// with STR/INT, critical and avoid from DEX.
	/// </summary>
	public static int get_UnitDataForStat( StatType _type, int _con, int _str, int _dex, int _int )
	{
		switch( _type )
		{
		// Example: STR 40, DEX 25, INT 10, CON 30 give HP 600, AD 80, AP 20, AD defence 50, AP
		// defence 35, critical 25 and each avoid 12 (integer halves).
		case StatType.MaxHp: return _con * 20;
		case StatType.AD: return _str * 2;
		case StatType.AP: return _int * 2;
		case StatType.AdDefence: return _con + _str / 2;
		case StatType.ApDefence: return _con + _int / 2;
		case StatType.Cri: return _dex;
		case StatType.AdAvoid:
		case StatType.ApAvoid: return _dex / 2;
		}
		return 0;
	}

	/// <summary>
	/// Types not listed here read as 0.
	/// </summary>
	float get_Stat( StatType _type )
	{
		switch( _type )
		{
		case StatType.MaxHp: return maxHp;
		case StatType.AD: return AD;
		case StatType.AP: return AP;
		case StatType.AdDefence: return AdDefence;
		case StatType.ApDefence: return ApDefence;
		case StatType.Cri: return cri;
		case StatType.AdAvoid: return adAvoid;
		case StatType.ApAvoid: return apAvoid;
		case StatType.ReduceAdDefence: return reduceAdDefence;
		case StatType.ReduceApDefence: return reduceApDefence;
		case StatType.RegenHp: return regenHp;
		case StatType.LifeSteal: return lifeSteal;
		case StatType.Reflect: return reflectDamage;
		case StatType.AttackSpeed: return attackSpeed;
		case StatType.MoveSpeed: return moveSpeed;
		case StatType.MainSkillDelay: return mainSkillDelay;
		}
		return 0f;
	}

	void add_Stat( StatType _type, float _v )
	{
		switch( _type )
		{
		// Hp and MaxHp both add to maxHp. Integer fields truncate the value, and types not listed
		// are ignored.
		case StatType.MaxHp: case StatType.Hp: maxHp += (int)_v; break;
		case StatType.AD: AD += (int)_v; break;
		case StatType.AP: AP += (int)_v; break;
		case StatType.AdDefence: AdDefence += (int)_v; break;
		case StatType.ApDefence: ApDefence += (int)_v; break;
		case StatType.Cri: cri += (int)_v; break;
		case StatType.AdAvoid: adAvoid += (int)_v; break;
		case StatType.ApAvoid: apAvoid += (int)_v; break;
		case StatType.ReduceAdDefence: reduceAdDefence += (int)_v; break;
		case StatType.ReduceApDefence: reduceApDefence += (int)_v; break;
		case StatType.RegenHp: regenHp += (int)_v; break;
		case StatType.LifeSteal: lifeSteal += _v; break;
		case StatType.Reflect: reflectDamage += _v; break;
		case StatType.AttackSpeed: attackSpeed += _v; break;
		case StatType.MoveSpeed: moveSpeed += _v; break;
		case StatType.MainSkillDelay: mainSkillDelay += _v; break;
		case StatType.CriPer: criPer += _v; break;
		case StatType.AdAvoidPer: adAvoidPer += _v; break;
		case StatType.ApAvoidPer: apAvoidPer += _v; break;
		case StatType.ReduceDmg: reduceDmg += _v; break;
		case StatType.IncreaseHitDamage: increaseHitDamage += _v; break;
		case StatType.StunUnitAdDmg: stunUnitAddDmg += _v; break;
		case StatType.Incapacitation: Incapacitation += _v; break;
		case StatType.IncapacitationTime: IncapacitationTime += _v; break;
		case StatType.BleedingAddReduceDef: BleedingAddReduceDef += _v; break;
		case StatType.BleedingAddReduceDefTime: BleedingAddReduceDefTime += _v; break;
		case StatType.BuffAtkSpeedMaxPer: BuffAtkSpeedMaxPer += _v; break;
		case StatType.BuffAtkSpeedMaxPerMax: BuffAtkSpeedMaxPerMax += _v; break;
		case StatType.BuffAdAtkMaxTime: BuffAdAtkMaxTime += _v; break;
		case StatType.BuffAdAtkMaxPer: BuffAdAtkMaxPer += _v; break;
		case StatType.BuffAdAtkMaxPerMax: BuffAdAtkMaxPerMax += _v; break;
		case StatType.CounterDamageUp: counterDamageUp += _v; break;
		case StatType.CounterReduceDamage: counterReduceDamage += _v; break;
		case StatType.ReversCounterDamageUp: reversCounterDamageUp += _v; break;
		case StatType.ReversCounterReduceDamage: reversCounterReduceDamage += _v; break;
		case StatType.ManAddDmg: ManAddDmg += _v; break;
		case StatType.WomanAddDmg: WomanAddDmg += _v; break;
		case StatType.DevilAddDmg: DevilAddDmg += _v; break;
		case StatType.MonAddDmg: MonAddDmg += _v; break;
		case StatType.ManAddDef: ManAddDef += _v; break;
		case StatType.WomanAddDef: WomanAddDef += _v; break;
		case StatType.DevilAddDef: DevilAddDef += _v; break;
		case StatType.MonAddDef: MonAddDef += _v; break;
		}
	}

	public void reset_UnitData( bool _bLobby, bool _bBattle, GuildBuffData _guildBuff, TeamSkillTree _teamSkill )
	{
		// Same as the full overload with the tribe debuff and the power-up off.
		reset_UnitData( _bLobby, _bBattle, false, TribeType.None, _guildBuff, _teamSkill, false );
	}

	/// <summary>
	/// Recomputes every stat: the row's base stats grown by level, raised by evolution, promotion and
	/// transcend (its row's percent), plus promotion materials (the recipes of the ranks passed and
	/// those set), equipment options (with reinforce), polishing, alchemy options; for a unit going
	/// into battle (_bBattle; _bLobby is the unit's own stats, as the lobby and a rival's preview
	/// show them) the guild's and team skill tree's buffs (AD, AP, attack speed
	/// in percent, cool time cut) and, in a tribe dungeon, the debuff of a unit not of its world's
	/// tribe; then the skills' passive values.
	/// </summary>
	public void reset_UnitData( bool _bLobby = false, bool _bBattle = false, bool _bTribeBuff = false, TribeType _tribe = TribeType.None,
		GuildBuffData _guildBuff = null, TeamSkillTree _teamSkill = null, bool _bPowerUp = false )
	{
		UnitTableData t = unitTableData;
		// Every stat is zeroed first, so a recompute never stacks on earlier results.
		STR = DEX = INT = CON = 0;
		maxHp = AD = AP = AdDefence = ApDefence = reduceAdDefence = reduceApDefence = cri = adAvoid = apAvoid = regenHp = 0;
		attackSpeed = attackDelay = moveSpeed = reduceCoolTime = lifeSteal = reflectDamage = mainSkillDelay = 0f;
		adAvoidPer = apAvoidPer = criPer = reduceDmg = increaseHitDamage = stunUnitAddDmg = 0f;
		ManAddDmg = WomanAddDmg = DevilAddDmg = MonAddDmg = ManAddDef = WomanAddDef = DevilAddDef = MonAddDef = 0f;
		counterDamageUp = counterReduceDamage = reversCounterDamageUp = reversCounterReduceDamage = 0f;
		Incapacitation = IncapacitationTime = BleedingAddReduceDef = BleedingAddReduceDefTime = 0f;
		BuffAtkSpeedMaxPer = BuffAtkSpeedMaxPerMax = BuffAdAtkMaxTime = BuffAdAtkMaxPer = BuffAdAtkMaxPerMax = 0f;
		// The default* fields keep their last values here.
		if( t == null )
		{
			power = 0;
			return;
		}

		// Percent growth: evolution 2 and promotion 3 give 100 + 20 + 15 = 135, plus the transcend
		// row's AddStatPer.
		int growPct = 100 + evolutionNum * 10 + upgradeNum * 5;
		TranscendTableData trans = TableDataManager.instance.GetTranscendTableData( TranscendCount );
		if( trans != null )	growPct += (int)trans.AddStatPer;
		int lv = Mathf.Max( 1, level ) - 1;
		// Example: STR 20, strUp 2.5, level 11 (lv 10) gives (int)45, and 45 × 135 / 100 = 60.
		defaultStr = (int)( t.STR + t.strUp * lv ) * growPct / 100;
		defaultDex = (int)( t.DEX + t.dexUp * lv ) * growPct / 100;
		defaultInt = (int)( t.INT + t.intUp * lv ) * growPct / 100;
		defaultCon = (int)( t.CON + t.conUp * lv ) * growPct / 100;
		STR = defaultStr; DEX = defaultDex; INT = defaultInt; CON = defaultCon;

		// Each rank passed (a hero starts at rank 1) keeps the stats of its recipe's materials.
		for( int r = 1; r < upgradeNum; ++r )
		{
			// At upgradeNum 3, this adds the recipes of ranks 1 and 2; the current rank's
			// materials count only if set, below.
			UpgradeUnitMatRecipeTableData recipe = TableDataManager.instance.get_UpgradeUnitMatRecipeTableData( t.growType, r );
			for( int i = 0; recipe != null && i < recipe.aMatID.Length; ++i )
			{
				UpgradeUnitMatTableData mat = TableDataManager.instance.get_UpgradeUnitMatTableData( recipe.aMatID[i] );
				if( mat != null )	{ STR += mat.STR; DEX += mat.DEX; INT += mat.INT; CON += mat.CON; }
			}
		}
		for( int i = 0; i < upgradeUnitMat.Length; ++i )
		{
			// Only materials actually set count toward the current rank.
			if( upgradeUnitMat[i].state != UpgradeMatState.SET )	continue;
			UpgradeUnitMatTableData mat = upgradeUnitMat[i].table;
			if( mat == null )	continue;
			STR += mat.STR; DEX += mat.DEX; INT += mat.INT; CON += mat.CON;
		}
		// Primary-stat options must come before the secondary stats are derived; the tribe damage
		// and defence options are added straight to their fields.
		for( int i = 0; i < alchemyOptionList.Count; ++i )
		{
			AlchemyOptionData o = alchemyOptionList[i];
			switch( o.Option )
			{
			case AlchemyOption.STR_UP: STR += (int)o.Value; break;
			case AlchemyOption.DEX_UP: DEX += (int)o.Value; break;
			case AlchemyOption.INT_UP: INT += (int)o.Value; break;
			case AlchemyOption.CON_UP: CON += (int)o.Value; break;
			case AlchemyOption.MAN_ADD_DAMAGE: ManAddDmg += o.Value; break;
			case AlchemyOption.WOMAN_ADD_DAMAGE: WomanAddDmg += o.Value; break;
			case AlchemyOption.MON_ADD_DAMAGE: MonAddDmg += o.Value; break;
			case AlchemyOption.DEVIL_ADD_DAMAGE: DevilAddDmg += o.Value; break;
			case AlchemyOption.MAN_ADD_DEF: ManAddDef += o.Value; break;
			case AlchemyOption.WOMAN_ADD_DEF: WomanAddDef += o.Value; break;
			case AlchemyOption.MON_ADD_DEF: MonAddDef += o.Value; break;
			case AlchemyOption.DEVIL_ADD_DEF: DevilAddDef += o.Value; break;
			}
		}

		// These assignments overwrite the secondary stats, so everything added after this point is
		// on top of the primary-derived values.
		maxHp = get_UnitDataForStat( StatType.MaxHp, CON, STR, DEX, INT );
		AD = get_UnitDataForStat( StatType.AD, CON, STR, DEX, INT );
		AP = get_UnitDataForStat( StatType.AP, CON, STR, DEX, INT );
		AdDefence = get_UnitDataForStat( StatType.AdDefence, CON, STR, DEX, INT );
		ApDefence = get_UnitDataForStat( StatType.ApDefence, CON, STR, DEX, INT );
		cri = get_UnitDataForStat( StatType.Cri, CON, STR, DEX, INT );
		adAvoid = get_UnitDataForStat( StatType.AdAvoid, CON, STR, DEX, INT );
		apAvoid = get_UnitDataForStat( StatType.ApAvoid, CON, STR, DEX, INT );
		// Attack and move speed start from the row's defaults.
		attackSpeed = t.DefAtkSpd;
		moveSpeed = t.DefMoveSpd;

		for( int i = 0; i < equipmentArr.Length; ++i )
			for( int n = 0, max = equipmentArr[i].get_OptionLength(); n < max; ++n )
				add_Stat( equipmentArr[i].get_OptionStatType( n ), equipmentArr[i].get_OptionNum( n ) + equipmentArr[i].get_RefOptionNum( n ) );

		// Polishing applies from evolution SUnitPolishingStar up to the current one. Stat i of
		// step e reads entry e × 10 + i.
		for( int e = DefineClass.SUnitPolishingStar; e <= evolutionNum; ++e )
		{
			UnitPolishingTableData pol = TableDataManager.instance.get_unitPolishingData( t.growType, e );
			if( pol != null )
				for( int i = 0; i < pol.statTypeList.Count; ++i )
					add_Stat( pol.statTypeList[i], getUnitPolishingData( e, i ) );
		}

		if( _bPowerUp )
		{
			// The 10% raise comes before the battle buffs, so those apply to the raised values.
			AD = (int)( AD * 1.1f );
			AP = (int)( AP * 1.1f );
		}
		// Buffs and the tribe debuff apply only in battle and never to lobby stats.
		if( _bBattle && !_bLobby )
		{
			// Example: AD 1000 with a buff total of 15 gains 150.
			AD += (int)( AD * get_BuffValue( StageEventType.AD, _guildBuff, _teamSkill ) * 0.01f );
			AP += (int)( AP * get_BuffValue( StageEventType.AP, _guildBuff, _teamSkill ) * 0.01f );
			attackSpeed += attackSpeed * get_BuffValue( StageEventType.AttackSpeed, _guildBuff, _teamSkill ) * 0.01f;
			// Assigned rather than added: the total from the guild and the team skill tree.
			reduceCoolTime = get_BuffValue( StageEventType.ReduceCoolTime, _guildBuff, _teamSkill );
			// Applies only when the debuff is asked for, the unit's tribe differs from the given
			// one, and the selected stage's dungeon type counts as a tribe dungeon.
			if( _bTribeBuff && _tribe != TribeType.None && t.tribeType != _tribe
				&& GameData.SelectStage != null && BattleManager.check_TribeBuffDungeon( GameData.SelectStage.dungeonType ) )
			{
				// Cuts AD and AP by DefineClass.TRIBE_TYPE_MIN_DMG as a fraction of each.
				AD -= (int)( AD * DefineClass.TRIBE_TYPE_MIN_DMG );
				AP -= (int)( AP * DefineClass.TRIBE_TYPE_MIN_DMG );
			}
		}

		// Uses the final attack speed, after the buffs.
		attackDelay = get_AttackDelay( attackSpeed );
		set_SkillPassive( t );
		// With the example stats, 600/10 + 80 + 20 + 50 + 35 + 25 + 12 + 12 = 294. In battle,
		// power includes the buffs.
		power = ( maxHp / 10 ) + AD + AP + AdDefence + ApDefence + cri + adAvoid + apAvoid;
	}

	/// <summary>
	/// A buff's percent from the guild (level and captured worlds) and the team skill tree.
	/// </summary>
	static float get_BuffValue( StageEventType _type, GuildBuffData _guildBuff, TeamSkillTree _teamSkill )
	{
		float _value = 0f;
		// An absent key leaves 0; the team skill's value is added to it.
		if( _guildBuff != null )	_guildBuff.totalBuff.TryGetValue( _type, out _value );
		if( _teamSkill != null )	_value += _teamSkill.get_TeamSkillValue( _type );
		return _value;
	}

	/// <summary>
	/// Aura and passive skills of the unit's skills fill the aura and passive fields. The buffs that
	/// the unit's own stats give on a hit or an attack (incapacitation, bleeding's defence cut, the
	/// attack speed and AD stacks) are registered under the stat that carries each (0: none).
	/// </summary>
	void set_SkillPassive( UnitTableData _t )
	{
		// These ids hold StatType numbers, not skill table ids, and are set only when the stat is
		// above 0.
		incapacitationSkillID = Incapacitation > 0f ? (int)StatType.Incapacitation : 0;
		bleedingAddReduceDefSkillID = BleedingAddReduceDef > 0f ? (int)StatType.BleedingAddReduceDef : 0;
		buffAtkSpeedSkillID = BuffAtkSpeedMaxPer > 0f ? (int)StatType.BuffAtkSpeedMaxPer : 0;
		buffAdAtkSkillID = BuffAdAtkMaxPer > 0f ? (int)StatType.BuffAdAtkMaxPer : 0;
		AuraSkillID = 0; AuraCmdType = SkillCommandType.none; AuraValue = 0f; AuraRange = 0;
		SpPassiveSkillID = 0; SpPassiveType = SkillCommandType.none; SpPassiveValue = SpPassiveTime = 0f;
		PassiveBuffSkillList.Clear();
		// Only the slots opened by evolution are scanned. The first passive targeting All becomes
		// the aura; every other passive goes to the list.
		for( int i = 0; i < _t.aSkill.Length && i < haveSkillNum; ++i )
		{
			SkillTableData sk = TableDataManager.instance.get_SkillTableData( _t.aSkill[i] );
			if( sk == null || sk.mainType != SkillMainType.Passive )	continue;
			// The level comes from the same slot index as the skill.
			int lv = i < skillLevelArr.Length ? (int)skillLevelArr[i] : 1;
			if( sk.target == SkillTarget.All && AuraSkillID == 0 )
			{
				AuraSkillID = sk.idx; AuraCmdType = sk.cmdType; AuraValue = sk.get_SkillValue( 0, lv ); AuraRange = (int)sk.skillArea;
			}
			else
				PassiveBuffSkillList.Add( sk.idx );
		}
		for( int i = 0; i < spSkillIdx.Length; ++i )
		{
			SkillTableData sk = TableDataManager.instance.get_SkillTableData( spSkillIdx[i] );
			if( sk == null )	continue;
			// Value 0 is the passive value and value 1 its time, both read at level 1. Only the
			// first entry with a table row is used.
			SpPassiveSkillID = sk.idx; SpPassiveType = sk.cmdType; SpPassiveValue = sk.get_SkillValue( 0, 1 ); SpPassiveTime = sk.get_SkillValue( 1, 1 );
			break;
		}
	}
	#endregion
}
