/*
 * Confirms setting a team skill. It reads the selected icon from GameData, looks up its table row
 * and builds a preview icon from a Resources prefab. It then fills in the name, the description
 * and a title that shows the unlock level. Yes returns the selected icon as the result, and No
 * closes the popup.
 */
using UnityEngine;

public class TeamSkillSetPop : PopupControl 
{
	public tk2dUIItem m_YesBtn;			//확인버튼
	public tk2dUIItem m_NoBtn;			//닫기버튼
	
	public TextReSize m_TitleText;			
	public TextMesh m_SkillNameText;
	public TextLabel m_SkillInfoText;
	public TextLabel m_ConfirmText;
	public Transform m_TeamSkillTr;
	private TeamSkillIcon m_TeamSkillIcon;
	private TeamSkillIcon m_SelectTeamSkillIcon;
	private TeamSkillTableData m_TeamSkillTableData;
	private int m_nTableIndex;

	public override void Release ()
	{
		if(m_TeamSkillIcon != null)
			m_TeamSkillIcon.Release();
		base.Release ();
	}

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		m_SelectTeamSkillIcon = GameData.SelectedTeamSkillIcon;
		// An out-of-range list index closes the popup at once, before any icon is created or any
		// button is wired.
		if(TableDataManager.instance.List_TeamSkillTableData.Count <= m_SelectTeamSkillIcon.listIndex)
		{
			TouchNoButton();
			return;
		}
		m_TeamSkillTableData = TableDataManager.instance.List_TeamSkillTableData[m_SelectTeamSkillIcon.listIndex];

		GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/TeamSkillIcon")) as GameObject;
		obj.transform.parent = m_TeamSkillTr;
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		m_TeamSkillIcon = obj.GetComponent<TeamSkillIcon>();
		m_TeamSkillIcon.set_TeamSkillPopupIcon(m_TeamSkillTableData,m_SelectTeamSkillIcon.skillPosType);

		// Each table row holds two buff variants: slot 1 is used for the Bottom position and slot
		// 0 for every other position.
		m_nTableIndex = m_SelectTeamSkillIcon.skillPosType == TeamSkillPosType.Bottom ? 1 : 0;
		m_SkillNameText.text = m_TeamSkillTableData.buffName[m_nTableIndex];
		m_SkillInfoText.text = m_TeamSkillTableData.buffInfo[m_nTableIndex];
		// The title nests three format strings, with the open level in the innermost one.
		m_TitleText.text = TextData.FormatText(TextData.StatInfoText[0], TextData.TeamSkillText[3],
		                                       TextData.FormatText(TextData.StatInfoText[22],
		                                                           TextData.FormatText(TextData.StatInfoText[16], 
		                                                                               m_TeamSkillTableData.openLevel)));
		m_ConfirmText.text = TextData.TeamSkillText[4];

		m_NoBtn.OnClick +=TouchNoButton;

		m_YesBtn.OnClick += TouchYes;

	}

	private void TouchYes()
	{
		// The result parameter is the selected icon, not the table row.
		sendPopResult(PopResult.Yes,m_SelectTeamSkillIcon);
	}
}
