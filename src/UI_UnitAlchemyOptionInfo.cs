/*
 * Lists the alchemy options on the selected unit's equipment, with one row per option kind, or
 * shows a message when there is nothing to list. SetData reads GameData.SelectedUnit and builds
 * the rows. RefreshData first destroys the existing rows and clears the dictionary, so a rebuild
 * does not feed values into old rows.
 */
using UnityEngine;
using System.Collections.Generic;


public class UI_UnitAlchemyOptionInfo : MonoBehaviour
{
    private UnitData                                    unitData;
    /// <summary>
    /// Keyed by the option's integer value, giving one row per option kind.
    /// </summary>
    private Dictionary<int, AlchemyOptionListItem>      dicOptionListItem = new Dictionary<int, AlchemyOptionListItem>();

    [Header("[Equip Alchemy]")]
    public TextLabel        TxtAlchemyEmpty;

    public tk2dUIScrollableArea Scroll;
    public CustomGrid           ListGrid;




    public void SetData()
    {
        unitData =  GameData.SelectedUnit;
        SetAlchemyData();
    }
    public void RefreshData()
    {
        Dictionary<int, AlchemyOptionListItem>.Enumerator itr = dicOptionListItem.GetEnumerator();
        while (itr.MoveNext())
        {
            itr.Current.Value.gameObject.SetActive(false);
            // Rows are destroyed during enumeration but removed from the dictionary only after the
            // loop, since changing it mid-enumeration would throw.
            Destroy(itr.Current.Value.gameObject);
        }

        dicOptionListItem.Clear();

        SetData();
    }




    public void SetAlchemyData()
    {
        bool bAlchemyExist = UserMain.instance.isEquipAlchemyExist(unitData);
        bool bAlchemyExist2 = false;
        // Checks the first six equipment slots for any grade of 4 or higher, compared as an
        // integer.
        for (int i = 0; i < 6; ++i)
        {
            if ((int)unitData.equipmentArr[i].table.grade >= 4)
            {
                bAlchemyExist2 = true;
                break;
            }
        }

        // Text 20 shows when no piece reaches that grade, and text 21 when one does but no alchemy
        // is equipped; when alchemy exists, the label is hidden.
        if(bAlchemyExist2== false)
        {
            TxtAlchemyEmpty.text = TextData.AlchemyUIText[20];
        }
        else if(bAlchemyExist == false)
        {
            TxtAlchemyEmpty.text = TextData.AlchemyUIText[21];
        }


        TxtAlchemyEmpty.gameObject.SetActive(!bAlchemyExist);

        if(bAlchemyExist == true)
        {
            List<AlchemyOptionData> listOption = UserMain.instance.GetEquipAlchemyOptionList(unitData.unitTableID);
            
            int outCount = 0;
            for (int i = 0; i < listOption.Count; ++i)
            {
                // A repeated option is passed to the existing row's AddValue instead of creating a
                // second row.
                if (dicOptionListItem.ContainsKey((int)listOption[i].Option) == true)
                {
                    dicOptionListItem[(int)listOption[i].Option].AddValue(listOption[i].Value);
                }
                else
                {
                    GameObject obj = Instantiate(Resources.Load("UI_RH/ListItem/AlchemyOptionListItem")) as GameObject;

                    obj.transform.parent = ListGrid.transform;
                    obj.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
                    AlchemyOptionListItem item = obj.GetComponent<AlchemyOptionListItem>();

                    // outCount advances only for new rows, so new rows get indices 0, 1, 2 and so
                    // on, whatever duplicates were merged.
                    item.SetData(listOption[i].Option, listOption[i].Value, outCount++, false);
                    dicOptionListItem.Add((int)listOption[i].Option, item);
                }
            }


            // Scroll length is rows × cell height plus 76; for example, 3 rows at a cell height of
            // 50 give 226.
            Scroll.ContentLength = (dicOptionListItem.Count * ListGrid.CellHeight) + 76.0f;
            ListGrid.Reposition();
        }
    }
}
