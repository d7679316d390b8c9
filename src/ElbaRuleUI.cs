/*
 * Rules panel: each time it is brought in, it sets its title from the shared UI text table and
 * loads the localized rule text for the current support language under the key ElbaRule.
 */
using UnityEngine;

public class ElbaRuleUI : UIBase
{
//====================================================================================================
// Variable.
//====================================================================================================
	[SerializeField] public TextMesh  m_TitleText;
	[SerializeField] public TextLabel m_RuleText;

//====================================================================================================
// Logic.
//====================================================================================================
	public override void BringIn()
	{
		base.BringIn();

		m_TitleText.text = TextData.RankBattleUIText[8];
		m_RuleText.text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, "ElbaRule");
	}
}
