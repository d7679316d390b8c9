/*
 * Holds a fixed row of five item icons and refills it from a data list. Initialize must run first
 * to create the icons; update_ItemList then releases each slot and fills or hides it. The other
 * methods reset, release or look up those same five icons.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemIconScrollGroup : MonoBehaviour
{
	public int m_nListIndex;
	
	public Transform m_ListTr;
	
	List<Item_IconObj> m_ItemList = new List<Item_IconObj>();
	
	public void Initialize(int _idx)
	{
		m_nListIndex = _idx;
		
		Item_IconObj icon = null;
		Vector3 pos = Vector3.zero;
		Vector3 scale = new Vector3(0.86f, 0.86f, 1f);

		// Slots are spaced 80 apart, giving x = -160, -80, 0, 80, 160, and start hidden until data
		// arrives.
		for (int i = 0; i < 5; i++)
		{
			pos.x = (-160 + (80 * i));
			icon = UIManager.instance.MakeItemIconObj(m_ListTr, pos);
			icon.transform.localScale = scale;
			icon.gameObject.SetActive(false);

			m_ItemList.Add(icon);
		}
	}

	public void update_ItemList(List<ItemIconData> _pData, ItemIcon_ClickDel _clickDel, ItemIcon_ClickDel _minusDel)
	{
		// Every slot is released before reuse; entries past the fifth in _pData are ignored, and
		// slots beyond _pData.Count are hidden.
		for (int i = 0; i < m_ItemList.Count; ++i)
		{
			m_ItemList[i].Release();

			if( i < _pData.Count)
			{
				m_ItemList[i].gameObject.SetActive(true);
				m_ItemList[i].set_IconData(_pData[i], _clickDel);
				m_ItemList[i].set_MinusBtnEvent(_minusDel);
				m_ItemList[i].GlowEffectOn(false);

				// 튜토 (제작 아이템)
				if (TutoManager.instance.IsPlay && _pData[i].tableID == (int)MonsterType.ft18_ChangeSapphireGrade)
					TutoManager.instance.BtnAdd((int)TutoProgress.tp70_CreateSapphire, m_ItemList[i].m_Collider.gameObject);
			}
			else
			{
				m_ItemList[i].gameObject.SetActive(false);
			}
		}
	}

    public void reset_ItemList()
    {
        for (int i = 0; i < m_ItemList.Count; ++i)
            m_ItemList[i].ReinforceMatInitialize();
    }

	public void release_ItemList()
	{
		for (int i = 0; i < m_ItemList.Count; ++i)
			 m_ItemList[i].Release();
	}

	/// <summary>
	/// Returns the first slot matching both table id and money type, or null when none match.
	/// </summary>
	public Item_IconObj get_Item(int _tableID, MoneyType _type)
	{
		for (int i = 0; i < m_ItemList.Count; ++i)
		{
			if (m_ItemList[i].tableID == _tableID && m_ItemList[i].type == _type)
				 return m_ItemList[i];
		}

		return null;
	}
}
