/*
 * Drives a unit's legacy Animation component through AniState values, mapping each state to a clip
 * name through TextData.Unit_AniName. init caches every clip's length and sets the speed of each
 * state from None up to End to 1. After that, set_Animation starts clips, and Update, run each
 * frame, moves finished one-shot states back to IDLE and finished death states on to DESTROY.
 * Speeds stored by set_AniSpeed are applied again each time a clip starts, and pauseUnit freezes
 * the current clip by setting its speed to zero. For a raid boss, the SPAWN state also spawns
 * appearance effects at times taken from RaidBossData.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationComponent : ComponentBase{

	protected Animation ani;
	
	private AniState m_AniState;

	/// <summary>
	/// Set back to 0 in set_Animation and advanced in Update; updateSpwanEffect compares it with
	/// the scheduled effect times.
	/// </summary>
	protected float aniPlayTime = 0f; // 애니 Play시간
	/// <summary>
	/// Static, so all instances write the same field; it holds the clip name most recently started
	/// by any unit.
	/// </summary>
	protected static string aniName;

	protected bool m_bAniLock;
	private GameObject m_pUnitRender;
	
	private RaidBossData m_pRaidBossData;
	private bool m_bSpwanEffOn;
	/// <summary>
	/// Seconds after SPAWN starts at which each appearance effect fires; they are used in order
	/// through m_nEffectRunIndex.
	/// </summary>
	private float []m_nSpwanEffectTime;
	private int m_nEffectRunIndex;
	/// <summary>
	/// Seconds left of a loop forced by setAniLoopTime; while it is positive, Update skips all
	/// state transitions.
	/// </summary>
	private float m_nLoopTime = 0f;

	private float m_nPauseAniSpeed;
	private string m_PauseAniName;

	/// <summary>
	/// Clip name to clip length, filled once in init; isExistAni uses it to decide whether the unit
	/// has a clip for a state.
	/// </summary>
	private Dictionary<string, float> m_AniPlayTimeDic = new Dictionary<string, float>();
	protected Dictionary<AniState, float> m_AniPlaySpeedDic = new Dictionary<AniState, float>();
	
	public AnimationComponent(ComponentController _con) : base(_con) {
		aniPlayTime = 0f;
		m_AniState = AniState.None;
	}

	public AniState aniState
	{
		get 
		{ 
			return this.m_AniState; 
		}
		set
		{
			this.m_AniState = value;
		}
	}
	
	public override void init ()
	{
		GameObject obj = this.controller.get_Obj();
		ani = obj.GetComponentInChildren<Animation>();
		// AlwaysAnimate keeps clips advancing while off screen, so the isPlaying checks in Update
		// still end states.
		ani.cullingType = AnimationCullingType.AlwaysAnimate;

		m_pUnitRender = ani.gameObject;
		
		foreach(AnimationState state in ani)
		{
			// Dictionary.Add throws on a repeated key, so init must run only once per component.
			m_AniPlayTimeDic.Add(state.clip.name, state.length);
		}
		
		// Gives every state from None up to, but not including, End a speed of 1.0.
		for(AniState i = AniState.None; i < AniState.End; ++i)
		{
			m_AniPlaySpeedDic[i] = 1.0f;
		}
		
		this.comType = ComponentType.AniComponent;
		
		m_pRaidBossData = obj.GetComponent<RaidBossData>();
		if(m_pRaidBossData != null)
		{
			m_bSpwanEffOn = m_pRaidBossData.AppearanceEventOn;
			int index = m_pRaidBossData.AppearanceEventTime.Length;
			m_nSpwanEffectTime = new float[index];
			m_nEffectRunIndex = 0;
			
			for(int i = 0; i < index; i++)
			{
				// Event times are scaled by 0.0333; for example, 45 becomes 1.4985, which is later
				// compared with aniPlayTime.
				m_nSpwanEffectTime[i] = m_pRaidBossData.AppearanceEventTime[i] * 0.0333f;
			}
		}
	}
	
	public override void InitRound()
	{
		
	}
	
	public override void destroy ()
	{
		// If a replacement object had hidden the unit's render object, passing null shows it again
		// before teardown.
		if(m_bAniLock) {
			set_UnitChange(null);	
		}
	}

	private bool isExistAni(string name)
	{
		return m_AniPlayTimeDic.ContainsKey(name);
	}
	
	public float get_AniPlayCnt() {
		return aniPlayTime;
	}
	
	public float get_AniPlayTime(AniState aniState)
	{
		// A state with no cached clip reports a length of 0.
		if(isExistAni(TextData.Unit_AniName[(int)aniState]) == false)
		{
			return 0.0f;
		}
		return m_AniPlayTimeDic[TextData.Unit_AniName[(int)aniState]];
	}

	public void set_AniSpeed(AniState aniState, float speed)
	{
		// The speed is stored even when no clip exists or ani is not set yet, so set_Animation
		// applies it the next time that state's clip starts.
		m_AniPlaySpeedDic[aniState] = speed;
		if(ani == null)
			return;
		if(ani.GetClip(TextData.Unit_AniName[(int)aniState]) != null)
		{
			ani[TextData.Unit_AniName[(int)aniState]].speed = speed;
		}
	}
	public void setAniLoopTime(float _nTime)
	{
		// Forces looping on the current clip. Update then returns early until the timer runs out
		// and switches to IDLE.
		this.ani.wrapMode = WrapMode.Loop;
		this.m_nLoopTime = _nTime;
	}

	public override void Update ()
	{		
		aniPlayTime += Time.deltaTime;
		
		// While a loop timer runs, none of the state checks below happen, so a finished clip does
		// not fall back to IDLE until the timer expires.
		if(this.m_nLoopTime > 0.0f)
		{
			m_nLoopTime -= Time.deltaTime;
			if(this.m_nLoopTime <= 0.0f)
			{
				set_Animation(AniState.IDLE);
			}	
			return;
		}
		
		switch(aniState) {
		case AniState.SPAWN:
			{

				// One-shot clips start with WrapMode.Once, so isPlaying turns false when they end.
				if (!ani.isPlaying) {
					set_Animation(AniState.IDLE);
				}

				if(this.controller.isRaidBoss == true)
				{
					updateSpwanEffect();
				}
			}
			break;
		case AniState.ATTACK:
		case AniState.HIT:
		case AniState.WIN:
		case AniState.ATTACK2:
		case AniState.MainSkill:
		case AniState.AtkSkill1:
		case AniState.AtkSkill2:
		case AniState.AtkSkill3:
		case AniState.AtkSkill4:
		case AniState.AtkSkill5:
		case AniState.AtkSkill6:
		case AniState.NATK_WIDE:
		case AniState.Revival:
		case AniState.BossCasting:
		{
			if (!ani.isPlaying) {
				set_Animation(AniState.IDLE);
			}
		}
			break;
		case AniState.KnockDown:
			{
				
				if(!ani.isPlaying) {
					set_Animation(AniState.IDLE);
				}
			}
			break;
		case AniState.DIE:
		case AniState.NoTouchDie:
			{
				// Death clips lead to DESTROY, which set_Animation records without playing any
				// clip.
				if (!ani.isPlaying) {
					set_Animation(AniState.DESTROY);
				}
			}
			break;
		}
	}
	
	public override AniState get_AniState()
	{
		return m_AniState;
	}

	public float get_AniSpeed(AniState _aniState)
	{
		return m_AniPlaySpeedDic[_aniState];
	}
	
	public void set_EndAni() {
		// Sets the current clip's time to 300 seconds, past the end of any shorter clip, and
		// Sample applies that pose at once.
		ani[TextData.Unit_AniName[(int)aniState]].time = 300f;
		ani.Sample();
	}
	
	public override void set_Animation (AniState state)
	{
		// HIT skips the same-state check, so repeated hits restart the clip; any other repeated
		// state returns at once.
		if(state != AniState.HIT)
		{
			if(aniState == state) {
				return;
			}
		}
		
		if(state == AniState.DESTROY) {
			aniState = state;
			return;
		}

		// Fallbacks when the unit has no clip for a state: Move plays RUN, NoTouchDie plays DIE,
		// and Revival, SPAWN and HIT play IDLE. Any other missing state leaves the current
		// animation untouched.
		if(isExistAni(TextData.Unit_AniName[(int)state]) == false) {
			if(state == AniState.Move) {
				state = AniState.RUN;
			}else if(state == AniState.NoTouchDie){
				state = AniState.DIE;
			}else if(state == AniState.Revival || state == AniState.SPAWN || state == AniState.HIT){
				state = AniState.IDLE;
			}else{
				return;
			}
		}
		
		aniState = state;
		// Once is the default; the switch below sets Loop for the states that repeat.
		ani.wrapMode = WrapMode.Once;
		aniPlayTime = 0f;
		
		aniName = TextData.Unit_AniName[(int)aniState];

		// These states start abruptly with Play; all others blend in from the current clip with
		// CrossFade.
		if(aniState == AniState.HIT || aniState == AniState.KnockDown || aniState == AniState.DIE || aniState == AniState.NoTouchDie || aniState == AniState.SPAWN)
		{
			ani.Play(aniName);
		}
		else
		{
			ani.CrossFade(aniName);
		}
		
		// Applies the speed stored for this state, which is 1.0 unless set_AniSpeed changed it.
		ani[TextData.Unit_AniName[(int)aniState]].speed = m_AniPlaySpeedDic[aniState];
		
		switch(state) {
		case AniState.Attach:
			ani.wrapMode = WrapMode.Loop;
			break;
		case AniState.IDLE:
			ani.wrapMode = WrapMode.Loop;
			// Entering IDLE rewinds the index that updateSpwanEffect reads.
			m_nEffectRunIndex = 0;
			break;
		case AniState.RUN:
		case AniState.Move:
		case AniState.RevivalWait:
			ani.wrapMode = WrapMode.Loop;
			break;
		case AniState.SPAWN:
			break;
		case AniState.ATTACK:
		case AniState.ATTACK2:
		case AniState.NATK_WIDE:
			{
			}
			break;
		case AniState.DIE:
		case AniState.Revival:
		case AniState.NoTouchDie:
			break;
		case AniState.HIT:
			break;
		case AniState.WIN:
			// WIN loops only while the controller's AI is also in WIN; otherwise it plays once,
			// and Update returns the unit to IDLE.
			if(controller.get_AIState() == AIState.WIN)
				ani.wrapMode = WrapMode.Loop;
			break;
		case AniState.MainSkill:
		case AniState.AtkSkill1:
		case AniState.AtkSkill2:
		case AniState.AtkSkill3:
		case AniState.AtkSkill4:
		case AniState.AtkSkill5:
		case AniState.AtkSkill6:
			break;
		case AniState.KnockDown:
			break;
		default:
			break;
		}
	}
	
	public override void pauseUnit (bool bPause)
	{
		if(ani == null)
			return;
		
		// Pausing saves the clip name and its speed, then sets the speed to 0; IDLE and End keep
		// running. Resuming restores the saved speed only when the AI is not in Zhonya or
		// Petrifying, so the clip stays frozen in those states.
		if(bPause){
			m_PauseAniName = null;
			if(aniState != AniState.IDLE && aniState != AniState.End){
				m_nPauseAniSpeed = ani[TextData.Unit_AniName[(int)aniState]].speed;
				m_PauseAniName = TextData.Unit_AniName[(int)aniState];
				ani[m_PauseAniName].speed = 0f;
			}
		}else{
			if(string.IsNullOrEmpty(m_PauseAniName) == false)
			{
				if(controller.get_AIState() != AIState.Zhonya && controller.get_AIState() != AIState.Petrifying){
					ani[m_PauseAniName].speed = m_nPauseAniSpeed;
				}
			}
		}
	}
	
	public void set_UnitChange(GameObject _pObj)
	{
		// A non-null object marks the unit as replaced and hides its own render object; null shows
		// it again.
		m_bAniLock = _pObj != null;
		m_pUnitRender.SetActive(_pObj == null);
	}

	void updateSpwanEffect()
	{
		if(m_bSpwanEffOn == false)
			return;
		
		// Handles at most one effect per frame. Once aniPlayTime reaches the next scheduled time,
		// the effect is loaded from "Effect/" plus its name, placed at its position, and the index
		// moves on. After the last effect, spawning is switched off.
		if(m_nSpwanEffectTime[m_nEffectRunIndex] <= aniPlayTime)
		{
			Object.Instantiate(Resources.Load("Effect/" + m_pRaidBossData.AppearanceEventName[m_nEffectRunIndex]), m_pRaidBossData.AppearancePos[m_nEffectRunIndex], Quaternion.identity);
			
			this.m_nEffectRunIndex += 1;
			
			if(this.m_nEffectRunIndex >= m_nSpwanEffectTime.Length)
			{
				m_bSpwanEffOn = false;
			}
		}
	}
}
