/*
 * Shows one selectable guild raid boss: its icon, stage name, maximum black coin reward and
 * required battle point. It also shows a button whose state is selected, needs battle point, or
 * can be changed to. set_Boss loads the data and icon, then calls reset_Btn. reset_Btn may call
 * set_Boss again to swap between the RaidBoss and JinRaidBoss table rows for the same world and
 * stage. A tap sends this item to the delegate stored by init.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossRaidSelectListItemRH : MonoBehaviour
{
	public tk2dSprite	m_bossIcon;
	public TextMesh		m_bossNameTxt;

	public TextLabel m_MaxRewardText;
	public TextMesh	m_MaxRewardTextNum;
	public TextMesh	m_NeedBattlePointTitle;
	public TextMesh	m_NeedBattlePointNum;
	
	public tk2dSlicedSprite	m_BtnBack;
	public tk2dSprite		m_BtnTextSp;
	public tk2dUIItem m_cmdBtn;

	/// <summary>
	/// Guild-wide raid state; its SetStgIdx is the stage the guild has currently picked.
	/// </summary>
	private GuildRaidData   m_pGuildRaidData = null;
	/// <summary>
	/// Table row of the boss shown here; it is replaced when the item switches between Jin and
	/// normal variants.
	/// </summary>
	private GuildRaidTableData m_pGuildTableData = null;
	private string m_sImgName = null;
	private int iconSpriteID = 0;
	/// <summary>
	/// Records whether the Jin variant is currently shown, so reset_Btn reloads only when the
	/// variant changes.
	/// </summary>
	private bool m_bJin = false;

	/// <summary>
	/// The state last chosen by reset_Btn, exposed through btnState.
	/// </summary>
	private BossRaidBtnState m_BtnState;
	private Delegate_Object	m_Del = null;

	// -------------------------------------------------------------------------------
	public GuildRaidData raidData
	{
		get{	return m_pGuildRaidData;}
	}
	public GuildRaidTableData raidTableData
	{
		get{	return m_pGuildTableData;}
	}
	public BossRaidBtnState btnState
	{
		get{ return m_BtnState;	}
	}

	// -------------------------------------------------------------------------------
	void Start()
	{
		// The click handler is wired once here; init only stores the target delegate.
		m_cmdBtn.OnClick += CmdBtnUI;
	}

	// -------------------------------------------------------------------------------
	public void init(Delegate_Object _del)
	{
		m_Del = _del;
	}
	
	/// <summary>
	/// List Item 이름 설정
	/// </summary>
	public void set_Boss(GuildRaidData _raidData, GuildRaidTableData _pData)
	{
		m_pGuildRaidData = _raidData;
		m_pGuildTableData = _pData;

		UnitTableData unitTdata = TableDataManager.instance.get_UnitTable(raidTableData.BossMonIdx);

		m_bossIcon.gameObject.SetActive(false);

		// 이미지는 바꿨다 바꿨다 할수 잇으므로, 바뀔때만 읽어 준다.
		int nSpriteID = unitTdata.assetID / 10;
		// The sprite ID is assetID / 10, so 1234 gives 123. A changed ID releases the old
		// collection, but a load is requested on every call.
		if (nSpriteID != iconSpriteID)
		{
			iconSpriteID = nSpriteID;
			if (string.IsNullOrEmpty(m_sImgName) == false)
				AssetManager.instance.ReleaseAsset(m_sImgName);
		}
		// IDs above 121 come from the Unit_2 collection and the rest from Unit_1, so 123 loads
		// Unit_2.
		MoneyType _type = (iconSpriteID > 121) ? MoneyType.Unit_2 : MoneyType.Unit_1;
		// The icon stays hidden until imageLoadComDel receives the loaded collection name.
		m_sImgName = AssetManager.instance.LoadSpriteCollection(_type, imageLoadComDel);

		// 보스 이름
		m_bossNameTxt.text = TableDataManager.instance.get_StageTableData(raidTableData.StgIDX).stageName;

		// 취득 가능 보상
		m_MaxRewardText.text = TextData.GuildUIText[87];
		m_MaxRewardTextNum.text = raidTableData.get_MaxRewardBlackCoin().ToString();
		// 도전 전투력 제한
		m_NeedBattlePointTitle.text = TextData.FormatText( TextData.StatInfoText[41] , TextData.GuildUIText[13]);
		StageData data = new StageData(raidTableData.StgIDX);
		// For a Jin boss, the required battle point is read from the normal RaidBoss row of the
		// same world and stage.
		if (data.dungeonType == DungeonType.JinRaidBoss)
		{
			StageData jindata = new StageData(DungeonType.RaidBoss, data.worldNum, data.stageNum);
			m_NeedBattlePointNum.text = TableDataManager.instance.get_GuildRaidTableData(jindata.stageIndex).ClrBattlePoint.ToString();
		}
		else
		{
			m_NeedBattlePointNum.text = raidTableData.ClrBattlePoint.ToString();
		}
		reset_Btn();
	}

	public void refresh_Item()
	{
		reset_Btn();
	}



	// -------------------------------------------------------------------------------
	public void reset_Btn()
	{
		// If the guild's pick is in this item's world, the item takes the same variant (Jin or
		// not) as the pick; a pick in another world resets it to normal. A change calls set_Boss,
		// which calls reset_Btn again. That second pass finds m_bJin already matching, so the
		// recursion stops.
		StageData destData = new StageData(raidData.SetStgIdx);
		StageData srcData = new StageData(raidTableData.StgIDX);
		if (destData.worldNum == srcData.worldNum)
		{
			bool bJin = (destData.dungeonType == DungeonType.JinRaidBoss);
			if (bJin != m_bJin)
			{
				m_bJin = bJin;
				StageData modData = new StageData(m_bJin ? DungeonType.JinRaidBoss : DungeonType.RaidBoss, srcData.worldNum, srcData.stageNum);
				set_Boss(raidData, TableDataManager.instance.get_GuildRaidTableData(modData.stageIndex));
			}
		}
		else if(m_bJin)
		{
			m_bJin = false;
			StageData modData = new StageData(DungeonType.RaidBoss, srcData.worldNum, srcData.stageNum);
			set_Boss(raidData, TableDataManager.instance.get_GuildRaidTableData(modData.stageIndex));
		}
		// The button states are checked in order. The guild's current pick is shown as selected
		// and disabled. Otherwise, too little guild battle point disables the button. Otherwise it
		// is enabled for changing.
		if (raidData.SetStgIdx == raidTableData.StgIDX)
		{
			m_BtnTextSp.SetSprite(TextData.FormatText(TextData.ButtonText, 155));
			m_BtnBack.SetSprite(TextData.CommonButton_eOn);
			m_cmdBtn.enabled = false;

			m_BtnState = BossRaidBtnState.Select;
		}
		else if (raidTableData.ClrBattlePoint > GuildManager.instance.myGuildData.totalBattlePoint)
		{
			m_BtnTextSp.SetSprite(TextData.FormatText(TextData.ButtonText, 156));
			m_BtnBack.SetSprite(TextData.CommonButton_Disable);
			m_cmdBtn.enabled = false;

			m_BtnState = BossRaidBtnState.NeedBattlePoint;
		}
		else
		{
			m_BtnTextSp.SetSprite(TextData.FormatText(TextData.ButtonText, 154));
			m_BtnBack.SetSprite(TextData.CommonButton_eOff);
			m_cmdBtn.enabled = true;
			
			m_BtnState = BossRaidBtnState.Change;
		}
	}

	/// <summary>
	/// Callback for LoadSpriteCollection: it shows the icon and applies the sprite named by
	/// iconSpriteID from the loaded collection.
	/// </summary>
	void imageLoadComDel(string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, iconSpriteID.ToString());
	}

    // -------------------------------------------------------------------------------
	public void Release()
	{
		// Clearing m_sImgName makes repeated Release calls do nothing.
		if( string.IsNullOrEmpty(m_sImgName) == false )
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}
	}
	// -------------------------------------------------------------------------------
    private void CmdBtnUI()
	{
        // Passes this item so the receiver can read raidData, raidTableData and btnState.
        if (m_Del != null)
            m_Del(this);
	}
}
