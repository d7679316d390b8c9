/*
 * Fills one challenge-tower mode row for a zero-based mode index.
 */
using UnityEngine;

public class ChallengeTowerModeListItem : MonoBehaviour
{
    public tk2dSprite IconMode;
    public TextLabel TxtMode;
    public TextLabel TxtContent;
    public GameObject ImgBackLite;

    string mondeIconStr = "Challenge_{0}";

    public void SetData(int _index)
    {
        // Index 0 gives the sprite "Challenge_1". The texts come from ChallengeTowerUIText at
        // 2+index and 7+index, so index 1 reads entries 3 and 8.
        IconMode.SetSprite(string.Format(mondeIconStr, _index + 1));
        TxtMode.text = TextData.ChallengeTowerUIText[2 + _index];
        TxtContent.text = TextData.ChallengeTowerUIText[7 + _index];
        // Even rows show the highlight background.
        ImgBackLite.SetActive(_index % 2 == 0);
    }
}
