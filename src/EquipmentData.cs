using System.Collections.Generic;

/// <summary>
/// The equipment in one slot of a unit: its table row, reinforce count and the exp toward the next
/// one. Each reinforce step adds a tenth of every base option value.
/// </summary>
public class EquipmentData
{
	public int idx;
	public int tableID;
	public long equipUpgradeNum;
	public long equipUpgradeExp;

	public EquipmentData( int _idx, int _tableID, long _upgradeNum )
	{
		idx = _idx;
		tableID = _tableID;
		equipUpgradeNum = _upgradeNum;
	}

	public EquipmentTableData table { get { return TableDataManager.instance.get_EquipmentTableData( tableID ); } }

	/// <summary>
	/// Sets the reinforce values (count, exp): a forge's result, or 0 after an evolution, whose row
	/// stays until the unit takes the next one (UnitData.setUpgradeEquipment).
	/// </summary>
	public void set_UpgradeEquipment( int _upgradeNum, long _upgradeExp )
	{
		equipUpgradeNum = _upgradeNum;
		equipUpgradeExp = _upgradeExp;
	}

	/// <summary>
	/// Reinforce steps allowed: one per grade, none for equipment without a row.
	/// </summary>
	public int get_MaxUpgradeNum()
	{
		EquipmentTableData t = table;
		return t != null ? (int)t.grade : 0;
	}

	public int get_OptionLength()
	{
		EquipmentTableData t = table;
		return t != null ? t.aOption.Length : 0;
	}

	public StatType get_OptionStatType( int _i )
	{
		EquipmentTableData t = table;
		return ( t != null && _i < t.aOption.Length ) ? t.aOption[_i].statType : StatType.NONE;
	}

	public float get_OptionNum( int _i )
	{
		EquipmentTableData t = table;
		return ( t != null && _i < t.aOption.Length ) ? t.aOption[_i].statNum : 0f;
	}

	public float get_RefOptionNum( int _i )
	{
		return get_OptionNum( _i ) * 0.1f * equipUpgradeNum;
	}
}
