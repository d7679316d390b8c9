/*
 * Fills the stat panel for the unit in GameData.SelectedUnit: level, power, the experience bar,
 * four base attributes and two columns of derived stats. Each stat shows its value followed by a
 * green bonus over the unit's default. The two get_Stat overloads build that bonus text, one keyed
 * by the local constants and one by StatType. Initialize also shrinks the option name fonts when a
 * right-column name runs to three or more lines. It shows the inventory button only when the unit
 * can still level up and the user holds a qualifying item. Refresh resets the unit data and runs
 * Initialize again with the stored delegate.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UI_UnitStatData : UI_UnitMainBase {

	/// <summary>
	/// Keys for the int overload of get_Stat. They are separate from StatType and only pick a case
	/// in that switch.
	/// </summary>
	const int STR				= 0;
    const int CON				= 1;
    const int INT				= 2;
    const int DEX				= 3;

    const int attackSpeed		= 4;
    const int reduceCoolTime	= 5;
	const int regenHp			= 6;
	const int lifeSteal			= 7;
	const int reflectDamage		= 8;

	#region >>---- Object

	UnitData m_Data;

	public TextMesh m_UnitLv;
	public TextMesh m_UnitPower;
	public tk2dUIProgressBar m_UnitExpBar;
	public tk2dTextMesh m_UnitExpText;
	
	public TextMesh[]	m_BasicOptionName;
	public TextMesh[]	m_BasicOptionValue;
	
	public TextLabel[] 	m_LeftOptionName;
	public TextMesh[]	m_LeftOptionValue;

	public TextLabel[]	m_RightOptionName;
	public TextMesh[]	m_RightOptionValue;

	public GameObject	m_goInvenBtn;

	string resizeText;
	#endregion

	/// <summary>
	/// Kept so that Refresh can rerun Initialize with the same delegate.
	/// </summary>
	Delegate_Void refreshDel;
	public override void Initialize (Delegate_Void _refreshDel)
	{
		base.Initialize (_refreshDel);

		refreshDel = _refreshDel;

		m_Data = GameData.SelectedUnit;

		m_UnitLv.text = string.Format(TextData.StatInfoText[16], m_Data.level);
		m_UnitPower.text = string.Format( TextData.StatInfoText[0], TextData.RankBattleUIText[7], m_Data.power );

		int nUnitCurrentExp = TableDataManager.instance.get_ExpTableData( m_Data.level ).get_UnitCurrentExp( m_Data.exp );
		int levelUpExp = TableDataManager.instance.get_ExpTableData(m_Data.level).unitLvUpExp;
		float levelUpExpPer = TableDataManager.instance.get_ExpTableData(m_Data.level).get_UnitExpPer( m_Data.exp );
		// Below one percent the filled bar sprite is hidden instead of being drawn at a nearly
		// empty width.
		if( levelUpExpPer >= 0.01f )
		{
			m_UnitExpBar.slicedSpriteBar.gameObject.SetActive( true );
			m_UnitExpBar.Value = levelUpExpPer;
		}
		else
		{
			m_UnitExpBar.slicedSpriteBar.gameObject.SetActive( false );
		}
		m_UnitExpText.text = string.Format(TextData.StatInfoText[9], nUnitCurrentExp, levelUpExp);

		//// 정보창 기본 옵션
		int index = 0;
		for( int i = 0 ; i < m_BasicOptionName.Length ; i++ )
		{
			// The base attribute names start at index 17 of StatTypeText, one per label.
			index = i + 17;
			m_BasicOptionName[i].text = TextData.StatTypeText[index];
		}
		// Each value line formats the current value together with the bonus text from get_Stat.
		// For example, STR 25 against a default of 20 gives 25 followed by StatInfoText[1]
		// formatted with 5, in green.
		m_BasicOptionValue[0].text = string.Format(":  "+TextData.StatInfoText[0], m_Data.STR, get_Stat(UI_UnitStatData.STR));
		m_BasicOptionValue[1].text = string.Format(":  "+TextData.StatInfoText[0], m_Data.CON, get_Stat(UI_UnitStatData.CON));
		m_BasicOptionValue[2].text = string.Format(":  "+TextData.StatInfoText[0], m_Data.INT, get_Stat(UI_UnitStatData.INT));
		m_BasicOptionValue[3].text = string.Format(":  "+TextData.StatInfoText[0], m_Data.DEX, get_Stat(UI_UnitStatData.DEX));

		//// 정보창 왼쪽 옵션		
		m_LeftOptionName[0].text = TextData.StatTypeText[16];
		m_LeftOptionName[1].text = TextData.StatTypeText[1];
		m_LeftOptionName[2].text = TextData.StatTypeText[2];
		m_LeftOptionName[3].text = TextData.StatTypeText[3];
		m_LeftOptionName[4].text = TextData.StatTypeText[4];
		m_LeftOptionName[5].text = TextData.StatTypeText[14];
		m_LeftOptionName[6].text = TextData.StatTypeText[15];
		m_LeftOptionName[7].text = TextData.StatTypeText[7];

		m_LeftOptionValue[0].text = string.Format(TextData.StatInfoText[0], m_Data.maxHp, get_Stat(StatType.MaxHp));
		m_LeftOptionValue[1].text = string.Format(TextData.StatInfoText[0], m_Data.AD, get_Stat(StatType.AD));
		m_LeftOptionValue[2].text = string.Format(TextData.StatInfoText[0], m_Data.AP, get_Stat(StatType.AP));
		m_LeftOptionValue[3].text = string.Format(TextData.StatInfoText[0], m_Data.AdDefence, get_Stat(StatType.AdDefence));
		m_LeftOptionValue[4].text = string.Format(TextData.StatInfoText[0], m_Data.ApDefence, get_Stat(StatType.ApDefence));
		m_LeftOptionValue[5].text = string.Format(TextData.StatInfoText[0], m_Data.reduceAdDefence, get_Stat(StatType.ReduceAdDefence));
		m_LeftOptionValue[6].text = string.Format(TextData.StatInfoText[0], m_Data.reduceApDefence, get_Stat(StatType.ReduceApDefence));
		m_LeftOptionValue[7].text = string.Format(TextData.StatInfoText[0], m_Data.cri, get_Stat(StatType.Cri));

		//// 정보창 오른쪽 옵션
		m_RightOptionName[0].text = TextData.StatTypeText[51];
		m_RightOptionName[1].text = TextData.StatTypeText[9];
		m_RightOptionName[2].text = TextData.StatTypeText[10];
		m_RightOptionName[3].text = TextData.StatTypeText[52];
		m_RightOptionName[4].text = TextData.StatTypeText[6];
		m_RightOptionName[5].text = TextData.StatTypeText[12];
		m_RightOptionName[6].text = TextData.StatTypeText[13];
		m_RightOptionName[7].text = TextData.StatTypeText[8];

		//텍스트 길이 체크 후 폰트 조절
		bool isBigText = false;
		string[] SplitText;
		// If any right-column name splits into more than two pieces on the newline character,
		// meaning three or more lines, both columns switch to the smaller font.
		for(int i = 0; i < m_RightOptionName.Length; i ++)
		{
			resizeText = m_RightOptionName[i].text;
			SplitText = resizeText.Split(TextSize.charNewLine);
			if(SplitText.Length > 2)
			{
				isBigText = true;
				break;
			}
		}

		//텍스트 길이 체크해서 폰트 크기 조절
		if(isBigText == true)
		{
			// This loop indexes the right-column labels by the left array's length, so the right
			// array must be at least as long. The names are then assigned again after the font
			// change, and the first right name keeps the text it already had.
			for(int i = 0; i < m_LeftOptionName.Length; i ++)
			{
				m_LeftOptionName[i].textMesh.fontSize = 16;
				m_RightOptionName[i].textMesh.fontSize = 16;
			}

			m_LeftOptionName[0].text = TextData.StatTypeText[16];
			m_LeftOptionName[1].text = TextData.StatTypeText[1];
			m_LeftOptionName[2].text = TextData.StatTypeText[2];
			m_LeftOptionName[3].text = TextData.StatTypeText[3];
			m_LeftOptionName[4].text = TextData.StatTypeText[4];
			m_LeftOptionName[5].text = TextData.StatTypeText[14];
			m_LeftOptionName[6].text = TextData.StatTypeText[15];
			m_LeftOptionName[7].text = TextData.StatTypeText[7];

			m_RightOptionName[1].text = TextData.StatTypeText[9];
			m_RightOptionName[2].text = TextData.StatTypeText[10];
			m_RightOptionName[3].text = TextData.StatTypeText[52];
			m_RightOptionName[4].text = TextData.StatTypeText[6];
			m_RightOptionName[5].text = TextData.StatTypeText[12];
			m_RightOptionName[6].text = TextData.StatTypeText[13];
			m_RightOptionName[7].text = TextData.StatTypeText[8];
		}

		// Move speed comes straight from the unit table, with no bonus text.
		m_RightOptionValue[0].text = m_Data.unitTableData.DefMoveSpd.ToString();
		m_RightOptionValue[1].text = string.Format(TextData.StatInfoText[0], m_Data.adAvoid, get_Stat(StatType.AdAvoid));
		m_RightOptionValue[2].text = string.Format(TextData.StatInfoText[0], m_Data.apAvoid, get_Stat(StatType.ApAvoid));
		m_RightOptionValue[3].text = string.Format(TextData.StatInfoText[0], m_Data.attackSpeed, get_Stat(UI_UnitStatData.attackSpeed));
		// Percentage stats are formatted through StatInfoText[40] first. lifeSteal and
		// reflectDamage are rounded to two decimals: for example, 0.1234 * 100 = 12.34, which
		// rounds to 12, then divides back to 0.12.
		m_RightOptionValue[4].text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[40], m_Data.reduceCoolTime), get_Stat(UI_UnitStatData.reduceCoolTime));
		m_RightOptionValue[5].text = string.Format(TextData.StatInfoText[0], m_Data.regenHp, get_Stat(UI_UnitStatData.regenHp));
		m_RightOptionValue[6].text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[40], (Mathf.Round(m_Data.lifeSteal * 100) / 100)), get_Stat(UI_UnitStatData.lifeSteal));
		m_RightOptionValue[7].text = string.Format(TextData.StatInfoText[0], string.Format(TextData.StatInfoText[40], (Mathf.Round(m_Data.reflectDamage * 100) / 100)), get_Stat(UI_UnitStatData.reflectDamage));
        
		// 초기화 버튼 체크
		bool hasBerserk = false;
		bool bCanLevelUp = false;
		// The level cap grows by five for each transcend. For example, unitMaxLv 60 and
		// TranscendCount 2 give a cap of 70, so a level 65 unit can still level up.
		if( m_Data.TranscendCount > 0 )
		{
			int maxLv = UserMain.instance.unitMaxLv + m_Data.TranscendCount * 5;
            if( m_Data.level < maxLv )
	        {
		        bCanLevelUp = true;
	        }
		}
		else
		{
			if( m_Data.level < UserMain.instance.unitMaxLv )
	        {
		        bCanLevelUp = true;
	        }
		}

		if( bCanLevelUp )
			{
				// Only items with keys up to 16 are checked, and the first one with a nonzero
				// count is enough to show the button. A unit at its cap never shows the button.
				foreach( KeyValuePair<int, int> etcItem in UserMain.instance.get_EtcItemDataDic() )
		        {
			        if( etcItem.Key <= 16 )
			        {
				        int count = UserMain.instance.get_EtcItemCount(etcItem.Key);
				        if( count != 0 )
				        {
					        hasBerserk = true;
					        break;
				        }
			        }
		        }
            }
        m_goInvenBtn.SetActive( hasBerserk );
	}

	/// <summary>
	/// For the four attributes and attack speed, returns the difference from the unit's default.
	/// For the other stats it returns the raw value, and only when that value is nonzero. When
	/// there is no difference, Str stays empty but is still passed through TextData.Green.
	/// </summary>
	string get_Stat(int _type)
	{
		string Str = string.Empty;

		switch(_type)
		{					
			case UI_UnitStatData.CON:
				if(m_Data.CON - m_Data.defaultCon != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.CON - m_Data.defaultCon);
				break;				
			case UI_UnitStatData.STR:
				if(m_Data.STR - m_Data.defaultStr != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.STR - m_Data.defaultStr);
				break;				
			case UI_UnitStatData.DEX:
				if(m_Data.DEX - m_Data.defaultDex != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.DEX - m_Data.defaultDex);
				break;				
			case UI_UnitStatData.INT:
				if(m_Data.INT - m_Data.defaultInt != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.INT - m_Data.defaultInt);
				break;

			case UI_UnitStatData.attackSpeed:
				if(m_Data.attackSpeed - m_Data.unitTableData.DefAtkSpd != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.attackSpeed - m_Data.unitTableData.DefAtkSpd);
				break;
			case UI_UnitStatData.reduceCoolTime:
				if(m_Data.reduceCoolTime != 0)
					Str = string.Format(TextData.StatInfoText[1], string.Format(TextData.StatInfoText[40], (Mathf.Round(m_Data.reduceCoolTime * 100) / 100)));
				break;
			case UI_UnitStatData.regenHp:
				if(m_Data.regenHp != 0)
					Str = string.Format(TextData.StatInfoText[1], m_Data.regenHp);
				break;
			case UI_UnitStatData.lifeSteal:
				if(m_Data.lifeSteal != 0)
					Str = string.Format(TextData.StatInfoText[1], string.Format(TextData.StatInfoText[40], (Mathf.Round(m_Data.lifeSteal * 100) / 100)));
				break;
			case UI_UnitStatData.reflectDamage:
				if(m_Data.reflectDamage != 0)
					Str = string.Format(TextData.StatInfoText[1], string.Format(TextData.StatInfoText[40], (Mathf.Round(m_Data.reflectDamage * 100) / 100)));
				break;
		}		
		return TextData.Green(Str);
	}

	/// <summary>
	/// Works out the default value of the requested stat from the four default attributes through
	/// UnitData.get_UnitDataForStat, then shows the current value minus that default. Only the
	/// MaxHp case wraps its text in Green inside the case as well as on return.
	/// </summary>
	string get_Stat(StatType _type)
	{
		string Str = string.Empty;

		int _con = m_Data.defaultCon;
		int _str = m_Data.defaultStr;
		int _dex = m_Data.defaultDex;
		int _int = m_Data.defaultInt;
		int _defaultValue = UnitData.get_UnitDataForStat(_type, _con, _str, _dex, _int);

		switch(_type)
		{					
			case StatType.MaxHp:
				if(m_Data.maxHp - _defaultValue != 0)
					Str = TextData.Green(string.Format(TextData.StatInfoText[1], (m_Data.maxHp - _defaultValue).ToString()));
				break;				
			case StatType.AD:
				if(m_Data.AD - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1],(m_Data.AD - _defaultValue).ToString());
				break;				
			case StatType.AP:
				if(m_Data.AP - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.AP - _defaultValue).ToString());
				break;				
			case StatType.AdDefence:
				if(m_Data.AdDefence - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.AdDefence - _defaultValue).ToString());
				break;
			case StatType.ApDefence:
				if(m_Data.ApDefence - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.ApDefence - _defaultValue).ToString());
				break;
			case StatType.ReduceAdDefence:
				if(m_Data.reduceAdDefence - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.reduceAdDefence - _defaultValue).ToString());
				break;
			case StatType.ReduceApDefence:
				if(m_Data.reduceApDefence - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.reduceApDefence - _defaultValue).ToString());
				break;
			case StatType.AdAvoid:
				if(m_Data.adAvoid - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.adAvoid - _defaultValue).ToString());
				break;
			case StatType.ApAvoid:
				if(m_Data.apAvoid - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.apAvoid - _defaultValue).ToString());
				break;
			case StatType.Cri:
				if(m_Data.cri - _defaultValue != 0)
					Str = string.Format(TextData.StatInfoText[1], (m_Data.cri - _defaultValue).ToString());
				break;
		}
		return TextData.Green(Str);
	}
	
	/// <summary>
	/// reset_UnitData runs on the unit shown before; Initialize then reads GameData.SelectedUnit
	/// again, which may be a different unit.
	/// </summary>
	public override void Refresh ()
	{
		base.Refresh ();
		
		if (m_Data != null)
		{
			m_Data.reset_UnitData();
		}
		Initialize(refreshDel);
	}
}
