using System;
using System.Collections.Generic;

/// <summary>
/// One unit (hero or monster) row. Columns: tableID, assetID, name, title, jobType, tribeType, attackType,
/// heroType, monGroupType, growType, aiType, aiCCType, aiDmgType, attackRange, DefMoveSpd, DefAtkSpd,
/// DefAtkCool, STR, DEX, INT, CON, strUp, dexUp, intUp, conUp (per level), maxSkillNum, aSkill [json],
/// aPartyCombie [json]. Skins, sale shops, drop stages and sounds are linked in by TableDataManager.
/// </summary>
public class UnitTableData
{
	public int tableID { get; private set; }
	public int assetID { get; private set; }
	public string name { get; private set; }
	public string title { get; private set; }
	public JobType jobType { get; private set; }
	public TribeType tribeType { get; private set; }
	public AttackType attackType { get; private set; }
	public TimeDungeonType heroType { get; private set; }
	public MonGroupType monGroupType { get; private set; }
	public int growType { get; private set; }
	public AIType aiType { get; private set; }
	public AICCType aiCCType { get; private set; }
	public TribeType aiDmgType { get; private set; }
	public int attackRange { get; private set; }
	public float DefMoveSpd { get; private set; }
	public float DefAtkSpd { get; private set; }
	public float DefAtkCool { get; private set; }
	public int STR { get; private set; }
	public int DEX { get; private set; }
	public int INT { get; private set; }
	public int CON { get; private set; }
	public float strUp { get; private set; }
	public float dexUp { get; private set; }
	public float intUp { get; private set; }
	public float conUp { get; private set; }
	public int maxSkillNum { get; private set; }
	public int[] aSkill { get; private set; }
	public int[] aPartyCombie { get; private set; }

	public string normalAtkSnd { get; private set; }
	public string hitSnd { get; private set; }
	public string dieSnd { get; private set; }
	public string bossEnterSnd { get; private set; }
	string[] m_aSkillSnd = new string[0];

	public List<ShopType> sellShopList = new List<ShopType>();
	public List<StageData> dropStageList = new List<StageData>();
	List<UnitSkinTableData> m_SkinList = new List<UnitSkinTableData>();

	public UnitTableData( List<object> v )
	{
		int i = 0;
		tableID = Convert.ToInt32( v[i++] );
		assetID = Convert.ToInt32( v[i++] );
		name = Convert.ToString( v[i++] );
		title = Convert.ToString( v[i++] );
		jobType = (JobType)Convert.ToInt32( v[i++] );
		tribeType = (TribeType)Convert.ToInt32( v[i++] );
		attackType = (AttackType)Convert.ToInt32( v[i++] );
		heroType = (TimeDungeonType)Convert.ToInt32( v[i++] );
		monGroupType = (MonGroupType)Convert.ToInt32( v[i++] );
		growType = Convert.ToInt32( v[i++] );
		aiType = (AIType)Convert.ToInt32( v[i++] );
		aiCCType = (AICCType)Convert.ToInt32( v[i++] );
		aiDmgType = (TribeType)Convert.ToInt32( v[i++] );
		attackRange = Convert.ToInt32( v[i++] );
		DefMoveSpd = Convert.ToSingle( v[i++] );
		DefAtkSpd = Convert.ToSingle( v[i++] );
		DefAtkCool = Convert.ToSingle( v[i++] );
		STR = Convert.ToInt32( v[i++] );
		DEX = Convert.ToInt32( v[i++] );
		INT = Convert.ToInt32( v[i++] );
		CON = Convert.ToInt32( v[i++] );
		strUp = Convert.ToSingle( v[i++] );
		dexUp = Convert.ToSingle( v[i++] );
		intUp = Convert.ToSingle( v[i++] );
		conUp = Convert.ToSingle( v[i++] );
		maxSkillNum = Convert.ToInt32( v[i++] );
		aSkill = TableDataManager.get_IntArray( v[i++] );
		aPartyCombie = TableDataManager.get_IntArray( v[i++], 3 );
	}

	public List<UnitSkinTableData> getSkinList() { return m_SkinList; }

	/// <summary>
	/// The skill's slot in aSkill, or -1.
	/// </summary>
	public int getSkSlotIdx( int _skillID )
	{
		return Array.IndexOf( aSkill, _skillID );
	}

	/// <summary>
	/// The sound played with the given skill of this unit (empty when it has none).
	/// </summary>
	public string mainSkillAddSnd( int _skillID )
	{
		int slot = getSkSlotIdx( _skillID );
		return ( slot >= 0 && slot < m_aSkillSnd.Length ) ? m_aSkillSnd[ slot ] : string.Empty;
	}

	public void clear_LinkData()
	{
		sellShopList.Clear();
		dropStageList.Clear();
		m_SkinList.Clear();
	}

	/// <summary>
	/// Sound set: { "IDX", "Atk", "Hit", "Die", "Boss", "Skill": [..] } (UnitSound/BossSound files).
	/// </summary>
	public void set_SoundData( Dictionary<string, object> _data )
	{
		if( _data.ContainsKey( "Atk" ) )	normalAtkSnd = Convert.ToString( _data["Atk"] );
		if( _data.ContainsKey( "Hit" ) )	hitSnd = Convert.ToString( _data["Hit"] );
		if( _data.ContainsKey( "Die" ) )	dieSnd = Convert.ToString( _data["Die"] );
		if( _data.ContainsKey( "Boss" ) )	bossEnterSnd = Convert.ToString( _data["Boss"] );
		set_SkillSound( _data, "Skill" );
	}

	/// <summary>
	/// Voice set: { "IDX", "Voice": [..] } per skill slot; it replaces the skill sounds.
	/// </summary>
	public void set_VoiceData( Dictionary<string, object> _data )
	{
		set_SkillSound( _data, "Voice" );
	}

	void set_SkillSound( Dictionary<string, object> _data, string _key )
	{
		if( !_data.ContainsKey( _key ) )	return;
		List<object> lst = _data[ _key ] as List<object>;
		if( lst == null )	return;
		m_aSkillSnd = new string[ lst.Count ];
		for( int i = 0; i < lst.Count; ++i )
			m_aSkillSnd[ i ] = Convert.ToString( lst[ i ] );
	}
}
