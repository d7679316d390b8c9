/*
 * Shows a mission cleared notice for the mission index passed in popupObj. The reward icon appears
 * when the mission has a money type. Its count is replaced by the VIP ticket amount for that daily
 * event. The backing animates open. The popup closes by a click after 0.5 s, the device back after
 * 0.5 s, or on its own after 3 s. Each close tells the tutorial manager first and then takes the
 * OK path.
 */
using UnityEngine;

public class MissionComPopup : PopupControl
{
	public tk2dSlicedSprite m_BackPopSliced;
	
	public Transform m_GetItemTr;
	public TextMesh m_MissionText;
	public TextMesh m_HelpText;
	
	private Item_IconObj m_ItemIcon;
	
	/// <summary>
	/// Counted up by Update each frame from Time.deltaTime.
	/// </summary>
	private float run_Time { get { return m_fRunTime; } set { m_fRunTime = value; } }
	private float m_fRunTime;

	private float m_fCloseTime = 3.0f;
	private float m_fClickTime = 0.5f;

	private int nMissionIDX;

	#region init
	
	public override void BringIn()
	{
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}

		MissionTableData pMissionData = TableDataManager.instance.get_MissionTableData(nMissionIDX);

		if(pMissionData.type == MissionType.DailyEvent && pMissionData.code == (int)MissionDailyEvent.VipTicket)
		{
			// For the VIP ticket event, the count shown is the current VIP level's maxClrTk
			// instead of rewardNum.
			m_ItemIcon.set_HaveNum(TableDataManager.instance.get_VIPTableData(UserMain.instance.VIPLv).maxClrTk);
		}

		// The backing grows from zero height to full size in 0.3 s with a spring curve.
		AnimateScale.Do(m_BackPopSliced.gameObject, EZAnimation.ANIM_MODE.FromTo, new Vector3(1, 0, 1), Vector3.one, EZAnimation.spring, 0.3f, 0);
	}

	public override void Release ()
	{
		// The icon exists only when the mission has a reward.
		if(m_ItemIcon != null) m_ItemIcon.Release();

		base.Release ();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		nMissionIDX = (int)m_pPopupData.popupObj;
		MissionTableData pMissionData = TableDataManager.instance.get_MissionTableData(nMissionIDX);
		
		m_MissionText.text = pMissionData.missionText; 		// 미션 클리어 텍스트.
		m_HelpText.text = TextData.PopUpText[49];
		
		if(pMissionData.moneyType != MoneyType.None)
		{
			m_ItemIcon = UIManager.instance.MakeItemIconObj(m_GetItemTr, Vector3.zero);
			m_ItemIcon.transform.localScale	= Vector3.one;

			m_ItemIcon.set_IconData (pMissionData.moneyType, pMissionData.rewardIdx);		// 보상에 대한 데이터로 세팅.
			m_ItemIcon.set_HaveNum(pMissionData.rewardNum);
		}
		
		// The backing starts flat so BringIn's animation opens it vertically.
		m_BackPopSliced.gameObject.transform.localScale = new Vector3(1, 0, 1);
		BringIn();
	}

	#endregion
	
	#region update

	private void Update()
	{
		run_Time += Time.deltaTime;
		
		// Clicks in the first 0.5 s are ignored; the else keeps a frame from closing twice.
		if(run_Time > m_fClickTime && Input.GetMouseButtonDown(0))
		{	// 클릭해서 넘어갈 수 있는 대기시간이 지났는가.
			closeUI();
		}
		else if(run_Time > m_fCloseTime)
		{	// 팝업이 닫힐수 있는 최대 시간이 지났는가.
			closeUI();
		}
	}

	// The device back closes it as a click does.
	public override void TouchBackButton()
	{
		if (run_Time > m_fClickTime)
			closeUI();
	}

	private void closeUI()
	{
		// 미션달성팝업 뜬 후 확인창 바로 처리.
		TutoManager.instance.SetMissionPopupCloseNext();
		TouchOkButton();
	}

	#endregion
}
