using System.Collections.Generic;

/// <summary>
/// An item given or shown: its kind (MoneyType), table index and count. An alchemy stone also
/// keeps its equipment slot (type * 10 + slot, -1 in the bag).
/// </summary>
public class GetItemData
{
	/// <summary>
	/// Item kinds checked against itemIconType.
	/// </summary>
	public static class GetItemIconType
	{
		public const MoneyType None = MoneyType.None;
	}

	public MoneyType itemIconType;
	public int itemID;
	public long itemCount;
	public int AlchemyTypeNSlot = -1;
	public AlchemyData alchemyData;

	public GetItemData( MoneyType _type, int _itemID, long _count, int _alchemyTypeNSlot )
	{
		itemIconType = _type;
		itemID = _itemID;
		itemCount = _count;
		AlchemyTypeNSlot = _alchemyTypeNSlot;
	}

	public GetItemData( MoneyType _type, int _itemID, long _count ) : this( _type, _itemID, _count, -1 ) { }

	public GetItemData( MoneyType _type, int _itemID ) : this( _type, _itemID, 1, -1 ) { }

	public GetItemData( AlchemyData _alchemy, bool _isBag )
		: this( MoneyType.Alchemy, _alchemy.Index, _alchemy.Count, _isBag ? -1 : (int)_alchemy.UnitEquipType * 10 + _alchemy.SlotNo )
	{
		alchemyData = _alchemy;
	}

	public void reset_ItemCount( long _count )
	{
		itemCount = _count;
	}

	/// <summary>
	/// How many of this item the player holds.
	/// </summary>
	public long get_ItemCount()
	{
		return UserMain.instance.get_ItemCount( itemIconType, itemID );
	}

	public string get_ItemName()
	{
		switch( itemIconType )
		{
		case MoneyType.Mon:
		case MoneyType.SoStn:
			{
				UnitTableData t = TableDataManager.instance.get_UnitTable( itemID );
				return t != null ? t.name : string.Empty;
			}
		case MoneyType.PmtMtr:
		case MoneyType.MTRPMTMTR:
			{
				UpgradeUnitMatTableData t = TableDataManager.instance.get_UpgradeUnitMatTableData( itemID );
				return t != null ? t.name : string.Empty;
			}
		case MoneyType.UpMtr:
			{
				EquipmentMatTableData t = TableDataManager.instance.get_EquipmentMatTableData( itemID );
				return t != null ? t.name : string.Empty;
			}
		case MoneyType.Equip:
			{
				EquipmentTableData t = TableDataManager.instance.get_EquipmentTableData( itemID );
				return t != null ? t.name : string.Empty;
			}
		case MoneyType.EtcIt:
			{
				EtcItemTableData t = TableDataManager.instance.get_EtcItemTableData( itemID );
				return t != null ? t.name : string.Empty;
			}
		}
		string name;
		return TextData.UserPointText.TryGetValue( (int)itemIconType, out name ) ? name : string.Empty;
	}

	/// <summary>
	/// The level a unit needs to use this promotion material; 0 for other items.
	/// </summary>
	public int get_LimitLevel()
	{
		if( itemIconType != MoneyType.PmtMtr && itemIconType != MoneyType.MTRPMTMTR )	return 0;
		UpgradeUnitMatTableData t = TableDataManager.instance.get_UpgradeUnitMatTableData( itemID );
		return t != null ? t.limitLevel : 0;
	}

	/// <summary>
	/// The gold one of this item sells for (a soul stone: silver bells); 0 when it cannot be sold.
	/// </summary>
	public int get_PriceNum()
	{
		switch( itemIconType )
		{
		case MoneyType.PmtMtr:
		case MoneyType.MTRPMTMTR:
			{
				UpgradeUnitMatTableData t = TableDataManager.instance.get_UpgradeUnitMatTableData( itemID );
				return t != null ? t.get_SellPrice() : 0;
			}
		case MoneyType.UpMtr:
			{
				EquipmentMatTableData t = TableDataManager.instance.get_EquipmentMatTableData( itemID );
				return t != null ? t.get_SellPrice() : 0;
			}
		case MoneyType.EtcIt:
			{
				EtcItemTableData t = TableDataManager.instance.get_EtcItemTableData( itemID );
				return t != null ? t.sellPrice : 0;
			}
		case MoneyType.SoStn:
			return DefineClass.UNIT_PIECE_SELL_PRICE_SVBELL;
		}
		return 0;
	}
}
