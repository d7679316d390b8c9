/*
 * Fills an item popup's alchemy option rows from the AlchemyData that UserMain finds by item ID
 * and AlchemyTypeNSlot, then places the popup beside the given transform. Row i shows option i of
 * the data.
 */
using UnityEngine;
using System.Collections.Generic;

public class AlchemyPopupInfo : MonoBehaviour {

    [Header("[Alchemy Option]")]
    public List<AlchemyOptionInfo> AlchemyOptionInfoList = new List<AlchemyOptionInfo>();

    public tk2dSlicedSprite BackImgSlice;

    private GetItemData getItemData;

    float wid;
    float hei;

    public void SetInfo(GetItemData _getItemData, Transform _tr) {
        AlchemyData _alchemyData = UserMain.instance.GetAlchemyData(_getItemData.itemID, _getItemData.AlchemyTypeNSlot);

        // With no option list, the rows keep their previous content and the popup is not moved.
        if (_alchemyData.OptionList == null)
            return;

        // The serialized row list must have at least as many entries as the data has options.
        for (int i = 0; i < _alchemyData.OptionList.Count; i++) {
            AlchemyOptionInfoList[i].SetInfo(_alchemyData, i);
        }

        SetPosition(_tr);
    }

    private void SetPosition(Transform _tr) {

        wid = BackImgSlice.dimensions.x;
        hei = BackImgSlice.dimensions.y;

        Vector3 _optionPos = _tr.position;

        float dimX = _optionPos.x - wid - 50;
        float dimY = _optionPos.y + 45;
        float dimB = _optionPos.y + (45 + hei);


        // For anchors far to the left, the popup goes 50 to the right of the anchor's x instead.
        if (_optionPos.x < -2000f) {
            dimX = _optionPos.x + 50f;
        }

        // If the default y (anchor + 45) is below zero, y becomes anchor + height - 45. For
        // example, anchor y -100 and height 300 give 155.
        if (dimY < 0f) {
            dimY =  _optionPos.y + hei - 45;
        }

        if(dimB > -1100f) {
            dimB += (-1100f - dimB);
        }

        transform.position = new Vector3(dimX, dimY, -1105);
    }
}
