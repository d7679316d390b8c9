/*
 * A skill icon widget that the tree, learn, equip list, equip view and in-game screens each fill
 * in their own way. Most setup methods store the table data and then call refreshTreeUIData, which
 * turns the back sprite on, shows the level text and hides the empty label. Down, release and
 * click events from the tk2dUIItem are forwarded to the delegates given to setTouchDel, with the
 * icon itself as the argument.
 */
using UnityEngine;

public class TapSkillIconUI : MonoBehaviour {

	public tk2dSprite m_backSprite;
	public tk2dSprite m_skillIcon;
	public tk2dTextMesh m_skillLvText;
	public tk2dUIItem m_btn;
    public TextMesh m_emptyText;

    private TapTableData m_pTabledata;
	private int m_nEquipSlot;
	private int m_nEquipSlotIdx;

	private TapSkillIconDel TouchDownDel;
	private TapSkillIconDel TouchUpDel;
    private TapSkillIconDel TouchClickDel;
	
	void Start () {
		m_btn.OnDown += TouchDownBtn;
		m_btn.OnRelease += TouchReleaseBtn;
		m_btn.OnClick += TouchClickBtn;
    }

    public TapTableData tableData
    {
        get { return m_pTabledata;   }
    }
	/// <summary>
	/// Any of the three delegates may be null, because each handler checks its delegate before
	/// calling it. The handlers read these fields when the event fires, so this can be called
	/// before or after Start.
	/// </summary>
	public void setTouchDel(TapSkillIconDel _TapDownDel, TapSkillIconDel _TapUpDel, TapSkillIconDel _ClickDel){
		TouchDownDel = _TapDownDel;
		TouchUpDel = _TapUpDel;
		TouchClickDel = _ClickDel;
	}
	private void setIconSprite(bool isActive){
		m_backSprite.SetSprite(isActive ? "Tap_Back_on" : "Tap_Back_off");
	}
	
	//// 트리에서의 UI 셋팅	
	public void setTreeUIData(TapTableData _pData){
        m_pTabledata = _pData;
		
		refreshTreeUIData();

        // Disabling the collider stops the icon from receiving touches, so none of the handlers
        // subscribed in Start will fire on the tree screen.
        m_btn.GetComponent<tk2dUIItem>().collider.enabled = false;
    }
	public void refreshTreeUIData(){
		setIconSprite(true);
		m_skillLvText.gameObject.SetActive(true);
		// m_pTabledata must be non-null here. The level is read from TapManager on each call, so
		// calling this again after an upgrade updates the text.
		m_skillLvText.text = string.Format(TextData.StatInfoText[16],TapManager.instance.getSkillLv(m_pTabledata.TapIdx));
        m_emptyText.gameObject.SetActive(false); 
    }

	//// 배우기에서의 UI셋팅
	public void setLearnUIData(TapType _type, int TapNo, int TapLv){

		// With level 0 the level text is hidden and the icon sprite is set from the type. With a
		// level above 0, only the back sprite and the level text change.
		m_skillLvText.gameObject.SetActive(TapLv > 0);

		if(TapLv > 0){
			setIconSprite(true);
			m_skillLvText.text = string.Format(TextData.StatInfoText[16], TapLv);
		} else {
			m_skillIcon.SetSprite(TextData.getSpriteName(TextData.TapIDX, (int)_type));
		}

		m_btn.GetComponent<tk2dUIItem>().collider.enabled = false;
	}
	//// 장착리스트에서의 UI셋팅
	public void setEquipListData(TapTableData _pData){
        m_pTabledata = _pData;
        refreshTreeUIData();		
	}

	//// 장착 화면에서의 UI셋팅
	public void setEquipViewData(TapTableData _pData, int _nTextID){
        m_pTabledata = _pData; 

        // With null data, the icon shows the UnitUIText message chosen by _nTextID on the off
        // background. With data, refreshTreeUIData turns the empty text off again and fills in the
        // level.
        m_emptyText.gameObject.SetActive(m_pTabledata == null);
        m_skillIcon.gameObject.SetActive(m_pTabledata != null);
        m_skillLvText.gameObject.SetActive(m_pTabledata != null);
        
        if (m_pTabledata == null)
        {
            // 비어 있는 경우 해당 탭메세지 태운다. 
            m_emptyText.text = TextData.UnitUIText[_nTextID];
            m_backSprite.SetSprite("Tap_Back_off"); 
        }
        else
        {
            refreshTreeUIData();
        }
	}
    /// 인게임 탭 강화 UI 화면
    public bool setGameUIData(TapTableData _pData)
    {
        m_pTabledata = _pData;
        refreshTreeUIData();
        // Every call returns false, whatever data is passed.
        return false; 
    }
    //// TouchFunction
    private void TouchDownBtn(){
        if(TouchDownDel != null){
            TouchDownDel(this);
        }
    }
    private void TouchReleaseBtn(){
        if (TouchUpDel != null)
        {
            TouchUpDel(this);
        }
    }
    private void TouchClickBtn()
    {
        if (TouchClickDel != null)
        {
            TouchClickDel(this);
        }
    }


    private void setIngameIconLock()
    {
        m_btn.GetComponent<tk2dUIItem>().collider.enabled = false;
    }
	
}
