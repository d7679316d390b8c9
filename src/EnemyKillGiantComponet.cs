/*
 * Buffs and enlarges the host for each enemy kill, up to a maximum count. The constructor chooses
 * AD or AP and Per or Fixed from the damage type, and records how many enemies are present. Update
 * compares the current enemy count with that baseline and turns any drop into kills, but only
 * while the host is in the WAITATTACK AI state. Each kill adds one long stage buff and 20% of the
 * original scale. destroy restores the scale.
 */
using UnityEngine;

public class EnemyKillGiantComponet : ComponentBase
{
	private SkillDamageType m_dmgType;
	private float m_nAddBuff;
	private int m_nMaxCnt = 0;
	private int m_nUseCnt = 0;
	private int m_nEnemyNum;
	private TeamType m_enemyTeam;
	private BuffSkillType m_buffType;
	private BuffStatType m_buffStatType;
	private Vector3 m_resultScale;

	private int m_nSkillID = 0;

	public EnemyKillGiantComponet(ComponentController _con, int _skillID, SkillDamageType _dmgType, float _nAddBuff, float _nMaxCnt) : base(_con)
	{
		init();	

		m_nSkillID = _skillID;
		m_dmgType = _dmgType;
		m_nAddBuff = _nAddBuff;
		m_nMaxCnt = (int)_nMaxCnt;

		// Any team other than Hero treats the Hero team as the enemy.
		m_enemyTeam = (_con.get_TeamType() == TeamType.Hero ? TeamType.Monster : TeamType.Hero);
		m_nEnemyNum = BattleManager.instance.get_TeamUnitNum(m_enemyTeam);
		// The defaults are an AD Fixed buff. Damage types that are not listed keep these defaults.
		m_buffStatType = BuffStatType.Fixed;
		m_buffType = BuffSkillType.Buff_AdUp;
		switch(m_dmgType)
		{
			case SkillDamageType.ADPer:
				m_buffStatType = BuffStatType.Per;
			break;

			case SkillDamageType.ADFixed:	
			break;

			case SkillDamageType.APPer:	
				m_buffType = BuffSkillType.Buff_ApUp;
				m_buffStatType = BuffStatType.Per;
			break;	

			case SkillDamageType.APFixed:	
				m_buffType = BuffSkillType.Buff_ApUp;
			break;	
		}

	}

	public override void init ()
	{
		comType = ComponentType.EnemyKillGiantComponet;
		m_State = CompState.Run;
	}

	public override void pauseUnit (bool isPause)
	{
		// Pause and resume only take effect while the state compares below End, so an ended
		// component stays ended.
		if(m_State < CompState.End)
			m_State = (isPause ? CompState.Pause : CompState.Run);
	}

	public override void InitRound ()
	{
		// A new round resets the baseline, so units that appear between rounds do not count as
		// kills.
		m_nEnemyNum = BattleManager.instance.get_TeamUnitNum(m_enemyTeam);
	}

	public void setRelease()
	{
		if(m_State != CompState.End)
		{
			controller.remove_ComponentInGame(ComponentType.EnemyKillGiantComponet);

			m_State = CompState.End;
		}
	}

	public override void Update ()
	{
		if( m_State != CompState.Run ) return;

		if( m_nUseCnt < m_nMaxCnt && BattleManager.instance.isBattleState())
		{
			int nCurEnemyNum = BattleManager.instance.get_TeamUnitNum(m_enemyTeam);
			// A rise in enemies, such as new spawns, raises the baseline so that arrivals are
			// never counted as kills.
			if(m_nEnemyNum < nCurEnemyNum )
			{
				m_nEnemyNum = nCurEnemyNum; 
			}

			// Outside WAITATTACK the baseline is left alone, so kills made then are counted the
			// next time the host is in WAITATTACK.
			if(controller.get_AIState() == AIState.WAITATTACK && m_nEnemyNum > nCurEnemyNum)
			{
				int nCalValue = m_nEnemyNum - nCurEnemyNum;
				// Example: maximum 3, used 2, baseline 5, current 2. The difference of 3 is capped
				// to 1, the use count becomes 3, and the scale becomes the original times 1.6.
				if( (nCalValue + m_nUseCnt) > m_nMaxCnt)
				{
					nCalValue = m_nMaxCnt - m_nUseCnt;	
				}

				m_nUseCnt += nCalValue;
				m_nEnemyNum = nCurEnemyNum;
				controller.set_StateImgEffect(StateTextType.Buff);
				for (int j = 0; j < nCalValue; j++) 
				{
					// Each buff lasts 999 seconds, so within the stage it does not expire.
					controller.add_Buff(m_nSkillID, m_buffType, BuffType.Stage, m_buffStatType, m_nAddBuff,999.0f);
				}
				
				m_resultScale = controller.get_OriScale * (1.0f + (m_nUseCnt * 0.2f));	
				TransAni.Scale(controller.get_Obj()).set(m_resultScale, 1.0f, new EasingFunction(TransType.spring),0.0f);
				EffectManager.instance.make_SkCmdEffect(SkillCommandType.Buff_EnemyKillApUp, controller, UnitEffPos.Ground);
			}
		}
	}

	public override void destroy ()
	{
		// The scale is only reset if at least one kill grew the host.
		if(m_nUseCnt > 0) controller.get_transform.localScale = controller.get_OriScale;
		m_nUseCnt = 0;
	}
	
}
