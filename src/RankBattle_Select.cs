/*
 * Builds the rank battle entry screen with a 5 mode and a 15 mode, and sends the player into
 * either mode through NetManager. The first BringIn wires both enter buttons, fills titles from
 * text tables, spawns reward icons scaled by an event rate, and locks or unlocks the 15 panel by
 * player level. Later calls only reset the top bar and bottom buttons. Entering 5 sends a request
 * whose data callback stores the battle data and opens RankBattle_Main. Entering 15 repeats the
 * level check before sending.
 */
using UnityEngine;
using System.Collections.Generic;


public class RankBattle_Select : UIBase
{
    [Header("[Rank5]")]
    public TextReSize TxtRank5Title;
    public TextLabel TxtRank5Info;
    public TextReSize TxtReward5Title;
    public Transform Reward5Tr;

    [Header("[Rank15]")]
    public TextReSize TxtRank15Title;
    public TextLabel TxtRank15Info;
    public TextReSize TxtReward15Title;
    public tk2dTextMesh TxtLockLevel;
    public GameObject LockObj;
    public GameObject Reward15Obj;
    public List<Transform> Reward15Tr = new List<Transform>();

    [Header("[Btns]")]
    public tk2dUIItem BtnRank5Enter;
    public tk2dUIItem BtnRank15Enter;

    
    //--------------------------------------------------------------------------------
    public override void BringIn()
    {
        base.BringIn();
        UIManager.instance.hide_BotBtn(false);
        // Setup runs once because m_bInit is set at the end of BringIn; running it again would add
        // click handlers a second time and spawn more icons under the reward transforms.
        if (!m_bInit)
        {
            this.BtnRank5Enter.OnClick         += this.OnClick_Rank5Enter;
            this.BtnRank15Enter.OnClick         += this.OnClick_Rank15Enter;

            this.TxtRank5Title.text = TextData.UIInfoText[52];
            this.TxtRank5Info.text = TextData.RankBattleUIText[18];
            this.TxtReward5Title.text = TextData.RankBattleUIText[21];

            this.TxtRank15Title.text = TextData.UIInfoText[57];
            this.TxtRank15Info.text = TextData.RankBattleUIText[19];
            this.TxtReward15Title.text = TextData.RankBattleUIText[21];

            // The rate stays 1 when no RANK_REWARD event data exists; an event value of 2 shows 10
            // * 2 = 20 action points.
            SysOpConEvtData conEvtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.RANK_REWARD);
            int rate = 1;
            if (conEvtData != null)
                rate = conEvtData.conVal;
            Item_IconObj iconobj = UIManager.instance.MakeItemIconObj(this.Reward5Tr, Vector3.zero);
            iconobj.transform.localScale = Vector3.one;
            iconobj.set_IconData(MoneyType.ActPw, 0);
            iconobj.set_HaveNum(10*rate);

            // The 15 mode uses its own event rate, and that one rate multiplies both of its
            // rewards; Reward15Tr must hold at least two transforms.
            conEvtData = EventManager.instance.get_SysOpConEvtData(ConType.NORMAL, Con_Nomal_Idx.RK15_REWARD);
            rate = 1;
            if (conEvtData != null)
                rate = conEvtData.conVal;
            iconobj = UIManager.instance.MakeItemIconObj(this.Reward15Tr[0], Vector3.zero);
            iconobj.transform.localScale = Vector3.one;
            iconobj.set_IconData(MoneyType.ActPw, 0);
            iconobj.set_HaveNum(10 * rate);

            iconobj = UIManager.instance.MakeItemIconObj(this.Reward15Tr[1], Vector3.zero);
            iconobj.transform.localScale = Vector3.one;
            iconobj.set_IconData(MoneyType.WtBell, 0);
            iconobj.set_HaveNum(10 * rate);

            // The lock state is set only during first setup, so later BringIn calls keep whatever
            // panel was chosen then.
            if (UserMain.instance.playerLv >= DefineClass.PVP15_LEVEL)
            {
                this.LockObj.SetActive(false);
                this.Reward15Obj.SetActive(true);
            }
            else
            {
                this.LockObj.SetActive(true);
                this.TxtLockLevel.text = TextData.FormatText(TextData.StatInfoText[16], DefineClass.PVP15_LEVEL);
                this.Reward15Obj.SetActive(false);
            }
        }
        // Runs on every BringIn, unlike the block above.
        UIManager.instance.SetTopUserKind(TopUIType.GoBell_Gold_ActPw);
        UIManager.instance.hide_BotBtn(true);
        m_bInit = true;
       
    }

    //--------------------------------------------------------------------------------
    void OnClick_Rank5Enter()
    {
        // The first callback gets the entry data; the second, result callback has an empty body
        // here.
        NetManager.instance.Send_PvpEnter(this.reciveRankBattleData,this.receiveRankBattleResult); 
    }
    void reciveRankBattleData(Dictionary<string, object> _pData)
    {
        RankBattleManager.instance.setRankUserBattleData(_pData);

        // The current screen is dismissed before the main rank battle menu is added with no extra
        // data.
        UIManager.instance.Dismiss_UI();
        UIManager.instance.addUIMenu(UI_InfoType.RankBattle_Main, null);
        return;

    }
    void receiveRankBattleResult(Dictionary<string, object> _pData)
    {

    }

    //--------------------------------------------------------------------------------
    void OnClick_Rank15Enter()
    {
        // Checked again at click time; below the required level only a timed popup naming that
        // level appears and nothing is sent.
        if (UserMain.instance.playerLv < DefineClass.PVP15_LEVEL)
		{
			PopUpManager.instance.addTimePopDialog(string.Format(TextData.PopUpText[4],DefineClass.PVP15_LEVEL));
            return;
		}

        // The manager's callback receives the response; this screen does not dismiss itself here.
        NetManager.instance.Send_RankBattle15Enter(RankBattle15Manager.instance.setRankUserBattle15DataOpenUI);
    }
}
