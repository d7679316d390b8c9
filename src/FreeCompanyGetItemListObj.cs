/*
 * Fills a scrolling strip with one icon per received item and shows a box effect with the item
 * count. The box prefab is instantiated once, moved under m_BoxTr, put on the GUI layer and given
 * particles scaled to m_BoxTr's x scale; later calls only change its grade. Each call appends new
 * icons, and Release is what empties the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyGetItemListObj : MonoBehaviour {
    public tk2dUIScrollableArea m_ScrollArea;
    public Transform m_ScrollContentTr;

	public Transform m_BoxTr;
	public tk2dTextMesh m_BoxCountText;
	FreeCompanyItemCon m_BoxItem;
	EventIconObj evtIconObj;

    private List<Item_IconObj> m_ItemIconList = new List<Item_IconObj>();

    int getItemGap = 10;
    int getItemWid = 90;
    float StartX = -180f;
    float TransScale = 0.7f;

	public void set_FreeCompanyGetItemList(int _boxGrade, List<GetItemData> _getItemList)
	{
        if (m_BoxItem == null)
        {
            GameObject obj = Instantiate(Resources.Load("Effect/Etc/FreeCompanyBox")) as GameObject;
            m_BoxItem = obj.GetComponent<FreeCompanyItemCon>();
            m_BoxItem.transform.parent = m_BoxTr;
            
            m_BoxItem.transform.localPosition = Vector3.zero;
            m_BoxItem.transform.localScale = Vector3.one;
            m_BoxItem.transform.localRotation = Quaternion.identity;
            // Passes the holder's x scale so the box particles match the holder's size.
            m_BoxItem.set_ParticleScale(m_BoxTr.localScale.x);
            m_BoxItem.use_UI();
            UtilMain.ChangeLayersRecursively(null, m_BoxItem.transform, TextData.GUILayer);
        }

        m_BoxItem.set_Grade(_boxGrade);
        m_BoxCountText.text = string.Format(TextData.StatInfoText[6], _getItemList.Count);
        
        for (int i = 0; i < _getItemList.Count; i++)
        {
            // Icons step 100 units apart from StartX: index 0 sits at -180 and index 3 at 120.
            Item_IconObj obj = UIManager.instance.MakeItemIconObj(m_ScrollContentTr, new Vector3(StartX + (i * (getItemWid + getItemGap)), 0, 0));
            obj.transform.localScale = Vector3.one;
            obj.set_IconData(_getItemList[i].itemIconType, _getItemList[i].itemID);
            obj.set_HaveNum((int)_getItemList[i].itemCount);
            m_ItemIconList.Add(obj);
        }

        // The length scales the total step width by TransScale and adds one gap, so five items
        // give 5 * 100 * 0.7 + 10 = 360.
        m_ScrollArea.ContentLength = (_getItemList.Count * (getItemWid + getItemGap)) * TransScale + getItemGap;
	
		evtIconObj = EventManager.instance.set_SysOpEventIcon(Con_Nomal_Idx.FRECMY_REWARD, evtIconObj, transform, new Vector3(-131, 38, -90), 1);
    }

    public void Release()
    {
        for (int i = 0; i < m_ItemIconList.Count; i++)
            m_ItemIconList[i].Release();

        m_ItemIconList.Clear();
    }
}
