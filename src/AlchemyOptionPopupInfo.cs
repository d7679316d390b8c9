/*
 * Shows a small popup naming one alchemy option and places it in world space beside a given anchor
 * transform.
 */
using UnityEngine;

public class AlchemyOptionPopupInfo : MonoBehaviour {

    public tk2dSlicedSprite BackImgSlice;

    public TextLabel TxtOption;

    private AlchemyOption alchemyOption;

    float wid;
    float hei;

    public void SetInfo(AlchemyOption _option, Transform _tr) {
        alchemyOption = _option;
        TxtOption.text = UserMain.instance.AlchemyOptionName(_option);
        SetPosition(_tr);
    }

    private void SetPosition(Transform _tr) {

        wid = BackImgSlice.dimensions.x;
        hei = BackImgSlice.dimensions.y;

        Vector3 _optionPos = _tr.position;

        // By default the popup sits left of the anchor by its own width plus 50, and 120 above it.
        // For example, anchor x 0 and width 200 give x -250.
        float dimX = _optionPos.x - wid - 50;
        float dimY = _optionPos.y + 120;
        float dimB = _optionPos.y + (45 + hei);

        // Anchors far to the left, with x below -2000, put the popup only 31 left of the anchor
        // instead of a full width away.
        if (_optionPos.x < -2000f) {
            dimX = _optionPos.x - 31f;
        }

        if (dimB > -1100f) {
            dimB += (-1100f - dimB);
        }

        transform.position = new Vector3(dimX, dimY, -1100);
    }
}
