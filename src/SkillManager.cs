/*
 * Spawns and tracks skill effect objects for battle. The singleton persists across scene loads.
 * Effect prefabs are fetched from EffectManager using a path built from SkillPathFormat. Spawned
 * objects are placed and parented according to the attack's spawn position type. Their controls
 * are kept in m_aSkillList, and ready particles are kept in m_aReadyList, so that remove_SkillList
 * can destroy everything at once. Round-start buff skills are sent to unit event handlers
 * according to the skill's target condition.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class SkillManager : MonoBehaviour
{	
	/// <summary>
	/// Live skill controls added by runUnitSkill and makeLinkSkill; removed one at a time or all
	/// together by remove_SkillList.
	/// </summary>
	private List<BaseSkillControl> m_aSkillList;
	private Transform m_Trans;
	/// <summary>
	/// Scratch field holding the spawn position computed in runUnitSkill.
	/// </summary>
	private Vector3 tmpSkPos;
	private List<ParticleControl> m_aReadyList = new List<ParticleControl>();

	public string SkillPathFormat = "Effect/UnitSkill/{0}";
	/// <summary>
	/// Reused builder, cleared before every format so paths never accumulate.
	/// </summary>
	public StringBuilder SkillPathBuilder = new StringBuilder(32);
		
	private static SkillManager skillMain = null;
	/// <summary>
	/// Lazy scene lookup; Awake also assigns the static reference directly.
	/// </summary>
	public static SkillManager instance
    {
        get
        {
            if (skillMain == null)
            {
                SkillManager _mainTemp = FindObjectOfType(typeof(SkillManager)) as SkillManager;
                skillMain = _mainTemp;
            }
            return skillMain;
        }
    }
	
	public void OnApplicationQuit()
	{
		skillMain = null;
	}

	protected bool m_bAwake = false;
    void Awake()
    {
        // The per-instance guard makes Awake's setup run once even if it is called again.
        if (m_bAwake)
            return;

        m_bAwake = true;

        SkillManager.skillMain = this;
		
		m_aSkillList = new List<BaseSkillControl>();	
		m_Trans = transform;

        // Keeps the manager across scene loads, and with it any effects parented under m_Trans.
        DontDestroyOnLoad(this);
    }
	
	public void remove_SkillList(BaseSkillControl _pCont)
	{
		if (m_aSkillList.Contains(_pCont))
			m_aSkillList.Remove(_pCont);
	}
	
	/// <summary>
	/// Destroys every tracked skill object that still exists, clears the list, then empties the
	/// ready particle list the same way.
	/// </summary>
	public void remove_SkillList()
	{
		for (int i = 0; i < m_aSkillList.Count; i++)
		{
			if (!m_aSkillList[i].isDestroy &&
				m_aSkillList[i] != null &&
				m_aSkillList[i].gameObject != null)
			{
				Destroy(m_aSkillList[i].gameObject);
			}
		}
		
		m_aSkillList.Clear();
		
		remove_ReadyList();
	}	
	
	public void addReadyParticle(ParticleControl _pCont)
	{
		m_aReadyList.Add(_pCont);
	}
	
	public void removeReadyParticle(ParticleControl _pCont)
	{
		if (m_aReadyList.Contains(_pCont))
			m_aReadyList.Remove(_pCont);
	}
	
	void remove_ReadyList()
	{
		for (int i = 0; i < m_aReadyList.Count; i++)
			Destroy(m_aReadyList[i].gameObject);
		
		m_aReadyList.Clear();
	}
	
	public void pauseSkillControl(bool bPause)
	{
	}
	
	#region Skill
	
	/// <summary>
	/// Returns null for a null or empty name; otherwise "Fire01" becomes "Effect/UnitSkill/Fire01"
	/// before the EffectManager lookup.
	/// </summary>
	public UnityEngine.Object makeSkillEffectPath(string _sResPath)
	{
		UnityEngine.Object pObject = null;		
		if (!string.IsNullOrEmpty(_sResPath))
		{
			SkillPathBuilder.Remove(0, SkillPathBuilder.Length);
			SkillPathBuilder.AppendFormat(SkillPathFormat, _sResPath);
					
			pObject = EffectManager.instance.getEffect(SkillPathBuilder.ToString());			
		}
		
		return pObject;
	}

	/// <summary>
	/// Returns null when the command data is null or no effect is found. Otherwise it spawns the
	/// effect with the caster's rotation, places and parents it by spawn type, initialises and
	/// registers its control, and returns that control's getSkillControl result.
	/// </summary>
	public BaseSkillControl runUnitSkill(AttackData _pAtkData, UnitSkillCmdData _pData)
	{
		string SkillName = _pAtkData.attackEffectName;
		if (_pData != null)
		{
			UnityEngine.Object _pEffectObject = makeSkillEffectPath(SkillName);
			if (_pEffectObject != null)
			{
				// MyPos spawns at the attack's spawn transform; every other type starts at the
				// caster's position and may be moved by the switch below.
				tmpSkPos = (_pAtkData.atk_spawnPosType == PosType.MyPos) ? _pAtkData.atk_spwanPos.position : _pData.con.get_Pos();
					

				GameObject pSkillObject = (GameObject)Instantiate(_pEffectObject, tmpSkPos, _pData.con.get_transform.rotation);
				
				Transform pTrans = pSkillObject.transform;
				
				Vector3 vPos = Vector3.zero;
				switch (_pAtkData.atk_spawnPosType)
				{
					case PosType.MyPos:
						pTrans.parent = m_Trans;
						break;
					case PosType.TargetPos: 
					case PosType.TargetCenter:
					case PosType.TargetCenterBipadChildren:
					
						// Without a target, the effect falls back to 20 units in front of the
						// caster.
						vPos = _pData.con.get_Pos() + _pData.con.get_transform.forward * 20;
						
						ComponentController _pTarget = _pData.con.get_TargetUnit();
						if (_pTarget != null)
						{
							// TargetPos uses the target's position; the two center variants use
							// the target's unit center.
							if (_pAtkData.atk_spawnPosType == PosType.TargetPos)
								vPos = _pTarget.get_Pos();
							else
								vPos = _pTarget.get_UnitCenterPos();
						}
						
						pTrans.position = vPos;
						
						// The effect is attached to the target only for TargetCenterBipadChildren
						// with a live target transform; otherwise it goes under the manager.
						if (_pAtkData.atk_spawnPosType == PosType.TargetCenterBipadChildren &&
							_pTarget != null &&
							_pTarget.get_transform != null)
							pTrans.parent = _pTarget.get_transform;
						else
							pTrans.parent = m_Trans;
						
						break;
					case PosType.TargetFront:
						vPos = _pData.con.get_Pos() + _pData.con.get_transform.forward * 20;
						
						if (_pData.con.get_TargetUnit() != null)
						{
							// A point in front of the target: its position plus its forward
							// direction scaled by its radius.
							vPos = _pData.con.get_TargetUnit().get_Pos() + _pData.con.get_TargetUnit().get_transform.forward * _pData.con.get_TargetUnit().get_Radius();	
						}						
						
						pTrans.position = vPos;						
						pTrans.parent = m_Trans;
						break;
					case PosType.BipadChildren:
						// Attaches to the attack's spawn transform at zero local offset, replacing
						// the position given at instantiation.
						pTrans.parent = _pAtkData.atk_spwanPos;
						pTrans.localPosition = Vector3.zero;
						break;
				}
				
				
				BaseSkillControl pCont = pSkillObject.GetComponent<BaseSkillControl>();
				pCont.InitSkill(_pData);
				m_aSkillList.Add (pCont);
				
				return pCont.getSkillControl();
			}	                      
		}	
		
		return null;
	}
	

	/// <summary>
	/// A display-only effect: no control is initialised or tracked, so remove_SkillList does not
	/// destroy it.
	/// </summary>
	public void makeLinkViewSkill(string _sLinkSkillPath, Vector3 _pos, Quaternion _quat)
	{
		UnityEngine.Object _pEffectObject = makeSkillEffectPath(_sLinkSkillPath);
		if (_pEffectObject != null)
		{
			GameObject pSkillObject = (GameObject)Instantiate(_pEffectObject, _pos, _quat);
			
			pSkillObject.transform.parent = m_Trans;
		}                      
	}

	/// <summary>
	/// Like runUnitSkill but at a given position and rotation; returns the control itself, or null
	/// when the effect is not found.
	/// </summary>
	public BaseSkillControl makeLinkSkill(string _sLinkSkillPath, Vector3 _pos, UnitSkillCmdData _pData, Quaternion _quat)
	{
		UnityEngine.Object _pEffectObject = makeSkillEffectPath(_sLinkSkillPath);
		if (_pEffectObject != null)
		{
			GameObject pSkillObject = (GameObject)Instantiate(_pEffectObject, _pos, _quat);
			
			pSkillObject.transform.parent = m_Trans;
					
			BaseSkillControl pCont = pSkillObject.GetComponent<BaseSkillControl>();
			pCont.InitSkill(_pData);
			m_aSkillList.Add (pCont);
			
			return pCont;
		}
		
		return null;
	}


	public void runSpSkill(UnitSkillCmdData _pUnitSkillData)
	{
		runRoundStartBuffSkill(_pUnitSkillData);
	}
	
	
	public void runRoundStartBuffSkill(UnitSkillCmdData _pUnitSkillData)
	{
		// Only the first skill data entry decides targeting; a null first entry does nothing.
		UnitSkillData pUnitSkillData =  _pUnitSkillData.unitSkillDataList[0];
		if (pUnitSkillData == null)
			return;
		
		switch(pUnitSkillData.targetCondi)
		{
			case SkillTargetCondi.All:
				// Every unit in the resolved team list receives the skill event with delay 0 and
				// no limit.
				List<ComponentController> _pList = UnitManager.instance.get_SkillSendTeamList( _pUnitSkillData.m_bHeroSkill, pUnitSkillData.target);
				
				for (int i = 0; i < _pList.Count; i++)
				{
					_pList[i].get_UnitEventHandler().addSkillEvent(_pUnitSkillData, 0, EventLimitType.None);
				}
				break;
			case SkillTargetCondi.CurrentTarget:
				
				ComponentController _pTargetUnit = _pUnitSkillData.con;
				
				// For MyTeam targets the caster itself is the target; for any other target, the
				// caster's current target is used.
				if( pUnitSkillData.target != SkillTarget.MyTeam ) {
					_pTargetUnit = _pUnitSkillData.m_target;
				}
				
				// With no current target, a random unit from the resolved team receives the event,
				// if one exists.
				if( _pTargetUnit == null )
				{
					TeamType _eTeamType = UnitManager.instance.get_SkillSendTeamType(_pUnitSkillData.con.get_TeamType() == TeamType.Hero, pUnitSkillData.target);
					ComponentController _pUnit = UnitManager.instance.get_SkillTypeCondiUnit(_eTeamType, SkillTargetCondi.Random, Vector3.zero);
					
					if (_pUnit != null)
						_pUnit.get_UnitEventHandler().addSkillEvent(_pUnitSkillData, 0, EventLimitType.None);
				}
				else
					_pTargetUnit.get_UnitEventHandler().addSkillEvent(_pUnitSkillData, 0, EventLimitType.None);
				
				break;
			// Every other target condition sends the event to one random unit of the resolved
			// team.
			default:
				TeamType _eTeamType2 = UnitManager.instance.get_SkillSendTeamType(_pUnitSkillData.con.get_TeamType() == TeamType.Hero, pUnitSkillData.target);
				ComponentController _pUnit2 = UnitManager.instance.get_SkillTypeCondiUnit(_eTeamType2, SkillTargetCondi.Random, Vector3.zero);
				
				if (_pUnit2 != null)
					_pUnit2.get_UnitEventHandler().addSkillEvent(_pUnitSkillData, 0, EventLimitType.None);
				break;
		}		
	}

	
	/// <summary>
	/// MyTeam returns the caster's own side tag; any other target returns the opposing side's tag.
	/// </summary>
	public string get_TargetTagName(SkillTarget _target, bool _bHeroSkill) 
	{
		switch (_target)
		{
			case SkillTarget.MyTeam:
				return _bHeroSkill ?  TextData.HERO : TextData.MONSTER;
		}
		
		return _bHeroSkill ?  TextData.MONSTER : TextData.HERO;
	}

	#endregion
}
