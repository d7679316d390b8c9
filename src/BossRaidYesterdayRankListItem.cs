/*
 * Renders one row of the previous day's guild raid ranking from a positional server record: rank,
 * damage, level, nickname, reward amounts and a unit icon. Rewards are the raid table's reward for
 * that rank, raised by a bonus percentage when the raid entry count reaches the thresholds in
 * RewardCount.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BossRaidYesterdayRankListItem : MonoBehaviour 
{
    public TextMesh m_NickName;
    public TextReSize m_DmgInfo;
    public TextMesh m_UserLevel;
    public TextMesh m_RewardBlkNumText;
    public TextMesh m_RewardGoldNumText;

    public Transform m_UserIconTr;

    public tk2dSprite m_RankIcon;
	public tk2dTextMesh m_RankNumText;

	private Unit_IconObj m_UnitIconObj;
    /// <summary>
    /// Entry-count thresholds in ascending order; the highest one reached decides the bonus.
    /// </summary>
    int[]	RewardCount = new int[] { 10, 15 };

	public void Release()
	{
		if( m_UnitIconObj != null )
			m_UnitIconObj.Release();
	}

	/// <summary>
	/// _data must hold at least ten values in this order: rank, total damage, user level, nickname,
	/// icon ID, level, ex level, job evolution, class and promotion.
	/// </summary>
	public void set_ListItem(List<object> _data, int _raidEnterCount, int _raidStgIndex)
	{
		int _index = 0;
		int _rank = Convert.ToInt32(_data[_index++]);
		long _totalDmg = Convert.ToInt64(_data[_index++]);
		int _userLevel = Convert.ToInt32(_data[_index++]);

		string _userNick = Convert.ToString(_data[_index++]);
		int _iconID = Convert.ToInt32(_data[_index++]);
		int _level = Convert.ToInt32(_data[_index++]);
		int _exLevel = Convert.ToInt32(_data[_index++]);
		int _jobEvolution = Convert.ToInt32(_data[_index++]);
		int _class = Convert.ToInt32(_data[_index++]);
		int _promotion = Convert.ToInt32(_data[_index++]);

		int _bonusRate = 0;
		// Later thresholds overwrite earlier ones. So 12 entries give GUILDRAID_10BONUS, 15 or
		// more give GUILDRAID_15BONUS, and fewer than 10 give none.
		for( int i = 0; i < RewardCount.Length; ++i )
		{
			if (RewardCount[i] <= _raidEnterCount)
				_bonusRate = (i == 0) ? DefineClass.GUILDRAID_10BONUS : DefineClass.GUILDRAID_15BONUS;
		}
		GuildRaidTableData raidData = TableDataManager.instance.get_GuildRaidTableData(_raidStgIndex);
		RaidReward raidReward = raidData.get_RewardData(_rank);

		int _blkCo = raidReward.BlcCo;
		int _gold = raidReward.Gold;

		if(_bonusRate>0)
		{
			// The bonus is added to the base and truncated. For example, 200 coins at a rate of 10
			// give 220.
			_blkCo += (int)(_blkCo * _bonusRate / 100.0f);
			_gold  += (int)(_gold * _bonusRate / 100.0f);
		}

		m_UserLevel.text = _userLevel.ToString();
		m_NickName.text = _userNick;
        m_DmgInfo.text = TextData.FormatText(TextData.GuildUIText[98], _totalDmg);

        m_RewardBlkNumText.text = _blkCo.ToString();
        m_RewardGoldNumText.text = _gold.ToString();

        // Zero damage shows the Minus text. Ranks 1 to 3 show CommonIcon sprites 42 + rank, and
        // any other rank is shown as a number.
        if (_totalDmg == 0)
        {
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.gameObject.SetActive(true);
			m_RankNumText.text = TextData.Minus;
        }
        else if (_rank <= 3)
        {
            m_RankIcon.gameObject.SetActive(true);
            m_RankNumText.gameObject.SetActive(false);
            m_RankIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon, 42 + _rank));
        }
        else
        {
            m_RankIcon.gameObject.SetActive(false);
            m_RankNumText.gameObject.SetActive(true);
            m_RankNumText.text = _rank.ToString();
        }
        // An icon ID of 0 means no unit icon. Otherwise a UnitData is built from the record's unit
        // fields, and the icon is kept for Release.
        if (_iconID != 0)
        {
            m_UnitIconObj = UIManager.instance.MakeUnitIconObj(m_UserIconTr, new Vector3(0f, 0f, 0f));
			m_UnitIconObj.set_UnitData(new UnitData(_iconID, _exLevel, _promotion, _level, _jobEvolution, _class));
        }
	}
}
