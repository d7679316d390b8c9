/*
 * Shows level and experience values from before and after an item use, as passed in through
 * SetData; the close button, hooked up in BringIn, releases the UI through UIManager.
 */
using UnityEngine;

public class ChargeTeamExpResult : UIBase {
    public TextLabel TxtBeforeLevel;
    public TextLabel TxtBeforeExp;
    public TextLabel TxtAfterLevel;
    public TextLabel TxtAfterExp;
    public tk2dUIItem BtnClose;
    
    
    public override void BringIn()
    {
        base.BringIn();
        BtnClose.OnClick += OnClick_Close;
    }
    
    public void SetData(int _beforeLv, int _beforeExp, int _afterLv, int _afterExp)
    {
        // Each label reads "<GlovalText[14]> <name> : value", with entry 15 as the name on the
        // level lines and entry 6 on the experience lines.
        this.TxtBeforeLevel.text = string.Format("{0} {1} : {2}", TextData.GlovalText[14], TextData.GlovalText[15], _beforeLv);
        this.TxtBeforeExp.text = string.Format("{0} {1} : {2}", TextData.GlovalText[14], TextData.GlovalText[6], _beforeExp);
        this.TxtAfterLevel.text = string.Format("{0} {1} : {2}", TextData.GlovalText[14], TextData.GlovalText[15], _afterLv);
        this.TxtAfterExp.text = string.Format("{0} {1} : {2}", TextData.GlovalText[14], TextData.GlovalText[6], _afterExp);
    }
    
    void OnClick_Close()
    {
        UIManager.instance.release_UI();
    }
}
