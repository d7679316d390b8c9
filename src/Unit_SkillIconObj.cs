/*
 * Shows one skill from a unit's table entry as an icon. SetSkill looks up the skill by slot,
 * starts an asynchronous texture load and stores a delegate. Start's button handlers call that
 * delegate with true and this object on press, and with false and null on release. The info button
 * opens the skill info window for the same slot. Release hands back the texture and drops the
 * delegate and the unit data.
 */
using UnityEngine;

public delegate void SkillIconObj_ClickDel( bool isdown, Unit_SkillIconObj _Obj );

public class Unit_SkillIconObj : MonoBehaviour
{
	public tk2dSpriteFromTexture	m_SkillIcon		= null;

	private SkillTableData			m_Data			= null;

	private string					m_sIconAssetName= null;

	private SkillIconObj_ClickDel	m_IconDel		= null;

	public				tk2dUIItem	m_Btn_SkillTitle		= null;
	public				tk2dUIItem	m_Btn_SkillInfo		= null;
	
	public int m_nSkillSlotIndex = 0;
	
	public SkillTableData SkillData { get { return m_Data; } }
	

	public	UnitTableData	m_UnitTableData		= null;
	//----------------------------------------------------------------

	void Start()
	{
		m_Btn_SkillTitle.OnDown		+= SkillIconDown;
		m_Btn_SkillTitle.OnRelease	+= SkillIconRelease;

		m_Btn_SkillInfo.OnDown		+= SkillInfo;
	}
	
	void Update ()
	{
	
	}

	public void SetSkill(UnitTableData _UnitTable, int _skillIdx, SkillIconObj_ClickDel _del)
	{
		m_nSkillSlotIndex = _skillIdx;

		m_UnitTableData = _UnitTable;

		// reset...
		m_Data = TableDataManager.instance.get_SkillTableData(_UnitTable.aSkill[_skillIdx]);
		// The icon stays hidden until skillTextureCompDel runs with the loaded texture.
		m_SkillIcon.gameObject.SetActive(false);		
		

		// front
		m_sIconAssetName = AssetManager.instance.LoadSkillTex(m_Data.idx, skillTextureCompDel);
		m_IconDel = _del;

		// The info button is shown only for skills flagged isSkillView.
		m_Btn_SkillInfo.gameObject.SetActive(m_Data.isSkillView);
	}

	private void SkillInfo()
	{
		GameData.SelectedSkillIDX	= m_UnitTableData.aSkill[m_nSkillSlotIndex];
		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addUIMenu(UI_InfoType.Skill_InfoWindow, null);
	}


	private void skillTextureCompDel( string _name )
	{
		if(m_SkillIcon != null)
		{
			m_SkillIcon.gameObject.SetActive(true);
			
			m_SkillIcon.Clear();
			m_SkillIcon.Create( tk2dSpriteCollectionSize.ForTk2dCamera(),
			                   AssetManager.instance.getAssetTexture( _name), tk2dBaseSprite.Anchor.MiddleCenter, transform );

			// Uses the scale shared with Unit_SkillObj, so both icon kinds come out the same size.
			m_SkillIcon.transform.localScale = Unit_SkillObj.skillIconScale;
		}
	}

	public void Release()
	{
		if(!string.IsNullOrEmpty(m_sIconAssetName))
		{
			AssetManager.instance.ReleaseAsset(m_sIconAssetName);
		}		

		m_sIconAssetName = string.Empty;

		m_IconDel = null;

		m_UnitTableData = null;
	}


	private void SkillIconDown()
	{
		if(m_IconDel != null)
			m_IconDel(true, this);
	}
	private void SkillIconRelease()
	{
		if(m_IconDel != null)
			m_IconDel(false, null);
	}
}
