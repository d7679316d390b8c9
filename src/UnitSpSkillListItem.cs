/*
 * Drives one special-skill slot row for a hero. initData binds the unit, the slot index and the
 * open level, then set_UnitSpSkillListItem draws either the lock mask or the skill's name,
 * description and icon. The command button checks GoBell against the slot price, asks for
 * confirmation and sends a draw request. The reply updates currency and the unit's server skill
 * list, and a pending drawn skill opens the commit popup. That popup keeps the skill, draws again
 * or discards it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



public class UnitSpSkillListItem : MonoBehaviour {

	private UnitData		m_pUnitData;					// 영웅데이타
	private int				m_nOpenLv;						// 오픈 레밸
	/// <summary>
	/// Slot index used for spSkillIdx, SvSpSkillIdx, SPSKILL_OPEN_LV and the price and sale tables.
	/// </summary>
	private int				m_nSkIdx;
	private SkillTableData	m_pSkillTableData;				// 스킬테이블

	public	GameObject 		m_openObj;		// 스킬 오픈 상태

	public	tk2dUIItem		m_CommandBtn;
	public	tk2dSprite		m_CommandSprite;
	public	TextMesh		m_privceText;

	public	GameObject		m_SaleIcon;

	public	GameObject		m_lockMaskObj;		// 락마스크 상태
	public 	GameObject 		m_closeSkillIcon;
	public 	TextMesh		m_closeText;


	public	tk2dSpriteFromTexture	m_SkillIcon;
	/// <summary>
	/// Name returned by LoadSkillTex, kept so Release can return the texture; empty when nothing is
	/// loaded.
	/// </summary>
	private string			m_sIconAssetName;

	public TextMesh		m_skillName;
	public TextLabel		m_skillInfo;
	public TextReSize		TxtSkillLevel;

	private bool			m_bInit;


	//=======================================================================
	public void initData( UnitData _unitData, int _nSkIdx, int _nOpenLv )
	{
		// The click handler and price text are set only on the first call, so the price stays that
		// of the first slot index this row received.
		if( !m_bInit ) {
			m_bInit = true;
			
			m_CommandBtn.OnClick	+= TouchCommand;

			m_privceText.text			= DefineClass.get_SPC_SK_PRICE( _nSkIdx ).ToString();
		}


		bool bChangeUnit = false;
		// A different unit first releases the old icon texture and skill data, and marks that a
		// pending draw for the new unit should be reopened.
		if( m_pUnitData != _unitData ) {
			Release();
			bChangeUnit = true;
		}

		m_pUnitData				= _unitData;
		m_nOpenLv				= _nOpenLv;
		m_nSkIdx				= _nSkIdx;

		TxtSkillLevel.text = string.Format( TextData.TranscendenceUIText[10], DefineClass.SPSKILL_OPEN_LV[m_nSkIdx] );

		set_UnitSpSkillListItem();

		// A nonzero SvSpSkillIdx entry is a drawn skill still awaiting a decision, so the commit
		// popup is shown again when the row is bound to that unit.
		if( bChangeUnit && _unitData.SvSpSkillIdx[m_nSkIdx] != 0 ) {
			OpenSkPopup();
		}

		// The sale badge appears only when the slot has a sale entry equal to 50.
		m_SaleIcon.SetActive( ( DefineClass.SPC_SK_RAND_SALE_PER.ContainsKey( _nSkIdx ) && DefineClass.SPC_SK_RAND_SALE_PER[ _nSkIdx ] == 50 ) );
	}


	// 기본 정보를 보여준다.
	private void set_UnitSpSkillListItem()
	{
		// A table ID of 0 leaves m_pSkillTableData as it was, so it is null only after Release has
		// cleared it.
		int nTableID = m_pUnitData.spSkillIdx[m_nSkIdx];

		if (nTableID != 0)
		{
			m_pSkillTableData = TableDataManager.instance.get_SkillTableData(nTableID);
		}

		// 오픈 유무 상태
		bool IsOpen = ( m_nOpenLv > m_pUnitData.level );
		m_lockMaskObj.SetActive ( IsOpen );
		m_openObj.SetActive ( !IsOpen );

		m_closeSkillIcon.SetActive( m_pSkillTableData == null );

		if ( !IsOpen )
		{
			m_CommandSprite.SetSprite(TextData.FormatText(TextData.ButtonText,  (m_pSkillTableData != null) ? 235 : 236 ));

			((Component)m_SkillIcon).gameObject.SetActive( false );
			if ( m_pSkillTableData != null )
			{
				m_skillInfo.textMesh.fontSize	= 20;
				// The icon stays hidden until the load callback skillTextureCompDel rebuilds the
				// sprite from the texture.
				m_sIconAssetName = AssetManager.instance.LoadSkillTex(m_pSkillTableData.idx, new assetLoadCompleteDel(skillTextureCompDel));
				m_skillName.text = m_pSkillTableData.skillName;
				m_skillInfo.text = null;
				m_skillInfo.text = m_pSkillTableData.skillInfo;
				// A description of more than four lines is drawn at size 16 instead of 20, and the
				// text is set again after the size change.
				if( m_skillInfo.text.Split( TextSize.charNewLine ).Length > 4 )
				{
					m_skillInfo.textMesh.fontSize	= 16;
					m_skillInfo.text = m_pSkillTableData.skillInfo;
				}
			}
			else
			{
				m_skillName.text = TextData.UnitUIText[47];
				m_skillInfo.text = string.Empty;

			}
		}
		else
		{
			m_closeText.text = TextData.GlovalText[47];
		}
	}

	private void skillTextureCompDel(string _name)
	{
		if (m_SkillIcon != null)
		{
			((Component)m_SkillIcon).gameObject.SetActive( true );
			m_SkillIcon.Clear();
			m_SkillIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera()
				, AssetManager.instance.getAssetTexture(_name)
				, tk2dBaseSprite.Anchor.MiddleCenter, transform);
			((Component)m_SkillIcon).transform.localScale = Vector3.one * 1.15f;
		}
	}

	public void Release()
	{
		m_pSkillTableData = null;

		// Only a name stored by an earlier load is released, and clearing it afterwards keeps a
		// second call from releasing it again.
		if (!string.IsNullOrEmpty(m_sIconAssetName)) {
			AssetManager.instance.ReleaseAsset(m_sIconAssetName);
		}

		m_sIconAssetName = string.Empty;
	}

	private void TouchCommand()
	{
		if( !UserMain.instance.checkPlayerPoint( MoneyType.GoBell, DefineClass.get_SPC_SK_PRICE( m_nSkIdx ) ) ) {
			return;
		}

		PopUpManager.instance.addPopDialog( PopUpUI.NormalPop, 
								new PopupData( PopupType.Choise, null, string.Format( TextData.PopUpText[107],  DefineClass.get_SPC_SK_PRICE(m_nSkIdx) ), Result_SkillBuyAsk ) );
	}

	private void Result_SkillBuyAsk( PopResult _result, object _param )
	{
		if( _result == PopResult.Yes ) {

			// RetryFlag is raised before the first draw and before a redraw, but not when a drawn
			// skill is discarded.
			UnitSpSkillComitPopup.RetryFlag = true;
			NetManager.instance.Send_RdSpcIdx( m_pUnitData.unitTableID, m_nSkIdx, 1, Recv_RdSpcIdx );
		}
	}

	private void Recv_RdSpcIdx( Dictionary<string, object> data )
	{
		int nGobell = 0;
		JsonDecode.Decode( ref nGobell, JsonKey.GoBell, data );
		UserMain.instance.updateSeverPoint( MoneyType.GoBell, nGobell );

		// 새로 스킬을 뽑았을때
		m_pUnitData.SetSvSpcLst( data );

		// The popup opens only when the reply left a pending drawn skill in this slot.
		if( m_pUnitData.SvSpSkillIdx[m_nSkIdx] != 0 ) {

			OpenSkPopup();
		}
	}

	private void OpenSkPopup()
	{
		PopupData oPopupData;

		oPopupData = new PopupData ( string.Empty, Result_SkillComit );
		oPopupData.set_Object ( m_pUnitData );
		oPopupData.set_Object2 ( m_nSkIdx );

		PopUpManager.instance.addPopDialog( PopUpUI.UnitSpSkillComitPopup, oPopupData );
	}

	private void Result_SkillComit( PopResult _result, object _param )
	{
		switch( _result ) {

		// Keeping the skill reloads the unit data and redraws the row from it.
		case PopResult.Yes :		// 스킬 획득
			m_pUnitData.reset_UnitData();
			set_UnitSpSkillListItem();
			break;

		// Redraw and discard send the popup's parameter where the first draw sent 1.
		case PopResult.OK :		// 다시뽑기
			UnitSpSkillComitPopup.RetryFlag = true;
			NetManager.instance.Send_RdSpcIdx( m_pUnitData.unitTableID,  m_nSkIdx, (int)_param, Recv_RdSpcIdx );
			break;

		case PopResult.No :		// 스킬 버림
			NetManager.instance.Send_RdSpcIdx( m_pUnitData.unitTableID,  m_nSkIdx, (int)_param, Recv_RdSpcIdx );
			break;
		}
	}


	// 스킬 부여
	private void ApplySkillReceive( Dictionary<string, object> _data )
	{
		PopUpManager.instance.addTimePopDialog( TextData.PopUpText[102] );
		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
	}
}
