/*
 * Shows one boss of a week's guild raid summary: icon, stage name, total damage, the guild's
 * ranking out of all guilds, and a combo buff marker. It also has a highlight that the owner
 * toggles through set_Select. The boss icon loads asynchronously, and a tap sends this item to the
 * delegate stored by init.
 */
using UnityEngine;

public class BossRaidWeekInfoListItem : MonoBehaviour
{
	public tk2dUIItem	m_BtnSelect;

	public tk2dSprite 	m_bossIcon;
	public TextReSize	m_BossNameText;
	public TextReSize	m_TotalDamageText;
	public TextReSize	m_RankingText;
	public GameObject m_ComboBuffObj;
	public tk2dTextMesh	m_ComboCtnText;

	public GameObject m_SelectObj;


	private GuildRaidTableData m_pGuildTableData = null;
	private string m_sImgName = null;
	private int iconSpriteID = 0;

	private BossRaidBtnState m_BtnState;
	private Delegate_Object	m_Del = null;
	private bool m_bSelect = false;
	/// <summary>
	/// The combo count passed to set_Boss; it decides whether the buff marker shows.
	/// </summary>
	private int m_nComboNum = 0;

	// -------------------------------------------------------------------------------
	public GuildRaidTableData raidTableData
	{
		get{ return m_pGuildTableData; }
	}
	public bool bSelect
	{
		get{ return m_bSelect; }
	}
	void Start()
	{
		m_BtnSelect.OnClick += CmdBtnUI;
	}


	public void init(Delegate_Object _del)
	{
		m_Del = _del;
	}
	
	public void set_Boss(GuildRaidTableData _pData, int _comboNum, long _totalDamage, int _rank, int _totalGuild)
	{
		m_pGuildTableData = _pData;
		m_nComboNum = _comboNum;

		UnitTableData unitTdata = TableDataManager.instance.get_UnitTable(raidTableData.BossMonIdx);
		
		m_bossIcon.gameObject.SetActive(false);

		// 이미지는 바꿨다 바꿨다 할수 잇으므로, 바뀔때만 읽어 준다.
		int nSpriteID = unitTdata.assetID / 10;
		// Only a changed sprite ID, assetID / 10, releases the previous collection.
		if (nSpriteID != iconSpriteID)
		{
			iconSpriteID = nSpriteID;
			if (string.IsNullOrEmpty(m_sImgName) == false)
				AssetManager.instance.ReleaseAsset(m_sImgName);
		}
		// IDs above 121 load from Unit_2 and the rest from Unit_1; the icon shows once
		// imageLoadComDel runs.
		MoneyType _type = (iconSpriteID > 121) ? MoneyType.Unit_2 : MoneyType.Unit_1;
		m_sImgName = AssetManager.instance.LoadSpriteCollection(_type, imageLoadComDel);

		m_BossNameText.text = TableDataManager.instance.get_StageTableData(raidTableData.StgIDX).stageName;
		m_TotalDamageText.text = TextData.FormatText(TextData.WorldBossText[2], _totalDamage);
		// The formats nest: rank and guild count are formatted first, then joined with the ranking
		// label.
		m_RankingText.text = TextData.FormatText(TextData.StatInfoText[12], TextData.RankBattleUIText[3], TextData.FormatText(TextData.StatInfoText[11], _rank, _totalGuild));

		// 콤보수
		bool bCombo = m_nComboNum != 0 && m_nComboNum != 1;
		// The marker appears for any combo count other than 0 and 1, while the count text is
		// always written.
		m_ComboBuffObj.SetActive(bCombo);
		m_ComboCtnText.text = m_nComboNum.ToString();
	}

	/// <summary>
	/// Stores the flag read through bSelect and shows or hides the highlight object to match.
	/// </summary>
	public void set_Select(bool _bSelect)
	{
		m_bSelect = _bSelect;
		m_SelectObj.SetActive(m_bSelect);
	}
	void imageLoadComDel(string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, iconSpriteID.ToString());
	}


	public void Release()
	{
		// Releases the loaded collection once; clearing the name makes later calls do nothing.
		if( string.IsNullOrEmpty(m_sImgName) == false )
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}
	}


	private void CmdBtnUI()
	{
        if (m_Del != null)
            m_Del(this);
	}
}
