/*
 * Drives one slot of a unit lineup by comparing the player level with a slot unlock table. It
 * shows a locked slot with the required level, an empty add slot, or a unit icon with its STR
 * value. set_FreeCompanyInGameUnitIcon stores the unit and the click delegate, and button clicks
 * are passed back to that delegate with this slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class FreeCompanyInGameUnitIconObj : MonoBehaviour
{
    public tk2dUIItem m_Btn;
    public InGameUnitIcon m_UnitIcon;
    public tk2dSprite m_AddImg;
    public tk2dSprite m_StrImg;
    public TextLabel m_InfoText;
    public tk2dSprite m_LockImg;

    UnitData m_UnitData;
    FreeCompanyInGameUnitIconDel m_Del;

    public UnitData unitData { get { return this.m_UnitData; } }


    void Start()
    {
        // Subscribed once. BtnUI does nothing while no delegate is set, which is the case with the
        // two-argument overload.
        m_Btn.OnClick += BtnUI;
    }

    private void BtnUI()
    {
        if (this.m_Del != null)
        {
            m_Del(this);
        }
    }

    public void set_FreeCompanyInGameUnitIcon(UnitData _data, int _index, FreeCompanyInGameUnitIconDel _del)
    {
        // Setting the same non-null unit again returns at once, so the icon, lock state and
        // delegate from the earlier call stay in place.
        if (this.m_UnitData != null && _data == this.m_UnitData)
        {
            return;
        }

        m_UnitIcon.Release();

        this.m_UnitData = _data;

        // A level of 0 from get_LimitLevel means no table row covers the slot.
        int openLevelIndex = get_LimitLevel(_index);
        if (openLevelIndex <= UserMain.instance.playerLv)
        {
            set_Icon();
        }
        else
        {
            set_Lock(openLevelIndex);
        }

        this.m_Del = _del;
    }

    public void set_FreeCompanyInGameUnitIcon(UnitData _data, int _index)
    {
        set_FreeCompanyInGameUnitIcon(_data, _index, null);
    }

    /// <summary>
    /// Slot numbers start at 1, so index 2 is slot 3. The first row in list order whose openSlotNum
    /// is at least 3 gives its userLevel. Example: rows (2 slots, level 1) and (4 slots, level 20)
    /// give 20.
    /// </summary>
    int get_LimitLevel(int _index)
    {
        List<TownLimitTableData> dataList = TableDataManager.instance.get_LimitTableList(TownType.Mercenary);

        int slotIndex = _index + 1;
        for (int i = 0; i < dataList.Count; i++)
        {
            if (dataList[i].openSlotNum >= slotIndex)
                return dataList[i].userLevel;
        }

        return 0;
    }

    public void Release()
	{
        m_UnitIcon.Release();
	}

    void set_Icon()
    {
        this.m_Btn.collider.enabled = true;
        this.m_LockImg.gameObject.SetActive(false);

        if (unitData != null)
        {
            m_UnitIcon.gameObject.SetActive(true);
            m_UnitIcon.set_UnitIcon(unitData.unitTableID, unitData.upgradeNum);

            this.m_AddImg.gameObject.SetActive(false);
            this.m_StrImg.gameObject.SetActive(true);
            this.m_InfoText.gameObject.SetActive(true);

            this.m_InfoText.text = unitData.STR.ToString();
        }
        else
        {
            this.m_UnitIcon.Release();
            m_UnitIcon.gameObject.SetActive(false);

            this.m_AddImg.gameObject.SetActive(true);
            this.m_StrImg.gameObject.SetActive(false);
            this.m_InfoText.gameObject.SetActive(false);
        }
    }

    void set_Lock(int _openLevel)
    {
        // A locked slot's collider is off, so it cannot be clicked; the info text shows the
        // required level instead.
        this.m_Btn.collider.enabled = false;
        m_UnitIcon.gameObject.SetActive(false);
        this.m_StrImg.gameObject.SetActive(false);
        this.m_AddImg.gameObject.SetActive(false);
        this.m_LockImg.gameObject.SetActive(true);

        this.m_InfoText.gameObject.SetActive(true);
        this.m_InfoText.text = string.Format(TextData.TownText[14], _openLevel);
    }
}
