/*
 * Draws one upgrade-material icon. A set_MaterialData overload stores the table row, list index,
 * scale and equipped flag, picks border and back sprites, and starts an asynchronous sprite load.
 * refresh_MaterialData redraws only when the row or equipped flag changes, and it can play an
 * equip effect. A press shows an item info popup and release closes it, while a click forwards the
 * data to whichever callback was stored.
 */
using UnityEngine;
using System.Collections;

// 재료 아이관리 오브젝트...
public class Material_IconObj : MonoBehaviour 
{
	public tk2dUIItem		m_Collider;
	public tk2dSprite		m_Sp_Icon;
	public tk2dSlicedSprite	m_Sp_Border;
	public tk2dSlicedSprite m_Sp_Back;
	public GameObject		m_PieceIcon;

	// 머터리얼
	public Transform 		m_Tr_Mat;
	private GameObject[]	m_MatEquipEffect;														// 장착이펙트

	private UpgradeUnitMatTableData m_MatData 		= null;
	public UpgradeUnitMatTableData MatData { get { return m_MatData; } }
	private int				m_nListIdx;
	private MatIcon_ClickDel	m_ClickDel;
	private MatIcon_DeleteDel	m_deleteDel;

	private float			m_nSize;
	private bool			m_bEquip;
	private string			m_sIconAssetName;

	// Use this for initialization
	void Start () 
	{
		m_Collider.OnClick 		+= OnClick;
		m_Collider.OnDown 		+= Touch_Down;
		m_Collider.OnRelease 	+= Touch_Release;
	}

	#region Item Info
	public void Touch_Down()
	{
		if( m_MatData != null )
		{
			// Only positive table IDs open the info popup, and the material is passed as a PmtMtr
			// item with count 1.
			if(m_MatData.tableID > 0)
			{
				UIManager.instance.make_ItemInfo( new GetItemData(MoneyType.PmtMtr, m_MatData.tableID, 1, -1), transform );
			}
		}
	}
	
	public void Touch_Release()
	{
		UIManager.instance.release_ItemInfo();
	}
	#endregion
	/// Item Icon Object Release
	public void Release()
	{
		// m_sIconAssetName stays null until set_LoadImg runs, so Release does nothing for an icon
		// that never received data.
		if(m_sIconAssetName != null)
			AssetManager.instance.ReleaseAsset(m_sIconAssetName);
	}
	
	/// <summary>
	/// The click and delete overloads store their callbacks in separate fields, so if both are
	/// called, OnClick invokes both.
	/// </summary>
	public void set_MaterialData(UpgradeUnitMatTableData _matData, int _listIdx, float _size, MatIcon_ClickDel _del)
	{
		m_ClickDel = _del;
		set_MaterialData(_matData, _listIdx, _size);
	}
	
	public void set_MaterialData(UpgradeUnitMatTableData _matData, int _listIdx, float _size, MatIcon_DeleteDel _del)
	{
		m_deleteDel = _del;
		set_MaterialData(_matData, _listIdx, _size);
	}
	
	public void set_MaterialData(UpgradeUnitMatTableData _matData, int _listIdx, float _size)
	{
		set_MaterialData(_matData, _listIdx, _size, true);
	}
	
	/// Item Icon Object Setting.
	public void set_MaterialData(UpgradeUnitMatTableData _matData, int _listIdx,	float _size, bool _isEquip)
	{
		m_MatData = _matData;
		m_nListIdx= _listIdx;
		m_nSize		= _size;
		m_bEquip	= _isEquip;
		
		// A null row still overwrites the stored index, size and flag, but it leaves the previous
		// sprites and scale as they were.
		if(m_MatData == null) return;
		
		// Active 이펙트 처리 로직...
		set_UpgradeMatState();
		
		// scale 처리
		m_Tr_Mat.localScale = new Vector3(_size, _size, 1f);
		
		set_LoadImg( m_MatData.tableID, _isEquip );
	}
	
	// Active 상태에 따른 Border 변경.
	// 등급이 올랐어도 carry가 준비되면 아이템 장착으로 판단하고 border를 변경.
	private void set_UpgradeMatState()
	{
		if( m_bEquip )
		{
			// An equipped material with eventID 1 and bMake false gets the piece border and the
			// piece badge; any other equipped material gets the plain border for its grade.
			if(m_MatData.eventID == 1 && !m_MatData.bMake)
			{
				m_Sp_Border.SetSprite ( TextData.getSpriteName(TextData.Item_Piece, m_MatData.matGrade) );
				m_PieceIcon.SetActive(true);
			}
			else
			{
				m_Sp_Border.SetSprite ( TextData.getSpriteName(TextData.Item, m_MatData.matGrade) );
			}

			m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, m_MatData.matGrade));
			m_Tr_Mat.localScale = new Vector3(m_nSize, m_nSize, 1f);
		}
		else
		{
			// Unequipped icons use fixed sprites, Hero_thumbnail 13 and ItemBack 1, whatever the
			// grade.
			m_Sp_Border.SetSprite ( TextData.getSpriteName(TextData.Hero_thumbnail, 13) );
			m_Sp_Back.SetSprite(TextData.getSpriteName(TextData.ItemBack, 1) );
		}
	}

	public void refresh_MaterialData(UpgradeUnitMatTableData _matData, bool _isEquip, bool _bRunEquipEff, IEnumerator _del)
	{
		// A different row is reapplied in full through set_MaterialData, keeping the stored index
		// and size, and plays no effect. The same row is redrawn only when the equipped flag
		// flips.
		if(m_MatData != _matData)
		{
			set_MaterialData(_matData, m_nListIdx, m_nSize, _isEquip);
		}
		else
		{
			if(m_bEquip != _isEquip)
			{
				m_bEquip = _isEquip;
			
				set_UpgradeMatState();
				set_LoadImg(m_MatData.tableID, m_bEquip);
				// The effects and the optional coroutine run only on a change to equipped, never
				// on unequipping.
				if(m_bEquip && _bRunEquipEff)
				{
					// 재료 장칙 이펙트...
					EffectManager.instance.addUIOneShotEffect("mix_01", transform, new Vector3(0f, 0f, -10f));
					EffectManager.instance.addUIOneShotEffect("mix_02", transform, new Vector3(0f, 0f, -10f));
	
					if(_del != null)
						StartCoroutine(_del);
				}
			}
		}
	}

	private void set_LoadImg(int _tableID, bool _isEquip)
	{
		// The returned asset name is kept for Release. When loading completes, matTextureCompDel
		// sets m_Sp_Icon to the sprite named by the table ID of whichever row is current at that
		// moment.
		m_sIconAssetName = AssetManager.instance.LoadSpriteCollection(MoneyType.PmtMtr, new assetLoadCompleteDel(matTextureCompDel), _isEquip);
	}

	private void matTextureCompDel(string _name)
	{
		AssetManager.instance.setAssetSprite(_name, m_Sp_Icon,  m_MatData.tableID.ToString() );
	}
	
	private void OnClick()
	{
		if(m_ClickDel != null)
		{
			m_ClickDel(m_MatData);
		}
		
		if(m_deleteDel != null)
		{
			m_deleteDel(m_MatData, m_nListIdx);
		}
	}
}
