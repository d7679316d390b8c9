/*
 * Result screen that rebuilds a row of unit icons from the battle party on every BringIn, then
 * waits for the player to leave. The first BringIn wires the OK and damage-info buttons and plays
 * the result sound, guarded by m_bInit; later calls only rebuild the icons. The OK button, the
 * back key and the auto-retry flag all leave by the same path, which releases the battle and moves
 * the main state to EndGame.
 */
using UnityEngine;
using System.Collections.Generic;

public class ElbaResult_Clear : UIBase
{
    public Transform m_UnitListTr;
    public tk2dUIItem m_Btn_Ok;
    public tk2dUIItem m_BtnDamageInfo;

    private List<ElbaUnitIconObj> m_aUnitList = new List<ElbaUnitIconObj>();

    private bool m_bReceive = false;


    public override void BringIn()
    {
        base.BringIn();

        if (!m_bInit)
        {
            m_Btn_Ok.OnClick += OkBtnUI;
            m_BtnDamageInfo.OnClick += TouchDamageInfo;
            m_BtnDamageInfo.gameObject.SetActive(GameData.bDamageInfo);

            SoundManager.instance.playFxSound(SoundIndex.Gacha_result);
            m_bInit = true;
        }

        // Runs on every BringIn; icons from an earlier call are destroyed and m_aUnitList cleared
        // before a fresh set of icons is instantiated.
        for (int i = 0; i < m_aUnitList.Count; ++i)
        {
            if (m_aUnitList[i] != null)
                Destroy(m_aUnitList[i].gameObject);
        }
        m_aUnitList.Clear();
        set_ParyUnitList();
    }

    public override bool Check_BackKeyEvent()
	{
        OkBtnUI();

        return false;
	}

    // Update is called once per frame
    void Update()
    {
        // While GameData.bAutoRetry is set, the screen leaves from Update on every frame it is
        // active, without waiting for a press.
        if(GameData.bAutoRetry)
        {
            OkBtnUI();
        }
    }

    void set_ParyUnitList()
    {
        Object _pIconObj = Resources.Load("UI_RH/ElbaUI/" + "ElbaUnitIconObj");

        for (int i = 0; i < GameData.battlePartyList.Count; ++i)
        {
            GameObject _pObj = Instantiate(_pIconObj) as GameObject;
            ElbaUnitIconObj _pIcon = _pObj.GetComponent<ElbaUnitIconObj>();

            // Each icon gets the user unit data and the Elba data looked up with the same party
            // entry; every entry in battlePartyList gets an icon.
            _pIcon.set_ElbaClickUnitIcon(UserMain.instance.get_UnitData(GameData.battlePartyList[i]), ElbaManager.instance.get_HeroElbaUnitData(GameData.battlePartyList[i]), null);
            _pObj.transform.parent = m_UnitListTr;
            _pIcon.transform.localPosition = get_PartyListItemPos(i);
            m_aUnitList.Add(_pIcon);
        }
    }

    Vector3 get_PartyListItemPos(int _index)
    {
        // Icons step 120 units right from -240, so index 0 sits at -240, index 2 at 0 and index 4
        // at 240.
        return new Vector3(-240 + (_index * 120), 0, 0);
    }

    void OkBtnUI()
    {
        BattleManager.instance.set_BattleState(BattleState.ReleaseBattle);
        Main.instance.set_State(MainState.EndGame);
    }

    void TouchDamageInfo()
    {
        PopUpManager.instance.addPopDialog(PopUpUI.DamageRankingVSPopUp, null);
    }
}
