/*
 * Animates a unit's experience bar on a result screen. set_Data shows the unit and its current
 * gauge. testExpIncrease counts the levels the new experience crosses and starts Update. Update
 * lerps the bar, and each time it reaches 1 it wraps to zero and plays a level-up pop.
 */
using UnityEngine;
using System.Collections;

public class StageClear_IconObj : MonoBehaviour
{
	public Unit_IconObj		m_UnitIcon;
	
	public tk2dTextMesh		m_getExp;
	
	public tk2dUIProgressBar	m_ExpBar;
	public tk2dSprite			m_LvUp;
	public GameObject		m_expInfoObj;

	private UnitData		m_UnitData;

	private int m_ShowLv;
	
	float RunTime;
	float RunSpeed;
	
	float TargetExp;
	float PreExp;
	float CurrentExp;
	
	bool UpdateFlag;
	bool LvUpEffOn;
	
	bool LvUpEffFlag;
	
	const float MAX_EXP = 161.0f;
	
	void Start()
	{
		m_LvUp.gameObject.SetActive(false);
	}
	
	void Update()
	{
		if( UpdateFlag == true )
		{
			RunTime += Time.deltaTime * RunSpeed;
			CurrentExp = Mathf.Lerp( PreExp, TargetExp, RunTime);

			m_ExpBar.Value = CurrentExp;
			
			
			// On reaching 1 the bar restarts from 0 with one level less to go. Values below 0.01
			// hide the fill sprite.
			if( CurrentExp >= 1f )
			{
				m_ExpBar.Value = 0f;
				PreExp = 0f;
				TargetExp -= 1f;
				LvUpEffect();
			}
			else if( CurrentExp < 0.01f )
			{
				m_ExpBar.slicedSpriteBar.gameObject.SetActive(false);
			}
			else
			{
				m_ExpBar.slicedSpriteBar.gameObject.SetActive(true);
			}
		}

		
		// At RunSpeed 1 the animation ends after about one second.
		if(RunTime >= 1f)
		{
			UpdateFlag = false;
		}
		
	}
	
	public void Release()
	{
		m_UnitIcon.Release();
	}

	public void set_Data(int _tableID, bool _bShowExpInfo)
	{
		m_UnitData = UserMain.instance.get_UnitData(_tableID);

		m_UnitIcon.set_UnitData(m_UnitData);
		
		m_expInfoObj.SetActive(_bShowExpInfo);
		
		m_ExpBar.Value = m_UnitData.get_ExpGaugeValue();
		
		RunSpeed = 1f;
		UpdateFlag = false;
	}
	
	void LvUpEffect()
	{
		m_UnitIcon.set_Level(++m_ShowLv);

		m_LvUp.gameObject.SetActive(true);

		AnimateScale.Do(m_LvUp.gameObject, 
						EZAnimation.ANIM_MODE.FromTo, 
						Vector3.zero, Vector3.one, 
						EZAnimation.spring, 
						0.5f, 
						0.0f, 
						null, 
						null);
		
		// Waits 0.6 s, just past the 0.5 s spring, before adding MoveScale.
		StartCoroutine(LvUpEffectEndDel(0.6f));
	}
	
	IEnumerator LvUpEffectEndDel (float _Time)
	{
		yield return new WaitForSeconds(_Time);
		m_LvUp.gameObject.AddComponent<MoveScale>().set_Scale(1f, 1.1f, 0.5f);
	}

	/// <summary>
	/// Starting at the unit's level, each level whose unitExp is at most _targetExp adds 1 to
	/// TargetExp. The fraction from the first unreached level is then added. The label shows
	/// _targetExp minus the stored exp.
	/// </summary>
	public void testExpIncrease(int _targetExp)
	{
		int iTempUnitExp = _targetExp;
		int iTempUnitLv = m_ShowLv = m_UnitData.level;

		PreExp = m_UnitData.get_ExpGaugeValue();
		TargetExp = 0;
		RunTime = 0;
		
		
		while( iTempUnitExp >= TableDataManager.instance.get_ExpTableData(iTempUnitLv).unitExp )
		{
			iTempUnitLv++;
			TargetExp += 1f;
		}
		
		TargetExp += TableDataManager.instance.get_ExpTableData(iTempUnitLv).get_UnitExpPer(iTempUnitExp);
		UpdateFlag = true;

		m_getExp.text = string.Format(TextData.StatInfoText[4], _targetExp-m_UnitData.exp) + "E";
	}
}
