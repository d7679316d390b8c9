/*
 * Shows one alchemy option row with a label, an icon and a running numeric total. Callers can set
 * the total, add to it, or zero it, and zeroing also hides the row.
 */
using UnityEngine;

public class AlchemyOptionListItem : MonoBehaviour {

    public tk2dSlicedSprite ImgBackground;
    public tk2dSprite IconOption;
    public TextLabel TxtOption;
    public TextMesh TxtOptionValue;
    
    private float optionValue;

    /// <summary>
    /// This setter only stores the value; unlike AddValue, it leaves the shown text unchanged.
    /// </summary>
    public float OptionValue {
        set {
            optionValue = value;
        }
    }

    /// <summary>
    /// When _isBloods is set, the row gets a taller alternate background and skips the odd-row
    /// tint. Otherwise rows at odd _index, such as 1 and 3, get a uniform grey tint, while 0 and 2
    /// keep their color.
    /// </summary>
    public void SetData(AlchemyOption _option, float _optionValue, int _index, bool _isBloods = false) {
        if (_isBloods) {
            ImgBackground.SetSprite("CommonBG_61");
            ImgBackground.transform.localPosition = new Vector3(7.81f, 0f, 0f);

            // dimensions is a Vector2 struct, so a copy is edited and then assigned back.
            Vector2 _imgBackgroudDimensions = ImgBackground.dimensions;
            _imgBackgroudDimensions.y = 73f;

            ImgBackground.dimensions = _imgBackgroudDimensions;
        }
        else if (_index % 2 == 1) {
            ImgBackground.color = new Color(0.7058824f, 0.7058824f, 0.7058824f, 1);
        }
        optionValue = _optionValue;
        // The label comes from AlchemyUIText at 5 plus the option's enum value, so the option with
        // value 0 reads entry 5.
        TxtOption.text = TextData.AlchemyUIText[5 + (int)_option];
        IconOption.SetSprite(TextData.getSpriteName(TextData.AlchemyOptionIcon, (int)_option));
        TxtOptionValue.text = optionValue.ToString();
    }

    public void InitValue() {
        optionValue = 0;
        TxtOptionValue.text = optionValue.ToString();
        // After zeroing the total, the row is left inactive until something activates it again.
        gameObject.SetActive(false);
    }
    
    public void AddValue(float _addValue) {
        optionValue += _addValue;
        TxtOptionValue.text = optionValue.ToString();
    }
}
