/*
 * Shows guild raid boss progress, this session's damage and the player's live rank. Update polls
 * the monster list each frame until it finds a raid-boss type. initUI then takes that boss's
 * current HP as the baseline and reads the saved raid totals and damage ranking. After that, each
 * battle-state frame passes current HP to set_GaugeValue. Session damage is the baseline minus
 * current HP, added to the saved totals to move the bar and key marker and to overtake ranked
 * players. nextTargetText reports the result and plays a rank-up animation. OnDestroy returns the
 * boss icon atlas.
 */
using UnityEngine;
using System.Text;

public class InGameRaidBossInfoUI : MonoBehaviour
{
	// 보스 이미지 
	public tk2dSprite m_bossIcon; 
	// 보스 HP Gauge
	public tk2dUIProgressBar m_progressbar; 
	public Transform m_progressKeyTrans;

	public GameObject m_OpenBox;
	public GameObject m_CloseBox;
	
	// 보물하자 
	public GameObject m_progressComplete; 	
	// 토탈 데미지
	public tk2dTextMesh m_bossTotalDmg; 
	// 진행도
	public tk2dTextMesh m_progressText; 

	public TextMesh m_CurrentRankText;
	public TextLabel m_NextRankDmgText;
	public TextMesh m_RankUpText;
	public GameObject m_RankUpObj;

	// 보스 몬스터 데이터를 찾음 
	bool m_bInit = false;

	// 보스 몬스터의 Max HP 
	private float m_nMaxHp;

	// 보스 몬스터 HP 
	private float m_nCurrentHp;

	// 보스 몬스터 Controller 
	private ComponentController m_pCon; 

	// 보스 이미지 얻기 
	private string m_sImgName;

	// 총 데미지 
	private int m_nTotalDmg;

	GuildRaidData m_pRaidData;

	Vector3 m_progressKeyPos = new Vector3(0.0f, 0.0f, -2.0f);



	System.Text.StringBuilder m_sb = new System.Text.StringBuilder(16);
	int m_nMyPreRank;
	string no1Text;
	GuildRaidRankData m_pMyRankData;

	int m_nTmpRank;
	int m_nTargetIndex = 0;
	
	void OnDestroy()
	{
		// 버튼 이미지 내림 
		if(!string.IsNullOrEmpty(m_sImgName))
		{		
			if(AssetManager.instance != null)
			{
				AssetManager.instance.ReleaseAsset(m_sImgName);
				m_sImgName = null;
			}
		}
	}

	void Update()
	{
		// 보스 유닛 찾기 
		if(false == m_bInit)
		{
			// The icon stays hidden while searching, and imageLoadComDel shows it once the atlas
			// has loaded.
			m_bossIcon.gameObject.SetActive(false);
			if(UnitManager.instance.monUnitList.Count > 0)
			{
				for(int i =0; i< UnitManager.instance.monUnitList.Count; i++ )				
				{
					if(UtilMain.Check_RaidBossType(UnitManager.instance.monUnitList[i].get_UnitTable().monGroupType))
					{
						initUI(UnitManager.instance.monUnitList[i]);
						break;
					}
				}
			}
		}
		// 보스의 체력을 UI에 갱신 
		else if( m_pCon != null && BattleManager.instance.isBattleState() == true )
		{
			set_GaugeValue( m_pCon.get_UnitData(StatType.Hp) );
		}
	}

	void setClearState()
	{
		m_OpenBox.SetActive(true);
		m_CloseBox.SetActive(false);
		m_progressKeyTrans.gameObject.SetActive(false);
		
		// This can run both from initUI for an already cleared raid and from set_GaugeValue when
		// the bar fills.
		EffectManager.instance.addUIOneShotEffect("UI_Jin_Boss_Box", m_OpenBox.transform, DefineClass.gUIZFrontPos ) ;
	}

	/**
	 * 초기화 
	 */
	void initUI( ComponentController _pCon )
	{			
		m_bInit = true;
		m_pCon = _pCon;
		m_nTotalDmg = 0;
		m_pRaidData = GuildManager.instance.guildRaidData;

		m_progressComplete.SetActive(m_pRaidData.isRaidClear());

		if(m_pRaidData.isRaidClear())
			setClearState();

		// 보스의 Max HP
		m_nMaxHp = m_pCon.get_UnitData( StatType.Hp );
		m_progressbar.Value = m_pRaidData.raidProgressValue;
		// The displayed damage is capped at the boss HP, so the text never shows more than full
		// progress.
		m_progressText.text = string.Format(TextData.StatInfoText[11], m_pRaidData.TotalDmg > m_pRaidData.BossHp ? m_pRaidData.BossHp : m_pRaidData.TotalDmg, m_pRaidData.BossHp ); 

		// Passing the baseline itself yields zero damage, which equals the reset total, so the
		// gauge update body is skipped here.
		set_GaugeValue( m_nMaxHp );
		m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);

		m_nTmpRank = 0;
		// 랭킹
		for(int i = m_pRaidData.RaidDmgRankList.Count - 1; i >= 0; i--)
		{
			// The ranking is scanned from the end for the player's entry. The entry just before it
			// becomes the first player to overtake.
			if(m_pRaidData.RaidDmgRankList[i].UserID == UserMain.instance.UserID)
			{
				m_pMyRankData = m_pRaidData.RaidDmgRankList[i];
				m_nTmpRank = m_pMyRankData.Rank;
				if(m_nTmpRank > 1 && i > 0)
				{
					m_nTargetIndex = i - 1;
				}
				break;
			}
		}

		// Rank 0 means the player is absent from the list, and rank 1 has no one above, so neither
		// needs a target.
		if(m_nTmpRank > 1 )
		{
			findNextTarget(m_pMyRankData.Damage);
		}

		// Stays 0 when the player is not yet in the rank list.
		m_nMyPreRank = m_nTmpRank;

		nextTargetText();
	}

	void findNextTarget(int nDmg)
	{
		// This walks toward the front and stops at the first entry whose damage exceeds nDmg. It
		// never lowers the index to 0 itself, and it leaves the index unchanged when nothing
		// qualifies.
		for(int i = m_nTargetIndex; i > 0; i--)
		{
			if(m_pRaidData.RaidDmgRankList[i].Damage > nDmg)
			{
				m_nTargetIndex = i;
				break;
			}
		}
	}

	void set_RankUpAni(int _rank)
	{
		SoundManager.instance.playFxSound(SoundIndex.SoldOut);
		EffectManager.instance.addUIOneShotEffect("GuildBattleKillEffect", m_RankUpObj.transform, new Vector3(0, 0, -10) );
		m_RankUpText.text = TextData.FormatText( TextData.GuildUIText[81], _rank);
		
		m_RankUpObj.SetActive(true);
		m_RankUpObj.transform.localScale = Vector3.zero;
		// The label springs from zero to full scale over 1 s, then RankUpAniEndDel shrinks it back
		// over 0.2 s after a 1.5 s delay.
		TransAni.Scale( m_RankUpObj ).set( Vector3.one, 1.0f, 0.0f, new EasingFunction( TransType.spring ), null, null,RankUpAniEndDel );
	}

	void RankUpAniEndDel( Trans _tr )
	{
		TransAni.Scale( m_RankUpObj ).set( Vector3.zero, 0.2f, 1.5f, new EasingFunction( TransType.linear ), null, null,  null );
	}

	void nextTargetText()
	{
		// At init the previous rank was just set equal, so no animation plays. It plays only after
		// set_GaugeValue raises the rank.
		if(m_nMyPreRank != m_nTmpRank)
		{			
			m_nMyPreRank = m_nTmpRank;
			set_RankUpAni(m_nTmpRank);
		}		
		
		m_CurrentRankText.text = TextData.FormatText(TextData.GuildUIText[5], m_nTmpRank);
		// Rank 0 (not listed) and rank 1 both hide the next-rank damage line.
		if(m_nTmpRank <= 1)
		{
			m_NextRankDmgText.gameObject.SetActive(false);
		}
		else
		{			
			m_sb.Length = 0;

			// This is the remaining damage to pass the target. For example, target 5000 minus (own
			// 3000 + session 1200) shows 800.
			m_sb.AppendFormat(TextData.GuildUIText[73], m_pRaidData.RaidDmgRankList[m_nTargetIndex].Damage - (m_pMyRankData.Damage + m_nTotalDmg) );
			m_NextRankDmgText.text = m_sb.ToString();
		}
	}

	/**
	 * 몬스터 체력이 변했을 때 갱신 
	 */
	void set_GaugeValue( float _nowHp )
	{
		// The cast truncates fractional HP, and the block runs only when the session damage has
		// actually changed.
		if(m_bossTotalDmg != null && m_nTotalDmg != (int)(m_nMaxHp - _nowHp))
		{
			m_nTotalDmg = (int)(m_nMaxHp - _nowHp);
			m_bossTotalDmg.text = m_nTotalDmg.ToString( );

			if(m_nTmpRank > 1 )
			{
				// The target is overtaken only when the combined damage strictly exceeds it. The
				// player takes that entry's rank and the index moves up one before searching
				// further, e.g. beating a rank-4 entry gives rank 4.
				if(m_pRaidData.RaidDmgRankList[m_nTargetIndex].Damage < m_pMyRankData.Damage + m_nTotalDmg)
				{
					m_nTmpRank = m_pRaidData.RaidDmgRankList[m_nTargetIndex].Rank;
					
					m_nTargetIndex--;
					if(m_nTmpRank > 1 )
					{
						findNextTarget(m_pMyRankData.Damage + m_nTotalDmg);
					}					
				}
				nextTargetText();
			}

			// Once the bar reaches 1, the bar, text and marker stop updating, so the clear state
			// is triggered from here only once.
			if(m_progressbar.Value < 1.0f )
			{
				m_progressbar.Value = ( m_pRaidData.TotalDmg + m_nTotalDmg ) / (float)m_pRaidData.BossHp;

				m_progressText.text = string.Format(TextData.StatInfoText[11], m_pRaidData.TotalDmg + m_nTotalDmg > m_pRaidData.BossHp ? m_pRaidData.BossHp : m_pRaidData.TotalDmg + m_nTotalDmg , m_pRaidData.BossHp ); 
				
				// The key marker moves from x 45 to 405 as the bar goes from 0 to 1; 0.5 places it
				// at 225.
				m_progressKeyPos.x = 45.0f + 360 * m_progressbar.Value;
				m_progressKeyTrans.localPosition = m_progressKeyPos;
				// UI 진행 완료 
				if(m_progressbar.Value >= 1.0f )
				{
					setClearState();
				}
			}
		}
	}

	/**
	 * 보스 몬스터 이미지 로드가 완료되었을 때 call back 함수 
	 * 보스 몬스터는 monGroupType에서 Normal, MiniBos, Boss 타입을 구분하지 않고, 모두 BOSS 타입으로 통일
	 */
	void imageLoadComDel( string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		// The sprite name is the boss's asset ID divided by 10, matching the unit icon convention.
		AssetManager.instance.setAssetSprite( _imgName , m_bossIcon, (m_pCon.get_UnitTable().assetID / 10).ToString() );
	}
}
