/*
 * Fills a skill row with the skill's name, its info text and an icon that loads asynchronously. A
 * null skill shows placeholder text instead, and Release frees the loaded icon asset.
 */
using UnityEngine;

public class UnitSpSkillBookListItem : MonoBehaviour
{
	private SkillTableData m_Data;
	public tk2dSpriteFromTexture m_SkillIcon;
	private string m_sIconAssetName;
	public TextLabel m_skillName;
	public TextLabel m_skillInfo;
	
	public void setData(SkillTableData _pData)
	{
		m_Data = _pData;
		
		// The icon stays hidden until skillTextureCompDel builds it; m_skillName may be
		// unassigned.
		m_SkillIcon.gameObject.SetActive(false);
		if(m_Data == null)
		{
			if(m_skillName != null)
			{
				m_skillName.text = TextData.UnitUIText[47];
			}
			m_skillInfo.text = string.Empty;
		}
		else
		{
			m_sIconAssetName = AssetManager.instance.LoadSkillTex(m_Data.idx, skillTextureCompDel);
			if(m_skillName != null)
			{
				m_skillName.text = _pData.skillName;
			}
			m_skillInfo.text = _pData.skillInfo;
		}
	}
	
	void skillTextureCompDel(string _name)
	{
		if(m_SkillIcon != null)
		{
			m_SkillIcon.gameObject.SetActive(true);
			m_SkillIcon.Clear();
			m_SkillIcon.Create(tk2dSpriteCollectionSize.ForTk2dCamera(), AssetManager.instance.getAssetTexture(_name),
				tk2dBaseSprite.Anchor.MiddleCenter, transform);
			m_SkillIcon.transform.localScale = Unit_SkillObj.skillIconScale;
		}
	}
	
	public void Release()
	{
		if(!string.IsNullOrEmpty(m_sIconAssetName))
		{
			AssetManager.instance.ReleaseAsset(m_sIconAssetName);
		}
		// Clearing the name makes a second Release do nothing.
		m_sIconAssetName = string.Empty;
	}
}
