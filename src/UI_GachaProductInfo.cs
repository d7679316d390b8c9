/*
 * Panel listing the nine possible gacha results with their odds and count ranges. The parallel
 * arrays are read by the same index, so entry i of each describes one row. Start sets the titles,
 * then MakeListItem instantiates one row per index, stacked downward. Exit destroys the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_GachaProductInfo : MonoBehaviour
{
    public Transform ListTr;

    public tk2dUIItem BtnExit;

    public TextLabel TxtTitle;
    public List<TextLabel> TxtTitleList = new List<TextLabel>();

    private MoneyType[] moneyType = new MoneyType[9] { MoneyType.AnySoStn, MoneyType.SoStn, MoneyType.PmtMtr, MoneyType.PmtMtr, MoneyType.UpMtr, MoneyType.EtcIt, MoneyType.EtcIt, 
    MoneyType.EtcIt, MoneyType.EtcIt };

    private int[] tableId = new int[9] { 0, 0, 270, 792, 6, 22, 51, 65, 38 };

    private int[] nameIndex = new int[9] { 67, 73, 29, 6, 30, 7, 8, 8, 9 };

    // 확률
    private int[] per = new int[9] { 10, 60, 7, 6, 13, 1, 1, 1, 1 };

    // 출현 최소 갯수
    private int[] startCount = new int[9] { 10, 5, 1, 5, 3, 2, 5, 20, 3 };

    // 출현 최대 갯수
    private int[] endCount = new int[9] { 500, 8, 1, 10, 5, 3, 5, 100, 3 };

    private float listStartY = 108f;

    private float listHei = 122f;

    private Vector3 listStartPos = Vector3.zero;

    /// <summary>
    /// Every parallel array holds nine entries, so this count must not exceed that length.
    /// </summary>
    private int GACHA_PRODUCT_ITEM_COUNT = 9;

    private string m_sListItemResName = "UI_RH/GachaUI/GachaProductInfoItem";

    private void Start()
    {
        BtnExit.OnClick += OnClick_Exit;

        //타이틀
        TxtTitle.text = TextData.NewGachaUIText[17];

        for (int i = 0; i < TxtTitleList.Count; i++)
        {
            // Column titles take NewGachaUIText entries from 13 upward, one per label in
            // TxtTitleList.
            TxtTitleList[i].text = TextData.NewGachaUIText[13 + i];
        }

        MakeListItem();
    }

    private void MakeListItem()
    {
        for (int i = 0; i < GACHA_PRODUCT_ITEM_COUNT; i++)
        {
            GameObject listItem = Instantiate(Resources.Load(m_sListItemResName)) as GameObject;
            listItem.transform.parent = ListTr;
            // Rows step down 122 units from y 108: row 0 sits at 108, row 1 at -14 and row 8 at
            // -868. Only y changes on the shared vector.
            listStartPos.y = listStartY - i * listHei;
            listItem.transform.localPosition = listStartPos;

            var item = listItem.GetComponent<GachaProductInfoItem>();
            ItemIconData data = new ItemIconData(moneyType[i], tableId[i], 0);
            // The row index is passed as the last argument along with the row's name index, chance
            // and count range.
            item.SetInfo(data, nameIndex[i], per[i], startCount[i], endCount[i], i);
        }
    }

    private void OnClick_Exit()
    {
        Destroy(gameObject);
    }
}
