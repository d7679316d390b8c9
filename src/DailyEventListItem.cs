/*
 * Draws one day cell of the login-reward grid and forwards claims to its owner. set_Data stores
 * the table row and claim callback and builds the reward icon and VIP bonus label.
 * set_MissionState and set_CheckMark restyle the cell against the current day. Presses are passed
 * to the item icon, and AutoGetItem invokes the callback with this cell's sub-category.
 */
using UnityEngine;

public class DailyEventListItem : MonoBehaviour 
{
	private MissionTableData m_MissionData;
	public TextMesh m_Day;
	public tk2dSlicedSprite m_ItemBack;
	public tk2dSprite m_GoodsType;
	private Item_IconObj m_ItemIcon;
	public Transform m_ItemIconTr;
	public GameObject m_CheckMark;
	public EasyFontTextMesh m_Num;
	public tk2dUIItem m_Collider;
	private GetMissionRewardDel m_Del;

	public GameObject m_vipBonusObj;
	public TextMesh m_vipText;


	void Start()
	{
		m_Collider.OnDown += Touch_Down;
		m_Collider.OnRelease += Touch_Release;
	}

	public MissionTableData missionData 
	{	
		get { return m_MissionData; }
	}

	public void Release()
	{
		if (m_ItemIcon != null)
		{
			m_ItemIcon.Release();
			m_ItemIcon = null;
		}
	}

	public void set_Data(MissionTableData _data, GetMissionRewardDel _del)
	{
		m_MissionData = _data;
		m_Del = _del;
		m_Day.text = m_MissionData.subCategory.ToString();
		m_Num.Text = string.Format(TextData.StatInfoText[6], m_MissionData.rewardNum);
		make_ItemIcon(m_MissionData.moneyType, m_MissionData.rewardIdx);

		// The VIP bonus label appears only for a positive doubleVipLv.
		m_vipBonusObj.SetActive(_data.doubleVipLv > 0);
		if (_data.doubleVipLv > 0)
			m_vipText.text = string.Format(TextData.StatInfoText[32], _data.doubleVipLv);
	}

	private void make_ItemIcon(MoneyType _type, int _tableID)
	{
		m_ItemIcon = UIManager.instance.MakeItemIconObj(m_ItemIconTr, Vector3.zero);
		m_ItemIcon.transform.localScale = Vector3.one;
		m_ItemIcon.set_IconData(_type, _tableID);
		// The reward amount is shown in m_Num, so the icon's own count is hidden.
		m_ItemIcon.hide_HaveNum(true);
	}

	public void set_MissionState(int _subCat)
	{
		// For example, with _subCat 5, day 5 gets Event_02 and a check mark is shown on days 1 to
		// 4.
		m_ItemBack.SetSprite(m_MissionData.subCategory == _subCat ? "Event_02" : "Event_01");
		m_CheckMark.SetActive(m_MissionData.subCategory < _subCat); //미션에 이미 보상을 받았음 
	}

	public void set_CheckMark(bool _isOpen)
	{
		m_CheckMark.SetActive(_isOpen);
	}

	public void GetRewardEffect()
	{
		m_CheckMark.SetActive(true);

		// The check mark pops in from zero to full scale over 0.3 seconds with a spring curve.
		AnimateScale.Do(m_CheckMark, 
			EZAnimation.ANIM_MODE.FromTo,
			Vector3.zero, Vector3.one, 
			new EZAnimation.Interpolator(EZAnimation.spring), 0.3f, 0f, null, null);
	}

	public void AutoGetItem()
	{
		Touch_Event();
	}

	private void Touch_Event()
	{
		// m_Del is only set by set_Data, so this requires set_Data to have run first.
		m_Del(m_MissionData.subCategory);
	}

	private void Touch_Down()
	{
		if(m_ItemIcon != null)
			m_ItemIcon.Touch_Down();
	}

	private void Touch_Release()
	{
		if(m_ItemIcon != null)
			m_ItemIcon.Touch_Release();
	}
}
