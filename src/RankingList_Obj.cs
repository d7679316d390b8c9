/*
 * Fills one ranking row from a RankingData entry and a packed tab key, showing either a user
 * layout or a guild layout. set_Data decodes the key into a main tab and a sub tab, then fills the
 * rank, name and score widgets. It calls setMyRank and setSubInfo for the parts that depend on the
 * tab. The two detail buttons send a network request and open an info menu from the reply, reading
 * whichever entry the row holds when the reply arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankingList_Obj : MonoBehaviour {

	public int ListIndex;

	/// <summary>
	/// Last entry shown. set_Data compares the new entry with it by reference, so passing the same
	/// object again redraws nothing.
	/// </summary>
	RankingData			m_pData = null;

	public tk2dTextMesh	m_Ranking;

	public tk2dSprite 	m_RankingIcon;
	public tk2dTextMesh m_ChangeRank;
	public GameObject 	m_MyRankBorder;

	public GameObject	m_RankingDataObj;
	/// <summary>
	/// Representative unit index of the icon currently built, starting at 0. The icon reloads only
	/// when an entry's index differs from it.
	/// </summary>
	int					m_nThumbnailIDX = 0;
	public string 		m_sAssetTexName;
	public Transform	m_UserPicTrans;
	public TextReSize	m_UserNickName;
	public TextMesh		m_UserLevel;
	public TextMesh		m_UserSubText;
	public TextMesh		m_userGuildName;
	public Transform	m_userNickTrans;
	public tk2dUIItem	m_userDetailBtn;

	User_IconObj m_pUserIcon = null;
	
	public GuildInfo m_GuildRankingDataObj;
	public TextLabel m_GuildRankingPoint;
	public TextLabel m_GuildPower;

	public tk2dUIItem m_DetailInfoBtn;

	RankingTabType			m_MainTabType;
	RankingSmallTabType		m_SubTabType;
	void Start()
	{
		m_DetailInfoBtn.OnClick += GuildDetailInfo;
		m_userDetailBtn.OnClick += UserDetailInfo;
	}

	/// <summary>
	/// The key packs the main tab above bit 5 and the sub tab in the low 5 bits. For example, key
	/// 70 gives main tab 70 &gt;&gt; 5 = 2 and sub tab 70 - (2 &lt;&lt; 5) = 6. The tab fields
	/// update on every call, but the widgets update only when the entry object changes.
	/// </summary>
	public void set_Data(RankingData _pData , int _nType)
	{
		m_MainTabType = (RankingTabType)(_nType >> 5);
		m_SubTabType = (RankingSmallTabType)(_nType - (((int)m_MainTabType) << 5));

		if(m_pData != _pData)
		{
			m_pData = _pData;

			if(m_pData != null)
			{
				m_RankingDataObj.SetActive(!m_pData.isGuildRank);
				m_GuildRankingDataObj.gameObject.SetActive(m_pData.isGuildRank);

				// This branch is tested before isGuildRank, so guild boss weekly entries always
				// use the guild fields and print RkVal as their point text.
				if(m_MainTabType == RankingTabType.GuildBossWeekReward)
				{
					// Ranks 1 to 3 show a sprite whose index is 42 plus the rank, so rank 2 gives
					// 44. Other ranks show as text, with TextData.Minus for rank 0 and a 0.7 scale
					// from 10000 upward.
					bool bTopRanking = (m_pData.GuildRanking >= 1) && (m_pData.GuildRanking <= 3);
					m_Ranking.gameObject.SetActive(!bTopRanking); 
					m_RankingIcon.gameObject.SetActive(bTopRanking); 

					if(bTopRanking)
						m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon,42 + m_pData.GuildRanking));
					else
					{
						m_Ranking.text = (m_pData.GuildRanking == 0)? TextData.Minus: m_pData.GuildRanking.ToString();
						m_Ranking.scale = (m_pData.GuildRanking < 10000)? Vector3.one: Vector3.one * 0.7f;
					}

					m_GuildRankingDataObj.set_GuildName(m_pData.GuildName);
					m_GuildRankingDataObj.set_RankIcon(m_pData.GuildRanking);
					m_GuildRankingDataObj.SetLevel(m_pData.GuildLevel);

					m_GuildPower.gameObject.SetActive(false);
					m_GuildRankingPoint.gameObject.SetActive(true);
					m_GuildRankingPoint.text = m_pData.RkVal.ToString();


					m_MyRankBorder.SetActive(m_pData.isMyRank);
					if(m_pData.isMyRank)
						setMyRank(_nType);

					setSubInfo(_nType);
				}
				else if(m_pData.isGuildRank == false)
				{
					bool bTopRanking = (m_pData.UserRk >= 1) && (m_pData.UserRk <= 3);
					m_Ranking.gameObject.SetActive(!bTopRanking); 
					m_RankingIcon.gameObject.SetActive(bTopRanking); 

					if(bTopRanking)
						m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon,42 + m_pData.UserRk));
					else
					{
						m_Ranking.text = (m_pData.UserRk == 0)? TextData.Minus: m_pData.UserRk.ToString();
						m_Ranking.scale = (m_pData.UserRk < 10000)? Vector3.one: Vector3.one * 0.7f;
					}

					if(m_nThumbnailIDX != m_pData.RepMonIdx)
					{
						// The icon is created under m_UserPicTrans on first use. After that the
						// same object is reused, with its previous asset released before the new
						// one loads.
						if(m_pUserIcon == null)
							m_pUserIcon = UIManager.instance.MakeUserIconObj(m_UserPicTrans,Vector3.zero);
						else
							m_pUserIcon.Release_Asset();

						m_pUserIcon.set_UserIcon(m_pData.RepMonIdx,m_pData.FrmIdx);
						m_nThumbnailIDX = m_pData.RepMonIdx;
					}

					// For the player's own row, setMyRank may replace RkVal, so it must run before
					// setSubInfo prints it.
					m_MyRankBorder.SetActive(m_pData.isMyRank);
					if(m_pData.isMyRank)
						setMyRank(_nType);

					setSubInfo(_nType);

					// 도전자면 [닉네임] 표시
					if(ColosseumOfBloodManager.instance.IsChallenger(m_pData.UserID))
						m_UserNickName.text = string.Format( TextData.ChattingText[11] , m_pData.NkNm );
					else
						m_UserNickName.text = m_pData.NkNm;
					m_UserLevel.text = m_pData.UserLv.ToString();

					bool blsActiveGuild = !string.IsNullOrEmpty(m_pData.GuildName);
					m_userGuildName.gameObject.SetActive(blsActiveGuild);
					if(blsActiveGuild)
						m_userGuildName.text = string.Format(TextData.StatInfoText[22], m_pData.GuildName);

				}
				else
				{
					bool bTopRanking = (m_pData.GuildRanking >= 1) && (m_pData.GuildRanking <= 3);
					m_Ranking.gameObject.SetActive(!bTopRanking); 
					m_RankingIcon.gameObject.SetActive(bTopRanking); 

					if(bTopRanking)
						m_RankingIcon.SetSprite(TextData.getSpriteName(TextData.CommonIcon,42 + m_pData.GuildRanking));
					else
					{
						m_Ranking.text = (m_pData.GuildRanking == 0)? TextData.Minus: m_pData.GuildRanking.ToString();
						m_Ranking.scale = (m_pData.GuildRanking < 10000)? Vector3.one: Vector3.one * 0.7f;
					}

					m_GuildRankingDataObj.set_GuildName(m_pData.GuildName);
					m_GuildRankingDataObj.set_RankIcon(m_pData.GuildRanking);
					m_GuildRankingDataObj.SetLevel(m_pData.GuildLevel);

					// A flag of 0 shows the raw point in the power label. Any other value builds
					// the point label by nesting format strings: the point goes into
					// GuildUIText[6], that result into StatInfoText[22], which is coloured yellow
					// and then placed with GuildUIText[12] into StatInfoText[0].
					if(m_pData.GuildRankingTypeFlag == 0) // power
					{
						m_GuildPower.gameObject.SetActive(true);
						m_GuildRankingPoint.gameObject.SetActive(false);
						m_GuildPower.text = m_pData.GuildRankingPoint.ToString();
					}
					else
					{
						m_GuildPower.gameObject.SetActive(false);
						m_GuildRankingPoint.gameObject.SetActive(true);

						string sText = string.Empty;
						TextData.commonStringBuilder.Length = 0;
						TextData.commonStringBuilder.AppendFormat(TextData.GuildUIText[6], m_pData.GuildRankingPoint);
						sText = TextData.commonStringBuilder.ToString();
						TextData.commonStringBuilder.Length = 0;
						TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[22], sText);

						sText = TextData.commonStringBuilder.ToString();
						sText = TextData.UI_Yellow(sText);

						TextData.commonStringBuilder.Length = 0;
						TextData.commonStringBuilder.AppendFormat(TextData.StatInfoText[0], TextData.GuildUIText[12], sText);
						sText = TextData.commonStringBuilder.ToString();
						m_GuildRankingPoint.text = sText;
					}


					m_MyRankBorder.SetActive(m_pData.isMyRank);
					if(m_pData.isMyRank)
						setMyRank(_nType);
					
					setSubInfo(_nType);
				}
			}
		}
	}

	/// <summary>
	/// Only the Power main tab is handled. AllPower and PartyPower overwrite RkVal on the
	/// RankingData object itself, so the local sum stays in whatever list holds that entry. Every
	/// other tab keeps the server value.
	/// </summary>
	void setMyRank(int _nKey)
	{
		RankingTabType type = (RankingTabType)(_nKey >> 5);
		RankingSmallTabType subType = (RankingSmallTabType)(_nKey - (((int)type) << 5));

		// 내 랭킹 임시 갱신
		switch(type)
		{
		case RankingTabType.Power:
			switch(subType)
			{
			case RankingSmallTabType.AllPower:
				m_pData.RkVal = CalcPower();
				break;
			case RankingSmallTabType.PartyPower:
				m_pData.RkVal = CalcPartyPower();
				break;
			}
			break;
		}
	}
	/// <summary>
	/// Adds up power over owned units whose evolutionNum is at least 1. With units of power 100 at
	/// evolution 1 and 50 at evolution 0, the result is 100.
	/// </summary>
	int CalcPower()
	{
		int totalPower = 0;

		foreach(KeyValuePair<int, UnitData> unitData in UserMain.instance.get_UnitDataDic)
		{
			if(unitData.Value.evolutionNum >= 1)
			{
				totalPower += unitData.Value.power;
			}
		}
		return totalPower;
	}
	
	/// <summary>
	/// Adds up the power of each unit id in the Normal dungeon party. An empty party gives 0.
	/// </summary>
	int CalcPartyPower()
	{
		int totalPower = 0;

		List<int> list = UserMain.instance.get_PartyInfo(DungeonType.Normal); // 무조건 1번째 인덱스 = DungeonType.Normal

		for(int i = 0; i < list.Count; i++)
		{
			totalPower += UserMain.instance.get_UnitData(list[i]).power;
		}
		return totalPower;
	}

	/// <summary>
	/// RkVal is shown as sub text for RankBattle, RankBattle15, Power and WorldBossRank, and hidden
	/// for other tabs. The user detail button appears only on other players' rows in RankBattle.
	/// </summary>
	void setSubInfo(int _nKey)
	{
		RankingTabType	type = (RankingTabType)(_nKey >> 5);

		bool		bActive = false;

		switch(type)
		{
		case RankingTabType.RankBattle:
		case RankingTabType.RankBattle15:
		case RankingTabType.Power:
			bActive = true;
			m_UserSubText.text = m_pData.RkVal.ToString();
			break;
		case RankingTabType.Guild:
			break;
		case RankingTabType.WorldBossRank:
			bActive = true;
			m_UserSubText.text = m_pData.RkVal.ToString();			
			break;
		}

		m_UserSubText.gameObject.SetActive(bActive);

		bool bActiveUserDetailBtn = m_pData.isMyRank == false && type == RankingTabType.RankBattle;
		m_userDetailBtn.gameObject.SetActive(bActiveUserDetailBtn);
	}

	void GuildDetailInfo()
	{
		NetManager.instance.SendGuildDetailInfo(m_pData.GuildIDX ,GuildDetailInfoReceive);
	}

	void UserDetailInfo()
	{
		NetManager.instance.GetPartyInfo(m_pData.UserID , 0 , recivePartyData);
	}

	/// <summary>
	/// Builds the rank user data from the row's current entry plus the received party data and
	/// stores it in RankBattleManager before opening the enemy info menu.
	/// </summary>
	void recivePartyData(Dictionary<string, object> _pData)
	{
		RankBattleManager.instance.UIRankUIUserData = new RankUserData(m_pData);
		RankBattleManager.instance.UIRankUIUserData.setUnitData(_pData);

		UIManager.instance.addUIMenu(UI_InfoType.RankBattleEnemyInfo);
	}

	void GuildDetailInfoReceive(Dictionary<string, object> _data)
	{
		// Only the first element of the MatchBldAlcLst list is read, so the reply must hold at
		// least one entry.
		List<object> list = JsonDecode.toList(JsonKey.MatchBldAlcLst , _data);

		Dictionary<string, object> enemyInfos = (Dictionary<string, object>)list[0];

		GuildManager.instance.enemyGuildData = new GuildData(enemyInfos, false);

		UIManager.instance.addUIMenu(UI_InfoType.GuildBattleEnemyInfo);
	}

	/// <summary>
	/// Drops the icon reference after releasing its asset, so the next icon load creates a new
	/// object.
	/// </summary>
	public void Release()
	{
		if(m_pUserIcon != null)
			m_pUserIcon.Release_Asset();

		m_pUserIcon = null;
	}
	
}
