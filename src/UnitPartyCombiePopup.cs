/*
 * Shows up to three combination rows for the unit in GameData.SelectedUnit. SetData creates the
 * rows once and then calls Refresh, which reads the unit's three aPartyCombie slots into those
 * rows. The exit button asks UI_UnitMain to close this view when that screen is the current UI.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnitPartyCombiePopup : MonoBehaviour
{

    #region Field

    private UnitData unitData;

    public GameObject CombieListItemPrefab;
    public CustomGrid listGrid;
    public tk2dUIItem BtnOut;

    private List<UnitCombieListItem> combieList = new List<UnitCombieListItem>();

    #endregion Field

    #region Unity_Execution_Func

    void Awake()
    {
        BtnOut.OnClick += OnClick_Exit;
    }

    #endregion Unity_Execution_Func

    #region Func

    public void SetData()
    {
        // The three rows are created on the first call only; later calls just refresh their
        // contents.
        if (combieList.Count == 0)
        {
            GameObject tempObj;

            for (int i = 0; i < 3; ++i)
            {
                tempObj = Instantiate(CombieListItemPrefab) as GameObject;
                tempObj.transform.parent = listGrid.transform;
                tempObj.transform.localPosition = new Vector3(0, 0, -1);

                combieList.Add(tempObj.GetComponent<UnitCombieListItem>());
            }

            listGrid.Reposition();
        }

        Refresh();
    }

    public void Refresh()
    {
        unitData = GameData.SelectedUnit;

        int index = 0;

        PartyCombieTableData pData = null;
        // Each row is hidden first, and valid combinations are packed toward the front using
        // index. For example, slots {5, 0, 7} fill rows 0 and 1 and leave row 2 hidden. This works
        // because index never passes i, so a row is shown only after it has been hidden.
        for (int i = 0; i < combieList.Count; ++i)
        {
            combieList[i].gameObject.SetActive(false);
            if (unitData.unitTableData.aPartyCombie[i] <= 0)
                continue;

            pData = TableDataManager.instance.get_PartyCombieData(unitData.unitTableData.aPartyCombie[i]);

            if (pData != null)
            {
                combieList[index].gameObject.SetActive(true);
                combieList[index++].setUnitMainData(pData, unitData.unitTableID);
            }
        }
    }

    public void OnClick_Exit()
    {
        UIBase tempBase = UIManager.instance.NowUiBase();
        // Closing only acts when the current UI is the unit main screen.
        if (tempBase != null && tempBase.uiInfoType == UI_InfoType.Unit_Main)
        {
            UI_UnitMain tempUI = tempBase as UI_UnitMain;
            tempUI.DestroyPartyCombie();
        }
    }

    #endregion Func
}
