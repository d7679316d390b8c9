/*
 * Fills one row of the alchemy probability table: the grade name, then the powder and diamond
 * probabilities, each formatted through the same stat text template.
 */
using UnityEngine;

public class AlchemyGachaProbabilityItem : MonoBehaviour
{
    public TextReSize TxtGrade = null;
    public TextLabel TxtPowderProbability = null; // 알파우더 확률.
    public TextLabel TxtDiaProbability = null; // 다이아 확률.

    public void SetData( AlchemyProbabilityData _data )
    {
        // Grades count from 1, so grade 1 reads entry 0.
        TxtGrade.text = TextData.AlchemyUIText[_data.Grade - 1];

        TxtPowderProbability.text = string.Format(TextData.StatInfoText[3], _data.PowderProbability);
        TxtDiaProbability.text = string.Format(TextData.StatInfoText[3], _data.DiaProbability);
    }
}
