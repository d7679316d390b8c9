/*
 * Fills one row of the gold exchange history with the diamonds spent and the gold received.
 */
using UnityEngine;

public class GoldChangeHisListItem : MonoBehaviour {

    public TextMesh m_UseTitleText;
    public TextMesh m_GetTitleText;
    public TextMesh m_UseDiaNumText;
    public TextMesh m_GetGoldNumText;

    public void set_Data(ChangeGoldLog _log)
    {
        m_UseTitleText.text = TextData.ChargeUIText[12];
        m_GetTitleText.text = TextData.ChargeUIText[13];
        m_UseDiaNumText.text = _log.useDia.ToString();
        // A multiplier above one uses a template that shows both gold and multiplier; otherwise
        // only the gold amount is shown.
        m_GetGoldNumText.text = _log.multiNum > 1 ? TextData.FormatText(TextData.StatInfoText[42], _log.getGold, _log.multiNum) : _log.getGold.ToString();
    }
}
