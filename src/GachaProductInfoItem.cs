/*
 * Fills one row of the gacha contents list from an icon, a name index, a percentage and a count
 * range. The row index _i decides the striping, the icon and which text tables are read.
 */
using UnityEngine;

public class GachaProductInfoItem : MonoBehaviour
{
    public GameObject ImgBackground;
    public TextLabel TxtName; // 카드 이름.
    public TextLabel TxtPer; // 확률.
    public TextLabel TxtCount; // 수량.
    public TextLabel TxtEtc; // 기타.

    public Transform ItemIconTr = null; // ItemIconObj.
    public tk2dSprite ImgItemIcon = null; // ItemIcon 이미지.

    public void SetInfo(ItemIconData _data, int _nameIndex, int _per, int _startCount, int _endCount, int _i)
    {
        // Even rows show the background, so the rows alternate.
        if (_i % 2 == 0)
        {
            ImgBackground.SetActive(true);
        }
        else
        {
            ImgBackground.SetActive(false);
        }

        // Rows 0 and 1 use fixed sprites; every later row instantiates an item icon from _data
        // under ItemIconTr.
        if (_i < 2)
        {
            ImgItemIcon.gameObject.SetActive(true);
            if (_i == 0)
            {
                ImgItemIcon.SetSprite("CommonIcon_139");
            }
            else if (_i == 1)
            {
                ImgItemIcon.SetSprite("CommonIcon_13");
            }
        }
        else
        {
            Item_IconObj iconObj = UIManager.instance.MakeItemIconObj(ItemIconTr, Vector3.zero);
            iconObj.transform.localScale = Vector3.one;
            iconObj.set_IconData(_data, null, false);
            iconObj.hide_HaveNum(true);
            ImgItemIcon.gameObject.SetActive(false);
        }

        // Rows 3, 5, 7 and 8 read their names from NewGachaUIText, and all other rows read from
        // UserPointText.
        if (_i == 3 || _i == 5 || _i == 7 || _i == 8)
        {
            TxtName.text = TextData.NewGachaUIText[_nameIndex];
        }
        else
        {
            TxtName.text = TextData.UserPointText[_nameIndex];
        }
        TxtPer.text = string.Format("{0}%", _per);

        // Equal bounds show one number, such as 5; otherwise the count shows as a range, such as
        // 1~3.
        if (_startCount == _endCount)
        {
            TxtCount.text = _startCount.ToString();
        }
        else
        {
            TxtCount.text = string.Format("{0}~{1}", _startCount, _endCount);
        }

        if (_i >= 1 && _i <= 4)
        {
            // Rows 1 to 4 read NewGachaUIText[9 + _i], and row 4 shares row 3's entry: row 1 reads
            // 10, and rows 3 and 4 both read 12.
            _i = (_i == 4) ? 3 : _i;
            TxtEtc.text = TextData.NewGachaUIText[9 + _i];
        }
        else
        {
            TxtEtc.text = "-";
        }
    }
}
