/*
 * Shows or hides a team or round badge by setting its side icon, background and text sprite.
 * set_CheckGuildBattleSelect picks between the defense and attack looks, and
 * set_CheckBattle15Select picks a look by round 0 to 2. When a call gets false, both only hide the
 * object.
 */
using UnityEngine;

public class GuildTeamTypeIcon : MonoBehaviour {

    public GameObject m_Obj;
    public tk2dSprite m_CheckIcon;          // 양옆 이미지
    public tk2dSlicedSprite m_BackImg;      // 백판 이미지
    public tk2dSprite m_TypeTextImg;        // 타입 이미지
    /// <summary>
    /// Format name for the round text sprite; round 0 fills in 1.
    /// </summary>
    private string imgTextName = "ButtonText_R{0}";

    public void set_CheckGuildBattleSelect(bool _chk,bool bFirst)
    {
        m_Obj.SetActive(_chk);

        if (!_chk)
            return;

        // bFirst (defense) uses icon 28, background 18 and text 145; otherwise icon 26, the
        // CommonButton_nOn background and text 146.
        m_CheckIcon.SetSprite(TextData.FormatText(TextData.CommonIcon, bFirst ? 28: 26));
        m_BackImg.SetSprite(bFirst ? TextData.FormatText(TextData.CommonButton, 18) : TextData.CommonButton_nOn);
        if(bFirst)  // 방어팀
            m_TypeTextImg.SetSprite(TextData.FormatText(TextData.ButtonText, 145));
        else        // 공격팀
            m_TypeTextImg.SetSprite(TextData.FormatText(TextData.ButtonText, 146));
    }

    public void set_CheckBattle15Select(bool _chk,int _round)
    {
        m_Obj.SetActive(_chk);

        if (!_chk)
            return;
        // Rounds 0, 1 and 2 each set their own icon and background. Any other round leaves both
        // unchanged but still sets the text sprite.
        switch (_round)
        {
            case 0:
                m_CheckIcon.SetSprite(TextData.FormatText(TextData.CommonIcon, 28));
                m_BackImg.SetSprite(TextData.FormatText(TextData.CommonButton, 18));
                break;
            case 1:
                m_CheckIcon.SetSprite(TextData.FormatText(TextData.CommonIcon, 26));
                m_BackImg.SetSprite(TextData.FormatText(TextData.CommonButton, 17));
                break;
            case 2:
                m_CheckIcon.SetSprite(TextData.FormatText(TextData.CommonIcon, 140));
                m_BackImg.SetSprite(TextData.FormatText(TextData.CommonButton, 25));
                break;
        }
        
        m_TypeTextImg.SetSprite(TextData.FormatText(imgTextName, _round + 1));
    }
}
