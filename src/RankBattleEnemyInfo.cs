/*
 * Shows a rank battle opponent's profile, taken from RankBattleManager's UIRankUIUserData. Only
 * the first BringIn wires the close and alchemy buttons, fills the fixed titles and then the user
 * data. set_UserData writes level, name, guild, rank and power, creates or reuses the user icon,
 * and lays out up to five unit icons in a row. Closing frees those icons and hands control back to
 * UIManager. The alchemy button opens a separate panel under this one with the same user's units
 * and equipped alchemy data.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankBattleEnemyInfo : UIBase
{	
	[Header("[Alchemy Btn]")]
	public tk2dUIItem			BtnAlchemyInfo;
	
	public Transform				m_UnitIconTrans 	= null;
	public TextMesh					m_userName 			= null;
	
	public TextMesh					m_userLv			= null;
	public TextMesh					m_guildTitle  		= null;
	public TextMesh					m_userRankTitle  	= null;
	public TextMesh					m_userMonFPTitle  	= null;
	
	public TextMesh					m_guildName  		= null;
	public TextMesh					m_userRank  		= null;
	public TextMesh					m_userMonFP  		= null;
	
	public TextMesh					m_TeamTitleText 	= null;
	public Transform				m_FirstTeamTr		= null;
	public tk2dUIItem				m_CloseBtn			= null;
	
	private User_IconObj			m_pUserInfoIcon 	= null;
	private RankUserData			m_pRankUserData		= null;

	/// <summary>
	/// Holds the unit icons from set_UserData so Release can free them.
	/// </summary>
	private List<Unit_IconObj>		m_UnitIconList		= new List<Unit_IconObj>();
	/// <summary>
	/// Shared position for every unit icon; make_UnitIcon changes only x, so y stays 0 and z stays
	/// -10.
	/// </summary>
	private Vector3 				listPos 			= new Vector3(0, 0 ,-10);
	
	public override void BringIn()
	{
		base.BringIn();
		// m_bInit makes the wiring and fill happen once; adding the handlers again would fire each
		// twice per click.
		if(!m_bInit)
		{
			m_bInit = true;
			
			m_CloseBtn.OnClick += CloseBtnUI;

			BtnAlchemyInfo.OnClick += OnClick_AlchemyInfo;
			
			m_TeamTitleText.text = TextData.TitleText[53];
			
			m_guildTitle.text = TextData.ChattingText[5];
			m_userRankTitle.text = TextData.RankBattleUIText[3];
			m_userMonFPTitle.text = TextData.RankBattleUIText[7];
			
			set_UserData(RankBattleManager.instance.UIRankUIUserData);
		}
	}
	
	private void set_UserData(RankUserData _userData)
	{
		m_pRankUserData 	= _userData;
		
		m_userLv.text 		= m_pRankUserData.UserLv.ToString();
		// Users that ColosseumOfBloodManager reports as challengers get their nickname wrapped in
		// a chat format string.
		if(ColosseumOfBloodManager.instance.IsChallenger(_userData.UserID)) {
			m_userName.text = string.Format(TextData.ChattingText[11], m_pRankUserData.NkNm);
		}
		else {
			m_userName.text		= m_pRankUserData.NkNm;
		}

		// A null or empty guild name shows a fixed placeholder text.
		m_guildName.text	= string.IsNullOrEmpty(m_pRankUserData.GuildNm) ? TextData.GlovalText[47] : m_pRankUserData.GuildNm;
		m_userRank.text		= m_pRankUserData.RkNum.ToString();
		m_userMonFP.text	= m_pRankUserData.MonFP.ToString();
		
		set_LoadImg();
		
		int nMax = m_pRankUserData.unitList.Count;
		if(nMax>5) { nMax = 5; }
		float term = 115.0f;
		// Icons are 115 apart and centred on x 0: five units give pivot 230 and x positions 230,
		// 115, 0, -115, -230, so the first unit sits rightmost. An empty list makes no icons.
		float pivot = ( (nMax-1) * term) * 0.5f;
		for(int i=0; i<nMax; ++i )
		{
			make_UnitIcon( m_pRankUserData.unitList[i], pivot + (i*-term) );
		}
	}
	
	private void make_UnitIcon(UnitData _data, float xPos)
	{
		listPos.x = xPos;
		Unit_IconObj iconUnit = UIManager.instance.MakeUnitIconObj(m_FirstTeamTr, listPos);
		iconUnit.set_UnitData(_data);
		m_UnitIconList.Add(iconUnit);
	}
	
	private void set_LoadImg()
	{
		// The user icon is created once; later calls only reset its image.
		if(m_pUserInfoIcon == null) {
			m_pUserInfoIcon = UIManager.instance.MakeUserIconObj(m_UnitIconTrans, Vector3.zero); 
		}
		
		m_pUserInfoIcon.set_UserIcon(m_pRankUserData.RepMonIdx, m_pRankUserData.FrmIdx);
	}
	
	private void Release()
	{
		// Needs set_LoadImg to have run; dropping the icon makes the next set_LoadImg create a new
		// one.
		m_pUserInfoIcon.Release_Asset();
		m_pUserInfoIcon = null;

		for(int i=0; i<m_UnitIconList.Count; ++i)
		{
			m_UnitIconList[i].Release();
		}
	}
	
	private void CloseBtnUI()
	{
		Release();
		UIManager.instance.release_UI();
		UIManager.instance.BringIn_UI();
	}

	void OnClick_AlchemyInfo()
	{
		// Each click loads and instantiates a new panel from the resource path, parented here at z
		// -1100.
		GameObject alchemyInfoUIObj = Instantiate(Resources.Load("UI_RH/RankBattleUI/UI_RankAlchemyInfo")) as GameObject;
		alchemyInfoUIObj.transform.parent = this.transform;
		alchemyInfoUIObj.transform.localPosition = new Vector3(0, 0, -1100);
		UI_RankAlchemyInfo alchemyINfo = alchemyInfoUIObj.GetComponent<UI_RankAlchemyInfo>();


		// Reads RankBattleManager again rather than m_pRankUserData; both hold the same data
		// unless UIRankUIUserData changed after BringIn.
		List<UnitData> _unitDataList = RankBattleManager.instance.UIRankUIUserData.unitList;
		Dictionary<int, List<AlchemyData>> _alchemyDataList = RankBattleManager.instance.UIRankUIUserData.EquipAlcyemyDic ;
		alchemyINfo.SetData(_unitDataList , _alchemyDataList);


	}
}
