/*
 * Boss HP panel that polls each frame until a raid-type boss is found, searching monsters first
 * and then no-touch monsters. initUI sets the max HP, loads the icon asynchronously and, outside
 * guild raids, registers this panel with BattleManager. After that, Update pushes the current HP
 * during battle states unless the shield bar is active. OnDestroy unregisters the panel and
 * releases the icon asset.
 */
using UnityEngine;

public class InGameBossInfoUI : MonoBehaviour
{
	public tk2dSprite m_bossIcon;
	public tk2dUIProgressBar m_bossHpbar;
	public tk2dUIProgressBar m_bossShieldbar;

	public tk2dTextMesh m_bossTotalDmg;

	private bool m_bInit;

	private float m_nMaxHp;
	private float m_nCurrentHp;
	private ComponentController m_pCon;
	string m_sImgName;

	private int m_nTotalDmg;
	private GuildRaidData m_pRaidData;

	private float m_nMaxShieldHp;
	private float m_nNowShieldHp;
	private bool m_bShieldHp;
	private bool m_bNoTouchBoss;

	void OnDestroy()
	{
		BattleManager.instance.set_InGameBossInfoUI(null);
		Relase();
	}

	void Relase()
	{
		if (!string.IsNullOrEmpty(m_sImgName) && AssetManager.instance != null)
		{
			AssetManager.instance.ReleaseAsset(m_sImgName);
			m_sImgName = null;
		}
	}

	void Update()
	{
		// Retried every frame until a boss is found.
		if (m_bInit == false)
		{
			set_BossIcon();
		}
		else
		{
			// While a shield is active, HP is not polled.
			if (m_bShieldHp == false)
			{
				if (m_pCon != null)
					if (BattleManager.instance.isBattleState())
						set_GaugeValue(m_bNoTouchBoss ? get_NoTouchBossHp() : m_pCon.get_UnitData(StatType.Hp));
			}
		}
	}

	public void set_BossIcon()
	{
		//바로 보이면 이상한거 같아서 몬스터 refresh 후에 켜지도록 함
		m_bossIcon.gameObject.SetActive(false);

		bool findBoss = false;
		if (UnitManager.instance.monUnitList.Count > 0)
		{
			for (int i = 0; i < UnitManager.instance.monUnitList.Count; i++)
			{
				if (UtilMain.Check_RaidBossType(UnitManager.instance.monUnitList[i].get_UnitTable().monGroupType))
				{
					findBoss = true;
					initUI(UnitManager.instance.monUnitList[i]);
					break;
				}
			}
		}

		if (!findBoss)
		{
			//노터치 몹중에 보스 찾기
			for (int i = 0; i < UnitManager.instance.noTouchMonList.Count; i++)
			{
				if (UtilMain.Check_RaidBossType(UnitManager.instance.noTouchMonList[i].get_UnitTable().monGroupType))
				{
					findBoss = true;
					// For a no-touch boss, HP is the sum of the HP of all player-owned monster
					// units.
					m_bNoTouchBoss = true;
					initUI(UnitManager.instance.noTouchMonList[i]);
					break;
				}
			}
		}
	}

	void initUI(ComponentController _pCon)
	{
		m_bInit = true;
		m_pCon = _pCon;
		m_nTotalDmg = 0;
		m_pRaidData = GuildManager.instance.guildRaidData;

		Relase();


		// In a guild raid, the max HP comes from the raid table and the current HP from guild
		// data, and the panel is not registered with BattleManager.
		if (Main.instance.mainState == MainState.GuildRaid)
		{
			m_nMaxHp = GuildManager.instance.guildRaidData.raidTable.BossMaxHP;
			set_GaugeValue(GuildManager.instance.guildRaidData.BossHp);
		}
		else
		{
			if (m_bNoTouchBoss)
			{
				m_nMaxHp = get_NoTouchBossHp();
				set_GaugeValue(m_nMaxHp);
				BattleManager.instance.set_InGameBossInfoUI(this);
			}
			else
			{
				m_nMaxHp = _pCon.get_UnitData(StatType.MaxHp);
				set_GaugeValue(m_nMaxHp);
				BattleManager.instance.set_InGameBossInfoUI(this);
			}
		}

		// The icon becomes visible only when the load callback runs.
		m_sImgName = AssetManager.instance.LoadBossIconSpriteCollection(imageLoadComDel);
	}

	int get_NoTouchBossHp()
	{
		int hp = 0;
		for(int i=0;i< UnitManager.instance.monUnitList.Count;i++)
		{
			if(UnitManager.instance.monUnitList[i].unitOwnerType == UNIT_OWNER.Player)		
			{
				hp += (int)UnitManager.instance.monUnitList[i].get_UnitData(StatType.Hp);
			}
		}
		return hp;
	}

	void set_GaugeValue(float _nowHp)
	{
		if (_nowHp < 0)
		{
			_nowHp = 0;
		}

		// The bar is updated only when the value changes; since m_nCurrentHp starts at 0, a first
		// value of 0 leaves the bar untouched.
		if (m_nCurrentHp != _nowHp)
		{
			m_nCurrentHp = _nowHp;

			m_bossHpbar.Value = m_nCurrentHp / m_nMaxHp;
		}

		if (m_bossTotalDmg != null)
		{
			// Total damage is the raid data's BossHp minus the current HP, e.g. 50000 - 42000 =
			// 8000.
			if (m_nTotalDmg != m_pRaidData.BossHp - (int)_nowHp)
			{
				m_nTotalDmg = m_pRaidData.BossHp - (int)_nowHp;
				m_bossTotalDmg.text = m_nTotalDmg.ToString();
			}
		}
	}

	void imageLoadComDel(string _imgName)
	{
		m_bossIcon.gameObject.SetActive(true);
		
		// The sprite name is assetID divided by 10 with integer division, e.g. 1234 gives "123".
		AssetManager.instance.setAssetSprite(_imgName, m_bossIcon, (m_pCon.get_UnitTable().assetID / 10).ToString());
	}

	public void setShildHpBar(bool isOn, int _nMaxHp)
	{
		if (isOn)
		{
			startShildHp(_nMaxHp);
		}
		else
		{
			endShieldHpBar();
		}
	}

	public void set_ShieldGaugeValue(int _nowShield)
	{
		// Shield values are ignored until startShildHp has run.
		if (m_bShieldHp)
		{
			if (_nowShield < 0)
			{
				_nowShield = 0;
			}

			m_nNowShieldHp = _nowShield;
			m_bossShieldbar.Value = m_nNowShieldHp / m_nMaxShieldHp;
		}
	}

	void startShildHp(int _nMaxHp)
	{

		m_bossShieldbar.gameObject.SetActive(true);

		m_nMaxShieldHp = m_nNowShieldHp = _nMaxHp;

		set_ShieldGaugeValue((int)m_nMaxShieldHp);

		m_bShieldHp = true;
	}

	void endShieldHpBar()
	{
		m_bossShieldbar.gameObject.SetActive(false);
		m_bShieldHp = false;
	}
}
