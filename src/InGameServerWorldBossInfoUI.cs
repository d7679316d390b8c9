using UnityEngine;
using System.Text;

/// <summary>
/// World boss panel: progress combines server-wide damage with damage dealt in this fight.
/// </summary>
public class InGameServerWorldBossInfoUI : MonoBehaviour
{
	// 보스 이미지 
	public tk2dSprite m_bossIcon; 
	// 보스 HP Gauge
	public tk2dUIProgressBar m_progressbar; 
   
	// 보물하자 
	public GameObject m_progressComplete; 	
	// 토탈 데미지
	public tk2dTextMesh m_bossTotalDmg; 
	// 진행도
	public tk2dTextMesh m_progressText; 

	ServerWorldBossManager worldBossManager;

	// 보스 몬스터 데이터를 찾음 
	bool m_bInit = false;

	// 보스 몬스터의 Max HP 
	private int m_nMaxHp;

	// 보스 몬스터 HP 
	private int m_nCurrentHp;

	// 보스 몬스터 Controller 
	private ComponentController m_pCon; 

	// 보스 이미지 얻기 
	private string m_sImgName;

	// 총 데미지 
	private int m_nTotalDmg;

	System.Text.StringBuilder m_sb = new System.Text.StringBuilder(16);
	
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

	/// <summary>
	/// Keeps searching each frame until a raid boss unit exists.
	/// </summary>
	void Update()
	{
		// 보스 유닛 찾기 
		if(false == m_bInit)
		{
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
			set_GaugeValue( m_pCon.get_UnitHpInt() );
		}
	}

	void setClearState()
	{
	}

	/**
	 * 초기화 
	 */
	void initUI( ComponentController _pCon )
	{			
		m_bInit = true;
		m_pCon = _pCon;
		m_nTotalDmg = 0;
		worldBossManager = ServerWorldBossManager.instance;

		// 보스의 Max HP
		m_nMaxHp = m_pCon.get_UnitHpInt();
		m_progressbar.Value = BossHpProgressValue();

		m_progressText.text = BossHpProgressText();

		set_GaugeValue( m_nMaxHp );
		m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);

		nextTargetText();
	}

	void findNextTarget(int nDmg)
	{
	}

	void set_RankUpAni(int _rank)
	{
	}

	void RankUpAniEndDel( Trans _tr )
	{
	}

	void nextTargetText()
	{
	}

	float BossHpProgressValue()
	{
		// Share of the world boss HP dealt so far, e.g. (600000 + 40000) / 1000000 = 0.64.
		return (worldBossManager.BossDamage+m_nTotalDmg) / (float)worldBossManager.WorldBossHp;
	}

	string BossHpProgressText()
	{
		uint progress =  (uint)(worldBossManager.BossDamage+m_nTotalDmg);
		// The shown damage is capped at the boss HP.
		return string.Format(TextData.StatInfoText[11], progress > worldBossManager.WorldBossHp ? worldBossManager.WorldBossHp : progress , worldBossManager.WorldBossHp); 
	}

	/**
	 * 몬스터 체력이 변했을 때 갱신 
	 */
	void set_GaugeValue( int _nowHp )
	{
		if(m_bossTotalDmg != null && m_nTotalDmg != (m_nMaxHp - _nowHp))
		{
			m_nTotalDmg = m_nMaxHp - _nowHp;
			m_bossTotalDmg.text = m_nTotalDmg.ToString( );

			// Progress stops updating once the bar reaches full.
			if(m_progressbar.Value < 1.0f )
			{
				m_progressbar.Value = BossHpProgressValue();

				m_progressText.text = BossHpProgressText();
				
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
		AssetManager.instance.setAssetSprite( _imgName , m_bossIcon, (m_pCon.get_UnitTable().assetID / 10).ToString() );
	}
}
