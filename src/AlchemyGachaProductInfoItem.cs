/*
 * Shows the value ranges and option icons for one alchemy option group. SetData reads the min and
 * max values of the group's first option for grades 1 to 6 into six rows, shows one icon per
 * option and places the icon block by option count. Pressing an option button shows info for the
 * option at the same index, and releasing it removes that info.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyGachaProductInfoItem : MonoBehaviour
{
    public List<TextReSize> TxtGradeList; // 등급.
    public List<TextLabel> TxtMinList; // 최소수치.
    public List<TextLabel> TxtMaxList; // 최대수치.

    public Transform OptionListPos = null;
    public List<tk2dSprite> ImgOptionList;
    public List<tk2dUIItem> OptionBtns;

    /// <summary>
    /// The Y position is chosen by (count - 1) / 4: 1 to 4 options use -74, 5 to 8 use -41 and 9 to
    /// 12 use -8; for example, 6 options give 5 / 4 = 1, so -41.
    /// </summary>
    private float[] acmOptionListPos = new float[] { -74.0f, -41.0f, -8.0f };

    private List<AlchemyOption> optionGroupInfo = null;

    private int forMax = 6;
    private int startGrade;

    public void SetData( bool _isAcmInfo, List<AlchemyOption> _optionGroupInfo )
    {
        optionGroupInfo = _optionGroupInfo;

        forMax = 6;
        startGrade = 1;

        AlchemyOption opt = _optionGroupInfo[0];
        AlchemyOptionValueTableData data = null;

        for (int i = 0; i < forMax; i++)
        {
            data = TableDataManager.instance.GetAlchemyOptionValueTableData(opt, (EquipmentGrade)(startGrade + i));

            TxtGradeList[i].text = TextData.AlchemyUIText[(startGrade + i) - 1];
            TxtMinList[i].text = data.OptionMinValue.ToString();
            TxtMaxList[i].text = data.OptionMaxValue.ToString();
        }

        // All icons are hidden first so that icons left over from a larger group don't stay
        // visible.
        for (int i = 0; i < ImgOptionList.Count; i++)
        {
            ImgOptionList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < _optionGroupInfo.Count; i++)
        {
            ImgOptionList[i].SetSprite("Alchemy_option_" + (int)_optionGroupInfo[i]);
            ImgOptionList[i].gameObject.SetActive(true);
        }

        for (int i = 0; i < OptionBtns.Count; i++)
        {
            OptionBtns[i].OnDownUIItem += OnClick_Down;
            OptionBtns[i].OnReleaseUIItem += OnClick_Release;
        }

        OptionListPos.localPosition = new Vector3(-330, acmOptionListPos[(_optionGroupInfo.Count - 1) / 4], 0);
    }

    private  void OnClick_Down(tk2dUIItem _item)
    {
        for (int i = 0; i < OptionBtns.Count; i++)
        {
            if (OptionBtns[i] == _item)
            {
                UIManager.instance.MakeAlchemyOptionInfo(optionGroupInfo[i], OptionBtns[i].transform);
                break;
            }
        }
    }

    private void OnClick_Release(tk2dUIItem _item)
    {
        UIManager.instance.ReleaseAlchemyOptionInfo();
    }
}
