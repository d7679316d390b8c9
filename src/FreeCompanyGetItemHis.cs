/*
 * Fills a free-company history panel with the boss, the gold gained and a grid of dropped-item
 * icons. Icons sit four to a row at 96-unit spacing, and the scroll length is set from the row
 * count. Release frees the boss view and every icon that was created.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyGetItemHis : MonoBehaviour {

    public FreeCompanyBossInfoWindow m_BossInfoWindow;
    public tk2dUIScrollableArea m_ScrollArea;
    public Transform m_Tr;
    public TextMesh m_GetGoldText;

    float GAP = 96.0f;
    int MAX_WIDTH = 4;
    float ITEM_SCALE = 0.8f;
    /// <summary>
    /// Changed in place by set_List, so counts above eight use whatever value it already holds.
    /// </summary>
    Vector3 START_POS = new Vector3(-144.0f, 51.0f, 0.0f);

    List<Item_IconObj>  m_ItemIconList = new List<Item_IconObj>();
    
    public void set_List(FreeCompanyData _data)
    {
        m_BossInfoWindow.set_Unit(_data.monIndex/10, _data.monGradeNum, false);
        m_GetGoldText.text = _data.getGoldNum.ToString();

        if (_data.dropItemList.Count <= 4)
        {
            // Centres a single row; for example, three items give -96, so the icons sit at -96, 0
            // and 96.
            float halfXPos = (_data.dropItemList.Count - 1) * (-GAP / 2.0f);

            START_POS.y = 0.0f;
            START_POS.x = halfXPos;
        }
        else if (_data.dropItemList.Count <= 8)
        {
            // Five to eight items make two rows, at +48 and -48 around the centre.
            START_POS.y = (GAP / 2.0f);
        }

        for (int i = 0; i < _data.dropItemList.Count; i++)
        {
            int x = i % MAX_WIDTH;
            int y = i / MAX_WIDTH;

            GetItemData itemData = _data.dropItemList[i];

            Item_IconObj iconObj = UIManager.instance.MakeItemIconObj(m_Tr, START_POS + new Vector3(x * GAP, -y * GAP, 0.0f));
            iconObj.transform.localScale = Vector3.one;
            iconObj.set_IconData(itemData.itemIconType, itemData.itemID);
            iconObj.set_HaveNum((int)itemData.itemCount);
            m_ItemIconList.Add(iconObj);
        }

        // For example, nine items give three rows and a content length of 96 × 0.8 × 3 = 230.4.
        int lineNum = Mathf.CeilToInt((float)_data.dropItemList.Count / (float)MAX_WIDTH);
        m_ScrollArea.ContentLength = GAP * ITEM_SCALE * lineNum;
    }

    public void Release()
    {
        m_BossInfoWindow.Release();

        for (int i = 0; i < m_ItemIconList.Count; i++)
        {
            m_ItemIconList[i].Release();
        }
    }
}
