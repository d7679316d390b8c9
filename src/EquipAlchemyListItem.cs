/*
 * Shows one equipment slot and its two alchemy slots for a unit in the unit-bag alchemy screen.
 * SetData stores the unit, equipment type and parent screen, then redraws the equipment icon and
 * the alchemy slots. RefreshSetAlchemyInfo locks both slots and unlocks as many as the equipment's
 * table allows. Slots with alchemy data get an item icon. The data comes from the user's own store
 * or from an opponent's data, depending on the open UI. Slot touches go to the item icons, and the
 * selection cursor is shared with the parent screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class EquipAlchemyListItem : MonoBehaviour {
    
    #region 변수/프로퍼티

    private UnitData unitData = null;
    private EquipmentType equipType;
    private UI_UnitBagAlchemyInfo uiUnitBagAlchemyInfo;

    [Header("[Base Equip Icon]")]
    public tk2dSprite IconBaseEquip;
    
    [Header("[Parent Tr]")]
    public Transform EquipItemTr;
    public List<Transform> AlchemyIconTrList;

    [Header("[Lock Icon]")]
    public List<GameObject> LockIconList;

    [Header("[Slot Btns]")]
    public List<tk2dUIItem> SlotBtns;
    public Transform SelectCursor;

    /// <summary>
    /// -1 means no slot is selected.
    /// </summary>
    private int currentCursor = -1;                           // 현재 선택된 슬롯
    /// <summary>
    /// Filled by MakeItemIcon so the touch handlers can forward presses to the icon in the same
    /// slot.
    /// </summary>
    private Item_IconObj[] AlchemyIconObjList = new Item_IconObj[2];
    private Equipment_IconObj equipIconObj;

    public int EquipType { get { return (int)equipType; } }
    public int CurrentCursor { get { return currentCursor; } }

    #endregion

    #region Public Func

    void Awake()
    {
        // Only slot buttons 0 and 1 are wired, so SlotBtns, LockIconList and AlchemyIconTrList
        // each need at least two entries.
        SlotBtns[0].OnDown += SlotOne_TouchDown;
        SlotBtns[0].OnRelease += SlotOne_TouchRelease;

        SlotBtns[1].OnDown += SlotTwo_TouchDown;
        SlotBtns[1].OnRelease += SlotTwo_TouchRelease;
    }

    public void SetData(UnitData _unitData, int _equipIndex, UI_UnitBagAlchemyInfo _uiUnitBagAlchemyInfo)
    {
        unitData = _unitData;
        equipType = (EquipmentType)_equipIndex;
        uiUnitBagAlchemyInfo = _uiUnitBagAlchemyInfo;
        // A new unit or equipment always starts with no slot selected and the cursor hidden.
        currentCursor = -1;
        SelectCursor.gameObject.SetActive(false);

        SetEquipItemInfo();
        RefreshSetAlchemyInfo();
    }

    public void RefreshSetAlchemyInfo()
    {
        // Icons from an earlier unit are hidden rather than destroyed, so MakeItemIcon can reuse
        // them.
        for(int i = 0; i < AlchemyIconTrList.Count; i ++)
        {
            if(AlchemyIconTrList[i].childCount > 0)
            {
                AlchemyIconTrList[i].GetChild(0).gameObject.SetActive(false);
            }
        }

        // Every slot starts locked; only those below the equipment's AlchemySlotCnt are unlocked
        // below.
        for (int i = 0; i < 2; i++)
        {
            LockIconList[i].SetActive(true);
        }

        EquipmentTableData equipTableData = unitData.equipmentArr[(int)equipType].table;

        int alchemySlotCnt = 0;                

        alchemySlotCnt = equipTableData.AlchemySlotCnt();

        AlchemyData pAlchemyData = null;
        for (int i = 0; i < alchemySlotCnt; i++)
        {
            // Slot keys combine type and position, e.g. equipment type 3 slot 1 gives 31.
            int slotIndex = (int)equipTableData.equipmentType * 10 + i;

            UIBase pUiBase = UIManager.instance.NowUiBase();

            // A reference match with the user's own unit reads the user's data; otherwise the open
            // UI decides whose alchemy data is shown, and unknown screens fall back to the user's
            // store.
            if (unitData == UserMain.instance.get_UnitData(unitData.unitTableID))
            {
                pAlchemyData = UserMain.instance.GetAlchemyData(unitData.unitTableID, slotIndex);
            }
            else if (pUiBase != null && pUiBase.uiInfoType == UI_InfoType.RankBattle_GameEnter)
            {
                pAlchemyData = RankBattleManager.instance.battleEnemyUser.GetAlchemyData(unitData.unitTableID, slotIndex);
            }
            else if (pUiBase != null && pUiBase.uiInfoType == UI_InfoType.RankBattle15_EnemyInfo)//유저정보
            {
                pAlchemyData = RankBattle15Manager.instance.battleEnemyUser.GetAlchemyData(unitData.unitTableID, slotIndex);
            }
            else if (pUiBase != null && pUiBase.uiInfoType == UI_InfoType.RankBattleEnemyInfo)
            {
                pAlchemyData = RankBattleManager.instance.UIRankUIUserData.GetAlchemyData(unitData.unitTableID, slotIndex);
            }
            else if (pUiBase != null && pUiBase.uiInfoType == UI_InfoType.ChallengerEnemyInfo)
            {
                pAlchemyData = ColosseumOfBloodManager.instance.RankUiUserData.GetAlchemyData(unitData.unitTableID, slotIndex);
            }
            else
            {
                pAlchemyData = UserMain.instance.GetAlchemyData(unitData.unitTableID, slotIndex);
            }

            // An unlocked slot with no data stays empty, and the icon is hidden.
            if (pAlchemyData == null)
            {
                LockIconList[i].SetActive(false);
                if (AlchemyIconTrList[i].childCount > 0)
                {
                    AlchemyIconTrList[i].GetChild(0).gameObject.SetActive(false);
                }
            }
            else if (pAlchemyData != null)
            {
                LockIconList[i].SetActive(false);
                // The flag is true only for the user's own unit; it also decides whether the
                // icon's alchemy info popup is enabled.
                MakeItemIcon(unitData == UserMain.instance.get_UnitData(unitData.unitTableID), i);
            }
        }
    }

    /*
    * 슬롯 아이템 아이템 아이콘 생성
    */
    private void MakeItemIcon(bool _myFlg, int _slotIndex)
    {
        int slotIndex = (int)equipType * 10 + _slotIndex;

        Item_IconObj pIcon = null;
        // An existing child icon is reused, so a slot never gains a second icon across refreshes.
        if (AlchemyIconTrList[_slotIndex].childCount > 0)
        {
            GameObject pChildObj = AlchemyIconTrList[_slotIndex].GetChild(0).gameObject;
            pIcon = pChildObj.GetComponent<Item_IconObj>();
        }
        else
        {
            pIcon = UIManager.instance.MakeItemIconObj(AlchemyIconTrList[_slotIndex], Vector3.zero);
        }
        pIcon.transform.localScale = Vector3.one;
        pIcon.set_IconData(MoneyType.Alchemy, unitData.unitTableID, null, slotIndex, _myFlg);
        pIcon.GlowEffectOn(false);
        pIcon.IsAlchemyPopupInfoView = _myFlg;
        pIcon.gameObject.SetActive(true);

        AlchemyIconObjList[_slotIndex] = pIcon;
    }
#endregion

    public bool FirstSelectCursor()
    {
        // Picks the first unlocked slot. It still returns true when SetSelectCursor exits early
        // for lack of a parent screen.
        for(int i = 0; i < LockIconList.Count; i ++)
        {
            if(LockIconList[i].activeSelf == false)
            {
                SetSelectCursor(i);
                return true;
            }
        }
        return false;
    }

    private void SlotOne_TouchDown()
    {
        Touch_Down(0);
    }

    private void SlotTwo_TouchDown()
    {
        Touch_Down(1);
    }

    private void Touch_Down(int _index)
    {
        // Touches are ignored until SetData has given a parent screen.
        if(uiUnitBagAlchemyInfo == null)
        {
            return;
        }

        // Only a visible icon receives the press; a hidden leftover icon is skipped.
        if (AlchemyIconTrList[_index].childCount > 0 && AlchemyIconTrList[_index].GetChild(0).gameObject.activeSelf == true)
        {
            AlchemyIconObjList[_index].Touch_Down();
        }
    }

    private void SlotOne_TouchRelease()
    {
        Touch_Release(0);
    }

    private void SlotTwo_TouchRelease()
    {
        Touch_Release(1);
    }

    private void Touch_Release(int _index)
    {
        if (uiUnitBagAlchemyInfo == null)
        {
            return;
        }

        // 잠금 아이콘이 켜저 있으면.
        if (LockIconList[_index].activeSelf)
        {
            string strPop = string.Empty;
            // A locked slot shows AlchemyUIText[46] formatted with a different FreeCompanyText
            // entry for each slot, then stops.
            if(_index == 0)
                strPop = string.Format(TextData.AlchemyUIText[46], TextData.FreeCompanyText[2]);
            else if(_index == 1)
                strPop = string.Format(TextData.AlchemyUIText[46], TextData.FreeCompanyText[4]);

            PopUpManager.instance.addTimePopDialog(strPop);

            return;
        }

        //슬롯에 아이템 아이콘이 있을 경우
        if (AlchemyIconTrList[_index].childCount > 0 && AlchemyIconTrList[_index].GetChild(0).gameObject.activeSelf == true)
        {
            AlchemyIconObjList[_index].Touch_Release();
        }

        // Touching the slot already selected leaves the cursor as it is; otherwise the parent's
        // EquipAlchemySelectCursorRelease runs before this slot takes the cursor.
        if (currentCursor != _index && LockIconList[_index].activeSelf == false)
        {
            // 모두 끄고...
            uiUnitBagAlchemyInfo.EquipAlchemySelectCursorRelease();
            // 선택된 아이템 인덱스 아이콘 켜짐...

            SetSelectCursor(_index);
        }
    }

    /// <summary>
    /// 선택된 커서 끄기
    /// </summary>
    public void SelectCursorRelease()
    {
        currentCursor = -1;
        SelectCursor.gameObject.SetActive(false);
    }

    private void SetSelectCursor(int _slotNo)
    {
        if(uiUnitBagAlchemyInfo == null)
        {
            return;
        }

        currentCursor = _slotNo;
        SelectCursor.gameObject.SetActive(true);
        // Registers this item with the parent screen as the one holding the selection.
        uiUnitBagAlchemyInfo.SetSelectEquipAlchemy(this);

        Vector3 slotPos = SlotBtns[_slotNo].transform.localPosition;
        // The cursor follows the slot button's position, shifted by -210 on z.
        SelectCursor.localPosition = new Vector3(slotPos.x, slotPos.y, slotPos.z - 210f);
    }

    private void SetEquipItemInfo()
    {
        // Type 0 keeps the prefab's base sprite; type 2, for example, sets "Equip_lock_2".
        if (((int)equipType) > 0)
        {
            IconBaseEquip.SetSprite("Equip_lock_" + ((int)equipType));
        }

        if (unitData.check_UnLockEquipment(unitData.equipmentArr[(int)equipType].table.equipmentType, unitData.upgradeNum))
        {
            Equipment_IconObj pEquipIconObj = null;

            if (equipIconObj == null)
            {
                // The equipment icon is loaded from Resources once and reused on later calls.
                GameObject pIconObj = Instantiate(Resources.Load("UI_RH/ListItem/Equipment_IconObj")) as GameObject;
                pEquipIconObj = pIconObj.GetComponent<Equipment_IconObj>();
            }
            else
            {
                pEquipIconObj = equipIconObj;
            }
            pEquipIconObj.gameObject.SetActive(true);
            pEquipIconObj.transform.parent = EquipItemTr;
            pEquipIconObj.transform.localScale = Vector3.one;
            pEquipIconObj.transform.localPosition = new Vector3(0, 0, -2.5f);

            EquipmentData data = unitData.equipmentArr[(int)equipType];
            pEquipIconObj.set_EquipData(data, (int)equipType, 1.0f, null, false, false);
            // The collider is turned off so the equipment icon takes no touches.
            pEquipIconObj.m_Collider.collider.enabled = false;
            pEquipIconObj.ViewAlchemyInfo(false);

            equipIconObj = pEquipIconObj;
        }
        else
        {
            // When the equipment is locked for this unit's upgrade level, any earlier icon is
            // hidden.
            if (equipIconObj != null)
            {
                equipIconObj.gameObject.SetActive(false);
            }
        }
    }

    public int EquipCount()
    {
        int cnt = 0;

        for(int i = 0; i < AlchemyIconTrList.Count; i ++)
        {
            // A slot counts only when it is unlocked and its first child icon is active; it then
            // adds its child count.
            bool bFlg = true;
            // 슬롯에 아이템이 없..||금지기호  연금 아이콘이  켜져있지 않다..
            Transform alchemyIconTr = null;
            if ( AlchemyIconTrList[i].childCount > 0)
            {
                alchemyIconTr = AlchemyIconTrList[i].GetChild(0);
                if (alchemyIconTr.gameObject.activeSelf == false)
                {
                    bFlg = false;
                }

            }
            else
            {
                bFlg = false;
            }

            if (LockIconList[i].activeSelf == false && bFlg)
            {
                cnt += AlchemyIconTrList[i].childCount;
            }
        }

        return cnt;
    }

    /// <summary>
    /// 현재 해당 슬롯에 연금이 존재하는지
    /// </summary>
    /// <returns></returns>
    public bool ExistAlchemyToSelectSlot()
    {
        // True only when a slot is selected and its first child icon is active.
        if(currentCursor >= 0 && AlchemyIconTrList[currentCursor].childCount > 0)
        {
            Transform alchemyIconTr = AlchemyIconTrList[currentCursor].GetChild(0);
            if (alchemyIconTr == null || alchemyIconTr.gameObject.activeSelf == false)
            {
                return false;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// 선택된 연금 id 반환
    /// </summary>
    /// <returns></returns>
    public AlchemyData SelectAlchemyData()
    {
        // Always reads from the user's own alchemy store, with the slot key built from the table's
        // equipment type and the cursor; with no slot selected the cursor of -1 goes into that
        // key.
        EquipmentTableData equipTableData = unitData.equipmentArr[(int)equipType].table;
        int slotIndex = (int)equipTableData.equipmentType * 10 + currentCursor;

        AlchemyData pAlchemyData = UserMain.instance.GetAlchemyData(unitData.unitTableID, slotIndex);

        return pAlchemyData;
    }
}
