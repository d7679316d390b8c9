/*
 * Fills one alchemy option row from the option at _index in an AlchemyData's OptionList: its name
 * from UserMain, an icon picked by the option's enum value, and its value as text.
 */
using UnityEngine;

public class AlchemyOptionInfo : MonoBehaviour {

    public TextLabel TxtOptionName;
    public tk2dSprite ImgOptionIcon;
    public TextReSize TxtOptionValue;

    public void SetInfo(AlchemyData _alchemyData, int _index) {
        TxtOptionName.text = UserMain.instance.AlchemyOptionName(_alchemyData.OptionList[_index].Option);
        ImgOptionIcon.SetSprite(TextData.getSpriteName(TextData.AlchemyOptionIcon, (int)_alchemyData.OptionList[_index].Option));
        TxtOptionValue.text = _alchemyData.OptionList[_index].Value.ToString();
    }
}
