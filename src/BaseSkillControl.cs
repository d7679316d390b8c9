/*
 * Base behaviour for a spawned skill object. InitSkill stores the command data and places the
 * object. Unity's Update then forwards to the overridable OnUpdate only while the skill is not
 * paused, and subclasses call sendAllUnit or the sendSkillEventUnit overloads to queue effects on
 * units' event handlers. Each entry of the command's unitSkillDataList is delivered by its index,
 * so a handler gets the whole command plus the entry to apply. Pause switches updating and the
 * attached particles and animations together, and Release removes the skill from SkillManager and
 * destroys it once.
 */
using UnityEngine;
using System.Collections.Generic;

public class BaseSkillControl : MonoBehaviour
{	
	public Collider m_pCollider;			// 콜라이더
	public string linkEffectName;			// 링크되있는 이펙트명
	public float m_nEffRunTime;				// 이펙트 동작시간
	public float m_nCheckStartTime;			// 판정 시작시간
	public float m_nCheckEndTime;			// 판정 종료시간

	public ParticleSystem[] m_particle;
	public Animation[] m_ani;

	protected float m_nRunTime;				// 진행시간
	protected bool m_bUpdateOn = true;		// 업데이트 여부
	protected UnitSkillCmdData m_pUnitSkillData;	// 유닛 스킬 명령 정보
	protected bool m_bInit;					// 초기화 여부
	protected bool m_bDestroy;				// 스킬 제거여부
	protected Transform m_Trans;
	protected float m_nAniSpeed;
	public bool m_bWorldPosFixed;
	public Vector3 m_worldPos;
	public bool m_bIgnoreCancel;
	public bool m_bRoundCenterPos;		// 원탑 라운드시 포지션을 센터로 고정
	public EventLimitType m_EvenLimitType;
	
	bool m_bHeroSkill = false;

	public bool bHeroSkill
	{
		get{ return m_bHeroSkill;}
	}

	/// <summary>
	/// Must run before OnUpdate or any send call, since those read m_Trans and m_pUnitSkillData.
	/// World-fixed placement wins over round-centre placement, and with neither flag the object
	/// keeps its spawn transform.
	/// </summary>
	public virtual void InitSkill(UnitSkillCmdData _data)
	{
		m_Trans = transform;

		m_pUnitSkillData = _data;
		if(m_pUnitSkillData!=null) {
			m_bHeroSkill = m_pUnitSkillData.m_bHeroSkill;
		}

		if (m_bWorldPosFixed) {
			m_Trans.position = m_worldPos;
			m_Trans.rotation = Quaternion.identity;
			// Keeps the command's recorded skill position in line with the fixed world point.
			if(m_pUnitSkillData!=null)m_pUnitSkillData.setSkillPos(m_worldPos);
		}else if(m_bRoundCenterPos){
			Vector3 pos = CastleManager.instance.get_RoundCenterPos();
			// Only the horizontal position comes from the round centre; the spawned object's own
			// height is kept.
			pos.y = m_Trans.position.y;
			m_Trans.position = pos;
			m_Trans.rotation = CastleManager.instance.get_RoundQuat();
		}
	}

	public virtual BaseSkillControl getSkillControl()
	{
		// Skills flagged to ignore cancelling return null, so callers that cancel through this
		// reference get nothing.
		return m_bIgnoreCancel ? null : this;
	}

	protected virtual void OnUpdate()
	{

	}

	void Update ()
	{
		// While paused, OnUpdate-based subclasses get no calls, which freezes their timers and
		// movement.
		if (m_bUpdateOn) OnUpdate ();
	}

	/// <summary>
	/// Handles every entry of the command by its target condition, and passes the loop index on so
	/// the receiver knows which entry applies.
	/// </summary>
	protected void sendAllUnit()
	{
		UnitSkillData skillData = null;
		for (int i=0;i<m_pUnitSkillData.unitSkillDataList.Count;i++) {
			skillData = m_pUnitSkillData.unitSkillDataList[i];

			switch (skillData.targetCondi) {
			case SkillTargetCondi.All:
				// SkillTarget.All is split into two sends, one per team, because team lists are
				// fetched one team at a time.
				if (skillData.target == SkillTarget.All) {
					sendAllTeamUnit (i, SkillTarget.MyTeam);
					sendAllTeamUnit (i, SkillTarget.EnemyTeam);
				} else {
					sendAllTeamUnit (i, skillData.target);
				}
				break;
			case SkillTargetCondi.CurrentTarget:
				sendCurrentTarget(i, skillData.target);
				break;
			case SkillTargetCondi.Die:
				// Die entries address no living unit. Revival passes skill value 1 for the
				// caster's side. Summon reads value 2 as the summon type and values 0 and 1 as
				// integers, and spawns at the command's skill position.
				if(skillData.cmdType == SkillCommandType.Revival){
					BattleManager.instance.revival_Unit(m_pUnitSkillData.con, m_pUnitSkillData.m_bHeroSkill ? TeamType.Hero : TeamType.Monster,  skillData.get_SkillValue (1));
				}else if(skillData.cmdType == SkillCommandType.Summon){
					BattleManager.instance.makeSummonUnit((SummonType)((int)skillData.get_SkillValue (2)), m_pUnitSkillData.con, (int)skillData.get_SkillValue (0), (int)skillData.get_SkillValue (1), 0, m_pUnitSkillData.skillPos, null, 0f);
				}
				break;
			case SkillTargetCondi.HpLow:
			case SkillTargetCondi.HpHigh:
			case SkillTargetCondi.ADLow:
			case SkillTargetCondi.ADHigh:
			case SkillTargetCondi.APLow:
			case SkillTargetCondi.ApHigh:
			case SkillTargetCondi.Random:
			case SkillTargetCondi.NowHpLow:
			case SkillTargetCondi.LongRange:
			case SkillTargetCondi.NowHpLow_NotMe:
				// For selection conditions aimed at enemies, the caster's current control target
				// is used when there is one. Otherwise UnitManager picks a unit by the condition,
				// measured from the caster's position.
				if(m_pUnitSkillData.con.get_ControlTargetUnit!=null && skillData.target == SkillTarget.EnemyTeam){
					sendSkillEventUnit(i,m_pUnitSkillData.con.get_ControlTargetUnit);
				}else{
					TeamType teamType = UnitManager.instance.get_SkillSendTeamType(m_pUnitSkillData.m_bHeroSkill, skillData.target);
					Vector3 posMe = Vector3.zero;
					if(m_pUnitSkillData.con!=null){  posMe = m_pUnitSkillData.con.get_Pos(); }
					ComponentController except = null;

					// NowHpLow_NotMe leaves the caster itself out of the pick.
					if(skillData.targetCondi == SkillTargetCondi.NowHpLow_NotMe){ except = m_pUnitSkillData.con; }
					ComponentController unit = UnitManager.instance.get_SkillTypeCondiUnit(teamType, skillData.targetCondi, posMe, except);
					sendSkillEventUnit(i, unit);
				}
				break;

			// This condition, and any value not listed, sends nothing.
			case SkillTargetCondi.NowHpLow_Mem_2:
				break;
			}
		}
	}

	void sendAllTeamUnit( int _nSkIdx, SkillTarget _targetTeam)
	{
		List<ComponentController> teamList = UnitManager.instance.get_SkillSendTeamList(m_pUnitSkillData.m_bHeroSkill, _targetTeam);
		for(int i=0;i<teamList.Count;i++){
			sendSkillEventUnit(_nSkIdx, teamList[i]);
		}
	}

	/// <summary>
	/// MyTeam means the caster itself; any other target means the stored target unit, which is
	/// skipped when null.
	/// </summary>
	void sendCurrentTarget(int _nSkIdx, SkillTarget _targetTeam)
	{
		ComponentController tCon = m_pUnitSkillData.con;
		if (_targetTeam != SkillTarget.MyTeam){
			tCon = m_pUnitSkillData.m_target; 
		}

		sendSkillEventUnit(_nSkIdx, tCon);
	}

	/// <summary>
	/// 이벤트를 보낸다.
	/// </summary>
	/// <returns>The skill event unit.</returns>
	/// <param name="_obj">Object.</param>
	protected bool sendSkillEventUnit(GameObject _obj){
		// Used by collision callbacks: queues every entry whose target matches the hit object and
		// returns true if at least one did. A MyTeam/CurrentTarget entry matches only the caster's
		// object or character controller. All matches hero or monster tags, and other targets
		// compare with the tag SkillManager gives. Nothing is sent without command data.
		bool bSend = false;
		if(m_pUnitSkillData!=null){
			for(int i=0;i<m_pUnitSkillData.unitSkillDataList.Count;i++){
				if(m_pUnitSkillData.unitSkillDataList[i].target == SkillTarget.MyTeam 
				   && m_pUnitSkillData.unitSkillDataList[i].targetCondi == SkillTargetCondi.CurrentTarget){
					if(_obj == m_pUnitSkillData.con.get_Obj() || _obj == m_pUnitSkillData.con.get_CharacterController()){
						sendSkillEventUnit (i,_obj);
						bSend = true;
					}
				}else if(m_pUnitSkillData.unitSkillDataList[i].target == SkillTarget.All){
					if(_obj.CompareTag(TextData.HERO) || _obj.CompareTag(TextData.MONSTER)){
						sendSkillEventUnit (i,_obj);
						bSend = true;
					}
				}else{
					string sTag = SkillManager.instance.get_TargetTagName(m_pUnitSkillData.unitSkillDataList[i].target, m_pUnitSkillData.m_bHeroSkill);
					if(_obj.CompareTag(sTag)){
						sendSkillEventUnit (i,_obj);
						bSend = true;
					}
				}
			}
		}
		return bSend;
	}

	protected void sendSkillEventUnit(int _nSkIdx, GameObject obj)
	{
		// The collider may sit on a child, so the handler is looked up on the object and then on
		// its parents.
		UnitEventHandler tHandler = obj.GetComponent<UnitEventHandler>();
		if(tHandler == null){
			tHandler = obj.GetComponentInParent<UnitEventHandler>();
		}
		tHandler.addSkillEvent(m_pUnitSkillData, _nSkIdx, m_EvenLimitType);
	}

	protected void sendSkillEventUnit(int _nSkIdx, ComponentController _pCon)
	{
		if (_pCon != null) {
			_pCon.get_UnitEventHandler().addSkillEvent(m_pUnitSkillData, _nSkIdx, m_EvenLimitType);
		}
	}

	public void Pause(bool bPause)
	{
		// Acts only on a real change of state, so repeated calls with the same value do not
		// restart effects.
		if (m_bUpdateOn != !bPause) {
			m_bUpdateOn = !bPause;
			for (int i = 0; i < m_particle.Length; i++) {
				if (m_particle [i] != null) {
					if (!bPause) {
						m_particle[i].Play(true);
					} else {
						m_particle[i].Pause(true);
					}
				}
			}
			
			for (int i = 0; i < m_ani.Length; i++) {
				if (m_ani [i] != null) {
					if(!bPause){
						m_ani[i].Play();
					}else{
						// Unlike particles, animations are stopped on pause and played again on
						// resume.
						m_ani[i].Stop();
					}
				}
			}
		}
	}

	//스킬 삭제
	public virtual void Release()
	{
		// m_bDestroy blocks a second release in the same frame, because Destroy only takes effect
		// later. It also makes isDestroy true for callers.
		if (!m_bDestroy) {
			m_bDestroy = true;
			SkillManager.instance.remove_SkillList(this);

			Destroy(this.gameObject);	// 스킬 삭제
		}
	}

	/// <summary>
	/// Empty hook that BreakerControl calls just before Release; subclasses override it to react to
	/// being broken.
	/// </summary>
	public virtual void BreakSkill()
	{
	}

	public bool isDestroy { get { return m_bDestroy; } }
}
