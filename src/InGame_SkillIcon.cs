/*
 * Skill icon control: SetSkillIconData passes the index and the icon image to
 * UpSprData.ins.LoadSkillIcon_P, and the remaining overrides defer to BaseCtrl.
 */
using System.Collections.Generic;
using PROTOCOL;


public delegate void InGameSkillIcon_EvtDel(bool _on, ComponentController con);
/// <summary>
/// 스킬 아이콘 
/// </summary>
public class InGameSkillIcon : BaseCtrl
{
    // 아직 구현 or 사용하지 못하는 스킬.(사용 해제)
    public List<UD.ContentsName> m_lstNotActiveSkill = new List<UD.ContentsName>
    {
    };

    public override bool Init()
    {
        if (false == base.Init())
            return false;
        return true;
    }

    public void SetSkillIconData(bool _init, int _idx)
    {
        UpSprData.ins.LoadSkillIcon_P(_idx, false, icon);

        // The null-sprite check and its log run only when _init is true, so later refreshes that
        // leave the sprite null are not logged.
        if (true == _init)
        {
            if (icon.sprite == null)
                ResMgr.Log("setSprite ERR  icon.spriteType  = " + icon.type + "   icon.idx = " + idx);
        }

    }

    public override bool OnImageClicked(UnityEngine.GameObject _image)
    {
        return base.OnImageClicked(_image);
    }

    public override void OnEventEnd(object _handle)
    {
        base.OnEventEnd(_handle);
    }
}
