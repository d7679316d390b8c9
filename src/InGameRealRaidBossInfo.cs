/*
 * Shows an HP bar and numeric text for one boss-like unit, found by polling in Update until it
 * binds. In challenge tower states the unit is a monster, including no-touch ones, whose wave data
 * marks the BOSS team, or in escort mode a hero flagged as the mode target. In other states it is
 * a monster with the RealRaidBoss group. Once bound, each frame pushes current HP, and OnDestroy
 * releases the instantiated icon.
 */
using UnityEngine;

public class InGameRealRaidBossInfo : MonoBehaviour
{
	public tk2dUIProgressBar m_progressbar; 		// 보스 HP Gauge
	public tk2dTextMesh m_progressText; 	// 진행도

	public Transform m_BossIconTr;
	FreeCompanyMonIcon m_BossIcon;

	bool		m_bInit = false;			// 보스 몬스터 데이터를 찾음 
	private float m_nMaxHp;					// 보스 몬스터의 Max HP 
	private float m_nCurrentHp;				// 보스 몬스터 HP 
	private ComponentController m_pCon; 		// 보스 몬스터 Controller 

	[Header("[TowerChallnege Data]")]
	public GameObject		BossInfoObj;

	void OnDestroy()
	{
		if(m_BossIcon != null )
		{
			m_BossIcon.Release();
		}
	}
	
	void Awake()
	{
		// The panel stays hidden until a boss is bound.
		if(BossInfoObj != null)
			BossInfoObj.SetActive(false);
	}

	void init_RealRaidBossInfo( ComponentController _pCon )
	{	
		if(BossInfoObj != null)
			BossInfoObj.SetActive(true);
		
		m_bInit = true;
		m_pCon = _pCon;

		// The icon prefab is loaded from Resources, parented under m_BossIconTr and reset to zero
		// position and unit scale.
		GameObject freeCompObj = (GameObject)Instantiate(Resources.Load("UI_RH/ListItem/FreeCompanyMonIcon"));
		m_BossIcon = freeCompObj.GetComponent<FreeCompanyMonIcon>();
		m_BossIcon.transform.parent = m_BossIconTr;		
		m_BossIcon.transform.localPosition = Vector3.zero;
		m_BossIcon.transform.localScale = Vector3.one;
		//
		int lv = 5;
		// The level is fixed at 5, and the sprite ID is the asset ID divided by 10.
		m_BossIcon.set_UnitData( m_pCon.get_UnitTable().assetID / 10, lv);
		//
		m_BossIcon.set_ActiveBossMark(false);
			
		// 보스의 Max HP
		m_nMaxHp = m_pCon.get_UnitData( StatType.MaxHp );
		// The bar starts full, and set_GaugeValue with the max HP gives the same full value and
		// text.
		m_progressbar.Value = 1f;
		m_progressText.text = string.Format(TextData.StatInfoText[11], m_nMaxHp , m_nMaxHp ) ;		
		
		set_GaugeValue( m_nMaxHp );
	}
	
	void Update()
	{
		// 보스 유닛 찾기 
		if(false == m_bInit)
		{
			if(BattleManager.instance.battleState == BattleState.initChallengeTowerBattle
				 || BattleManager.instance.battleState == BattleState.ChallengeTowerBattle)
			{
				bool findBoss = false;
				for(int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
				{
					if(UnitManager.instance.monUnitList[i].ChallengeWaveData != null)
					{
						if(UnitManager.instance.monUnitList[i].ChallengeWaveData.ChallengeTowerTeam == ChallengeTowerTeam.BOSS)
						{
							init_RealRaidBossInfo(UnitManager.instance.monUnitList[i]);
							findBoss = true;
							break;
						}
					}
				}
				
				//노터치몹리스트에서도 찾기 
				for(int i = 0; i < UnitManager.instance.noTouchMonList.Count; i++)
				{
					// This scan runs even after a match above, so a BOSS in the no-touch list
					// rebinds the panel to that unit.
					if(UnitManager.instance.noTouchMonList[i].ChallengeWaveData != null)
					{
						if(UnitManager.instance.noTouchMonList[i].ChallengeWaveData.ChallengeTowerTeam == ChallengeTowerTeam.BOSS)
						{
							init_RealRaidBossInfo(UnitManager.instance.noTouchMonList[i]);
							findBoss = true;
							break;
						}
					}
				}
			

				// A hero is searched only in escort mode, and only when no BOSS monster was found.
				if(!findBoss)
				{	
					ChallengeTowerConceptData conceptData = ChallengeTowerManager.instance.GetSelectConceptData();
					
					// 챌린지  모드 중 보스체력 표시 유닛이 몬스터가 아니 경우가 있습니다.. 관련 체크 추가합니다.
					for(int i = 0; i < UnitManager.instance.heroUnitList.Count; i++)
					{
						if(conceptData.Mode == ChallengeTowerMode.ESCORT)
						{
							if(UnitManager.instance.heroUnitList[i].ChallengeWaveData != null)
							{
								if(UnitManager.instance.heroUnitList[i].ChallengeWaveData.IsModeTarget)
								{ 
									init_RealRaidBossInfo(UnitManager.instance.heroUnitList[i]);
									findBoss = true;
									break;
								}
							}
						}
					}
				}
				
				// Only during ChallengeTowerBattle does a failed search hide the panel, which also
				// stops Update. In the init state the search simply repeats next frame.
				if(!findBoss && BattleManager.instance.battleState == BattleState.ChallengeTowerBattle )
				{
					 //챌린지 타워는 없으면 보스 체력 게이지를 안보이도록 수정합니다. 
					base.gameObject.SetActive(false);
				}
			}
			else
			{
				// Outside the challenge tower, only the first RealRaidBoss monster is bound.
				for(int i =0; i< UnitManager.instance.monUnitList.Count; i++ )
				{
					if(UnitManager.instance.monUnitList[i].get_UnitTable().monGroupType == MonGroupType.RealRaidBoss)
					{
						init_RealRaidBossInfo(UnitManager.instance.monUnitList[i]);
						break;
					}
				}
			}
		}
		// 보스의 체력을 UI에 갱신 
		else if( m_pCon != null )
		{
			set_GaugeValue( m_pCon.get_UnitData(StatType.Hp) );
		}
	}

	/**
	 * 몬스터 체력이 변했을 때 갱신 
	 */
	void set_GaugeValue( float _nowHp )
	{
		// For example, 3000 of 12000 HP gives a bar value of 0.25.
		m_progressbar.Value = _nowHp / m_nMaxHp;
		m_progressText.text = string.Format(TextData.StatInfoText[11], _nowHp , m_nMaxHp ) ;
	}
}
