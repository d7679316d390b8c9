using System;
using System.Collections.Generic;

/// <summary>
/// An alchemy stone. Bag row: [Index, Grade, [[option, value], ...]]. Equipped row: [unit Index,
/// equipment type, SlotNo (both from 1), Grade, [[option, value], ...]].
/// </summary>
public class AlchemyData
{
	public int Index;
	public EquipmentGrade Grade;
	public EquipmentType UnitEquipType;
	public int SlotNo;
	public int Count = 1;
	public List<AlchemyOptionData> OptionList = new List<AlchemyOptionData>();

	public AlchemyData( List<object> _data, bool _isBag )
	{
		int i = 0;
		Index = Convert.ToInt32( _data[i++] );
		if( !_isBag )
		{
			// The server counts the equipment type and the slot from 1, as the requests send them
			// (NetManager.SendAlchemysWr/Strip add 1); the lookups (type * 10 + slot) count from 0.
			UnitEquipType = (EquipmentType)( Convert.ToInt32( _data[i++] ) - 1 );
			SlotNo = Convert.ToInt32( _data[i++] ) - 1;
		}
		Grade = (EquipmentGrade)Convert.ToInt32( _data[i++] );
		if( i < _data.Count )
		{
			List<int[]> opts = TableDataManager.get_PairList( _data[i++] );
			for( int n = 0; n < opts.Count; ++n )
				OptionList.Add( new AlchemyOptionData( (AlchemyOption)opts[n][0], opts[n][1] ) );
		}
	}

	/// <summary>
	/// A reward stone known only by its grade id and count.
	/// </summary>
	public AlchemyData( int _gradeID, long _count )
	{
		Index = _gradeID;
		Grade = (EquipmentGrade)_gradeID;
		Count = (int)_count;
	}

	float sum( AlchemyOption _from, AlchemyOption _to )
	{
		float ret = 0f;
		for( int i = 0; i < OptionList.Count; ++i )
			if( OptionList[i].Option >= _from && OptionList[i].Option <= _to )
				ret += OptionList[i].Value;
		return ret;
	}

	public float AtkValue() { return sum( AlchemyOption.MAN_ADD_DAMAGE, AlchemyOption.DEVIL_ADD_DAMAGE ); }
	public float DefValue() { return sum( AlchemyOption.MAN_ADD_DEF, AlchemyOption.DEVIL_ADD_DEF ); }
	public float StatValue() { return sum( AlchemyOption.STR_UP, AlchemyOption.CON_UP ); }
	public float TotValue() { return sum( AlchemyOption.MAN_ADD_DAMAGE, AlchemyOption.CON_UP ); }

	/// <summary>
	/// Adds this stone's option values into slot 0 (old stone) or slot 1 (new stone) of each option's pair.
	/// </summary>
	public void GetOptionValueSum( ref Dictionary<AlchemyOption, List<float>> _dic, bool _isOld )
	{
		for( int i = 0; i < OptionList.Count; ++i )
		{
			if( !_dic.ContainsKey( OptionList[i].Option ) )
				_dic.Add( OptionList[i].Option, new List<float> { 0f, 0f } );
			_dic[ OptionList[i].Option ][ _isOld ? 0 : 1 ] += OptionList[i].Value;
		}
	}
}
