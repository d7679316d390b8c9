using System.Collections.Generic;
using System.Text;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// One skill row. Cooldown, damage, values and the level-up step are kept in Anti-Cheat Toolkit
/// obscured types so they are not plain in memory.
/// </summary>
public class SkillTableData
{
	private int m_nSkillIdx;
	private SkillMainType m_mainType;
	private int m_nMainRefValue;							// 메인 필요 데이터
	private SkillTarget m_target;							// 스킬 타겟 
	private SkillTargetCondi m_targetCondi;					// 조건 타겟 
	private SkillDamageType m_damageType;					// 기본 데미지
	private SkillCommandType m_commandType;					// 커맨드 타입
	private ObscuredFloat m_nSkillCoolTime;					// 스킬 대기시간
	private float m_nShapeArea;								// 스킬 범위
	private ObscuredInt m_nDamage;
	private ObscuredFloat[] m_fValues = new ObscuredFloat[ 3 ];	// 스킬 정보
	private SkillLvUpType m_LvUpType;						// 강화타입
	private ObscuredFloat m_fLvUpAddValue;					// 강화 증가수치;
	private string m_sSkillName;							// 스킬 이름 변수
	private string m_sSkillInfo;							// 스킬 설명 변수
	private string m_sSkillUpInfo;							// 스킬 강화 변수
	public bool isSkillView { get; set; }						// 스킬 보기 설정
	public bool isSpSkill { get; set; }							// 펫전용 스킬 유/무
	private int m_AddMonFP;
	public int maxSkillLv { get; set; }							// 스킬최고레벨
	private bool m_bChangeText = false;							// 스킬 레벨에 따른 변화 설명 문구

	public SkillViewData m_pSkillViewData = null;

	private StringBuilder makeInfoText = new StringBuilder( 256 );


	/// <summary>
	/// The cooldown is taken as given here, while the row constructor scales its column by 0.1. The
	/// level-up step is scaled by 0.1 in both. skillValue needs at least 3 entries. This path never
	/// sets isSpSkill or AddMonFP.
	/// </summary>
	public SkillTableData( int _skillIndex, SkillMainType _mainType, int _mainRefValue, SkillTarget _target, SkillTargetCondi _targetCondi, SkillDamageType _dmgType, SkillCommandType _cmdType, float _coolTime, int _SkillRange, int _dmage, int[] skillValue, SkillLvUpType _upType, int _adSkValNum, string _skillName, string _skillInfo, string _skillUpInfo )
	{
		m_nSkillIdx = _skillIndex;
		m_mainType = _mainType;
		m_nMainRefValue = _mainRefValue;
		m_target = _target;
		m_targetCondi = _targetCondi;
		m_damageType = _dmgType;
		m_commandType = _cmdType;
		m_nSkillCoolTime = _coolTime;
		m_nShapeArea = _SkillRange;
		m_nDamage = _dmage;
		for( int i=0; i<m_fValues.Length; ++i )
		{
			m_fValues[ i ] = (float)skillValue[ i ];
		}		
		// Must run after m_fValues and the command type are set, because it reads cmdType and
		// rewrites the values in place. Calling it again would scale them a second time.
		get_SkillTimeValue();
		m_LvUpType = _upType;
		m_fLvUpAddValue = (_adSkValNum *0.1f);
		m_sSkillName = _skillName;
		m_sSkillInfo = _skillInfo;
		m_sSkillUpInfo = _skillUpInfo;
		// Only main types below 20 that are not Passive are shown.
		isSkillView =  (int)m_mainType < 20 && m_mainType != SkillMainType.Passive;
	}

	/// <summary>
	/// 스킬 데이터  초기화..
	/// </summary>
	/// <param name="_value"></param>
	public SkillTableData( List<object> _value )
	{
		int i = 0;

		m_nSkillIdx = System.Convert.ToInt32( _value[ i++ ] );
		m_mainType = (SkillMainType)System.Convert.ToInt32( _value[ i++ ] );
		m_nMainRefValue = System.Convert.ToInt32( _value[ i++ ] );
		m_target = (SkillTarget)System.Convert.ToInt32( _value[ i++ ] );
		m_targetCondi = (SkillTargetCondi)System.Convert.ToInt32( _value[ i++ ] );
		m_damageType = (SkillDamageType)System.Convert.ToInt32( _value[ i++ ] );
		m_commandType = (SkillCommandType)System.Convert.ToInt32( _value[ i++ ] );
		// The cooldown column is in tenths of a second: 35 becomes 3.5 s.
		m_nSkillCoolTime = (System.Convert.ToInt32( _value[ i++ ] ) * 0.1f);
		++i; // 스킬 파일 이름은 걍 무시..(사용하지 앙슴)
		m_nShapeArea = System.Convert.ToInt32( _value[ i++ ] );
		m_nDamage = System.Convert.ToInt32( _value[ i++ ] );
		
		for( int n=0; n<m_fValues.Length; ++n )
		{
			m_fValues[ n ] = (float)System.Convert.ToInt32( _value[ i++ ] );
		}		

		get_SkillTimeValue();

		m_LvUpType = (SkillLvUpType)System.Convert.ToInt32( _value[ i++ ] );
		// The level-up step column is in tenths: 5 adds 0.5 per level.
		m_fLvUpAddValue = (System.Convert.ToInt32( _value[ i++ ] )*0.1f);
		m_sSkillName = System.Convert.ToString( _value[ i++ ] );
		m_sSkillInfo = System.Convert.ToString( _value[ i++ ] );


		// The assignment inside the condition sets isSpSkill for indices 50000 and up. Those rows
		// have no upgrade-text column and only an optional AddMonFP, and isSkillView stays false
		// for them.
		if(isSpSkill = m_nSkillIdx >= 50000 )
		{
			if( _value.Count > i)
			{
				m_AddMonFP = System.Convert.ToInt32( _value[i++] );
			}
		}
		else
		{
			// Rows below 50000 must carry the upgrade-text column, then the skill's top level.
			m_sSkillUpInfo = System.Convert.ToString( _value[ i++ ] );
			maxSkillLv = System.Convert.ToInt32( _value[ i++ ] );
			isSkillView =  (int)m_mainType < 20 && m_mainType != SkillMainType.Passive;
		}
	}

	#region Property
	public int idx
	{
		get { return m_nSkillIdx; }
	}

	public string skillName
	{
		get { return m_sSkillName; }
	}
	public string skillInfo
	{
		get { return m_sSkillInfo; }
	}
	public string skillUpInfo
	{
		get { return m_sSkillUpInfo; }
	}
	public SkillMainType mainType
	{
		get { return m_mainType; }
	}

	public int mainRefValue
	{
		get { return m_nMainRefValue; }
	}

	public SkillTarget target
	{
		get { return m_target; }
	}

	public SkillTargetCondi targetCondi
	{
		get { return m_targetCondi; }
	}

	public SkillDamageType damageType
	{
		get { return m_damageType; }
	}

	public SkillCommandType cmdType
	{
		get { return m_commandType; }
	}

	public ObscuredFloat[] aValues
	{
		get { return m_fValues; }
	}

	public int skillDamage
	{
		get { return m_nDamage; }
	}

	public float lvUpAddValue
	{
		get { return m_fLvUpAddValue; }
	}

	public SkillLvUpType lvUpType
	{
		get { return m_LvUpType; }
	}

	public float skillArea
	{
		get { return m_nShapeArea; }
	}

	public int AddMonFP
	{
		get { return m_AddMonFP; }
	}
	#endregion

	/// <summary>
	/// 데미지 갯수 처리
	/// </summary>
	/// <param name="_nSkillLv">Skill lv.</param>
	/// <returns>The skill value.</returns>
	private int get_SkillPower( int _nSkillLv )
	{
		// At level 0 this returns the base damage. Otherwise it adds ceil(step*level): damage 100,
		// step 0.5, level 3 gives 100+ceil(1.5) = 102.
		if( _nSkillLv == 0 )
		{
			return skillDamage;
		}
		int nSkillAddDmg = skillDamage + Mathf.CeilToInt( lvUpAddValue * _nSkillLv );
		return nSkillAddDmg;
	}

	/// <summary>
	/// Gets the skill value
	/// </summary>
	/// <returns>The skill value.</returns>
	public int get_SkillPowerPer( int _nSkillLv )
	{
		// Grows only when the level-up type is 0. Any other upgrade type returns the base damage
		// at every level.
		if( lvUpType != 0 || _nSkillLv == 0 )
		{
			return skillDamage;
		}
		int nSkillAddDmg = skillDamage + Mathf.CeilToInt( lvUpAddValue * _nSkillLv );
		return nSkillAddDmg;
	}

	/// <summary>
	/// 스킬 데미지 변환
	/// </summary>
	/// <param name="_nBaseAD"></param>
	/// <param name="_nSkillLv"></param>
	/// <returns></returns>
	public int get_ADSkillDamage( int _nBaseAD, int _nSkillLv )
	{
		// Flags are tested in this order and the first match wins, so a type carrying both ADPer
		// and ADFixed is treated as a percentage. As a percentage, AD 333 with power 110 gives
		// ceil(366.3) = 367. With no AD flag the result is 0.
		if( ( damageType & SkillDamageType.ADPer ) != 0 )
		{
			return Mathf.CeilToInt( _nBaseAD * get_SkillPower( _nSkillLv ) * 0.01f );
		}
		else if( ( damageType & SkillDamageType.ADFixed ) != 0 )
		{
			return get_SkillPower( _nSkillLv );
		}
		else if( ( damageType & SkillDamageType.ADTargetHpPer ) != 0 )
		{
			return get_SkillPowerPer( _nSkillLv );
		}
		else if( ( damageType & SkillDamageType.TargetMaxHpPer ) != 0 )
		{
			return get_SkillPowerPer( _nSkillLv );
		}
		return 0;
	}

	/// <summary>
	/// Gets the AP skill damage.
	/// </summary>
	/// <returns>The AP skill damage.</returns>
	/// <param name="_nBaseAP">Base AP.</param>
	public int get_APSkillDamage( int _nBaseAP, int _nSkillLv )
	{
		if( ( damageType & SkillDamageType.APPer ) != 0 )
		{
			return Mathf.CeilToInt( _nBaseAP * get_SkillPower( _nSkillLv ) * 0.01f );
		}
		else if( ( damageType & SkillDamageType.APFixed ) != 0 )
		{
			return get_SkillPower( _nSkillLv );
		}
		else if( ( damageType & SkillDamageType.APTargetHpPer ) != 0 )
		{
			return get_SkillPowerPer( _nSkillLv );
		}
		return 0;
	}

	public float get_SkillValue( int _index, int _nSkillLv )
	{
		float fAddValue = aValues[ _index ];
		// The level-up type value minus 1 picks the slot that grows: type 1 grows slot 0, type 3
		// grows slot 2. The CoolTime type never grows a value. _index must be 0 to 2.
		if( lvUpType != SkillLvUpType.CoolTime && lvUpType != 0 && _nSkillLv > 0
		    && _index == (int)lvUpType-1 ) // 스킬 강화 체크
		{
			fAddValue += ( lvUpAddValue * _nSkillLv );
		}	
		
		return fAddValue;
	}

	public float get_coolTime( int _nSkillLv )
	{
		if( lvUpType == SkillLvUpType.CoolTime && _nSkillLv > 0 )
		{
			// Each level takes step*level off the base cooldown: 10 s with step 0.5 at level 4
			// gives 8 s.
			return m_nSkillCoolTime - ( lvUpAddValue * _nSkillLv );
		}
		return m_nSkillCoolTime;
	}

	public float coolTime
	{
		get { return m_nSkillCoolTime; }
	}

	/// <summary>
	/// 스킬 타입에 시간보정 구간!!
	/// 시간은 0.1을 곱해서 들어간다
	/// </summary>
	private void get_SkillTimeValue()
	{
		// Time-based commands keep slot 0 in tenths of a second, so 50 becomes 5 s.
		switch( cmdType )
		{
			case SkillCommandType.resistDeBuff:// 디버프 저항
			case SkillCommandType.DisturbanceSkill : // 스턴
			case SkillCommandType.FreezingSkill:
			case SkillCommandType.StunBuff: // 스턴
			case SkillCommandType.SilenceBuff: // 스킬 침묵
			case SkillCommandType.PoisonBuff: // 독
			case SkillCommandType.BurnBuff: // 번
			case SkillCommandType.SleepBuff: // 잠
			case SkillCommandType.FaintBuff: // 기절
			case SkillCommandType.AttackSpeed: // 공속
			case SkillCommandType.AttackSpeedFixed: // 공속
			case SkillCommandType.SilenceSp: // 스킬 침묵
			case SkillCommandType.stunResist: // 스턴 저항
			case SkillCommandType.FaintResist: // 기절 저항
			case SkillCommandType.HWTackBuff:	// 영웅 특정 우따구
			case SkillCommandType.curseBuff:	// 저주
			case SkillCommandType.worldrankUp:	// 결투장 랭크 업
			case SkillCommandType.HpRecoveryUpBuff: // 체력 회복력 버프
			case SkillCommandType.castTime: // 캐스트 타임 감소
			case SkillCommandType.SpSkUpDebuff: // 진화 강화 감소
			case SkillCommandType.FreezeResist:	// 동상 저항력
			case SkillCommandType.InkBuff:		// 실명
			case SkillCommandType.BleedBuff:	// 출혈
			case SkillCommandType.SpriSkDmgBuff:		// 정령 우따구
			case SkillCommandType.SpriSkHitHpBuff:		// 정령 타격시 체력 회복
			case SkillCommandType.SpriSkPoisonBuff:		// 정령 독우따구
			case SkillCommandType.SpriSkBleedBuff:		// 정령 출혈우따구
			case SkillCommandType.SpriSkBurnBuff:		// 정령 화상우따구
			case SkillCommandType.SpriSkDotBuff:
			case SkillCommandType.ReduceAggro:
			case SkillCommandType.AddAggro:
			case SkillCommandType.PetFlyBuff:		// 펄펄뛰는 펫
			case SkillCommandType.SilencePetSkill: // 펫스킬 침묵
			{
				m_fValues[ 0 ] *= 0.1f; // 시간 값
			}
				break;

			case SkillCommandType.HpOverlap: // 체력 덧방 휘발성 실드
			case SkillCommandType.HWMonHP: // 월드보스 체력
			case SkillCommandType.RegenOverlap: // 재생중첩값
			case SkillCommandType.FleeOverlap: // 회피중첩값
			case SkillCommandType.HitResistOverlap: // 강타중첩값
			case SkillCommandType.CriticalResistOverlap: // 치명타중첩값
			case SkillCommandType.HitHpOverlap: // 타격 회복 중첩값
			case SkillCommandType.APibackBuff: // AP 반사 중첩값
			case SkillCommandType.SkillAPibackBuff: // 스킬 타입에 따른 반사 중첩값
			case SkillCommandType.KILaspRecoveryBuff: // 마나회복량 증가
			case SkillCommandType.DgenOverlap:
			case SkillCommandType.WgenOverlap:
			case SkillCommandType.SpiritAcceOverlap:
				// For stacking commands, slot 2 becomes the maximum duration (slot 1 in tenths).
				// Slot 0 becomes that duration divided by slot 0, truncated: slot 0 = 2 and slot 1
				// = 100 give slot 2 = 10 and slot 0 = 5. Slot 0 must be non-zero in the table for
				// these commands.
				m_fValues[ 2 ] = m_fValues[ 1 ] * 0.1f; //최대값 지속시간
				m_fValues[ 0 ] = (int)( m_fValues[ 2 ] / m_fValues[ 0 ] );
			break;
		}
	}

	/// <summary>
	/// 스킬 설명 정보.
	/// </summary>
	/// <returns>The alayer information text.</returns>
	public string get_InfoText( int _nSkillLv, int nSlotIndex , int _unitLevel )
	{
		// The builder is shared per instance and cleared on each call, so calls must not overlap.
		// The returned string is a separate copy.
		makeInfoText.Remove( 0, makeInfoText.Length );
		makeInfoText.Append( m_sSkillInfo );
		for( int i=0; i<TextData.UnitSkillInfoKey.Length; ++i )
		{
			// Each key's position in TextData.UnitSkillInfoKey selects its replacement in
			// infoValueToString. nSlotIndex must be a valid index into SKILL_OPEN_LV.
			if( m_sSkillInfo.Contains( TextData.UnitSkillInfoKey[ i ] ) )
			{
				makeInfoText = makeInfoText.Replace( TextData.UnitSkillInfoKey[ i ], infoValueToString( i, _nSkillLv, DefineClass.SKILL_OPEN_LV[ nSlotIndex ] , _unitLevel) );
			}
		}
		return makeInfoText.ToString();
	}

	/// <summary>
	/// 스킬 강화 정보
	/// </summary>
	/// <returns>The up text.</returns>
	/// <param name="_lvUpCnt">Lv up cnt.</param>
	public string get_SkillUpText( int _lvUpCnt )
	{
		string upText = m_sSkillUpInfo;
		for( int i=0; i<TextData.UnitSkillInfoKey.Length; ++i )
		{
			if( upText.Contains( TextData.UnitSkillInfoKey[ i ] ) )
			{
				// Every key present gets the same value, step times count.
				upText = upText.Replace( TextData.UnitSkillInfoKey[ i ], (lvUpAddValue*_lvUpCnt).ToString() );
			}
		}
		return upText;
	}
	
	private string infoValueToString( int _idx, int _SkillLv, int _nSkillAddLv, int _unitLevel  )
	{
		// Case numbers follow the key order in TextData.UnitSkillInfoKey, so reordering the keys
		// changes what each placeholder shows. Positions above 6 return null, which removes the
		// key from the text.
		switch( _idx )
		{
			case 0: // 스킬 위력
				return get_SkillPower( _SkillLv ).ToString();
			case 1: // 스킬 값 1
				return get_SkillValue( 0, _SkillLv ).ToString();
			case 2: // 스킬 값 2
				return get_SkillValue( 1, _SkillLv ).ToString();
			case 3: // 스킬 값 3
				return get_SkillValue( 2, _SkillLv ).ToString();
			case 4: // 스킬 강화 횟수
				int nAddValue = 0;
				// The shown level is skill level plus the slot's opening level. Once that reaches
				// the cap and the unit level is above the cap, the excess unit levels are added:
				// with a cap of 30, 25+5 at unit level 34 shows 34.
				if( _SkillLv + _nSkillAddLv >= DefineClass.MAX_SKILL_Lv && _unitLevel > DefineClass.MAX_SKILL_Lv )
				{
					nAddValue = _unitLevel - DefineClass.MAX_SKILL_Lv;
				}
				return (_SkillLv+_nSkillAddLv+nAddValue).ToString();
			case 5: // 스킬 값 1 double
				return TextData.UI_Green( get_SkillValue( 0, _SkillLv ).ToString() );
			case 6: // 스킬 값 1 - cool turm
				return get_coolTime( _SkillLv ).ToString();
			default:
				return null;
		}
	}

	#region 스킬 타입
	public SkillViewData getSkillViewData()
	{
		// Looked up once and cached. A null result is not cached, so it is looked up again on the
		// next call.
		if( m_pSkillViewData == null )
		{
			m_pSkillViewData = TableDataManager.instance.getUnitSkillViewData( this.idx );
		}
		return m_pSkillViewData; 
	}
	#endregion
}

// 스킬 아이콘 보기 정보 ...
public class SkillViewData
{
	public int idx;
	public int type;
	public int heroCnt;
	public int enemyCnt;

	public SkillViewData( Dictionary<string, object> _pData )
	{
		idx = JsonDecode.toInt( JsonKey.IDX, _pData );
		type = JsonDecode.toInt( JsonKey.Type, _pData );
		heroCnt = JsonDecode.toInt( TextData.HERO, _pData );
		enemyCnt = JsonDecode.toInt( TextData.MONSTER, _pData );
		// The enemy count is forced into 1..3, so 0 shows 1 and 5 shows 3. The hero count is not
		// clamped.
		enemyCnt = Mathf.Clamp( enemyCnt, 1, 3 );
	}
}
// SPA 애니 데이터
public class SpaData: MonoBehaviour{
	public SPAType spaType;
	public int spaStartFrame; //시작 프레임
	public int spaEndFrame; // 끝 프레임
	public int spaLoopFrame; // 루프 시작 프레임
	public float spaMoveLen; // 이동 거리
	public int spaReturnFrame; // 돌아오는 프레임
};
