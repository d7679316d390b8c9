/*
 * Shows one equipment or material icon on a tk2d UI collider and passes touches on it to callbacks
 * the caller supplies. Each set_EquipData overload stores its data and list index, sets the grade
 * border and back sprites and scales the icon. It then starts an asynchronous sprite-collection
 * load whose callback applies the sprite named after the table ID. Alchemy socket sprites come
 * from the unit shown by the current UI screen, and refresh_EquipData redraws only what changed.
 * Release frees the collection handle kept by the last load.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Equipment_IconObj : MonoBehaviour
{
	public tk2dUIItem m_Collider;
    public tk2dSprite m_Sp_Icon;
    public tk2dSlicedSprite m_Sp_Border;
    public tk2dSlicedSprite m_Sp_Back;

    public GameObject m_PieceIcon;
    public Transform m_Tr_Equip;
    public GameObject m_ReinforceObj;
    public tk2dTextMesh m_ReinforceCountText;

    [HeaderAttribute("[Alchemy Info]")]
    public List<tk2dSprite> AlchemyInfoList = new List<tk2dSprite>();

    public int m_nListIdx;

    /// <summary>
    /// Set by the owned-equipment overload and by refresh_EquipData; set_ReinforceIcon reads
    /// upgrade counts from it.
    /// </summary>
    EquipmentData				m_EquipData;
    EquipmentTableData          m_EquipTableData;
    /// <summary>
    /// Only the material overloads set this. IsMat and set_LoadImg treat the icon as a material
    /// when this is set and the equipment table row is not.
    /// </summary>
    EquipmentMatTableData       m_EquipMatData;
    NextEquip_OptionDel         m_OptionDel;
    EquipIcon_ClickDel          m_ClickDel;
    EquipIcon_DeleteDel         m_deleteDel;

    /// <summary>
    /// Handle returned by the most recent load request; Release frees it.
    /// </summary>
    string m_sIconAssetName;
    /// <summary>
    /// The load callback reads this field when it completes, so the most recently requested table
    /// ID is the one applied.
    /// </summary>
    string m_spriteName;
    
    public EquipmentTableData EquipTableData
    {
        get{ return m_EquipTableData;}
    }

    public EquipmentMatTableData EquipMatData
    {
        get{ return m_EquipMatData;}
    }
	
	public EquipmentData EquipmentData
	{
		get{ return m_EquipData;}
	}

    public bool IsMat
    {
        get{ return check_Mat();}
    }

    /// <summary>
    /// These info handlers stay attached whatever data the icon later holds, but the down handler
    /// only acts on material data.
    /// </summary>
    public void Start()
    {
        m_Collider.OnDown += new System.Action(ItemInfoTouch_Down);
        m_Collider.OnRelease += new System.Action(ItemInfoTouch_Release);
    }

    void ItemInfoTouch_Down()
    {
        // Only material icons with a positive table ID open the info popup, with a quantity of one
        // and anchored to this icon. Releasing the touch closes the popup unconditionally.
        if (m_EquipMatData != null)
        {            
            if (m_EquipMatData.tableID > 0)
            {
                UIManager.instance.make_ItemInfo(new GetItemData(MoneyType.UpMtr, m_EquipMatData.tableID, 1L, -1), this.transform);
            }
        }
      
    }

    void ItemInfoTouch_Release()
    {
        UIManager.instance.release_ItemInfo();
    }

    /// <summary>
    /// Does nothing when no image load has been started.
    /// </summary>
    public void Release()
    {
        if (m_sIconAssetName != null)
        {
            AssetManager.instance.ReleaseAsset(m_sIconAssetName);
        }
    }

    /// <summary>
    /// Keeps the owned item so the reinforce label can read its upgrade numbers, then fills
    /// everything else from its table row.
    /// </summary>
    public void set_EquipData(EquipmentData _data, int _listIdx, float _size, NextEquip_OptionDel _del, bool _addDel, bool _reinforce)
    {
		m_EquipData = _data;
        set_EquipData(_data.table, _listIdx, _size, _del, _addDel, _reinforce);
    }

    public void set_EquipData(EquipmentTableData _data, int _listIdx, float _size, NextEquip_OptionDel _del, bool _addDel, bool _reinforce)
    {
        m_EquipTableData = _data;
        m_nListIdx = _listIdx;

        // When requested, the option callback gets true on touch down and false on release.
        if (_addDel == true)
        {
            m_OptionDel = _del;
            m_Collider.OnDown += new System.Action(touch_DownOptionDel);
            m_Collider.OnRelease += new System.Action(touch_ReleaseOptionDel);
        }

		m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item, (int)m_EquipTableData.grade));
		m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, (int)m_EquipTableData.grade));

        m_Tr_Equip.localScale = new Vector3(_size, _size, 1f);
        // Only material pieces show the piece marker, so table-row icons always hide it.
        m_PieceIcon.SetActive(false);

        set_LoadImg(m_EquipTableData.tableID);
		
        // The reinforce label reads m_EquipData, which only the owned-equipment overload sets.
        set_ReinforceIcon(_reinforce);
		
		RefreshAlchemyInfo();
    }
	
	/// <summary>
	/// Hides every socket first, so the icon ends with no sockets whenever no unit is found. The
	/// unit comes from the Unit_Main screen's own unit, or from GameData.SelectedUnit on the
	/// equipment info window. Any other screen leaves it null, and the method returns.
	/// </summary>
	public void RefreshAlchemyInfo()
	{
		ViewAlchemyInfo(false);
		
		UnitData _unitData = null;
		UIBase uiBase = UIManager.instance.NowUiBase();
		if( uiBase != null )
		{
			if( uiBase.uiInfoType == UI_InfoType.Unit_Main )
			{
				UI_UnitMain _UI = uiBase as UI_UnitMain;
				_unitData = _UI.unitdata;
			}
			else if( uiBase.uiInfoType == UI_InfoType.Equipment_InfoWindow )
			{
				_unitData = GameData.SelectedUnit;
			}
		}
		
		if( _unitData == null )
		{
			return;
		}
				
		if( m_EquipTableData != null )
		{
			// Only the first AlchemySlotCnt entries of AlchemyInfoList are turned back on, so the
			// list must hold at least that many.
			int AlchemySlotCnt = m_EquipTableData.AlchemySlotCnt();
			AlchemyData _Data = null;
			for( int i = 0; i < AlchemySlotCnt; i++ )
			{
				AlchemyInfoList[i].gameObject.SetActive(true);
				
				// The slot key puts the equipment type in the tens digit and is looked up for the
				// found unit; for example, type 3 and socket 1 give 31.
				int SlotNum = (int)m_EquipTableData.equipmentType*10+i;
				_Data = UserMain.instance.GetAlchemyData(_unitData.unitTableID, SlotNum);
				// An empty socket uses the grade 0 socket sprite.
				if( _Data == null )
				{
					AlchemyInfoList[i].SetSprite(TextData.getSpriteName(TextData.AlchemySocket, 0));
				}
				else
				{
					AlchemyInfoList[i].SetSprite(TextData.getSpriteName(TextData.AlchemySocket, (int)_Data.Grade));
				}
			}
		}
	}

    public void ViewAlchemyInfo(bool _view)
    {
        for (int i = 0; i < AlchemyInfoList.Count; i++)
        {
            AlchemyInfoList[i].gameObject.SetActive(_view);
        }
    }

    /// <summary>
    /// Table-row variant for lists whose entries can be removed: a click passes this icon and its
    /// list index to the delete callback. The reinforce label is left untouched.
    /// </summary>
    public void set_EquipData(EquipmentTableData _data, int _listIdx, float _size, EquipIcon_DeleteDel _del)
    {
        m_EquipTableData = _data;
        m_nListIdx = _listIdx;
        m_deleteDel = _del;
        m_Collider.OnClick += new Action(touch_DeleteDel);
		
		m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item, (int)m_EquipTableData.grade));
		m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, (int)m_EquipTableData.grade));
        
        m_Tr_Equip.localScale = new Vector3(_size, _size, 1f);
        m_PieceIcon.SetActive(false);

        set_LoadImg(m_EquipTableData.tableID);
		
		RefreshAlchemyInfo();
    }
	/// <summary>
	/// Acts only when the table ID or the upgrade count differs from what is shown. A table ID
	/// change also redraws the grade sprites and reloads the image, while an upgrade-only change
	/// just stores the new data. Alchemy sockets are refreshed in every case.
	/// </summary>
	public void refresh_EquipData(EquipmentData _pData)
	{
		if(m_EquipTableData.tableID != _pData.tableID ||
			(int)m_EquipData.equipUpgradeNum != (int)_pData.equipUpgradeNum )
		{
			bool _change = m_EquipTableData.tableID != _pData.tableID;
			
			m_EquipData = _pData;
			m_EquipTableData = _pData.table;

			if(_change)
			{
				m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item, (int)m_EquipTableData.grade));
				m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, (int)m_EquipTableData.grade));
				
				set_LoadImg(m_EquipTableData.tableID);
			}
		}
		
		RefreshAlchemyInfo();
	}

    public void set_EquipData(EquipmentMatTableData _data, int _listIdx, float _size, EquipIcon_DeleteDel _del)
    {
        m_EquipMatData = _data;
        m_nListIdx = _listIdx;
        m_deleteDel = _del;
        m_Collider.OnClick += new Action(touch_DeleteDel);

        // Pieces use the piece border and show the piece marker; whole materials use the normal
        // item border.
        if (m_EquipMatData.isPiece == true)
        {
			m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_EquipMatData.gradeNum));
			
            m_PieceIcon.SetActive(true);
        }
        else
        {
			m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_EquipMatData.gradeNum));
			
            m_PieceIcon.SetActive(false);
        }
		
		m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_EquipMatData.gradeNum));
        
        m_Tr_Equip.localScale = new Vector3(_size, _size, 1f);

        set_LoadImg(m_EquipMatData.tableID);
		
		// While m_EquipTableData is unset, as on a fresh icon, this call only hides the sockets.
		RefreshAlchemyInfo();
    }

    /// <summary>
    /// Click variant: passes the material row itself to the callback and hides the sockets directly
    /// instead of refreshing them.
    /// </summary>
    public void set_EquipData(EquipmentMatTableData _data, int _listIdx, float _size, EquipIcon_ClickDel _del)
    {
		ViewAlchemyInfo(false);
		
        m_EquipMatData = _data;
        m_nListIdx = _listIdx;
        m_ClickDel = _del;
        m_Collider.OnClick += new Action(touch_ClickDel);

        if (m_EquipMatData.isPiece == true)
        {
			m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item_Piece, m_EquipMatData.gradeNum));
			
            m_PieceIcon.SetActive(true);
        }
        else
        {
			m_Sp_Border.SetSprite(TextData.getSpriteName(TextData.Item, m_EquipMatData.gradeNum));
			
            m_PieceIcon.SetActive(false);
        }
		
		m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_EquipMatData.gradeNum));
        
        m_Tr_Equip.localScale = new Vector3(_size, _size, 1f);

        set_LoadImg(m_EquipMatData.tableID);
    }

    /// <summary>
    /// Equipment and material pieces load from the Equip collection, whole materials from UpMtr.
    /// isPiece is read only when check_Mat is true, which guarantees m_EquipMatData is set.
    /// Example: a whole material with table ID 5001 loads UpMtr, and the callback then sets sprite
    /// "5001".
    /// </summary>
    public void set_LoadImg(int _tableID)
    {
        m_spriteName = _tableID.ToString();

        if (check_Mat() == false || m_EquipMatData.isPiece == true)
        {
            m_sIconAssetName = AssetManager.instance.LoadSpriteCollection(MoneyType.Equip, equipTextureCompDel);
        }
        else
        {
            m_sIconAssetName = AssetManager.instance.LoadSpriteCollection(MoneyType.UpMtr, equipTextureCompDel);
        }
    }

    void equipTextureCompDel(string _name)
    {
        AssetManager.instance.setAssetSprite(_name, m_Sp_Icon, m_spriteName);
    }

    public void set_ReinforceIcon(bool _reinforce)
    {
        // Hidden when not requested or when the item has no upgrade levels. The text, current and
        // maximum upgrade numbers, is still written whenever it is requested.
        m_ReinforceObj.SetActive(_reinforce && m_EquipData.get_MaxUpgradeNum() != 0);
		
		if(_reinforce)
		{
			m_ReinforceCountText.text = TextData.FormatText(TextData.StatInfoText[11], m_EquipData.equipUpgradeNum, m_EquipData.get_MaxUpgradeNum());
		}
    }

    /// <summary>
    /// True only for a material icon with no equipment table row; an icon with both set counts as
    /// equipment.
    /// </summary>
    bool check_Mat()
    {
        if (m_EquipTableData == null && m_EquipMatData != null)
            return true;

        return false;
    }

    void touch_DownOptionDel()
    {
        if (m_OptionDel != null)
        {
            m_OptionDel(true);
        }   
    }

    void touch_ReleaseOptionDel()
    {
        if (m_OptionDel != null)
        {
            m_OptionDel(false);
        }
    }

    void touch_ClickDel()
    {
        if (m_ClickDel != null)
        {
            m_ClickDel(EquipMatData);
        }   
    }

    /// <summary>
    /// Passes the stored list index so the owner can find and remove this entry.
    /// </summary>
    void touch_DeleteDel()
    {
        if (m_deleteDel != null)
        {
            m_deleteDel(this, m_nListIdx);     
        }   
    }
}
