/*
 * Drives one skill row of the selected unit's skill panel, reading GameData.SelectedUnit
 * throughout. set_SkillData binds a slot and its delegates, check_SkillOpen switches between the
 * locked and open look, and set_Data recomputes the name, level, next-level price and largest
 * allowed multi-level upgrade. The +1 and max buttons share the touch handlers, which need the
 * same button for press and release and no vertical drag of 20 or more. SkillLvUp checks points
 * and gold, confirms multi-level upgrades and sends the request, and receive_SkillLvUpResult
 * applies the server's values and redraws the row.
 */
using UnityEngine;

using System.Collections.Generic;

public delegate void SkillIcon_ClickDel( bool isdown, Unit_SkillObj _Obj );
public delegate void SkillUpBtn_ClickDel( int _index, string _upText );


public class Unit_SkillObj : MonoBehaviour
{	
	/// <summary>
	/// Unit table ID this row was built for; refresh compares it with the selected unit to decide
	/// whether to reload.
	/// </summary>
	private	int							m_nUnitIndex			= 	0;
	
	public	SkillTableData				m_Data					= null;
	public	int							m_nSkillLv				=	0;
	private int							m_nSkillUpPrice			=	0;
	
	public	int							m_nSkillSlotIndex		=	0;
	
	public	tk2dSpriteFromTexture		m_SkillIcon				=	null;
	public	TextLabel					m_SkillName				=	null;
	public	TextMesh					m_SkillLevel			=	null;
	public	TextMesh					m_SkillPrice			=	null;
	public	GameObject					m_SkillUpPriceObj		=	null;
	
	public	tk2dUIItem					m_Btn_SkillUp			=	null;
	public	tk2dSlicedSprite			m_Sp_SkillUp			=	null;

	public	bool						m_bSkillLock			=	false;
	
	public	tk2dUIItem					m_Btn_SkillMaxUp		=	null;
	public	tk2dSlicedSprite			m_Sp_SkillMaxUp			=	null;

	private	int							m_nMaxSkillUpCount		=	0;
	private	int							m_nMaxSkillUpPrice		=	0;

	/// <summary>
	/// Number of levels chosen in SkillLvUp, kept for the popup callback and the server reply.
	/// </summary>
	private	int							m_nUseSkPo				=	0;
	
	public	tk2dUIItem					m_Btn_SkillInfo			=	null;
	public	tk2dUIItem					m_Btn_SkillTitle		=	null;	
	
	private	SkillIcon_ClickDel			m_IconDel				=	null;
	private	SkillUpBtn_ClickDel			m_SkillUpDel			=	null;
	
	private	string						m_sIconAssetName		=	null;
	
	public	GameObject					m_Mask					=	null;
	public	TextLabel					m_DisableText			=	null;

	private	GameObject					m_GlowEffect			=	null;
	

	private bool			bTouch = false;
	private Vector3			touchStartPos = Vector3.zero;
	/// <summary>
	/// Shared with Unit_SkillIconObj so both icon kinds are scaled alike.
	/// </summary>
	static public Vector3	skillIconScale = new Vector3( 1.3f, 1.3f, 1f );
	//-------------------------------------------------------------------------

	private	int			downButtonType	= 0;	// 1 : +1, 2 : max+
	private	int			releaseButtonType	= 0;	// 1 : +1, 2 : max+

	// Use this for initialization
	void Start()
	{
		m_Btn_SkillUp.OnDownUIItem		+= Touch_Down;
		m_Btn_SkillUp.OnReleaseUIItem	+= Touch_Release;
		
		m_Btn_SkillMaxUp.OnDownUIItem	+= Touch_Down;
		m_Btn_SkillMaxUp.OnReleaseUIItem+= Touch_Release;
		
		m_Btn_SkillInfo.OnDown			+= SkillInfo;
		
		m_Btn_SkillTitle.OnDown			+= SkillIconDown;
		m_Btn_SkillTitle.OnRelease		+= SkillIconRelease;	
	}

	void OnDestroy()
	{
		if(m_SkillIcon != null)
		{
			m_SkillIcon.Clear();
			m_SkillIcon = null;
		}
	}
	
	public void Release()
	{
		if(m_sIconAssetName != null)
		{
			AssetManager.instance.ReleaseAsset(m_sIconAssetName);
		}
	}
	
	public	void		refresh()
	{
		if(m_nUnitIndex != GameData.SelectedUnit.unitTableID)
		{
			// The old icon texture is released before the new unit's texture is loaded.
			Release();

			m_nUnitIndex	= GameData.SelectedUnit.unitTableID;
			
			m_Data 			= TableDataManager.instance.get_SkillTableData(GameData.SelectedUnit.unitTableData.aSkill[m_nSkillSlotIndex]);
			m_sIconAssetName= AssetManager.instance.LoadSkillTex(m_Data.idx, skillTextureCompDel);
			m_nSkillLv		= (int)GameData.SelectedUnit.skillLevelArr[m_nSkillSlotIndex];
		}

		// 스킬 오픈시 유닛 팝업에서 레벨을 갱신하기위해
		// refresh를 하는데 그때 혹시나 락이 풀려있으면
		// 언락시 풀어주는 연출이 나오지 않는 문제가 발생하여 이를 막기위하여 추가
		set_SkillLock(false);
	}
	
	public	void			set_SkillData(int _idx, bool _open, SkillIcon_ClickDel _del, SkillUpBtn_ClickDel _del2)
	{
		m_nUnitIndex = GameData.SelectedUnit.unitTableID;;
		m_Data = TableDataManager.instance.get_SkillTableData(GameData.SelectedUnit.unitTableData.aSkill[_idx]);

		m_nSkillSlotIndex = _idx;
		m_sIconAssetName = AssetManager.instance.LoadSkillTex( m_Data.idx, skillTextureCompDel );
		
		m_IconDel = _del;
		m_SkillUpDel = _del2;

		check_SkillOpen(_open, false);
		
	}
	
	public	void		check_SkillOpen(bool _open, bool _skillEffect)
	{
		if(m_GlowEffect != null)
		{
			GameObject.Destroy(m_GlowEffect);
		}
		
		m_DisableText.gameObject.SetActive(!_open);
		m_Btn_SkillUp.gameObject.SetActive(_open);
		m_Btn_SkillMaxUp.gameObject.SetActive(_open);
		
		if(_open)
		{
			if(_skillEffect == true)
			{
				EffectManager.instance.addUIOneShotEffect("UI_Skill", transform, new Vector3(0, 0, -20) );
			}
			
			// The glow is parented to the icon and is destroyed at the next call.
			m_GlowEffect = EffectManager.instance.addUIOneShotEffect("UI_glow_01", m_SkillIcon.transform, new Vector3(0, 0, -10));
		}
		
		m_Btn_SkillInfo.gameObject.SetActive(m_Data.isSkillView);
		
		set_Data();
		
		m_Mask.SetActive(!_open);
	}
	
	
	private	void		set_Data()
	{
		m_nSkillLv = (int)GameData.SelectedUnit.skillLevelArr[m_nSkillSlotIndex];

		m_SkillName.textMesh.fontSize = 21;

		m_SkillName.text				= null;
		m_SkillName.text				= m_Data.skillName;
		
		string[] _splits = m_SkillName.text.Split(TextSize.charNewLine);
		// Names that split into three or more parts on the line-break character switch to the
		// smaller font size 15.
		if(_splits.Length >= 3)
		{
			m_SkillName.textMesh.fontSize = 15;
			m_SkillName.text				= m_Data.skillName;
		}

		m_SkillLevel.text				= string.Format( TextData.StatInfoText[16], m_nSkillLv );

		m_nSkillUpPrice 				= calc_SkillLvUpPrice(m_nSkillLv);
		m_SkillPrice.text				= m_nSkillUpPrice.ToString();
		
		m_DisableText.text				= string.Format( TextData.UnitUIText[26], DefineClass.SKILL_OPEN_LV[m_nSkillSlotIndex] );

		set_SkillObjState( check_SkillLvUp(m_nSkillLv) );

		calc_SkillMaxUp();
	}
	
	public void set_SkillObjState(bool _open)
	{
		if(_open && UserMain.instance.playerLv >= 5)
		{
			m_Btn_SkillUp.enabled		= true;
			m_Sp_SkillUp.SetSprite(TextData.CommonButton_02_off);
			
			m_Btn_SkillMaxUp.enabled	= true;
			m_Sp_SkillMaxUp.SetSprite(TextData.CommonButton_02_off);
		}
		else
		{	
			m_Btn_SkillUp.enabled		= false;
			m_Sp_SkillUp.SetSprite(TextData.CommonButton_Disable);
			
			m_Btn_SkillMaxUp.enabled	= false;
			m_Sp_SkillMaxUp.SetSprite(TextData.CommonButton_Disable);
		}		
	}
	
	private	bool		check_SkillLvUp( int _skillLv )
	{
		int _unitLevel = UserMain.instance.get_UnitData(m_nUnitIndex).level;
		
		// The skill level is shifted by 100 minus the skill's max level. With maxSkillLv 80 and
		// skill level 10, the unit must be above level 30, and the skill must also be below the
		// slot's cap in DefineClass.MaxSkillLevel.
		int _skillLevel	= _skillLv + (100 - m_Data.maxSkillLv);
		
		return ( _unitLevel > _skillLevel && _skillLv < DefineClass.MaxSkillLevel[m_nSkillSlotIndex] );
	}

	public void set_SkillLock(bool _lock)
	{
		m_bSkillLock = false;
		// The row is locked when asked to be or when the next level is not allowed.
		if(_lock || !check_SkillLvUp(m_nSkillLv))
			m_bSkillLock = true;		
	}
	
	private	int			calc_SkillLvUpPrice(int _skillLv)
	{
		// Each price table entry adds its value once for every i below the shifted level with i at
		// or above its key. With a shifted level of 3 and the entry (1, 10), i = 1 and i = 2 add
		// 20.
		int _skillLvPrice = _skillLv + (100 - m_Data.maxSkillLv);
		int _skillLvUpPrice = 0;
		
		foreach(KeyValuePair< int, int > _item in TableDataManager.instance.Dic_SkillUpPrice)
		{
			for(int i = 0; i < _skillLvPrice; ++i)
			{
				if(i >= _item.Key)
					_skillLvUpPrice += _item.Value;
			}
		}
		
		return _skillLvUpPrice;
	}
	
	public		void		calc_SkillMaxUp()
	{
		int _UpCount		= 0;
		int _UpPrice		= 0;
		
		int _useSkillPo		= 0;
		
		int _tempLv			= 0;
		
		// Tries one more level per owned skill point. The count becomes the last passing step plus
		// one, and the price sums every passing step. With level 5, 3 points and passes at steps 0
		// and 1, the count is 2 and the price is the sum for levels 5 and 6.
		for(int i = 0; i < UserMain.instance.playerPoint(MoneyType.SkPo); ++i)
		{
			_tempLv = m_nSkillLv + i;
			if( check_SkillLvUp(_tempLv) )
			{
				_useSkillPo		= 1 + i ;
				_UpCount 		= _useSkillPo;
				
				_UpPrice		+= calc_SkillLvUpPrice(_tempLv);
			}
		}
		
		m_nMaxSkillUpCount	= _UpCount;
		m_nMaxSkillUpPrice	= _UpPrice;
	}
	
	
	private void skillTextureCompDel( string _name )
	{
		if(m_SkillIcon != null)
		{
			m_SkillIcon.Clear();
			m_SkillIcon.Create( tk2dSpriteCollectionSize.ForTk2dCamera(),
			                   AssetManager.instance.getAssetTexture( _name), tk2dBaseSprite.Anchor.MiddleCenter, transform );
			
			m_SkillIcon.transform.localScale = skillIconScale;
		}
	}
	

	public void	SkillLvUp(int _useSkillPo, int _skillUpPrice)
	{
		if( UserMain.instance.checkPlayerPoint( MoneyType.SkPo, _useSkillPo) )
		{
			// During the tutorial the gold check is skipped.
			if( TutoManager.instance.IsPlay || UserMain.instance.checkPlayerPoint( MoneyType.Gold, _skillUpPrice) )
			{
				m_nUseSkPo = _useSkillPo;

				// Upgrades of more than one level first ask for confirmation showing the price; a
				// single level is sent at once.
				if(m_nUseSkPo > 1)
				{
					// 골드를 사용하게 하기위해 팝업창을 띄움.
					PopUpManager.instance.addPopDialog(PopUpUI.NormalPop,
					                                   new PopupData(PopupType.Choise, null, TextData.FormatText(TextData.GlovalText[11], _skillUpPrice ), skillLvUpPopResult));	
				}
				else
				{
					NetManager.instance.Send_SkillLvUp( m_nUnitIndex, m_nSkillSlotIndex , m_nUseSkPo, receive_SkillLvUpResult );
				}
				
			}		
		}		
	}

	private void skillLvUpPopResult(PopResult res, object o)
	{
		if (res == PopResult.Yes)
		{
			NetManager.instance.Send_SkillLvUp( m_nUnitIndex, m_nSkillSlotIndex , m_nUseSkPo, receive_SkillLvUpResult );
		}
	}
	
	private void receive_SkillLvUpResult( Dictionary< string, object > _pData )
	{
		// The owner receives the slot and the upgrade text before the new points and levels are
		// applied.
		m_SkillUpDel(m_nSkillSlotIndex, m_Data.get_SkillUpText(m_nUseSkPo));
		EffectManager.instance.addUIOneShotEffect("mix_00", null, m_SkillIcon.transform.position + new Vector3(0, 0, -50));

		// Points, gold and the skill level come from the server reply, then set_Data recomputes
		// the price and the max upgrade from them.
		UserMain.instance.updateSeverPoint(MoneyType.SkPo, JsonDecode.toInt(JsonKey.SkPo, _pData));
		UserMain.instance.updateSeverPoint(MoneyType.Gold, JsonDecode.toLong(JsonKey.Gold, _pData));

		GameData.SelectedUnit.set_UnitSkillLevel(m_nSkillSlotIndex, JsonDecode.toInt(JsonKey.SkLv, _pData));

		set_Data();
		
		UIManager.instance.refreshMenuControl();
		
		SoundManager.instance.playFxSound(SoundIndex.Skill_levup);
	}
	
	private	void	SkillInfo()
	{
		GameData.SelectedSkillIDX	= GameData.SelectedUnit.unitTableData.aSkill[m_nSkillSlotIndex];
		UIManager.instance.Dismiss_AllUI();
		UIManager.instance.addUIMenu(UI_InfoType.Skill_InfoWindow, null);
	}
	
	private void SkillIconDown()
	{
		// Relies on set_SkillData having stored a delegate before any press.
		m_IconDel( true, this );
	}
	
	private void SkillIconRelease()
	{
		m_IconDel( false,  null );
	}

	private void Touch_Down(tk2dUIItem _btn)
	{
		// Records which of the two buttons was pressed; Touch_Release acts only if the same one is
		// released.
		if(_btn == m_Btn_SkillUp)
		{
			downButtonType = 1;
		}
		else if(_btn == m_Btn_SkillMaxUp)
		{
			downButtonType = 2;
		}

		bTouch = true;
		touchStartPos = Input.mousePosition;
		
		tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
	}
	
	private void Touch_Move()
	{
		if(bTouch == true)
		{
			float _touchMoveY = Mathf.Abs(touchStartPos.y - Input.mousePosition.y);
			if(_touchMoveY >= 20f)
			{
				bTouch = false;
			}
		}
	}
	
	private void Touch_Release(tk2dUIItem _btn)
	{
		tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;

		if(_btn == m_Btn_SkillUp)
		{
			releaseButtonType = 1;
		}
		else if(_btn == m_Btn_SkillMaxUp)
		{
			releaseButtonType = 2;
		}

		// During the tutorial every release counts as an unlocked +1 tap, whatever the button or
		// the movement.
		if(TutoManager.instance.IsPlay)
		{
			bTouch = true;
			m_bSkillLock	= false;

			downButtonType	= 1;
			releaseButtonType = 1;
		}

		if(bTouch == true)
		{
			if(m_bSkillLock == false)
			{
				if(downButtonType == 1 && releaseButtonType == 1)
				{
					SkillLvUp(1, m_nSkillUpPrice);
				}
				else if(downButtonType == 2 && releaseButtonType == 2)
				{
					// When no multi-level upgrade passes the checks, the max button falls back to
					// a single level.
					if(m_nMaxSkillUpCount <= 0)
					{
						SkillLvUp(1, m_nSkillUpPrice);
					}
					else
					{
						SkillLvUp(m_nMaxSkillUpCount, m_nMaxSkillUpPrice);
					}
				}
			}
		}
	}
}
