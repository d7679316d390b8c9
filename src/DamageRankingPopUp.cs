/*
 * Builds a damage ranking popup: one list for the player's hero units and, when an enemy scroll
 * area is assigned, a second list for monster units. Only units that are not towers, not raid
 * bosses and whose owner type is MINE get an item, created by make_DamageRankListItem and stacked
 * downward. The highest damageMeter across both lists, cut to an int, is handed to every item
 * through setDamageData, so both lists share one scale. Items are filled only after both loops
 * have run, and Release releases every item before the base release.
 */
using UnityEngine;
using System.Collections.Generic;

public class DamageRankingPopUp : PopupControl
{
	public GameObject RankListItemRes;
	public tk2dUIScrollableArea m_Scroll;
	public Transform m_ListTr;
	public tk2dUIItem m_CloseBtn;
	public tk2dUIScrollableArea m_EnemyScroll;
	public Transform m_EnemyListTr;

	private List<DamageList_Obj> m_RankList = new List<DamageList_Obj>();
	/// <summary>
	/// Item n sits at local y START_Y - TERM * n, e.g. the third item (n = 2) at 215 - 216 = -1,
	/// and a list's scroll length is its count times TERM.
	/// </summary>
	private float START_Y = 215f;
	private float TERM = 108f;
	private List<DamageList_Obj> m_EnemyRankList = new List<DamageList_Obj>();

	/// <summary>
	/// Reused by make_DamageRankListItem for every item: only y is rewritten, so z stays -1.
	/// </summary>
	private Vector3 listPos = new Vector3(0, 0, -1f);
	
	#region init

	public override void initPopUp(PopupData _popupData)
	{
		base.initPopUp(_popupData);

		// Building happens once; a second initPopUp would otherwise add the items again and
		// subscribe the close handler twice.
		if (!m_bInit)
		{
			m_bInit = true;

			m_CloseBtn.OnClick += TouchNoButton;

			int nMaxResult = 0;

			int i = 0;

			for (int u = 0; u < UnitManager.instance.heroUnitList.Count; ++u)
			{
                if (!UnitManager.instance.heroUnitList[u].isTowerUnit && !UnitManager.instance.heroUnitList[u].isRaidBoss && UnitManager.instance.heroUnitList[u].unitOwnerType == ComponentConst.USER_OWNER_TYPE.MINE)
				{
					if(nMaxResult < (int)UnitManager.instance.heroUnitList[u].damageMeter)
					{
						nMaxResult = (int)UnitManager.instance.heroUnitList[u].damageMeter;
					}

                    // i grows only when a unit is added, so skipped units leave no gap in the
                    // column.
                    m_RankList.Add(make_DamageRankListItem((ComponentController)UnitManager.instance.heroUnitList[u], m_ListTr, START_Y - TERM * i++));
				}
			}

			m_Scroll.ContentLength = m_RankList.Count * TERM;

			if(m_EnemyScroll != null)
			{
				// The enemy list starts again at START_Y, but nMaxResult keeps the hero maximum.
				i = 0;

				for (int u = 0; u < UnitManager.instance.monUnitList.Count; ++u)
				{
                    if (!UnitManager.instance.monUnitList[u].isTowerUnit && !UnitManager.instance.monUnitList[u].isRaidBoss && UnitManager.instance.monUnitList[u].unitOwnerType == ComponentConst.USER_OWNER_TYPE.MINE)
					{
						if(nMaxResult < (int)UnitManager.instance.monUnitList[u].damageMeter)
						{
							nMaxResult = (int)UnitManager.instance.monUnitList[u].damageMeter;
						}

                        m_EnemyRankList.Add(make_DamageRankListItem((ComponentController)UnitManager.instance.monUnitList[u], m_EnemyListTr, START_Y - TERM * i++));
					}
				}

                // These items get the maximum over heroes and monsters, because both loops have
                // already run.
                for (int u = 0; u < m_EnemyRankList.Count; ++u)
				{
					m_EnemyRankList[u].setDamageData( nMaxResult );
					m_EnemyRankList[u].setHealLog();
				}

				// 사이즈 조정.
				m_EnemyScroll.ContentLength = m_EnemyRankList.Count * TERM;
			}

			// Hero items are filled last so their scale also includes enemy damage.
			for (int u = 0; u < m_RankList.Count; ++u)
			{
				m_RankList[u].setDamageData( nMaxResult );
				m_RankList[u].setHealLog();
			}
		}
	}

	private DamageList_Obj make_DamageRankListItem(ComponentController _pCon, Transform _ListTr, float _posY)
	{
		GameObject pObj = GameObject.Instantiate(RankListItemRes) as GameObject;
		DamageList_Obj pTemp = pObj.GetComponent<DamageList_Obj>();

		// Parenting comes before localPosition so the position is relative to the list transform.
		pTemp.transform.parent = _ListTr;

		listPos.y	= _posY;
		pObj.transform.localPosition	= listPos;

		pTemp.set_ListItem(_pCon);

		return pTemp;
	}

	#endregion
	
	public override void Release ()
	{
		for (int u = 0; u < m_RankList.Count; ++u)
		{
			m_RankList[u].Release();
		}

		for (int i = 0; i < m_EnemyRankList.Count; ++i)
		{
			m_EnemyRankList[i].Release();
		}

		base.Release ();
	}
}
