/*
 * Fills one row of a damage list from a unit's controller. set_ListItem must run first: it stores
 * the controller that setDamageData and setHealLog read, and builds the icon that Release frees.
 * setHealLog builds on the text setDamageData wrote.
 */
using UnityEngine;

public class DamageList_Obj : MonoBehaviour {

	private ComponentController		m_pUnitData;
	
	public TextMesh					m_UnitName;
	public TextMesh					m_DmgInfo;
	public Transform				m_UnitIconTr;
	public tk2dUIProgressBar		m_perGauge;
	
	/// <summary>
	/// Made by set_ListItem; stays null until then, which Release checks.
	/// </summary>
	private Unit_IconObj 			m_UnitIcon = null;
	
	//----------------------------------------------------------------------------
	//Release
	//----------------------------------------------------------------------------
	public void Release()
	{
		if(m_UnitIcon!=null) {
			m_UnitIcon.Release();
		}	
	}
	
	public void set_ListItem(ComponentController _pCon)
	{	
		if(_pCon != null)
		{
			m_pUnitData = _pCon;
			
			bool isHero = m_pUnitData.get_TeamType() == TeamType.Hero;
			// Hero-team units get the lobby sprite with index 10; every other team gets the fixed
			// hero gauge sprite.
			m_perGauge.slicedSpriteBar.SetSprite( isHero ? string.Format(TextData.Lobby_Sprite, 10) : "Hero_gauge_00" );
			
			// The name shown is the name of the skin in use, picked by useSkinNo from the table's
			// skin list.
			m_UnitName.text = m_pUnitData.get_UnitData().unitTableData.getSkinList()[m_pUnitData.get_UnitData().useSkinNo].m_skinName;
			
			m_UnitIcon = UIManager.instance.MakeUnitIconObj(m_UnitIconTr, Vector3.zero); 
			// The collider is switched off so the icon takes no taps inside the row.
			m_UnitIcon.collider.enabled = false;
			m_UnitIcon.set_UnitData(m_pUnitData.get_UnitData());
		}
	}
	
	public void setDamageData(int _nTotal)
	{
		int nDmg		= (int)m_pUnitData.damageMeter;
		
		m_DmgInfo.text = TextData.FormatText( TextData.GuildUIText[44], nDmg );
		
		// 프로그래스바
		float fPer = ( _nTotal == 0 ? 0.0f : (float)nDmg / (float)_nTotal );
		// The share is this unit's damage over the total passed in, e.g. 250 of 1000 gives 0.25; a
		// zero total gives an empty gauge.
		m_perGauge.Value = fPer;
	}
	
	public void setHealLog( )
	{
		// The current m_DmgInfo text goes into the format string, so each call appends the orange
		// heal part again.
		int nTotalHeal = m_pUnitData.TotalHeal;
		
		// 힐 량 출력
		m_DmgInfo.text = TextData.FormatText( TextData.StatInfoText[0]
			, m_DmgInfo.text
			, TextData.UI_Orange(TextData.FormatText(TextData.GuildUIText[120],nTotalHeal) )
		);
	}
}
