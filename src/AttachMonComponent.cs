/*
 * Binds another unit (m_AttacheCon) to this host. While bound, the host's skills and movement are
 * blocked, the other unit is held at a fixed distance facing the host, and defense debuffs can be
 * reapplied to the host on a timer. The constructor's init sets both fail flags on the host
 * controller. The first Update stuns the host and links the two controllers through set_AttachCon.
 * destroy clears both flags and unlinks the other unit if it still lives.
 */
using UnityEngine;

public class AttachMonComponent : ComponentBase
{
	
	private ComponentController m_AttacheCon;

	/// <summary>
	/// Seconds between repositions of the attached unit. The debuff check below runs every 0.5
	/// seconds instead.
	/// </summary>
	private float m_fCheckMoveTime = 0.3f;
	private float m_fCheckBuffTime = 0.5f;

	private float m_fDebuffPer;

	/// <summary>
	/// Distance, in world units, at which the attached unit is held from the host.
	/// </summary>
	private float m_fAttachRange = 14.0f;

	private float m_fRunMoveTime;
	private float m_fRunBuffTime;

	private Vector3 m_PrePos;
	private Vector3 m_TargetPos;
	private Vector3 m_DirVec;

	bool m_bDebuff;
	
	int m_nAttachMainSkillID;

	public AttachMonComponent (ComponentController _con, ComponentController _attacheCon, float _debuffValue, int _skillID) : base(_con)
	{
		init ();
		// A debuff value of zero or below turns off the periodic debuffs for the whole attachment.
		m_bDebuff = (_debuffValue > 0);
		m_fDebuffPer = _debuffValue;
		m_AttacheCon = _attacheCon;
		m_nAttachMainSkillID = _skillID;
	}

	public override void init ()
	{
		comType = ComponentType.AttachMonComponent;
		m_State = CompState.Init;

		controller.set_SkillCondiFail (true);
		controller.set_MoveCondiFail (true);
	}
	
	public override void pauseUnit (bool isPause)
	{
		if( isPause )
		{
			// The state is saved so that resuming returns to Init or Run exactly as it was.
			m_pauseState = m_State;
			m_State  = CompState.Pause;
		}
		else
		{
			m_State = m_pauseState;
		}
	}

	public override void InitRound ()
	{
		set_Destroy();
	}

	public override void destroy()
	{
		controller.set_SkillCondiFail (false);
		controller.set_MoveCondiFail (false);

		// The partner is only unlinked while it is alive. A partner that has already died is left
		// untouched.
		if (m_AttacheCon != null)
		{
			if(m_AttacheCon.check_UnitLive())
				m_AttacheCon.set_AttachCon(null);
		}
	}

	void set_Destroy()
	{
		controller.remove_ComponentInGame (ComponentType.AttachMonComponent);
		m_State = CompState.End;
	}

	public override void Update ()
	{
		if (m_State == CompState.Init)
		{
			controller.set_Stun (SkillCommandType.SwampMon_Attache);
			m_State = CompState.Run;

			m_AttacheCon.set_AttachCon(controller);

			// The move timer restarts at zero, so the first reposition waits 0.3 seconds of Run.
			// The buff timer is not reset here and starts from its default of zero.
			m_fRunMoveTime = 0;
		}

		if (m_State == CompState.Run)
		{
			if( m_AttacheCon == null || !m_AttacheCon.check_UnitLive() )
			{
				set_Destroy();
				return;
			}

			if( m_fRunMoveTime >= m_fCheckMoveTime)
			{
				// Subtracting the interval keeps the overshoot, so the schedule does not drift.
				// For example, 0.35 seconds accumulated leaves 0.05 toward the next check.
				m_fRunMoveTime -= m_fCheckMoveTime;

				m_TargetPos = controller.get_Pos();

				m_DirVec = (m_AttacheCon.get_Pos() - m_TargetPos).normalized;

				// Example: host at (0,0,0) and partner at (3,0,4) give the direction (0.6,0,0.8),
				// so the partner is placed at (8.4,0,11.2).
				m_PrePos = m_TargetPos + (m_DirVec * m_fAttachRange);

				if(m_AttacheCon.get_Pos() != m_PrePos)
				{
					m_AttacheCon.set_Pos(m_PrePos);
					m_AttacheCon.set_LookAtTarget(m_TargetPos);
				}
			}
		

			if( m_bDebuff && m_fRunBuffTime >= m_fCheckBuffTime  )
			{
				m_fRunBuffTime -= m_fCheckBuffTime;

				// Each debuff lasts 0.5 seconds, the same as the check interval. Each refresh
				// therefore arrives as the previous one runs out, which keeps the debuff steady
				// for as long as the unit is attached.
				controller.add_Buff(m_nAttachMainSkillID, BuffSkillType.Debuff_AdDefenseDown, BuffType.Debuff, BuffStatType.Per, m_fDebuffPer, 0.5f);
				controller.add_Buff(m_nAttachMainSkillID, BuffSkillType.Debuff_ApDefenseDown, BuffType.Debuff, BuffStatType.Per, m_fDebuffPer, 0.5f);
			}

			// The timers advance after the checks, so the first Run frame compares against zero.
			m_fRunMoveTime += Time.deltaTime;
			m_fRunBuffTime += Time.deltaTime;
		}
	}

 }
