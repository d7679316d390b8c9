/*
 * Shows a stage's extra reward item and a claim button whose look follows the player's progress on
 * that stage. RefreshBtn picks one of three states: no stars disables the button, stars with the
 * reward not yet taken enables it, and a taken reward disables it and shows the completed image.
 * Clicks call the delegate from set_ExtraRewardListItem, and RefreshBtn is public so the state can
 * be read again.
 */
using UnityEngine;


public class StageExtraRewardListItem : MonoBehaviour {

	public tk2dUIItem			m_GetBtn;
	public Transform			m_GetItemTr;

	public GameObject			m_ComImg;
	public tk2dSprite			m_GetBtnTextImg;
	public tk2dSlicedSprite		m_GetBtnImg;

	private Item_IconObj		m_ItemIconObj;
	private StageExtraRewardTable m_ExtraRewardTable;
	private Delegate_Void	m_Del;

	StageExtraRewardTable extraRewardTable{
		get{ return m_ExtraRewardTable; }
	}

	private void Start(){
		m_GetBtn.OnClick += GetBtnUI;

		//tutorial
		TutoManager.instance.BtnAdd(eTutoMode.StarRewardBtn, m_GetBtn.gameObject );
	}

	public void Release(){
		if( m_ItemIconObj != null ) m_ItemIconObj.Release();
	}

	public void set_ExtraRewardListItem( StageExtraRewardTable _extraRewardTable, Delegate_Void _del ){
		m_Del = _del;
		m_ExtraRewardTable = _extraRewardTable;
		
		m_ItemIconObj = UIManager.instance.MakeItemIconObj(m_GetItemTr,Vector3.zero);
		m_ItemIconObj.transform.localScale = Vector3.one;
		m_ItemIconObj.set_IconData( m_ExtraRewardTable.moneyType, m_ExtraRewardTable.itemIndex );
		m_ItemIconObj.set_HaveNum( m_ExtraRewardTable.itemCount );

		RefreshBtn ();
	}

	public void RefreshBtn(){
		// Order matters: zero stars is checked before the reward flag, so a stage without stars is
		// never shown as claimable.
		if( UserMain.instance.get_StageStarNum(extraRewardTable.stageIndex) <= 0 ){
			set_BtnNotYet();
		} else if( !UserMain.instance.get_StageExtraReward(extraRewardTable.stageIndex) ){
			set_BtnCom();
		} else {
			set_BtnRwdCom();
		}
	}

	private void set_BtnNotYet(){
		m_GetBtn.enabled = false;
		m_GetBtnImg.SetSprite( TextData.CommonButton_Disable );
		m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)TextData.eButtonText.GetStarReward_Dis));
		m_ComImg.SetActive( false );
	}

	/// <summary>
	/// The three states differ only in the enabled flag, button sprite, text sprite and completed
	/// image.
	/// </summary>
	private void set_BtnCom(){
		m_GetBtn.enabled = true;
		m_GetBtnImg.SetSprite( TextData.CommonButton_02_off );
		m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)TextData.eButtonText.GetStarReward));
		m_ComImg.SetActive( false );
	}

	/// <summary>
	/// The taken state keeps the normal button look but disables the button and shows the completed
	/// image.
	/// </summary>
	private void set_BtnRwdCom(){
		m_GetBtn.enabled = false;
		m_GetBtnImg.SetSprite( TextData.CommonButton_02_off );
		m_GetBtnTextImg.SetSprite(TextData.getSpriteName(TextData.ButtonText, (int)TextData.eButtonText.GetStarReward));
		m_ComImg.SetActive( true );
	}


	private void GetBtnUI(){
		if( m_Del != null ) m_Del();
	}

}
