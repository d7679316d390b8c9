using System;
using System.Collections.Generic;

/// <summary>
/// One free company (mercenary boss) round: { "IDX", "MonIdx", "Grade", "CurHp", "MaxHp", "RstCnt",
/// "Gold", "RwdFlg" (0/1), "ItemLst": [[type, index, count], ...] }.
/// </summary>
public class FreeCompanyData
{
	public int freeCompayIndex;
	public int monIndex;
	public int monGradeNum;
	public int currentHp;
	public int maxHp;
	public int monResetCount;
	public int getGoldNum;
	public bool bGetItem;
	public List<GetItemData> dropItemList = new List<GetItemData>();

	public FreeCompanyData( Dictionary<string, object> _data )
	{
		freeCompayIndex = JsonDecode.toInt( JsonKey.IDX, _data );
		monIndex = JsonDecode.toInt( JsonKey.MonIdx, _data );
		monGradeNum = get_Int( _data, "Grade" );
		currentHp = get_Int( _data, "CurHp" );
		maxHp = get_Int( _data, "MaxHp" );
		monResetCount = get_Int( _data, "RstCnt" );
		getGoldNum = get_Int( _data, JsonKey.Gold );
		bGetItem = get_Int( _data, "RwdFlg" ) != 0;
		if( _data.ContainsKey( JsonKey.ItemLst ) )
		{
			List<object> lst = _data[ JsonKey.ItemLst ] as List<object>;
			for( int i = 0; lst != null && i < lst.Count; ++i )
			{
				List<object> one = (List<object>)lst[i];
				add_DropItemHisData( (MoneyType)Convert.ToInt32( one[0] ), Convert.ToInt32( one[1] ), Convert.ToInt32( one[2] ) );
			}
		}
	}

	static int get_Int( Dictionary<string, object> _data, string _key )
	{
		return _data.ContainsKey( _key ) ? Convert.ToInt32( _data[_key] ) : 0;
	}

	/// <summary>
	/// Adds a drop to the round's history, stacking it onto the same item when already there; gold
	/// is summed apart.
	/// </summary>
	public void add_DropItemHisData( MoneyType _type, int _index, int _count )
	{
		bGetItem = true;
		if( _type == MoneyType.Gold )
		{
			getGoldNum += _count;
			return;
		}
		for( int i = 0; i < dropItemList.Count; ++i )
		{
			if( dropItemList[i].itemIconType == _type && dropItemList[i].itemID == _index )
			{
				dropItemList[i].itemCount += _count;
				return;
			}
		}
		dropItemList.Add( new GetItemData( _type, _index, _count, -1 ) );
	}
}
