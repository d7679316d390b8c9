/*
 * Shows a scrollable rules screen. On BringIn, uiInfoType selects a local text resource and, for
 * some types, a title sprite. The text is loaded in the supported language, the guild raid text
 * gets its bonus values filled in, and the scroll length is fitted to the text height.
 */
using UnityEngine;

public class RuleUI : UIBase {
    public TextLabel m_RuleText;
    public tk2dUIScrollableArea m_Scroll;
    public tk2dUIItem m_BackBtn;
    public tk2dSprite m_TitleSp;
    //===========================================
    private void Start() {
        m_BackBtn.OnClick += UIManager.instance.TouchBackUIBtn;
    }
    public override void BringIn() {
        base.BringIn();

        // Any uiInfoType without a case leaves this empty, so BringIn returns before loading and
        // the text and scroll area keep their earlier contents.
        string file = string.Empty;

        switch (uiInfoType) {
        case UI_InfoType.PvpRuleUI: file = "PvpRule"; break;
        case UI_InfoType.TownRuleUI: file = "TownRule"; break;
            
		case UI_InfoType.GuildBossRaidRule: 
		file = "GuildRaidRule";
		m_TitleSp.SetSprite( TextData.FormatText( TextData.ImageText, 228 ));
		break;
		case UI_InfoType.GuildBattleRewardRule: 
		file = "GuildBattleRewardRule";
		m_TitleSp.SetSprite( TextData.FormatText( TextData.ImageText, 105 ));
		break;
		case UI_InfoType.GuildBattleRule: 
		file = "GuildBattleRule"; 
		break;
            
        case UI_InfoType.ElbaRuleUI:
            file = "ElbaRule";
            m_TitleSp.SetSprite(TextData.FormatText(TextData.ImageText, 265));
            break;
        case UI_InfoType.RankBattle15_Rule:
            file = "RankBattle15Rule";
            break;
        case UI_InfoType.CaptureWorld_Rule:
			file = "CaptureWorldRule";
			break;
        case UI_InfoType.ServerWorldBossRule:
            file = "ServerWorldBossRule";
            m_TitleSp.SetSprite(TextData.FormatText(TextData.ImageText, 340));
            break;
        case UI_InfoType.RequestRuleUI:
            file = "RequestRule";
            break;
        }

		if( string.IsNullOrEmpty( file ))
			return;
		
        string text = ResourceManager.instance.LoadLocalText(Main.instance.supportLanguage, file);

		if( uiInfoType == UI_InfoType.GuildBossRaidRule )
		{
			// The guild raid rule text is a format string that takes the two raid bonus constants
			// as arguments.
			text = TextData.FormatText( text, DefineClass.GUILDRAID_10BONUS, DefineClass.GUILDRAID_15BONUS );
		}

		m_RuleText.text = text;
		// The scroll length is the rendered text height plus a 30-unit margin.
		m_Scroll.ContentLength = m_RuleText.GetHeightSize() + 30.0f;
    }
}
