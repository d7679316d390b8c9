/*
 * Builds one guild battle history row from a positional list of values. It parses the entry,
 * spawns a guild unit icon for the other member and picks the type icon and message by battle
 * type. It also shows the kill count and the time elapsed. Release frees the unit icon it created.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class GuildBattleHistoryListItem : MonoBehaviour {

	private GuildBattleHistoryType m_Type;
	
    private int m_nHistoryIDX;
    private int m_nKillCnt;
	private int m_nAddPoint;
	private string m_sEnemyGuildName;
	private DateTime m_HistoryTime;
	
	public GuildBattleHistoryType type
	{
		get{ return m_Type; }
	}
	
	public DateTime historyTime
	{
		get { return m_HistoryTime; }
	}

	private GuildUnitIconObj m_UnitIcon;
	
	public Transform		m_UnitIconTr;
    public TextLabel        m_HistoryText;
    public TextMesh         m_HistoryTimeText;
	
	public GuildBattleCountObj	m_GuildBattleCountObj;
	public tk2dSprite			m_TypeIconSp;

	private Vector3 TitlePos = new Vector3(0,-20,0);

    /// <summary>
    /// Empty input destroys the row. Otherwise at least 12 values are needed: the all-kill flag
    /// (equal to 1) at index 1, then nickname, character number, upgrade count, grade, kill count
    /// and points at 3–8. The enemy guild name is at 10 and the time string at 11; indices 0, 2 and
    /// 9 are skipped.
    /// </summary>
    public void Initialize( List<object> _value, GuildBattleHistoryType _type )
    {
		if( _value.Count == 0 )
		{
			Destroy( this.gameObject );
			return;
		}
		
		m_Type = _type;
		
		int idx = 1;
		
		bool bAllKill = Convert.ToInt32( _value[idx++] ) == 1;
		
		idx++;
		
		string nickName			= Convert.ToString( _value[idx++] );
		int charNum				= Convert.ToInt32 ( _value[idx++] );
		int upgradeCount		= Convert.ToInt32 ( _value[idx++] );
		int grade				= Convert.ToInt32 ( _value[idx++] );
		m_nKillCnt				= Convert.ToInt32 ( _value[idx++] );
		m_nAddPoint				= Convert.ToInt32 ( _value[idx++] );
		
		idx++;
		
		m_sEnemyGuildName = Convert.ToString( _value[idx++] );
		
		m_HistoryTime = TimeManager.instance.ParseExact(Convert.ToString(_value[idx++]));

        // Loads the prefab from Resources for each row and parents it under m_UnitIconTr at unit
        // scale with zero offset.
        GameObject _obj = (GameObject)GameObject.Instantiate(Resources.Load("UI_RH/ListITem/GuildUnitIconObj"));
       
       	m_UnitIcon = _obj.GetComponent<GuildUnitIconObj>();
		m_UnitIcon.transform.parent = m_UnitIconTr;
		m_UnitIcon.transform.localScale = Vector3.one;
		m_UnitIcon.transform.localPosition = Vector3.zero;

        // The UnitData is built from the parsed character number, grade and upgrade count, and the
        // nickname plate is then moved to TitlePos.
        m_UnitIcon.set_UnitData(nickName, new UnitData(charNum, 0, grade, 1, upgradeCount, 0));
		m_UnitIcon.m_NickBackTr.localPosition = TitlePos;

		m_TypeIconSp.SetSprite(TextData.FormatText(TextData.ImageText, (int)m_Type == 0 ? 108 : 109));
		
		// Type 0 shows the enemy guild and the points gained. A defence with no kills uses a
		// message without points, and any other type keeps the existing text.
		if((int)m_Type == 0)
		{
			m_HistoryText.text = TextData.FormatText(TextData.GuildUIText[59],m_sEnemyGuildName,m_nAddPoint.ToString());
		}
		else
		if(m_Type == GuildBattleHistoryType.Defence)
		{
			if(m_nKillCnt == 0)
			{
				m_HistoryText.text = TextData.FormatText(TextData.GuildUIText[61],m_sEnemyGuildName);
			}
			else
			{
				m_HistoryText.text = TextData.FormatText(TextData.GuildUIText[60],m_sEnemyGuildName,m_nAddPoint.ToString());
			}
		}

		m_GuildBattleCountObj.set_Count( m_Type == GuildBattleHistoryType.Offence, m_nKillCnt ,bAllKill );
		
		m_HistoryTimeText.text = LastLoginTimeText( m_HistoryTime );
    }

    /// <summary>
    /// Reports only the largest whole unit and drops the remainder: 26 hours shows 1 day, 90
    /// minutes shows 1 hour and 45 minutes shows 45 minutes.
    /// </summary>
    string LastLoginTimeText(DateTime _lastLoginTime)
    {
        TimeSpan ts = TimeManager.instance.Now - _lastLoginTime;

        if (ts.Days >= 1)
        {
            return string.Format(TextData.StatInfoText[0],
                                    string.Format(TextData.StatInfoText[7], ts.Days, TextData.TimeText[8]), TextData.TimeText[12]);
        }
        else if (ts.Hours >= 1)
        {
            return string.Format(TextData.StatInfoText[0],
                                    string.Format(TextData.StatInfoText[7], ts.Hours, TextData.TimeText[9]), TextData.TimeText[12]);
        }
        else
        {
            return string.Format(TextData.StatInfoText[0],
                                    string.Format(TextData.StatInfoText[7], ts.Minutes, TextData.TimeText[10]), TextData.TimeText[12]);
        }
    }

    public void Release() 
	{
		m_UnitIcon.Release();
	}
}
