/*
 * Shows one plunder target row: the target's icon, name, level and battle point, plus the reward
 * icon and count for each town slot. When the attack button is tapped, it passes its stored
 * TownAttackData to the list's delegate.
 */
using UnityEngine;

public class TownAttackListItem : MonoBehaviour 
{
	public Transform				m_UserIconTr;
	public tk2dUIItem				m_AttackBtn;

	public TextMesh					m_UserLevelText;
	public TextReSize				m_UserNameText;
	public TextMesh					m_AverageBattlePointText;

	public Transform[]				m_TownGetItemTr;
	public tk2dSprite[]				m_TownGetItemIconSp;
	public TextMesh[]				m_TownGetItemCountText;

	private User_IconObj 			m_UserIcon;
	private TownAttackData			m_TownAttackData;

	private TownAttackListDel		m_Del;

	//====================================================
	TownAttackData townAttackData{get{ return m_TownAttackData; }}
	//====================================================
	void Start () 
	{
		m_AttackBtn.OnClick += AttackBtnUI;
	}


	/// <summary>
	/// Must run before Release, because the user icon released there is created here.
	/// </summary>
	public void set_TownAttackItem(TownAttackData _data, TownAttackListDel _del)
	{
		m_TownAttackData = _data;
		m_Del = _del;

		//-------------------------------------
		m_UserIcon = UIManager.instance.MakeUserIconObj(m_UserIconTr, Vector3.zero);
		m_UserIcon.transform.localScale = Vector3.one;
		m_UserIcon.set_UserIcon(townAttackData.userRepMonIndex, townAttackData.userOutLineNum);

		//-------------------------------------
		//-------------------------------------
		m_UserNameText.text = townAttackData.userNickName;
		m_UserLevelText.text = townAttackData.userLevel.ToString();
		m_AverageBattlePointText.text = townAttackData.battlePoint.ToString();

		// The per-slot arrays and itemCountArr must be at least as long as townTypeArr.
		for(int i =0 ; i < townAttackData.townTypeArr.Length; i++)
		{
			switch(townAttackData.townTypeArr[i])
			{
				// Mercenary slots are hidden; the three mine types get their own icon and scale;
				// other types keep the prefab icon. The count text is set for every slot, hidden
				// ones included.
				case TownType.Mercenary:
				{
					m_TownGetItemTr[i].gameObject.SetActive(false);
				}
				break;
				case TownType.GoldMine:
				{
					m_TownGetItemIconSp[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon, 12));
					m_TownGetItemIconSp[i].scale = DefineClass.g0_7Vector;
				}
				break;
				case TownType.ExpMine:
				{
					m_TownGetItemIconSp[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon, 83));
					m_TownGetItemIconSp[i].scale = DefineClass.g0_8Vectro;
				}
				break;
				case TownType.EquipEnchantMine:
				{
					m_TownGetItemIconSp[i].SetSprite(TextData.getSpriteName(TextData.CommonIcon, 87));
					m_TownGetItemIconSp[i].scale = DefineClass.g0_8Vectro;
				}
				break;
			}
			m_TownGetItemCountText[i].text = townAttackData.itemCountArr[i].ToString();
		}
	}


	public void Release()
	{
		m_UserIcon.Release_Asset();
	}

	//----------------------------------------------
	void AttackBtnUI()
	{
		// A row whose delegate was never set ignores taps.
		if(m_Del != null)
		{
			m_Del(townAttackData);
		}
	}
}
