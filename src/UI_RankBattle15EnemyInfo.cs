/*
 * Popup that shows the opponent in a 15-mode rank battle. The first BringIn wires the close
 * button, takes battleEnemyUser from RankBattle15Manager and passes it to the info object. Backing
 * out releases that object, and the close button releases the UI through UIManager.
 */
using UnityEngine;

public class UI_RankBattle15EnemyInfo : UIBase
{
    public RankBattle15UIObj m_EnemyInfoObj;

    public tk2dUIItem m_CloseBtn;

    private RankBattle15_UserData m_UserData;
    //--------------------------------------------------------------------------------
    RankBattle15_UserData userData { get { return m_UserData; } }
    public override void BringIn()
    {
        base.BringIn();

        if (m_bInit == false)
        {
            m_bInit = true;

            m_CloseBtn.OnClick += closeUI;

            m_UserData = RankBattle15Manager.instance.battleEnemyUser;

            if (m_EnemyInfoObj != null)
            {
                m_EnemyInfoObj.set_Data(m_UserData);
            }
        }
    }

    public override void backPopUp()
    {
        base.backPopUp();

        Release();
    }

    void Release()
    {
        if (m_EnemyInfoObj != null)
        {
            m_EnemyInfoObj.Release();
        }
    }
    void closeUI()
    {
        UIManager.instance.release_UI();
    }
}
