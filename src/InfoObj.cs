/*
 * Builds an item tooltip panel from a GetItemData record and positions it beside a target
 * transform. set_InfoObj stores the record, creates or reuses the item icon, then fills the name,
 * level limit, owned count, price and option lines in that order. set_Option counts the option
 * lines and set_BackImgSize resizes the backgrounds from that count. The resulting background size
 * becomes wid and hei, which clamp the panel's world position. Release frees the icon object.
 */
using UnityEngine;


public class InfoObj : MonoBehaviour
{
	GetItemData m_GetItemData;
	/// <summary>
	/// Copy of the record's itemIconType; set_Option and set_BackImgSize switch on this rather than
	/// on the record.
	/// </summary>
	MoneyType m_MoneyType;

	private GetItemData getItemData
	{
		get { return m_GetItemData; }
		set { m_GetItemData = value; }
	}
	
	public Transform m_ItemIconTr;
	public tk2dSlicedSprite	m_BackImgSlice;
	public tk2dSlicedSprite m_OptionBackSlice;
	
	public tk2dSprite		m_GoldIconSp;
	
	public TextReSize		m_ItemNameText;
	public TextMesh			m_ItemHaveNumText;
	public TextMesh			m_LimitLevel;
	public TextMesh			m_SellPriceText;
	public TextLabel[]		m_ItemInfoText;

	Item_IconObj		m_ItemIconObj;
	
	/// <summary>
	/// Lines filled by set_Option; set_BackImgSize sizes the backgrounds from it and keeps only
	/// that many m_ItemInfoText entries active.
	/// </summary>
	private int			m_nOptionNum;
	
	private float		m_fTotalWid;
	private float		m_fTotalHei;
	
	/// <summary>
	/// With two option lines the background becomes 80 + 25*2 = 130 and the option backing 38 +
	/// 25*1 = 63.
	/// </summary>
	private float		m_fBackMinHei = 80f;
	private float		m_fOptionBackMinHei = 38f;
	private float		m_fOptionHei = 25f;
	
	private Vector3		m_vHaveNumTextPos;
	
	public Transform	m_Trans;
	
	/// <summary>
	/// Mirrors the background size captured at the end of set_InfoObj, so it is only meaningful
	/// after that call.
	/// </summary>
	public float wid
	{
		get{ return m_fTotalWid; }
	}
	public float hei
	{
		get{ return m_fTotalHei; }
	}

	public void Release()
	{
		if(m_ItemIconObj != null)
		{
			m_ItemIconObj.Release();
		}
	}

	public void set_InfoObj(GetItemData _getItemData)
	{
		set_InfoObj(_getItemData, m_ItemIconTr);
	}

	/// <summary>
	/// set_LimitLevel must run before set_HaveNum, which positions the count beside the level text.
	/// set_Option must run before the background size is read for placement.
	/// </summary>
	public void set_InfoObj(GetItemData _getItemData, Transform _tr)
	{
		m_GetItemData = _getItemData;
		m_MoneyType = getItemData.itemIconType;
		// The icon is created once under m_ItemIconTr; later calls release it and refill the same
		// object.
		if(m_ItemIconObj != null)
		{
			m_ItemIconObj.Release();
		}
		else
		{
			m_ItemIconObj = UIManager.instance.MakeItemIconObj(m_ItemIconTr, Vector3.zero);
			m_ItemIconObj.transform.localScale = Vector3.one;
		}
		int iconID = getItemData.itemID;

		m_ItemIconObj.set_IconData(getItemData.itemIconType, iconID, null, getItemData.AlchemyTypeNSlot);
		m_ItemIconObj.hide_HaveNum(true);
		
		set_ItemName();
		set_LimitLevel();
			
		// The owned count is shown for every type except Mon, Equip and FixedGatchaTicket.
		set_HaveNum(getItemData.itemIconType, 
						(getItemData.itemIconType != MoneyType.Mon && getItemData.itemIconType != MoneyType.Equip && getItemData.itemIconType != MoneyType.FixedGatchaTicket)?true:false);
		set_GoldNum();
		
		
		set_Option();
		
		
		m_fTotalWid = m_BackImgSlice.dimensions.x;
		m_fTotalHei = m_BackImgSlice.dimensions.y;
		
		Vector3 vTargetPos = _tr.position;
		
		float fStartX = vTargetPos.x - wid / 2f;
		float fStartY = vTargetPos.z - 150f;
		// The panel sits 45 plus its height above the target. If that passes half of SCREEN_HEI
		// minus 40, it goes 45 below the target instead.
		float fBottomYmove = vTargetPos.y + (45f + hei); //상단 타이틀바로 이동될 정도
		
		float fHalfScrollWid = 492f;
		float fMinX = -2000f - fHalfScrollWid;		//최소 스크롤 위치
		float fMaxX = -2000f + fHalfScrollWid;		//최대 스크롤 위치
		float fScreenHei = (DefineClass.SCREEN_HEI - 40) / 2;
		
		// Keeps the full width inside [fMinX, fMaxX]. With wid 300 and a target x of -1600,
		// fStartX is -1750. Since -1750 + 300 passes -1508, it becomes -1808.
		if(fStartX < fMinX)
		{
			fStartX = fMinX;
		}
		else if(fStartX + wid > fMaxX)
		{
			fStartX = fMaxX - wid;
		}
		
		if(fBottomYmove > fScreenHei)
		{
			fBottomYmove = vTargetPos.y - 45f;
		}
		// Any z above -1100 lands exactly on -1100.
		if(fStartY > -1100f)
		{
			fStartY += -1100f - fStartY;
		}
		
		m_Trans.position = new Vector3(fStartX, fBottomYmove, fStartY);
		
	}
	
	/// <summary>
	/// The price controls the visibility of both the icon and the text. SoStn and Mon use sprite
	/// name 5, other types name 3. The icon is then moved left by the text's rendered width plus
	/// half its own, so it tracks the number's length.
	/// </summary>
	private void set_GoldNum()
	{
		int iSetGoldNum = getItemData.get_PriceNum();
		
		m_GoldIconSp.gameObject.SetActive((iSetGoldNum > 0)?true:false);
		m_SellPriceText.gameObject.SetActive((iSetGoldNum > 0)?true:false);
		
		if(iSetGoldNum > 0)
		{
			m_GoldIconSp.SetSprite((getItemData.itemIconType == MoneyType.SoStn || getItemData.itemIconType == MoneyType.Mon)?TextData.UserPointSpriteName[5]:TextData.UserPointSpriteName[3]);
		}
		
		m_SellPriceText.text = iSetGoldNum.ToString();
		
		float fIconPos = - m_SellPriceText.renderer.bounds.size.x - m_GoldIconSp.renderer.bounds.size.x / 2f;
		m_GoldIconSp.transform.localPosition = new Vector3(fIconPos, 0f, 0f);
	}
	
	/// <summary>
	/// Material-like types format the count together with 9999, and soul stones with 10000, via
	/// StatInfoText[11]. Other types show the bare count.
	/// </summary>
	private void set_HaveNum(MoneyType _type, bool _bActive)
	{
		m_ItemHaveNumText.gameObject.SetActive(_bActive);
		if(!_bActive)
		{
			return;
		}
		
		int nStartNum = 0;
		
		switch(_type)
		{
		case MoneyType.PmtMtr:
		case MoneyType.UpMtr:
		case MoneyType.EtcIt:
		case MoneyType.RsWkDgnCnt:
		case MoneyType.RsEquiDgnCnt:
			nStartNum = 9999;
			break;
		case MoneyType.SoStn:
		case MoneyType.AnySoStn:
			nStartNum = 10000;
			break;
		}
		
		string strHaveNum = getItemData.get_ItemCount().ToString();
		if(nStartNum > 0)
		{
			strHaveNum = TextData.FormatText(TextData.StatInfoText[11], strHaveNum, nStartNum);
		}
		
		m_vHaveNumTextPos = m_LimitLevel.transform.localPosition;
		
		if(getItemData.get_LimitLevel() > 0)
		{
			// When a level limit is shown, the count shifts right past it by that text's width
			// plus 10.
			m_vHaveNumTextPos.x += m_LimitLevel.renderer.bounds.size.x + 10f;
		}
		
		m_ItemHaveNumText.transform.localPosition = m_vHaveNumTextPos;
		m_ItemHaveNumText.text = string.Format(TextData.StatInfoText[22], string.Format(TextData.StatInfoText[0],
																						TextData.UnitUIText[13], strHaveNum));
	}
	
	private void set_ItemName()
	{
		m_ItemNameText.text = getItemData.get_ItemName();
	}
	
	private void set_LimitLevel()
	{
		int iLimitLevel = getItemData.get_LimitLevel();
		
		m_LimitLevel.gameObject.SetActive((iLimitLevel > 0)?true:false);
		
		if(iLimitLevel <= 0)
		{
			return;
		}
		
		m_LimitLevel.text = string.Format(TextData.StageUIText[16], iLimitLevel);
	}
	
	/// <summary>
	/// Equip and PmtMtr write one line per non-zero stat and count them. Every other listed type
	/// writes one description into entry 0 and keeps the count at 0. Unlisted types write nothing.
	/// </summary>
	private void set_Option()
	{
		m_nOptionNum = 0;
		
		switch(m_MoneyType)
		{
		case MoneyType.GoBell:
		case MoneyType.Gold:
		case MoneyType.ActPw:
		case MoneyType.SvBell:
		case MoneyType.BlkCo:
		case MoneyType.RedCo:
		case MoneyType.WtBell:
		case MoneyType.RsWkDgnCnt:
		case MoneyType.RsEquiDgnCnt:
		case MoneyType.DwTk:
		case MoneyType.DiaDwTk:
		case MoneyType.ClrTk:
		case MoneyType.Alchemy:
		case MoneyType.AlchemyPowder:
		case MoneyType.TranscendStone:
		case MoneyType.ChallegeStone:
		case MoneyType.ChallegePortalReset:
		case MoneyType.EternityStone:
		case MoneyType.FixedGatchaTicket:
		case MoneyType.AnySoStn:	
		case MoneyType.HnrCo:
			m_ItemInfoText[0].gameObject.SetActive(true);
			// Indexes by the numeric MoneyType value, so this table's order follows the enum.
			m_ItemInfoText[0].text = TextData.UserPointInfoText[(int)m_MoneyType];
			
			m_nOptionNum = 0;
			break;
		case MoneyType.Mon:
			m_ItemInfoText[0].gameObject.SetActive(true);
			m_ItemInfoText[0].text = TextData.InventoryText[11];
			m_nOptionNum = 0;
			break;
		case MoneyType.SoStn:
			m_ItemInfoText[0].gameObject.SetActive(true);
			m_ItemInfoText[0].text = string.Format(TextData.InventoryText[10], getItemData.get_ItemName());
			m_nOptionNum = 0;
			break;
		case MoneyType.Equip:
			m_nOptionNum = 0;
			
			EquipmentTableData equipData = TableDataManager.instance.get_EquipmentTableData(getItemData.itemID);
			// Options with StatType.None or a zero value are skipped, so lines pack from index 0.
			for(int i = 0; i < equipData.aOption.Length; i++)
			{
				if(equipData.aOption[i].statType != StatType.None && 
					equipData.aOption[i].statNum != 0)
				{
					m_ItemInfoText[m_nOptionNum].text = string.Format(TextData.StatInfoText[0],
																	   TextData.StatTypeText[(int)equipData.aOption[i].statType],
																	   equipData.aOption[i].statNum);
					m_nOptionNum++;
				}
			}
			break;
		case MoneyType.PmtMtr:
			int[] aOptionValue = new int[4];
			aOptionValue[0] = TableDataManager.instance.get_UpgradeUnitMatTableData(getItemData.itemID).STR;
			aOptionValue[1] = TableDataManager.instance.get_UpgradeUnitMatTableData(getItemData.itemID).DEX;
			aOptionValue[2] = TableDataManager.instance.get_UpgradeUnitMatTableData(getItemData.itemID).INT;
			aOptionValue[3] = TableDataManager.instance.get_UpgradeUnitMatTableData(getItemData.itemID).CON;
			
			// Stat i uses format StageUIText[17+i]: STR uses 17, CON uses 20. Only positive values
			// add lines.
			for(int i = 0; i < aOptionValue.Length; i++)
			{
				if(aOptionValue[i] > 0)
				{
					m_ItemInfoText[m_nOptionNum].text = string.Format(TextData.StageUIText[17+i], aOptionValue[i]);
					m_nOptionNum++;
				}
			}
			break;
		case MoneyType.UpMtr:
			m_ItemInfoText[0].gameObject.SetActive(true);
			EquipmentMatTableData upEquipData = TableDataManager.instance.get_EquipmentMatTableData(getItemData.itemID);
			
			if(upEquipData.isPiece)
			{
				m_ItemInfoText[0].text = string.Format(TextData.InventoryText[9], get_EquipmentName(upEquipData.groupNum, upEquipData.typeNum, upEquipData.gradeNum));
				m_nOptionNum = 0;
			}
			else
			{
				m_ItemInfoText[0].text = TextData.InventoryText[8];
				m_nOptionNum = 0;
			}
			break;
		case MoneyType.EtcIt:
			m_ItemInfoText[0].gameObject.SetActive(true);
			m_ItemInfoText[0].text = TableDataManager.instance.get_EtcItemTableData(getItemData.itemID).info;
			m_nOptionNum = 0;
			break;
		}
		
		set_BackImgSize();
	}
	
	/// <summary>
	/// The ID is grade + group*128 + type*16; for example, group 2, type 3, grade 1 gives 305.
	/// Returns that entry's name, or null if it is absent.
	/// </summary>
	private string get_EquipmentName(int _groupNum, int _typeNum, int _gradeNum)
	{
		int equipID = _gradeNum + _groupNum * 128 + _typeNum * 16;
		
		EquipmentTableData equipData = TableDataManager.instance.get_EquipmentTableData(equipID);
		if(equipData != null)
		{
			return equipData.name;
		}
		
		return null;
	}
	
	private void set_BackImgSize()
	{
		//스트링 옵션 개수에 따른 사이즈 변화
		if(m_nOptionNum <= 0)
		{
			// With no lines the background becomes 80 - 15 = 65 and the backing is hidden.
			m_BackImgSlice.dimensions = new Vector2(m_BackImgSlice.dimensions.x, m_fBackMinHei - 15f);
			m_OptionBackSlice.gameObject.SetActive(false);
		}
		else
		{
			m_OptionBackSlice.gameObject.SetActive(true);
			m_BackImgSlice.dimensions = new Vector2(m_BackImgSlice.dimensions.x, m_fBackMinHei + m_fOptionHei * m_nOptionNum);
			m_OptionBackSlice.dimensions = new Vector2(m_OptionBackSlice.dimensions.x, m_fOptionBackMinHei + m_fOptionHei * (m_nOptionNum-1));
		}
		
		for(int i = m_ItemInfoText.Length-1; i >= 0; i--)
		{
			if(i >= m_nOptionNum)
			{
				m_ItemInfoText[i].gameObject.SetActive(false);
			}
			else
			{
				m_ItemInfoText[i].gameObject.SetActive(true);
			}
		}
		
		// Single-description types override the count-based sizing. Entry 0, just hidden by the
		// loop because the count was 0, is re-shown. Heights then follow its measured text height:
		// the background is 80 plus it, the backing it plus 12.
		if(m_MoneyType != MoneyType.PmtMtr && m_MoneyType != MoneyType.Equip)
		{
			m_ItemInfoText[0].gameObject.SetActive(true);
			m_OptionBackSlice.gameObject.SetActive(true);
			
			float textHei = m_ItemInfoText[0].GetHeightSize();
			
			m_BackImgSlice.dimensions = new Vector2(m_BackImgSlice.dimensions.x, m_fBackMinHei + textHei);
			m_OptionBackSlice.dimensions = new Vector2(m_OptionBackSlice.dimensions.x, textHei + 12f);
		}
		
	}
	
}
