/*
 * Popup showing the guild's battle coin tally, with one number per BlkType index. During guild
 * battle time the total is made + looted - lost, so 10 + 4 - 3 = 11. Outside that time, made and
 * total both show the guild's rank points, and looted and lost show zero.
 */
using UnityEngine;

public class GuildBattleCoinInfoPopup : PopupControl
{
	public TextLabel[] m_TitleText;
	public TextMesh[] m_BlkNumText;
	public tk2dUIItem m_BackBtn;
	
	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		// Back is wired here in initPopUp rather than in Start.
		m_BackBtn.OnClick += TouchOkButton;
		
		for(int i=0; i<m_TitleText.Length; i++)
		{
			// Titles take consecutive GuildUIText entries starting at 104, one per title label.
			m_TitleText[i].text = TextData.GuildUIText[104+i];
		}
        
        if (GuildManager.instance.check_GuildBattleTime())
        {
            m_BlkNumText[(int)BlkType.MakeBlk].text = GuildManager.instance.makeBlk.ToString();
            m_BlkNumText[(int)BlkType.LootBlk].text = GuildManager.instance.lootBlk.ToString();
			m_BlkNumText[(int)BlkType.LostBlk].text = GuildManager.instance.lostBlk.ToString();
			m_BlkNumText[(int)BlkType.TotalBlk].text = (GuildManager.instance.makeBlk + GuildManager.instance.lootBlk - GuildManager.instance.lostBlk).ToString();
        }
        else
        {
            m_BlkNumText[(int)BlkType.MakeBlk].text = GuildManager.instance.myGuildData.rankPoint.ToString();
            m_BlkNumText[(int)BlkType.LootBlk].text = TextData.ZeroText;
            m_BlkNumText[(int)BlkType.LostBlk].text = TextData.ZeroText;
			m_BlkNumText[(int)BlkType.TotalBlk].text = GuildManager.instance.myGuildData.rankPoint.ToString();
		}		
	}

	/// <summary>
	/// These values index m_BlkNumText, which therefore needs at least four entries in this order.
	/// </summary>
	enum BlkType
	{
		MakeBlk = 0,
		LootBlk = 1,
		LostBlk = 2,
		TotalBlk = 3
	}
}
