/*
 * Parses a package row into the item index being bought, up to five granted items and a final
 * integer field.
 */
using UnityEngine;
using System.Collections.Generic;

public class OverlapPackageTableData
{
    private int     m_nBuyItIdx;

    private List<GetItemData> m_GetItemList = new List<GetItemData>();
    private int m_nVmCh;

    public OverlapPackageTableData(List<object> _values)
    {
        int i = 0;

        //BuyItIdx
        this.m_nBuyItIdx = System.Convert.ToInt32(_values[i++]);

        m_GetItemList.Clear();


        // Each of the five slots always consumes three values, so a row has 17 values; slots whose
        // type is 0 or less are skipped, e.g. two filled slots give a list of two.
        for(int j = 0; j < 5; j++)
        {
            MoneyType itemType = (MoneyType)System.Convert.ToInt32(_values[i++]);
            int GetItIdx     = System.Convert.ToInt32(_values[i++]);
            int GetItNum     = System.Convert.ToInt32(_values[i++]);

            if( itemType > 0 )
                m_GetItemList.Add(new GetItemData(itemType, GetItIdx, GetItNum, -1));
        }

        m_nVmCh = System.Convert.ToInt32(_values[i++]);
    }

    public int buyItIdx
    {
        get { return m_nBuyItIdx; }
    }

    public List<GetItemData> getItemList
    {
        get { return m_GetItemList; }
    }
    
    public int VmCh
    {
        get { return m_nVmCh; }
    }
    
}
