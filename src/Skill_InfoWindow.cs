using UnityEngine;

/// <summary>
/// Info window of one skill (GameData.SelectedSkillIDX): name, description and level-up text;
/// back closes it and brings the screen under it in again.
/// </summary>
public class Skill_InfoWindow : UIBase
{
	public TextMesh m_NameText;
	public TextLabel m_InfoText;
	public TextLabel m_UpInfoText;
	public tk2dUIItem m_BackBtn;

	public override void BringIn()
	{
		base.BringIn();
		if (!m_bInit)
		{
			m_bInit = true;
			m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
		}
		SkillTableData data = TableDataManager.instance.get_SkillTableData(GameData.SelectedSkillIDX);
		if (data == null)
			return;
		m_NameText.text = data.skillName;
		m_InfoText.text = data.skillInfo;
		m_UpInfoText.text = data.skillUpInfo;
	}
}
