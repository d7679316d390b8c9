/*
 * Drives the unit skill tab: one scrolled row per usable skill slot of the selected unit, a detail
 * box shown for a row, the skill point timer text, and a toggle that swaps the special-skill panel
 * with the unit main object. Initialize keeps the main refresh callback and builds rows only while
 * the list is empty. Refresh rereads GameData.SelectedUnit and updates the rows and special-skill
 * items. Update polls skill points and gold so every row recalculates its maximum upgrade when
 * either changes. Rows call back into set_SkillTitle and skill_Up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_UnitSkill : UI_UnitMainBase {

	const float StartY = 160f;
	const float TermY = 112f;
	
	Delegate_Void m_MainRefreshDel;

	UnitData m_UnitData;
	int m_CurrentUpgradeNum;
	
	private List<Unit_SkillObj> m_SkillList = new List<Unit_SkillObj>();
	
	/// <summary>
	/// Half the screen height less 40; the detail box bottom is kept at or above -maxY.
	/// </summary>
	private float maxY = (DefineClass.SCREEN_HEI-40)/2;
	/// <summary>
	/// Shared arrow position: x stays 410, y is rewritten on each set_SkillTitle call.
	/// </summary>
	Vector3 arrowPos = new Vector3(410, 0, 0);
	/// <summary>
	/// Mutated by get_Position; Vector3 is a struct, so each returned position is an independent
	/// copy.
	/// </summary>
	Vector3 listPos = new Vector3(0, 0, -15);
	
	public tk2dUIToggleButton m_ShowSpSkillBtn;
	public GameObject m_SpSkillObj;
	
	public GameObject m_SkillObj_Prefab; // m_SkillObj에 대한 Prefab
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ScrollTr;
	
	// upgrade text
	public TextLabel m_SkillText;
	public tk2dUIItem m_SkPoBuyBtn;

	// skill title
	public tk2dSlicedSprite m_SkillTitleBack;
	public TextReSize m_SkillTitleName;
	public TextLabel m_SkillTitleSub;

	// skill up text
	public GameObject m_SkillUpTextObj;
	public TextMesh m_SkillUpText;
	public Transform m_ArrowTr;
	
	
	/// <summary>
	/// Last seen skill points and gold; they start at 0, so the first Update after a nonzero
	/// balance triggers a recalculation.
	/// </summary>
	private long m_nSkPo = 0;
	private long m_nGold = 0;
	
	private GameObject m_UnitMainObj = null;
	
	public tk2dUIItem m_spSkillInfoBtn;
	public TextMesh m_spSkillInfoText;
	public UnitSpSkillListItem[] m_spSkillListItem; 
	
	private float SkPoUpdateTimer = 0;
	private bool bUpdateFlag = false;
	
	private void Start() {
		m_SkPoBuyBtn.OnClick += PopUpManager.instance.SkPoBuyBtnEvent;
		m_ShowSpSkillBtn.OnToggle += TouchShowSpSkillUI;
		m_spSkillInfoBtn.OnClick += TouchSpSkillInfo;
		m_spSkillInfoText.text = TextData.UnitUIText[46];
	}
	
	public override void Initialize(Delegate_Void _refreshDel)
	{
		base.Initialize (_refreshDel);
		
		m_MainRefreshDel = _refreshDel;

		// Rows are built once; after Release clears the list, the next Initialize builds them
		// again.
		if(m_SkillList.Count == 0)
		{
			m_UnitData = GameData.SelectedUnit;
			m_CurrentUpgradeNum = m_UnitData.upgradeNum;
			set_SkillObj();
		}
		Refresh();
	}
	public override void set_UnitMainObj(GameObject _obj)
	{
		m_UnitMainObj = _obj;
	}
	
	public override void Release ()
	{
		base.Release ();

		// Every row is released, then the list is cleared so Initialize rebuilds.
		for (int j=m_SkillList.Count - 1; j > -1; --j)
		{
			m_SkillList[j].Release();
		}		
		m_SkillList.Clear();
	}
	
	public override void Refresh ()
	{
		bool bUseSkillFlag = false;
		bool bHaveSkillFlag = false;
		

		m_UnitData = GameData.SelectedUnit;
		m_CurrentUpgradeNum = m_UnitData.upgradeNum;

		set_SkPoText();
		
		for (int j=0; j<m_SkillList.Count; ++j)
		{
			// Slots below haveSkillNum count as owned; the row's own skill slot index is compared.
			bHaveSkillFlag = (m_SkillList[j].m_nSkillSlotIndex < m_UnitData.haveSkillNum) ? true : false;
			
			m_SkillList[j].refresh();
			m_SkillList[j].check_SkillOpen(bHaveSkillFlag, (bUseSkillFlag && j == (m_UnitData.get_UseSkillNum()-1)) ? true : false);
		}
		
		for (int j=0; j<m_spSkillListItem.Length; ++j)
		{
			// Each special-skill item gets its index and the open level at the same index of
			// SPSKILL_OPEN_LV, which must be at least as long as m_spSkillListItem.
			m_spSkillListItem[j].initData(m_UnitData, j, DefineClass.SPSKILL_OPEN_LV[j]);
		}
		
		// Reapplies the stored toggle state so the panel and unit main object match it after every
		// refresh.
		set_ShowSpSkill(GameData.bShowSpSkill);
		
	}
	
	void Update() {
		if(bUpdateFlag == true)
		{
			SkPoUpdateTimer += Time.deltaTime;
			// The timer text updates about every 0.5 s; the timer resets to 0, dropping any excess
			// time.
			if(SkPoUpdateTimer >= 0.5f)
			{
				SkPoUpdateTimer = 0.0f;
				m_SkillText.text = UserMain.instance.SkPoTimer();
			}
			// Rows recalculate only when skill points or gold changed since the last check.
			if(m_nSkPo != UserMain.instance.playerPoint(MoneyType.SkPo)
				|| m_nGold != UserMain.instance.playerPoint(MoneyType.Gold))
			{
				for (int j=0; j<m_SkillList.Count; ++j)
				{
					m_SkillList[j].calc_SkillMaxUp();
				}
				
				m_nSkPo = UserMain.instance.playerPoint(MoneyType.SkPo);
				m_nGold = UserMain.instance.playerPoint(MoneyType.Gold);
			}
			
			// The buy button shows only while skill points are exactly 0.
			if(m_nSkPo == 0)
				m_SkPoBuyBtn.gameObject.SetActive(true);
			else
				m_SkPoBuyBtn.gameObject.SetActive(false);
		}
	}
	
	private void set_SkPoText() {
		// Below player level 5 polling stops, the text shows the level-5 requirement and the buy
		// button is hidden.
		if(UserMain.instance.playerLv < 5)
		{
			bUpdateFlag = false;
			
			m_SkillText.text = string.Format(TextData.UnitUIText[35], 5);
			m_SkPoBuyBtn.gameObject.SetActive(false);
		}
		else
		{
			bUpdateFlag = true;
		}
	}
	
	private void set_SkillObj() {
		int _nCnt = 0;
		// Checks the first seven skill slots of the unit table; empty slots and Sub_Add skills get
		// no row, and _nCnt ends one past the last slot that has a row.
		for (int j=0; j<7; ++j)
		{
			SkillTableData _tableData = TableDataManager.instance.get_SkillTableData(m_UnitData.unitTableData.aSkill[j]);
			if (_tableData == null)
				continue;
			else if (_tableData.mainType == SkillMainType.Sub_Add)
				continue;
			
			
			if (j < m_UnitData.haveSkillNum)
				make_SkillObj(j, true);
			else
				make_SkillObj(j, false);
			
			_nCnt = j + 1;
		}
		
		TutoManager.instance.BtnAdd(28, m_SkillList[0].m_Btn_SkillUp.gameObject);
		// Length covers every slot up to the last row even if earlier slots were skipped: rows at
		// slots 0, 1 and 4 give _nCnt 5 and a length of 560.
		m_Scroll.ContentLength = TermY * _nCnt;
	}
	
	private void make_SkillObj(int _idx, bool _open)
	{
		GameObject _instance = Instantiate(m_SkillObj_Prefab as GameObject) as GameObject;
		Transform _tr = _instance.transform;
		
		//직접 만들도록 하자.
		_tr.parent = m_ScrollTr;
		_tr.localScale = Vector3.one;
		// Rows are placed by slot index, not by row count, so skipped slots leave gaps; slot 2
		// sits at y 160 - 224 = -64.
		_tr.localPosition = get_Position(_idx);
		
		
		Unit_SkillObj _InitObj = _instance.GetComponent<Unit_SkillObj>();
		
		// The row gets its slot, open state and both callbacks: set_SkillTitle to show or hide the
		// detail box, skill_Up after an upgrade.
		_InitObj.set_SkillData(_idx, _open, set_SkillTitle, skill_Up);
		m_SkillList.Add(_InitObj);
	}
	
	private Vector3 get_Position(int _idx)
	{
		listPos.y = StartY - TermY * _idx;
		return listPos;
	}

	#region TouchEvent
	private void set_SkillTitle(bool _on, Unit_SkillObj _obj)
	{
		// 자리가 안남으면 위치 조절
		m_SkillTitleBack.gameObject.SetActive(_on);

		if (_on)
		{
			m_SkillTitleName.text = string.Format(TextData.StatInfoText[2] , _obj.m_Data.skillName , _obj.m_nSkillLv);
			
			string _tmpText = _obj.m_Data.get_InfoText(_obj.m_nSkillLv, _obj.m_nSkillSlotIndex, m_UnitData.level);
			if (_obj.m_nSkillLv < DefineClass.MaxSkillLevel[_obj.m_nSkillSlotIndex]) {
				_tmpText += TextData.NewLine + TextData.UI_Orange(TextData.FormatText(TextData.UserInfoText[0], _obj.m_Data.get_SkillUpText(1)));
			}
			
			m_SkillTitleSub.text = _tmpText;
			
			// The box is 400 wide and its height follows the text, plus 80.
			m_SkillTitleBack.dimensions = new Vector2(400, m_SkillTitleSub.GetHeightSize() + 80);

			// The box's top starts 50 above the row.
			float _posY =_obj.transform.localPosition.y + 50f;

			
			arrowPos.y = -50f;			
			// If the box bottom would fall below -maxY, the box moves up until its bottom sits at
			// -maxY, and the arrow moves down by the same amount to stay at the row. With maxY
			// 340, a row at -150 and a text height of 220, _posY -100 becomes -40 and the arrow y
			// becomes -110.
			if (_posY-(m_SkillTitleSub.GetHeightSize() + 80) < -maxY)
			{
				float _tmp = _posY;
				_posY = -maxY + (m_SkillTitleSub.GetHeightSize() + 80);
				arrowPos.y = -50f + _tmp - _posY;
			}
			m_ArrowTr.localPosition = arrowPos;
			
			
			//x 는 ui에 있는 좌표 그대로
			m_SkillTitleBack.transform.localPosition = new Vector3(_obj.transform.localPosition.x-640, 
																	_posY,
																	-500);
		}
	}

	private void skill_Up(int _idx, string _text)
	{
		// The floating text is placed beside row _idx, with the scroll content's y offset added so
		// it follows the row's visible position.
		EffectManager.instance.AutoScrollText(transform, new Vector3(-200f, -50f+m_ScrollTr.localPosition.y - _idx * TermY, -100f), _text, 25, new Color(1, 0.7411765f, 0.003921569f), new Color(1, 0.7411765f, 0.003921569f), EasyFontTextMesh.TEXT_ANCHOR.MiddleLeft, true, 0.5f);
		
		// The row-lock coroutine runs only when the skill-up label exists and doesn't show
		// ZeroText.
		if (m_SkillUpText == null)
			return ;
		
		if(m_SkillUpText.text.Equals(TextData.ZeroText))
			return;
		StartCoroutine(move_SkillUpText());
	}
	
	private IEnumerator move_SkillUpText()
	{
		// 점멸효과
		for (int i=0; i<m_SkillList.Count; ++i)
			m_SkillList[i].set_SkillLock(true);
		
		// All rows stay locked for 0.5 s, then unlock.
		yield return new WaitForSeconds(0.5f);
		
		for (int i=0; i<m_SkillList.Count; ++i)
			m_SkillList[i].set_SkillLock(false);
	}
	
	private void TouchSpSkillInfo()
	{
		PopUpManager.instance.addPopDialog(PopUpUI.UnitSpSkillBookPopup, null);
	}
	
	private void TouchShowSpSkillUI(tk2dUIToggleButton btn)
	{
		// The choice is kept in GameData, so Refresh and later visits reapply it.
		GameData.bShowSpSkill = btn.IsOn;
		
		set_ShowSpSkill(GameData.bShowSpSkill);
		
		// Turning the panel on refreshes this tab; turning it off calls the main refresh callback,
		// since the unit main object is shown again.
		if (GameData.bShowSpSkill)
		{
			Refresh();
		}
		else
		{
			if (m_MainRefreshDel != null)
			{
				m_MainRefreshDel();
			}
		}
	}
	
	private void set_ShowSpSkill(bool _bShow)
	{
		m_ShowSpSkillBtn.IsOn = _bShow;
		m_SpSkillObj.SetActive(_bShow);
		// The unit main object is hidden while the special-skill panel shows; it stays null until
		// set_UnitMainObj is called.
		if (m_UnitMainObj != null)
		{
			m_UnitMainObj.SetActive(!_bShow);
		}
	}
	#endregion
}
