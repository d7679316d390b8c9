/*
 * Facade between battle code and the active InGameUI. Most methods forward to m_InGameUI; some do
 * so only when it exists, or only when it reports the InGameUI info type. set_InGameUI must run
 * first, since it caches the UI transform and base position used by hide_InGameUI and creates the
 * selected-monster icon. That icon is shown through set_selectMonster, and init, reset, round
 * start and monster removal hide it. addInGameObj keeps a name-keyed set of container objects
 * under m_InGameObj, so repeated requests share one object.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameUIControl : MonoBehaviour
{
    public Transform m_InGameObj;
    /// <summary>
    /// Containers created by addInGameObj, keyed by name; this class only adds entries and never
    /// removes them.
    /// </summary>
    private Dictionary<string,GameObject> m_inGameObjList = new Dictionary<string, GameObject>();

	private InGameUI m_InGameUI;
	public InGameUI inGameUI
	{
		get{ return m_InGameUI;}
	}

    private Transform m_inGameUITrans;
    /// <summary>
    /// Local position of the UI captured in set_InGameUI; hiding offsets from this point.
    /// </summary>
    private Vector3 m_baseUIPos;

    public void set_DamageRank(int _raidIndex, int _rank, int _damgePer)
    {
        m_InGameUI.set_DamageRank(_raidIndex, _rank, _damgePer);
    }

	/// <summary>
	/// Call this before any method that uses m_InGameUI without a null check, such as
	/// set_DamageRank, hide_InGameUI or add_InGameUI.
	/// </summary>
	public void set_InGameUI(InGameUI _inGameUI)
	{
		m_InGameUI = _inGameUI;
        m_inGameUITrans = m_InGameUI.gameObject.transform;
        m_baseUIPos = m_inGameUITrans.localPosition;
		makeUnitIcon();	
    }

    /// <summary>
    /// Returns the container already stored under the name, or creates one parented to m_InGameObj.
    /// Two calls with the same name return the same GameObject.
    /// </summary>
    public GameObject addInGameObj(string _sObjName)
    {
        GameObject obj = null;
        if(!m_inGameObjList.ContainsKey(_sObjName))
        {
            obj = new GameObject(_sObjName);
            obj.transform.parent = m_InGameObj;
            m_inGameObjList.Add(_sObjName, obj);
        }

        return m_inGameObjList[_sObjName];
    }
	public void set_GuildBattleUnitDie(ComponentController _dieUnit,ComponentController _changeUnit, bool _bHero)
	{
		m_InGameUI.set_GuildBattleUnitDie(_dieUnit,_changeUnit, _bHero);
	}

	public void set_GuildBattleKillInfo(ComponentController _dieUnit,ComponentController _attackUnit)
	{
		m_InGameUI.set_GuildBattleKillInfo(_dieUnit,_attackUnit);
	}

	public void hide_InGameUI(bool bHide)
	{
        if (bHide)
		{
            // Moves the UI 1.5 screen widths to the left of its base position; on a 1280-wide
            // screen that shifts x by -1920.
            m_inGameUITrans.localPosition = m_baseUIPos + new Vector3(-(Screen.width * 1.5f), 0, 0);
		}else
		{
            // Showing springs from the current position to the local origin over one second, not
            // back to m_baseUIPos.
            AnimatePosition.Do(m_inGameUITrans.gameObject, EZAnimation.ANIM_MODE.FromTo, m_inGameUITrans.localPosition, Vector3.zero, EZAnimation.spring, 1f);
		}
    }

    public void init_InGameUI()
	{
		m_InGameUI.init_InGameUI();
		set_selectMonster(false);
    }

    public void reset_CtBossGameUI()
    {
        m_InGameUI.reset_CtBossGameUI();
        set_selectMonster(false);
    }

    public void reset_RankBattle15()
    {
        m_InGameUI.reset_RankBattle15();
    }

	public void add_InGameUI( int _index , ComponentController _pCon)
	{
        m_InGameUI.addIngameUnit(_index, _pCon);
	}

	public void set_RoundStart()
	{
		m_InGameUI.set_RoundStart();
        // Clears the effect show counter at the start of each round.
        EffectManager.instance.EffectShowCount = 0;
        set_selectMonster(false);
	}

    public void set_WavePerText(int per)
    {
        m_InGameUI.set_WavePerText(per);
    }

	public void remove_RoundMon(BattleRound _round)
	{
        // Monster removal is forwarded only in InGameUI mode, but the selection icon is hidden in
        // every mode.
        if (m_InGameUI.uiInfoType == UI_InfoType.InGameUI)
        {
            m_InGameUI.remove_RoundMon(_round);
        }
        set_selectMonster(false);
	}
	
	public void update_Hp(float _hp , ComponentController _con)
	{   
        if (m_InGameUI != null)
        {
            m_InGameUI.update_Hp(_hp, _con);
        }
	}

    public void set_RoundResult(RankBattle15Round _round, bool _bUserWin)
    {
        if (m_InGameUI != null)
        {
            m_InGameUI.set_RoundResult(_round, _bUserWin);
        }
    }

    public Vector3 get_UnitIconPos(ComponentController _pCon)
	{
		return m_InGameUI.get_UnitIconPos(_pCon);
	}

	public void skillCoolTimeEvent(ComponentController _pCon)
	{	
		m_InGameUI.skillCoolTimeEvent(_pCon);
	}

	public void getItemEffect(MoneyType type)
	{
        // The icon animation and item text updates are skipped unless the UI reports the InGameUI
        // info type.
        if (m_InGameUI.uiInfoType == UI_InfoType.InGameUI)
        {
            m_InGameUI.set_IconAni(type);
        }
	}

	public Vector3 get_ItemIconPos(MoneyType moneyType)
	{	
		return m_InGameUI.get_ItemIconPos(moneyType);
	}

	public void set_ItemText(MoneyType moneyType , int nTxt)
	{	
        if (m_InGameUI.uiInfoType == UI_InfoType.InGameUI)
        {
            m_InGameUI.set_ItemText(moneyType, nTxt);
        }
	}

	public void set_ActiveNextBtn(bool bActive)
	{
		m_InGameUI.set_ActiveNextBtn(bActive);
	}

    public void set_SkillCondiFailActive(bool _bActive, ComponentController _con)
    {
        // Outside rank battle 15 (playing or loading), only hero-team units are passed on; in
        // those two states units of any team are.
        if ((Main.instance.mainState != MainState.RankBattle15 && Main.instance.mainState != MainState.LoadRankBattle15) && _con.get_TeamType() != TeamType.Hero)
            return;

        if (m_InGameUI != null)
        {
            m_InGameUI.set_SkillCondiFailActive(_bActive, _con);
        }
    }

    public void set_selectHero(bool bHero, ComponentController _con)
    {
        m_InGameUI.set_selectHero(bHero, _con);
    }

    public void set_TimeTowerDebuff()
    {
        if (m_InGameUI != null)
        {
            m_InGameUI.set_TimeTowerDebuff();
        }
    }


    /// <summary>
    /// Icon of the currently selected monster, created once by makeUnitIcon and reused for each
    /// selection.
    /// </summary>
    private Unit_IconObj m_monSelect;
    public Transform m_pUnitIconTrans;
    /// <summary>
    /// Table id of the last shown monster; it keeps its value after the icon is hidden.
    /// </summary>
    public int m_nSelMonID;

	private void makeUnitIcon()
	{
		if(m_monSelect == null)
        {
            m_monSelect = UIManager.instance.MakeUnitIconObj(m_pUnitIconTrans, Vector3.zero);
			m_monSelect.transform.localScale = DefineClass.g0_75Vector;
        }
	}

    public void removeUnitIcon()
    {
        // After removal, set_selectMonster does nothing until makeUnitIcon runs again, and in this
        // class only set_InGameUI calls it.
        if (m_monSelect != null && m_monSelect.gameObject != null)
        {
            Destroy(m_monSelect.gameObject);
            m_monSelect = null;
        }
    }

	public void set_selectMonster(bool bSelect, ComponentController _con = null)
	{
        if (m_monSelect != null)
        {
            // The icon shows only when bSelect is true and a unit is given; any other call hides
            // it.
            if (bSelect && _con != null)
            {
                m_monSelect.gameObject.SetActive(bSelect);
                m_monSelect.set_UnitData(_con.get_UnitData());
                m_monSelect.set_Level(_con.get_UnitData().level);
                m_nSelMonID = _con.get_UnitTable().tableID;
            }
            else
            {
                m_monSelect.gameObject.SetActive(false);
            }
        }
	}

    public void init_EnterMonIcon()
    {
        if (m_InGameUI != null)
            m_InGameUI.init_EnterMonIcon();
    }

    public void set_EnterMonIcon(WaveMonData _data)
    {
        if (m_InGameUI != null)
            m_InGameUI.set_EnterMonIcon(_data);
    }

    public void remove_EnterMonIcon(WaveMonData _data)
    {
        if (m_InGameUI != null)
            m_InGameUI.remove_EnterMonIcon(_data);
    }

	public void set_GuildBattleAtkUp(int _addPer)
	{
		if(m_InGameUI != null)
			m_InGameUI.set_GuildBattleAtkUp(_addPer);
	}
}
