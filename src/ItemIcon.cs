using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using PROTOCOL;

#if false // one copy is built: Item_Icon.cs
/// <summary>
/// 아이템 아이콘 클릭시 On
/// </summary>
/// <param name="_obj"></param>
public delegate void ItemIcon_ClickDel(Item_IconObj _obj);
#endif

public class ItemIcon : BaseCtrl
{

    /// <summary>
    /// 유물 Icon
    /// </summary>
    /// <param name="_tableID"></param>
    /// <param name="_grade"></param>
    /// <param name="_table"></param>
    /// <param name="isMat"></param>
    /// <param name="_falg"></param>
    public void Init(int _tableID, int _grade, UpgradeTableData _table, Boolean isMat, int _falg = 0)
    {
        // Assumes rank holds at least three entries; every rank mark is hidden before the new icon
        // data is applied.
        for (int i = 0; i < 3; i++)
        {
            rank[i].Off();
        }

        ((Equip_Image)icon).Init(_tableID, _grade, IconBtn, _falg);
        checkMarkImg.Off();
        // Revert runs last, resetting the base UI and finishing any stored tween after the icon is
        // set up.
        Revert();
    }

    public override bool OnImageClicked(GameObject _image)
    {

        // A click on IconBtn is always reported as handled, even when no click callback is set.
        if (_image == IconBtn)
        {
            if (onClickDel != null)
                onClickDel(this);

            return true;
        }

        if (true == base.OnImageClicked(_image)) return true;
        return false;
    }

    Tween m_tw;

    public void Revert()
    {
        base.ResetUI();

        if (m_tw != null)
        {
            m_tw.Pause();
            // Completing snaps the tween to its end values, so the view never stays mid-animation
            // after a revert.
            m_tw.Complete();
        }
    }

    /// <summary>
    /// 편집모드 처리.
    /// </summary>
    /// <param name="_bOn">On/Off 여부</param>
    public void edit(bool _bOn)
    {            

        // Turning edit mode on changes nothing here; only turning it off resets the view.
        if (false == _bOn)
            Revert();

    }

    public override void OnEventEnd(object _handle)
    {
        base.OnEventEnd(_handle);
    }

    /// <summary>
    /// 아이템 체크 설정
    /// </summary>
    /// <param name="b"></param>
    public void SetChecked(bool b)
    {
        // Only unchecking is handled; passing true leaves the check mark as it is.
        if (false == b)
        {
            checkMarkImg.Off();
        }
    }
}
