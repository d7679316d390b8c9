/*
 * Shows summed alchemy option values for a party, either combined over every unit's equipment or
 * for one chosen unit. SetData stores up to five units and a dictionary of alchemy data keyed by
 * unit table ID, creates unit icons on the buttons and starts in the combined view because
 * selectBtnIndex starts at 5. A click stores the button index; 5 means the combined view and 0 to
 * 4 mean one unit. Both views flatten option lists, sort them and merge equal option types into
 * one list item by adding values, caching the items in two dictionaries keyed by option type.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_RankAlchemyInfo : MonoBehaviour
{
    [Header("[Object]")]
    public GameObject UnitOptionObj;
    public GameObject OptionAllObj;

    [Header("[Scroll]")]
    public tk2dUIScrollableArea OptionAllScroll;
    public CustomGrid OptionAllGrid;
    public tk2dUIScrollableArea UnitOptionScroll;
    public CustomGrid UnitOptionGrid;
    public tk2dUIItem BtnExit;

    [Header("[EquipAlchemy Info]")]
    public List<EquipAlchemyListItem> EquipAlchemyList = new List<EquipAlchemyListItem>();

    [Header("[Empty Info]")]
    public TextLabel TxtEmptyAlchemy;

    [Header("[Btns]")]
    public List<tk2dUIItem> BtnUnit = new List<tk2dUIItem>();
    public List<tk2dSlicedSprite> BtnUnitBg = new List<tk2dSlicedSprite>();


    /// <summary>
    /// Index 5 selects the combined view and 0 to 4 select a unit slot; index 5 can come from a
    /// click only when BtnUnit has a sixth button.
    /// </summary>
    private int selectBtnIndex = 5;
    private List<UnitData> unitList = new List<UnitData>();
    /// <summary>
    /// Keyed by unit table ID, as SetSelectUnitOption looks it up; each value holds the alchemy
    /// entries of that unit.
    /// </summary>
    private Dictionary<int, List<AlchemyData>> equipAlchemyDic = new Dictionary<int, List<AlchemyData>>();
    /// <summary>
    /// Filled in slot order, so entry i belongs to button i and unitList[i].
    /// </summary>
    private List<Unit_IconObj> unitIconList = new List<Unit_IconObj>();

    /// <summary>
    /// Option type to list item for the combined view; built once and then reused.
    /// </summary>
    private Dictionary<int, AlchemyOptionListItem> dicOptionAllListItem = new Dictionary<int, AlchemyOptionListItem>();
    /// <summary>
    /// Option type to list item for the unit view; reset and reused each time a unit is chosen.
    /// </summary>
    private Dictionary<int, AlchemyOptionListItem> dicUnitOptionListItem = new Dictionary<int, AlchemyOptionListItem>();


    void Awake()
    {
        // OnClick_Unit is shared by every unit button and finds the clicked one by comparison.
        this.BtnExit.OnClick += this.OnClick_Exit;

        for (int i = 0; i < this.BtnUnit.Count; i++)
        {
            this.BtnUnit[i].OnClickUIItem += this.OnClick_Unit;
        }
    }

    public void SetData(List<UnitData> _unitList, Dictionary<int, List<AlchemyData>> _equipAlchemyDic)
    {
        // The list and dictionary are stored as passed, not copied.
        this.unitList = _unitList;
        this.equipAlchemyDic = _equipAlchemyDic;

        this.TxtEmptyAlchemy.text = TextData.AlchemyUIText[21];

        // Buttons are built first because the unit view reads unitIconList.
        this.SetUnitBtn();
        this.SetUnitBtnCursor();
        this.SetOptionAllView(true);
    }

    private Unit_IconObj make_PartyIconObj(Transform _parent)
    {
        return UIManager.instance.MakeUnitIconObj(_parent, DefineClass.gUIZFrontPos);
    }

    /// <summary>
    /// Only the first five slots get units; slots beyond unitList.Count are hidden, so their
    /// buttons can't be clicked.
    /// </summary>
    private void SetUnitBtn()
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < unitList.Count)
            {
                Unit_IconObj objUnit = null;
                objUnit = make_PartyIconObj(this.BtnUnit[i].transform);
                objUnit.transform.localScale = new Vector3(0.6f, 0.6f, 1);
                objUnit.transform.localPosition = new Vector3(0, 3, -1);
                objUnit.set_UnitData(unitList[i]);

                // Icons are appended, keeping list order equal to slot order.
                unitIconList.Add(objUnit);
                this.BtnUnit[i].gameObject.SetActive(true);
            }
            else
            {
                this.BtnUnit[i].gameObject.SetActive(false);
                continue;
            }
        }
    }

    /// <summary>
    /// Walks every button so only the one at selectBtnIndex shows the on sprite.
    /// </summary>
    private void SetUnitBtnCursor()
    {
         for (int i = 0; i < this.BtnUnit.Count; i++)
         {
             if (this.selectBtnIndex == i)
                 this.BtnUnitBg[i].SetSprite("CommonButton_nOn");
             else
                 this.BtnUnitBg[i].SetSprite("CommonButton_nOff");
         }
    }

    /// <summary>
    /// Both fillers run; each returns early unless selectBtnIndex fits its mode, so only the
    /// visible view gets filled.
    /// </summary>
    private void SetOptionAllView(bool _view)
    {
        this.OptionAllObj.SetActive(_view);
        this.SetOptionAll();

        this.UnitOptionObj.SetActive(!_view);
        this.SetSelectUnitOption();
    }

    private void SetOptionAll()
    {
        if (this.selectBtnIndex < 5)
            return;

        this.TxtEmptyAlchemy.gameObject.SetActive(false);

        // A null or empty dictionary shows the empty text and hides the panel that
        // SetOptionAllView just turned on.
        if (this.equipAlchemyDic == null || this.equipAlchemyDic.Count == 0)
        {
            this.TxtEmptyAlchemy.gameObject.SetActive(true);
            this.OptionAllObj.SetActive(false);
        }
        else
        {
            // Gathers every option from every alchemy entry of every unit into one list.
            Dictionary<int, List<AlchemyData>>.Enumerator dicEnum = this.equipAlchemyDic.GetEnumerator();
            List<AlchemyOptionData> equipAlchemyList = new List<AlchemyOptionData>();
            // 전체 focus용 리스트 만들기
            while (dicEnum.MoveNext())
            {
                int index = 0;
                while (index < dicEnum.Current.Value.Count)
                {
                    List<AlchemyOptionData> optionDataList = dicEnum.Current.Value[index].OptionList;
                    for (int i = 0; i < optionDataList.Count; i++)
                    {
                        equipAlchemyList.Add(optionDataList[i]);
                    }
                    index++;
                }
            }
            // 정렬
            equipAlchemyList.Sort(new AlchemyOptionDataCompare());

            int displayIndex = 0;
            // Items are built only while the cache is empty; later visits reuse them untouched, so
            // their values are not summed again.
            if (this.dicOptionAllListItem.Count == 0)
            {
                for (int i = 0; i < equipAlchemyList.Count; i++)
                {
                    // Equal option types share one row; values 5 then 3 for one type make a single
                    // item created with 5 and then given AddValue(3).
                    if (this.dicOptionAllListItem.ContainsKey((int)equipAlchemyList[i].Option))
                    {
                        this.dicOptionAllListItem[(int)equipAlchemyList[i].Option].AddValue(equipAlchemyList[i].Value);
                    }
                    else
                    {
                        GameObject gObj = (GameObject)GameObject.Instantiate(Resources.Load("UI_RH/ListItem/AlchemyOptionListItem"));

                        gObj.transform.parent = this.OptionAllGrid.transform;
                        gObj.transform.localPosition = new Vector3(0, 0, -1);
                        gObj.transform.localScale = new Vector3(0.9f, 0.9f, 1);

                        AlchemyOptionListItem item = gObj.GetComponent<AlchemyOptionListItem>();
                        // displayIndex grows only for new items, so rows follow the sorted order
                        // of each type's first appearance.
                        item.SetData(equipAlchemyList[i].Option, equipAlchemyList[i].Value, displayIndex++, false);
                        this.dicOptionAllListItem.Add((int)equipAlchemyList[i].Option, item);
                    }
                }

            }

            // With 4 rows and a cell height of 40 the content length is 4 * 40 + 10 = 170; Value 0
            // scrolls back to the top.
            this.OptionAllScroll.ContentLength = this.dicOptionAllListItem.Count * this.OptionAllGrid.CellHeight + 10;
            this.OptionAllScroll.Value = 0;
            this.OptionAllGrid.Reposition();
        }
    }

    /// <summary>
    /// Returns null when the unit has no alchemy entry, which the caller treats as empty.
    /// </summary>
    public List<AlchemyData> UnitAlchemyList(int _unitIndex)
    {
        if (this.equipAlchemyDic.ContainsKey(_unitIndex))
        {
            return this.equipAlchemyDic[_unitIndex];
        }
        return null;
    }

    private void SetSelectUnitOption()
    {
        if (this.selectBtnIndex >= 5)
            return;

        this.TxtEmptyAlchemy.gameObject.SetActive(false);
        
        // The unit is read through the icon list, so selectBtnIndex must be below
        // unitIconList.Count; hidden buttons keep it there.
        UnitData unitdata = this.unitIconList[this.selectBtnIndex].m_Data;
        List<AlchemyData> _equipAlchemyList = this.UnitAlchemyList(unitdata.unitTableID);

        if (_equipAlchemyList == null)
        {
            this.TxtEmptyAlchemy.gameObject.SetActive(true);
            this.UnitOptionObj.SetActive(false);
        }
        else
        {
            // One EquipAlchemyListItem per equipment slot, so EquipAlchemyList must be at least as
            // long as equipmentArr.
            for (int i = 0; i < unitdata.equipmentArr.Length; i++)
            {
                this.EquipAlchemyList[i].SetData(unitdata, i, null);
            }

            List<AlchemyOptionData> unitAlchemyList = new List<AlchemyOptionData>();
            for (int i = 0; i < _equipAlchemyList.Count; i++)
            {
                List<AlchemyOptionData> optionDataList = _equipAlchemyList[i].OptionList;
                for (int j = 0; j < optionDataList.Count; j++)
                {
                    unitAlchemyList.Add(optionDataList[j]);
                }
            }
            unitAlchemyList.Sort(new AlchemyOptionDataCompare());

            // Cached items are reset before summing so totals from the previously chosen unit do
            // not carry over.
            Dictionary<int, AlchemyOptionListItem>.Enumerator dicEnum = this.dicUnitOptionListItem.GetEnumerator();
            while (dicEnum.MoveNext())
            {
                dicEnum.Current.Value.InitValue();
            }

            int displayIndex = 0;
            for (int i = 0; i < unitAlchemyList.Count; i++)
            {
                if (this.dicUnitOptionListItem.ContainsKey((int)unitAlchemyList[i].Option))
                {
                    this.dicUnitOptionListItem[(int)unitAlchemyList[i].Option].AddValue(unitAlchemyList[i].Value);
                    // A reused item is switched on again whenever its option type appears for this
                    // unit.
                    this.dicUnitOptionListItem[(int)unitAlchemyList[i].Option].gameObject.SetActive(true);
                }
                else
                {
                    GameObject gObj = (GameObject)GameObject.Instantiate(Resources.Load("UI_RH/ListItem/AlchemyOptionListItem"));

                    gObj.transform.parent = this.UnitOptionGrid.transform;
                    gObj.transform.localPosition = new Vector3(0, 0, -1);
                    gObj.transform.localScale = new Vector3(0.9f, 0.9f, 1);

                    AlchemyOptionListItem item = gObj.GetComponent<AlchemyOptionListItem>();
                    item.SetData(unitAlchemyList[i].Option, unitAlchemyList[i].Value, displayIndex++, false);
                    this.dicUnitOptionListItem.Add((int)unitAlchemyList[i].Option, item);
                }
            }
            // Only active items are counted because the cache can hold items for option types this
            // unit lacks; 3 active rows of 40 give a length of 120.
            int maxDisplays = 0;
            dicEnum = this.dicUnitOptionListItem.GetEnumerator();
            while (dicEnum.MoveNext())
            {
                if (dicEnum.Current.Value.gameObject.activeSelf)
                {
                    maxDisplays++;
                }
            }

            this.UnitOptionScroll.ContentLength = maxDisplays * this.UnitOptionGrid.CellHeight;
            this.UnitOptionScroll.Value = 0;
            this.UnitOptionGrid.Reposition();
        }
    }

    private void OnClick_Unit(tk2dUIItem _item)
    {
        for (int i = 0; i < this.BtnUnit.Count; i++)
        {
            if (this.BtnUnit[i] == _item)
            {
                this.selectBtnIndex = i;
                this.SetUnitBtnCursor();
                // Index 5 turns on the combined view; any other index turns on the unit view.
                this.SetOptionAllView(i != 5 ? false : true);
            }
        }
    }

    private void OnClick_Exit()
    {
        // Closing destroys the whole popup object, including the cached list items under it.
        Destroy(this.gameObject);
    }
}
