/*
 * Keeps the drop boxes of the current battle under one root object, along with the totals picked
 * up per money type. make_InGameItem creates a box and its control. Update sends landed boxes
 * toward the HUD icon; as a plain class, it runs only when a caller invokes it.
 * set_RemoveAndGetItem adds an item's count to the totals, tells the HUD and destroys the item,
 * and Release empties everything between battles.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drop boxes of a battle: makes them where a monster died, sends each to the UI item icon once
/// it has landed, and counts what was picked up per money type.
/// </summary>
public class InGameItemManager
{
	static InGameItemManager m_instance;
	/// <summary>
	/// Lazily created plain object, not a component, so scene loads don't remove it and its state
	/// stays until Release.
	/// </summary>
	public static InGameItemManager instance
	{
		get
		{
			if (m_instance == null)
				m_instance = new InGameItemManager();
			return m_instance;
		}
	}

	const string DropBoxPath = "Effect/Etc/DropBox";
	const float PickUpWait = 0.5f;

	List<InGameItemControl> m_ItemList = new List<InGameItemControl>();
	Dictionary<MoneyType, int> m_GetCount = new Dictionary<MoneyType, int>();
	Transform m_Root;

	public Dictionary<MoneyType, int> getCount { get { return m_GetCount; } }

	public void init_InGameItemManager()
	{
		Release();
		m_Root = new GameObject("InGameItem").transform;
	}

	public void make_InGameItem(Vector3 _startPos, Vector3 _endPos, Vector3 _unitPos, float _dropTime, GetItemData _data)
	{
		// A missing root is recreated here, so boxes can be made even before
		// init_InGameItemManager.
		if (m_Root == null)
			m_Root = new GameObject("InGameItem").transform;
		Object _res = Resources.Load(DropBoxPath);
		GameObject _box = _res != null ? Object.Instantiate(_res) as GameObject : null;
		// Without the prefab, an empty GameObject is used as the box so the control still gets
		// one.
		if (_box == null)
			_box = new GameObject("DropBox");
		InGameItemControl _item = new GameObject("InGameItemControl").AddComponent<InGameItemControl>();
		_item.transform.parent = m_Root;
		_item.set_ItemDropPos(_box, _startPos, _endPos, _unitPos, _dropTime, _item.transform, _data);
		// Gold drops get the gold box look; every other type gets the normal box.
		_item.set_BoxTextureType(_data.itemIconType == MoneyType.Gold ? InGameItemControl.BoxType.Gold : InGameItemControl.BoxType.Normal);
		m_ItemList.Add(_item);
	}

	public void get_Item(GetItemData _data)
	{
		int _count;
		// A type not yet counted reads as 0. Picking up 30 and then 20 gold leaves 50, and the HUD
		// shows 50.
		m_GetCount.TryGetValue(_data.itemIconType, out _count);
		_count += (int)_data.itemCount;
		m_GetCount[_data.itemIconType] = _count;
		if (UIManager.instance.m_pGameUI != null)
			UIManager.instance.m_pGameUI.set_ItemText(_data.itemIconType, _count);
	}

	/// <summary>Landed boxes fly to the item icon of the battle UI.</summary>
	public void Update()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			InGameItemControl _item = m_ItemList[i];
			if (_item != null && _item.get_State() == InGameItemControl.State.End)
				moveToUI(_item, PickUpWait);
		}
	}

	void moveToUI(InGameItemControl _item, float _wait)
	{
		Vector3 _iconPos = UIManager.instance.m_pGameUI != null ? UIManager.instance.m_pGameUI.get_ItemIconPos(_item.itemData.itemIconType) : Vector3.zero;
		_item.move_UIIcon(_wait, _iconPos);
	}

	public void get_AllItem()
	{
		// The loop walks backwards because set_RemoveAndGetItem removes each item from this same
		// list. The final Clear drops null or Destroy-state entries left behind.
		for (int i = m_ItemList.Count - 1; i >= 0; i--)
		{
			InGameItemControl _item = m_ItemList[i];
			if (_item != null && _item.get_State() != InGameItemControl.State.Destroy)
				set_RemoveAndGetItem(_item);
		}
		m_ItemList.Clear();
	}

	public void set_RemoveAndGetItem(InGameItemControl _item)
	{
		m_ItemList.Remove(_item);
		if (_item.itemData != null)
		{
			get_Item(_item.itemData);
			if (UIManager.instance.m_pGameUI != null)
				UIManager.instance.m_pGameUI.getItemEffect(_item.itemData.itemIconType);
		}
		_item.ItemDestory();
	}

	public void Release()
	{
		for (int i = 0; i < m_ItemList.Count; i++)
		{
			if (m_ItemList[i] != null)
				m_ItemList[i].ItemDestory();
		}
		m_ItemList.Clear();
		m_GetCount.Clear();
		// The root goes only after its items, and the field is nulled so the next init or
		// make_InGameItem creates a fresh one.
		if (m_Root != null)
			Object.Destroy(m_Root.gameObject);
		m_Root = null;
	}
}
