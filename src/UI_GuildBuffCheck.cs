/*
 * Shows the guild level buffs in a popup that can page through every level of the guild level
 * table. Init must run before the first refresh, because it sets guildData and starts the view at
 * the guild's own level. Left and right step viewLevel by one and redraw, and each arrow is hidden
 * at its end, from 1 to the table's entry count. Buffs of the guild's current level are drawn in
 * orange and those of any other level in white.
 */
using UnityEngine;

using System.Collections.Generic;

public class UI_GuildBuffCheck : MonoBehaviour
{
	[Header("[Btns]")]
	public tk2dUIItem BtnExit;
	public tk2dUIItem BtnLeft;
	public tk2dUIItem BtnRight;
	
	[Header("[Level Info]")]
	public TextMesh	TxtLevel;
	public TextLabel	TxtGuildExpTitle;
	public TextMesh	TxtGuildExp;
	public TextMesh	TxtGuildNeedExpTitle;
	
	[Header("[Effect List]")]
	public List<TextLabel> TxtEffList = new List<TextLabel>();
	
	int viewLevel;
	int minLevel = 1;
	GuildData guildData;
	
	void Start () 
	{
		BtnExit.OnClick += OnClick_Exit;
		
		BtnLeft.OnClick += OnClick_Left;
		BtnRight.OnClick += OnClick_Right;
	}
	
	public void Init()
	{
		guildData = GuildManager.instance.myGuildData;
		
		viewLevel = guildData.Level;
		
		RefreshEffInfo();
	}
	
	public void RefreshEffInfo()
	{
		// Arrows are hidden at the ends of the range, so viewLevel never leaves 1 to the table
		// count.
		if(viewLevel <= minLevel)
		{
			BtnLeft.gameObject.SetActive(false);
		}
		else
		{
			BtnLeft.gameObject.SetActive(true);
		}
		
		if(viewLevel >= TableDataManager.instance.Dic_GuildLevelTable.Count)
		{
			BtnRight.gameObject.SetActive(false);
		}
		else
		{
			BtnRight.gameObject.SetActive(true);
		}
		
		
		GuildLevelTableData levelData = TableDataManager.instance.GetGuildLevelData(viewLevel);
		RefreshLevelExp();
		
		Color baseColor = new Color(240/255f, 164/255f, 28/255f);
		if(viewLevel != guildData.Level)
		{
			baseColor = Color.white;
		}

		int listCount = 0;
		
		// effInfo.
		for(int i = 0; i < TxtEffList.Count; i++)
		{
			TxtEffList[i].text = string.Empty;
			TxtEffList[i].textMesh.color = baseColor;
		
			if(i == 0 && levelData.PAtk > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildBuffText[5], levelData.PAtk);
				listCount++;
			}
			else if(i == 1 && levelData.MAtk > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildBuffText[6], levelData.MAtk);
				listCount++;
			}
			else if(i == 2 && levelData.UserExp > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildLvText[16], levelData.UserExp);
				listCount++;
			}
			else if(i == 3 && levelData.GldEncourangement > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildLvText[17], levelData.GldEncourangement);
				listCount++;
			}
			else if(i == 4 && levelData.BlkCoin > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildLvText[18], levelData.BlkCoin);
				listCount++;
			}
			else if(i == 5 && levelData.AtkSpdUp > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildBuffText[9], levelData.AtkSpdUp);
				listCount++;
			}
			else if(i == 6 && levelData.CoolTimeDown > 0)
			{
				TxtEffList[listCount].text = "- " + string.Format(TextData.GuildBuffText[10], levelData.CoolTimeDown);
				listCount++;
			}
		}
	}
	
	/// <summary>
	/// Shows the guild's real experience whatever level is being viewed. The need-exp line reads
	/// NeedExp from the level below the viewed one (viewing level 3 shows level 2's NeedExp) and is
	/// hidden at level 1.
	/// </summary>
	public void RefreshLevelExp()
	{
		TxtLevel.text = string.Format(TextData.GuildLvText[0], viewLevel);
		
		TxtGuildExpTitle.text = TextData.GuildLvText[19];
		TxtGuildExp.text = guildData.Exp.ToString();
		
		if(viewLevel > 1)
		{
			TxtGuildNeedExpTitle.gameObject.SetActive(true);
			
			GuildLevelTableData firstLevelData = TableDataManager.instance.GetGuildLevelData(viewLevel - 1);
			TxtGuildNeedExpTitle.text = string.Format(TextData.GuildLvText[20], firstLevelData.NeedExp);
		}
		else
		{
			TxtGuildNeedExpTitle.gameObject.SetActive(false);
		}
	}
	
	public void OnClick_Exit()
	{
		Destroy(this.gameObject);
	}

	public void OnClick_Left()
	{
		viewLevel--;
		RefreshEffInfo();
	}
	
	public void OnClick_Right()
	{
		viewLevel++;
		RefreshEffInfo();
	}
}
