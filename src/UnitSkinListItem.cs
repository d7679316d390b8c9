/*
 * Displays one unit skin as a list row: its name, its effect, a 3D preview of the unit wearing it,
 * and a buy, use or in-use state based on what the player owns. init must run once to hook up the
 * buttons, and set_UnitSkin fills the row and swaps the preview asset. Buying and equipping go
 * through NetManager; the replies update UserMain's unit data and call the refresh callback. A tap
 * on the preview opens the 3D model popup unless the finger moved sideways.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitSkinListItem : MonoBehaviour {
	
	public int ListIndex;

	public TextLabel m_SkinNameText;
	public tk2dSlicedSprite m_SkinNameBack;
	
	public TextLabel m_SkinEffectText;
	public tk2dSlicedSprite m_SkinEffectBack;
	
	public TextLabel m_LockText;
	public tk2dSlicedSprite m_LockBack;
	
	public tk2dUIItem m_ActiveBtn;
	public tk2dUIItem m_BuyBtn;
	public GameObject m_UsingBtn;
	public TextMesh m_BuyPrice;
	public tk2dSprite m_BuyMoney;
	public tk2dUIItem m_UnitInfoBtn;
	public Transform m_UnitObjTr;
	public GameObject m_DecoLine;
	public GameObject SaleObj;
	public TextMesh SaleText;
	
	private UnitSkinTableData skinTable {
		get {
			return m_SkinTableData;
		}
	}
	
	private Delegate_Void m_RefreshDel;
	private GameObject m_UnitObj;
	
	/// <summary>
	/// Handlers are added, not replaced, and the callback given here runs after each buy or equip
	/// reply.
	/// </summary>
	public void init(Delegate_Void _del)
	{
		m_RefreshDel = _del;
		
		m_BuyBtn.OnClick += TouchBuyBtn;
		m_ActiveBtn.OnClick += TouchUseBtn;
		
		m_UnitInfoBtn.OnDown += Touch_Down;
		m_UnitInfoBtn.OnRelease += Touch_Release;
	}
	
	public void set_ActiveDecoLine(bool _bActive)
	{
		m_DecoLine.SetActive(_bActive);
	}
	
	private string m_UnitAssetName;
	private float m_ListWid;
	private UnitSkinTableData m_SkinTableData;
	
	
	
	public void set_UnitSkin(UnitSkinTableData _skinTableData)
	{
		// Frees the previous preview object and asset before the row is reused for another skin.
		release_UnitAsset();
		
		m_SkinTableData = _skinTableData;

		
		m_SkinNameText.text = skinTable.m_skinName;
		// optionType is 1-based, so it is shifted by one to index SkinText.
		m_SkinEffectText.text = TextData.FormatText(TextData.SkinText[(int)skinTable.optionType - 1], skinTable.optionValue);
		
		// Each background is sized to its text plus padding: 16 on both axes here, and 32 wide by
		// 44 high for the lock label.
		m_SkinNameBack.dimensions = new Vector2(
			m_SkinNameText.GetWidthSize() + 16, m_SkinNameText.GetHeightSize() + 16);
		
		m_SkinEffectBack.dimensions = new Vector2(
			m_SkinEffectText.GetWidthSize() + 16, m_SkinEffectText.GetHeightSize() + 16);
		
		m_LockBack.gameObject.SetActive(!UserMain.instance.haveUnit(skinTable.m_nUnitTableID));
		
		m_LockText.text = TextData.UnitUIText[48];
		
		m_LockBack.dimensions = new Vector2(
			m_LockText.GetWidthSize() + 32, m_LockText.GetHeightSize() + 44);
		
		// Asset name is unit table ID × 10 + skin number, e.g. unit 123 with skin 2 gives "1232".
		m_UnitAssetName = (skinTable.m_nUnitTableID * 10 + skinTable.m_nNum).ToString();
		
		load_UnitAsset();
		
		updateBtnState();
	}
	
	private void load_UnitAsset()
	{
		// Loading is asynchronous; unitLoadComDel builds the preview under m_UnitObjTr once the
		// asset arrives.
		AssetManager.instance.LoadUnit(m_UnitAssetName, unitLoadComDel);
	}
	
	private void release_UnitAsset()
	{
		// A null name means no asset is loaded, so there is nothing to destroy or release.
		if(m_UnitAssetName != null)
		{
			Destroy(m_UnitObj);
			AssetManager.instance.ReleaseAsset(m_UnitAssetName);
		}
		m_UnitAssetName = null;
	}
	
	private void unitLoadComDel(string _name)
	{
		m_UnitObj = UnitManager.instance.make_GUIUnit(_name, Vector3.zero,
			DefineClass.Rotate180.eulerAngles, m_UnitObjTr,
			TextData.GUILayer, false);
	}
	
	public void Release()
	{
		release_UnitAsset();
	}
	
	/// <summary>
	/// All three buttons are hidden first and then exactly one is shown: in use, owned but not
	/// equipped, or buyable, including when the unit itself is not owned.
	/// </summary>
	public void updateBtnState()
	{
		if(skinTable == null) return;
		if(skinTable.m_nUnitTableID == 0) return;
		
		m_BuyBtn.gameObject.SetActive(false);
		m_ActiveBtn.gameObject.SetActive(false);
		m_UsingBtn.gameObject.SetActive(false);
		
		if(UserMain.instance.haveUnit(skinTable.m_nUnitTableID))
		{
			UnitData unitData = UserMain.instance.get_UnitData(skinTable.m_nUnitTableID);
			
			if(unitData.useSkinNo == skinTable.m_nNum)
			{
				m_UsingBtn.SetActive(true);
			}
			else if(unitData.haveSkinNum(skinTable.m_nNum))
			{
				m_ActiveBtn.gameObject.SetActive(true);
			}
			else
			{
				m_BuyBtn.gameObject.SetActive(true);
				UIManager.set_UserPointIconType(m_BuyMoney, skinTable.m_buyType, 0);
				
				set_SaleObjCheck();
			}
		}
		else
		{
			m_BuyBtn.gameObject.SetActive(true);
			UIManager.set_UserPointIconType(m_BuyMoney, skinTable.m_buyType, 0);
			
			set_SaleObjCheck();
		}
	}
	
	/// <summary>
	/// Looks up a sale event for this skin; m_nPrice is cached here because TouchBuyBtn and the buy
	/// request both use it.
	/// </summary>
	private void set_SaleObjCheck()
	{
		SysOpConEvtData lData = EventManager.instance.get_SysOpConEvtData(ConType.SKIN_SALE, skinTable.m_nIDX);

		SaleObj.SetActive(lData != null);

		if(lData != null)
		{
			SaleText.text = string.Format("SALE {0}%", lData.conVal);
		}
		
		m_nPrice = skinTable.get_SalePrice(lData);
		
		m_BuyPrice.text = m_nPrice.ToString();
	}
	
	/// <summary>
	/// Buying needs the unit to be owned and enough currency for the cached, possibly discounted
	/// price.
	/// </summary>
	void TouchBuyBtn()
	{
		if(!UserMain.instance.haveUnit(skinTable.m_nUnitTableID))
		{
			PopUpManager.instance.addTimePopDialog(TextData.UnitUIText[49]);
			return;
		}

		if(UserMain.instance.checkPlayerPoint(skinTable.m_buyType, m_nPrice))
		{
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,
				new PopupData(
					PopupType.Choise,
					string.Empty,
					string.Format(TextData.PopUpText[51], skinTable.m_skinName),
					buySkinPopUpResultDel
					)
				);
		}
	}
	
	void buySkinPopUpResultDel(PopResult _res, object _param)
	{
		if(_res == PopResult.Yes)
		{
			NetManager.instance.send_BuySkin(skinTable.m_nIDX, m_nPrice, reciveBuySkinResult);
		}
	}

	private int m_nPrice;
	
	/// <summary>
	/// The reply's currency type and amount replace the balance, and the skin list is updated
	/// before the refresh callback runs.
	/// </summary>
	void reciveBuySkinResult(Dictionary<string, object> _pData)
	{
		SoundManager.instance.playFxSound(SoundIndex.successSound);
		MoneyType type = (MoneyType)JsonDecode.toInt(JsonKey.ItTp,  _pData);
		UserMain.instance.updateSeverPoint(type, JsonDecode.toLong(JsonKey.ItNum,  _pData));
		UnitData unitData = UserMain.instance.get_UnitData(skinTable.m_nUnitTableID);
		unitData.updateSkin(JsonDecode.toInt(JsonKey.SknNumLst,  _pData));
		
		if(m_RefreshDel != null)
		{
			m_RefreshDel();
		}
	}
	
	void TouchUseBtn()
	{
		NetManager.instance.send_ChangeSkin(skinTable.m_nIDX, reciveUseSkinResult);
	}
	
	void reciveUseSkinResult(Dictionary<string, object> _pData)
	{
		UnitData unitData = UserMain.instance.get_UnitData(skinTable.m_nUnitTableID);
		
		unitData.useSkinNo = skinTable.m_nNum;
		
		if(m_RefreshDel != null)
		{
			m_RefreshDel();
		}
	}
	
	
	private bool bTouch = false;
	
	private Vector3 touchStartPos;
	
	/// <summary>
	/// A press counts as a tap until the pointer moves 20 px or more horizontally, so dragging the
	/// list does not open the popup; Touch_Release always unsubscribes Touch_Move.
	/// </summary>
	void Touch_Down()
	{
		bTouch = true;
		touchStartPos = Input.mousePosition;
		
		tk2dUIManager.Instance.OnInputUpdate += this.Touch_Move;
	}
	
	void Touch_Move()
	{
		if(bTouch)
		{
			float fMoveValue = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
			if(fMoveValue >= 20f)
			{
				bTouch = false;
			}
		}
	}
	
	void Touch_Release()
	{
		tk2dUIManager.Instance.OnInputUpdate -= this.Touch_Move;
		if(bTouch)
		{
			open_UnitInfo();
		}
	}
	
	
	private void open_UnitInfo()
	{
		if(skinTable == null) return;
		if(skinTable.m_nUnitTableID == 0) return;
		
		// For an unowned unit the popup is given the table ID with no UnitData; for an owned one
		// it gets the UnitData, and the unsummoned ID is reset to 0.
		if(!UserMain.instance.haveUnit(skinTable.m_nUnitTableID))
		{
			GameData.SelectedUnit = null;
			GameData.SelectedSkinNum = skinTable.m_nNum;
			GameData.SelectedUnsummonedUnit = skinTable.m_nUnitTableID;
		}
		else
		{
			GameData.SelectedUnit = UserMain.instance.get_UnitData(skinTable.m_nUnitTableID);
			GameData.SelectedSkinNum = skinTable.m_nNum;
			GameData.SelectedUnsummonedUnit = 0;
			
		}
		
		PopUpManager.instance.addPopDialog(PopUpUI.Unit3DModelPop, new PopupData(string.Empty));
	}
}
