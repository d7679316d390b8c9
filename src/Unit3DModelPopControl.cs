/*
 * Shows a rotatable 3D model of a unit, with one page per skin, so the player can flip between
 * skins, buy or equip them and open the hero story. State is keyed on m_nSelectSkinNum: arrow taps
 * change it, then the page dots, buttons and loaded model are refreshed from it. Dragging the
 * touch area spins the model, and a tap without a drag plays a random action animation. On release
 * the model asset is freed; if the equipped skin changed, the change is sent to the server and the
 * current UI refreshed.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit3DModelPopControl : PopupControl 
{
	#region member variable
	private UnitData m_UnitData;
	private UnitTableData m_UnitTableData;
	
	public TextLabel m_Title_Name;
	public FontShadow m_Title_NameShadow;

	private GameObject m_UnitObj;
	private Animation m_UnitAni;
	List<int> m_AniRandNumList = new List<int>();
	private string m_UnitAssetName;
	/// <summary>
	/// Sprite names for the selected and unselected page dots.
	/// </summary>
	private string skinOn = "skin_3";
	private string skinOff = "skin_4";
	public Transform m_UnitTr;					// 3D Unit 회전용 박스

	public tk2dUIItem m_TouchArea;				// 유닛화면 터치영역
	public tk2dUIItem m_Btn_Out;
	public tk2dUIItem m_Btn_Back;
	public tk2dUIItem m_Btn_Left;
	public tk2dUIItem m_Btn_Right;

	public GameObject m_controlObj;
	public SkinInfoObj 	m_SkinInfoObj;
	public UserPointObj 	m_UserPointObj;
	public GameObject 		m_UsedIcon;
	public tk2dUIItem m_Btn_Buy;
	public tk2dSprite 	m_buyMoney;
	public TextMesh 	m_buyPrice;
	public tk2dUIItem m_Btn_Use;

	public Transform m_PageTrans;
	public GameObject m_pPageObj;
	List<tk2dSprite> m_pageSpriteList = new List<tk2dSprite>();

	public tk2dUIItem m_stroyBtn;

	/// <summary>
	/// Skins of the unit's table entry; skin numbers index into this list.
	/// </summary>
	List<UnitSkinTableData> m_skinList;
	/// <summary>
	/// Skin equipped when the popup opened, compared on release to decide whether to send a skin
	/// change.
	/// </summary>
	int m_nStartSkinNum;
	int m_nSelectSkinNum;
	/// <summary>
	/// Set after buying a skin whose option is a stat, so that release refreshes the underlying UI.
	/// </summary>
	bool m_bBuyStatSkin;

	public GameObject SaleObj;
	public EasyFontTextMesh SaleText;
	/// <summary>
	/// Price shown on the buy button, which a sale event may lower; the affordability check and the
	/// purchase request both reuse it.
	/// </summary>
	int	BuyPrice;
	#endregion
	#region method

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);
		m_AniRandNumList.Clear();
		// Candidate indexes into TextData.Unit_AniName for the random tap reaction; index 12 also
		// plays the skill sound.
		m_AniRandNumList.Add(3);
		m_AniRandNumList.Add(7);
		m_AniRandNumList.Add(12);
		m_TouchArea.OnDown += touch_UnitDown;
		m_TouchArea.OnRelease += touch_UnitRelease;

		m_Btn_Left.OnClickUIItem += TouchArrow;
		m_Btn_Right.OnClickUIItem += TouchArrow;

		m_Btn_Out.OnClick += TouchOkButton;
		m_Btn_Back.OnClick += TouchOkButton;
		m_Btn_Buy.OnClick += TouchBuyBtn;
		m_Btn_Use.OnClick += TouchUseBtn;
		m_stroyBtn.OnClick += TouchStory;
		
		m_UnitData = GameData.SelectedUnit;
		// For an unsummoned unit there is no UnitData, so the table is looked up by ID and skin 0
		// is used. Otherwise the unit's equipped skin is both the start skin and the selection.
		if( m_UnitData == null && GameData.SelectedUnsummonedUnit > 0 )
		{
			m_UnitTableData = TableDataManager.instance.get_UnitTable(GameData.SelectedUnsummonedUnit);
			m_nStartSkinNum = 0;
			m_nSelectSkinNum = 0;
		}
		else
		{
			m_UnitTableData = m_UnitData.unitTableData;
			m_nStartSkinNum = m_UnitData.useSkinNo;
			m_nSelectSkinNum = m_UnitData.useSkinNo;
		}

		m_skinList = m_UnitTableData.getSkinList();
		// A preselected skin number takes effect only when it is between 1 and Count-1, since 0
		// keeps the default. Release resets it to 0.
		if(GameData.SelectedSkinNum > 0 && GameData.SelectedSkinNum < m_skinList.Count)
		{
			m_nSelectSkinNum = GameData.SelectedSkinNum;
		}

		bool isSkinPages = (m_skinList.Count>1);
		m_pPageObj.SetActive(isSkinPages);

		if(isSkinPages)
		{
			// Dots sit 24 apart and are centred, starting at (Count-1)*-12, so 3 skins give -24, 0
			// and 24. The template dot serves as the first page.
			pagePos.x = (m_skinList.Count-1)*-12f;
			m_pPageObj.transform.localPosition = pagePos;
			m_pageSpriteList.Add(m_pPageObj.GetComponent<tk2dSprite>());
			for(int i=1;i<m_skinList.Count;i++)
			{
				pagePos.x += 24f;
				GameObject obj = Instantiate(m_pPageObj) as GameObject;
				obj.transform.parent = m_PageTrans;
				obj.transform.localPosition = pagePos;
				m_pageSpriteList.Add(obj.GetComponent<tk2dSprite>());
			}
		}
		updatePageSprite();
		updateBtnState();
		set_UnitData(m_nSelectSkinNum);

		BringIn();
	}

	/// <summary>
	/// Only activates the object, instead of the base slide-in.
	/// </summary>
	public override void BringIn()
	{
		if(!gameObject.activeSelf)
			gameObject.SetActive(true);
		
	}

	public override void Release()
	{
		base.Release();
		release_UnitAsset();
		// In the skin shop the current UI is always refreshed. Elsewhere it is refreshed only when
		// the equipped skin changed or a stat skin was bought.
		UIBase tNowUi = UIManager.instance.NowUiBase();
		if(tNowUi!=null && tNowUi.uiInfoType==UI_InfoType.UI_SkinShop)
		{
			if(m_UnitData!=null && m_nStartSkinNum!=m_UnitData.useSkinNo)
			{
				NetManager.instance.send_ChangeSkin( m_skinList[m_UnitData.useSkinNo].m_nIDX, null);
			}
			tNowUi.refreshValue();
		}
		else
		{
			if(m_UnitData!=null && m_nStartSkinNum!=m_UnitData.useSkinNo)
			{
				// 스킨보유여부를 데베내에 값이 있을밖에 없기때문에 체크안함
				NetManager.instance.send_ChangeSkin( m_skinList[m_UnitData.useSkinNo].m_nIDX, null);
				tNowUi.refreshValue();
			}
			else if(m_bBuyStatSkin)
				tNowUi.refreshValue();
		}

		GameData.SelectedSkinNum = 0;
	}
	
	private void set_UnitData(int nSkinIndex)
	{
		m_Title_Name.text = m_skinList[nSkinIndex].m_skinName;
		m_Title_NameShadow.text = m_Title_Name.text;
		// The previous model is released before the next one loads. The asset name is the table ID
		// times ten plus the skin index, so ID 123 with skin 2 gives "1232".
		release_UnitAsset();
		m_UnitAssetName = (m_UnitTableData.tableID*10 + nSkinIndex).ToString();
		load_UnitAsset();
	}

	private void updatePageSprite()
	{
		m_Btn_Left.gameObject.SetActive(m_pageSpriteList.Count>1);
		m_Btn_Right.gameObject.SetActive(m_pageSpriteList.Count>1);
		
		if(m_pageSpriteList.Count>1)
		{
			for(int i=0;i<m_pageSpriteList.Count;i++)
			{
				m_pageSpriteList[i].SetSprite((i==m_nSelectSkinNum)?skinOn:skinOff);
			}
		}
	}

	private void updateBtnState()
	{
		// Skin controls appear only when the player owns the unit; otherwise only the skin info
		// and the model are shown.
		m_controlObj.SetActive(UserMain.instance.haveUnit(m_UnitTableData.tableID));

		if(m_SkinInfoObj!=null)
		{
			m_SkinInfoObj.set_InfoText(m_skinList[m_nSelectSkinNum].optionValue,m_skinList[m_nSelectSkinNum].optionType);
		}

		if(m_controlObj.activeSelf) 
		{
			m_UsedIcon.SetActive(m_nSelectSkinNum==m_UnitData.useSkinNo);

			bool isHave = m_UnitData.haveSkinNum(m_nSelectSkinNum);

			// Buy shows for a skin that is neither equipped nor owned, and Use for one that is
			// owned but not equipped. The equipped skin shows the used icon instead.
			m_Btn_Buy.gameObject.SetActive((m_nSelectSkinNum!=m_UnitData.useSkinNo) && !isHave);
			// 구입버튼
			if(m_Btn_Buy.gameObject.activeSelf)
			{
				UIManager.set_UserPointIconType(m_buyMoney,m_skinList[m_nSelectSkinNum].m_buyType,OutLinePrefab.OutLineType.NONE);

				// The sale event is looked up by skin IDX. Null means no sale: it hides the sale
				// badge and is still passed to get_SalePrice.
				SysOpConEvtData curData = EventManager.instance.get_SysOpConEvtData(ConType.SKIN_SALE,m_skinList[m_nSelectSkinNum].m_nIDX);
				BuyPrice = m_skinList[m_nSelectSkinNum].get_SalePrice(curData);
				m_buyPrice.text = BuyPrice.ToString();

				SaleObj.SetActive(curData!=null);
				if(curData!=null)
					SaleText.Text = string.Format("{0} {1}%","SALE",curData.conVal);
			}
			
			m_Btn_Use.gameObject.SetActive((m_nSelectSkinNum!=m_UnitData.useSkinNo) && isHave);
			
			
			if(m_UserPointObj!=null)
			{
				
				// Owned skins show no currency type, but the amount is always the balance of the
				// skin's buy currency.
				MoneyType t_eMoneyType = isHave?MoneyType.None:m_skinList[m_nSelectSkinNum].m_buyType;
				m_UserPointObj.set_MoneyType(t_eMoneyType,UserMain.instance.playerPoint(m_skinList[m_nSelectSkinNum].m_buyType));
			}
		}
	}

	private void load_UnitAsset()
	{
		AssetManager.instance.LoadUnit(m_UnitAssetName, unitLoadComDel);
	}

	private void release_UnitAsset()
	{
		// Nothing is released until a first load has set an asset name.
		if(m_UnitAssetName != null)
		{
			Destroy(m_UnitObj);
			m_UnitAni = null;
			AssetManager.instance.ReleaseAsset(m_UnitAssetName);
		}
	}

	private void unitLoadComDel(string _name)
	{
		// AssetManager calls this when loading finishes. The model is parented to m_UnitTr, so
		// rotating that transform turns it.
		m_UnitObj = UnitManager.instance.make_GUIUnit(_name,Vector3.zero,DefineClass.Rotate180.eulerAngles,m_UnitTr,TextData.GUILayer,false);
		m_UnitAni = m_UnitObj.GetComponentInChildren<Animation>();
	}
	
	#region Control
	private void change_UnitModel(tk2dUIItem _Btn)
	{
		release_UnitAsset();
		m_UnitAssetName = m_UnitTableData.assetID.ToString();
		load_UnitAsset();
	}

	private void touch_UnitDown()
	{
		// Input updates are subscribed only while pressed, so dragging rotates the model only
		// during a press that started in the touch area. bDown marks a possible tap.
		tk2dUIManager.Instance.OnInputUpdate += touch_UnitUpdate;
		bDown = true;
	}
	
	private void touch_UnitRelease()
	{
		tk2dUIManager.Instance.OnInputUpdate -= touch_UnitUpdate;
		// bDown stays true only if no frame moved more than 0.5, so a drag does not trigger an
		// animation.
		if(bDown)
		{
			PlayRandAni();
		}
	}
	
	
	private void PlayRandAni()
	{
		// Reacts only while animation 1 is playing, and queues animation 1 again after the chosen
		// one.
		if(m_UnitAni != null && m_UnitAni.IsPlaying(TextData.Unit_AniName[1]))
		{
			int t_nCount = Random.Range(0,m_AniRandNumList.Count);
			if(m_AniRandNumList[t_nCount] == 12 && m_UnitTableData != null)
			{
				// The first aSkill entry is used as the skill level when choosing the sound.
				int nSkillLv = m_UnitTableData.aSkill[0];
				SoundManager.instance.playUnitFxSound(m_UnitTableData.mainSkillAddSnd(nSkillLv));
			}
			m_UnitAni.Play(TextData.Unit_AniName[m_AniRandNumList[t_nCount]]);
			m_UnitAni.PlayQueued(TextData.Unit_AniName[1]);
		}
	}
	
	bool bDown;
	private void touch_UnitUpdate()
	{
		float fMove = 0f;
		if (Input.touchCount > 0)
		{
			// Horizontal movement is negated, then turned into 10 degrees per unit about the up
			// axis. Touch uses the first finger's delta and the mouse uses the MouseX axis.
			fMove = -Input.touches[0].deltaPosition.x;
		}
		else
		{
			fMove = -Input.GetAxis(TextData.MouseX);
		}
		
		if(Mathf.Abs(fMove) > 0.5)
		{
			bDown = false;
		}
		
		if(fMove != 0f && m_UnitTr != null)
		{
			m_UnitTr.rotation *= Quaternion.AngleAxis(fMove * 10f, Vector3.up);
		}
	}

	Vector3 pagePos;
	private void TouchArrow(tk2dUIItem _item)
	{
		// Right adds one and left subtracts one, with wrap-around: with 3 skins, right from 2 goes
		// to 0 and left from 0 goes to 2.
		m_nSelectSkinNum += (m_Btn_Right==_item)?1:-1;

		if(m_nSelectSkinNum >= m_skinList.Count) m_nSelectSkinNum = 0;
		else if(m_nSelectSkinNum < 0) m_nSelectSkinNum = m_skinList.Count-1;
		updatePageSprite();
		updateBtnState();
		set_UnitData(m_nSelectSkinNum);
	}

	private void TouchBuyBtn()
	{
		// The confirmation appears only if the player can afford BuyPrice in the skin's currency;
		// otherwise the tap does nothing.
		if(UserMain.instance.checkPlayerPoint(m_skinList[m_nSelectSkinNum].m_buyType,BuyPrice))
			PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,new PopupData(PopupType.Choise,string.Empty,string.Format(TextData.PopUpText[51],m_skinList[m_nSelectSkinNum].m_skinName),buySkinPopUpResultDel));
	}
	
	private void buySkinPopUpResultDel(PopResult _res,object _param)
	{
		if(_res == PopResult.Yes)
		{
			int t_nDataIndex = m_skinList[m_nSelectSkinNum].m_nIDX;
			NetManager.instance.send_BuySkin(t_nDataIndex,BuyPrice,reciveBuySkinResult);
		}
	}

	private void reciveBuySkinResult(Dictionary<string,object> _pData)
	{
		SoundManager.instance.playFxSound(SoundIndex.successSound);
		// The server reply carries the currency type, the new balance and the owned skin list,
		// which replace the local values before the buttons refresh.
		MoneyType t_eMoneyType = (MoneyType)JsonDecode.toInt(JsonKey.ItTp,_pData);
		UserMain.instance.updateSeverPoint(t_eMoneyType,JsonDecode.toLong(JsonKey.ItNum,_pData));
		m_UnitData.updateSkin(JsonDecode.toInt(JsonKey.SknNumLst,_pData));
		updateBtnState();

		// Only stat-option skins set the flag; other option types leave it as it was.
		switch(m_skinList[m_nSelectSkinNum].optionType)
		{
		case SkinOptionType.STR:
		case SkinOptionType.DEX:
		case SkinOptionType.INT:
		case SkinOptionType.CON:
			m_bBuyStatSkin = true;
			break;
		}
	}

	private void TouchUseBtn()
	{
		// Equipping changes only local data here; the server is told on Release through
		// send_ChangeSkin.
		m_UnitData.useSkinNo = m_nSelectSkinNum;
		updateBtnState();
	}

	private void TouchStory()
	{
		PopupData _popData = new PopupData(PopupType.Notice,m_UnitTableData.name,TextData.get_heroStory(m_UnitTableData.tableID));
		// The table ID is attached as the popup object for the story popup.
		_popData.set_Object(m_UnitTableData.tableID);
		PopUpManager.instance.addPopDialog(PopUpUI.HeroStoryPopUp,_popData);
	}
	
	#endregion
	#endregion
}
