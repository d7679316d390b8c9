using UnityEngine;
using UnityEngine.UI;
using PROTOCOL;

public enum KindAtkDef       //종류
{
    Def,//방어력
    Atk,//공격력
    /// <summary>
    /// Total equals 2, the number of kinds before it.
    /// </summary>
    Total,
};

public delegate void MatIcon_ClickDel(UpgradeUnitMatTableData _data);
public delegate void MatIcon_DeleteDel(UpgradeUnitMatTableData _data, int _idx);

/// <summary>
/// 유물창인 말하며 유물 창에 들어 갈 유물 이다 
/// </summary>
public class MatListSlot_Image : BaseSlotCtrl
{

    public void Init(UpgradeUnitMatTableData _data)
    {
        // Setting up always hides the slot.
        this.Off();
    }

    public override bool OnImageClicked(GameObject _image)
    {
        // Every click is reported as handled, so the base handler is never reached.
        return true;
    }

    public override void OnEventEnd(object _handle)
    {

        base.OnEventEnd(_handle);
    }
}
