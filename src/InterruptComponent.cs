/*
 * Base for forced-movement effects that move the unit's transform directly instead of through
 * navigation. init caches the unit's GameObject and transform, disables navigation and removes any
 * SPAComponent. Subclasses call it from their own init before using objTr. The base InitRound and
 * Update do nothing, and destroy only removes the effect object.
 */
using UnityEngine;

public class InterruptComponent : ComponentBase
{
	protected float				m_fRunTime;
	protected float				m_fEndtime;
	protected Vector3			m_MoveTargetPos;
	protected Vector3			m_StartPos;
	protected GameObject 		obj;
	protected Transform 		objTr;
	protected InterruptType		m_InterruptType;
	protected CharacterController m_Character;
	protected GameObject		m_EffectObj;
	/// <summary>
	/// The stun or binding duration a subclass applies when its movement ends.
	/// </summary>
	protected float				m_nStunBindTime;
	protected bool				m_bIsEndStun;
	
	public InterruptComponent(ComponentController _con)
		: base(_con) {
	}
	
	public GameObject effectObj
	{
		get { return m_EffectObj; }
		set { m_EffectObj = value; }
	}
	
	public Vector3 startPos 
	{
		get { return m_StartPos; }
		set { m_StartPos = value; }
	}

	public Vector3 moveTargetPos 
	{
		get { return m_MoveTargetPos; }
		set { m_MoveTargetPos = value; }
	}
	
	public CharacterController character 
	{
		get { return m_Character; }
		set { m_Character = value; }
	}

	public InterruptType interruptType
	{
		get { return m_InterruptType; }
	}
	
	public float runTime 
	{
		get { return m_fRunTime; }
		set { m_fRunTime = value; }
	}
	
	public float endTime 
	{
		get { return m_fEndtime; }
		set { m_fEndtime = value; }
	}
	
	public override void init() 
	{
		comType = ComponentType.InterruptComponent;
		
		obj = controller.get_Obj ();
		objTr = obj.transform;
		
		controller.set_NavEnabled (false);

		controller.remove_ComponentInGame (ComponentType.SPAComponent);
	}


	public override void InitRound()
	{
	}
	
	public override void Update()
	{
	}
	
	public override void destroy() {
		if (effectObj != null) {
			Object.Destroy (effectObj);
		}
	}
}
