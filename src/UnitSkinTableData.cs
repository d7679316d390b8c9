using System;
using System.Collections.Generic;

/// <summary>
/// One unit skin row. Columns: m_nIDX, m_nUnitTableID, m_nNum (skin number, 0 = base), m_skinName,
/// m_buyType, price, optionType, optionValue.
/// </summary>
public class UnitSkinTableData
{
	public int m_nIDX;
	public int m_nUnitTableID;
	public int m_nNum;
	public string m_skinName;
	public MoneyType m_buyType;
	int m_nPrice;
	public SkinOptionType optionType;
	public int optionValue;

	public UnitSkinTableData( List<object> v )
	{
		int i = 0;
		m_nIDX = Convert.ToInt32( v[i++] );
		m_nUnitTableID = Convert.ToInt32( v[i++] );
		m_nNum = Convert.ToInt32( v[i++] );
		m_skinName = Convert.ToString( v[i++] );
		m_buyType = (MoneyType)Convert.ToInt32( v[i++] );
		m_nPrice = Convert.ToInt32( v[i++] );
		optionType = (SkinOptionType)Convert.ToInt32( v[i++] );
		optionValue = Convert.ToInt32( v[i++] );
	}

	/// <summary>
	/// The price less the sale event's percent, when one runs for this skin.
	/// </summary>
	public int get_SalePrice( SysOpConEvtData _sale )
	{
		if( _sale == null )	return m_nPrice;
		return m_nPrice - m_nPrice * _sale.conVal / 100;
	}
}
